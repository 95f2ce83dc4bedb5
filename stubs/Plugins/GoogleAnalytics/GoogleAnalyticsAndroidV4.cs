// Stands in for the Google Analytics plug-in's GoogleAnalyticsAndroidV4, which the game only
// holds in a field. No analytics host is called.
public class GoogleAnalyticsAndroidV4
{
}
