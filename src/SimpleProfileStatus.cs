/// <summary>
/// A one-row profile status: icon, title and information text. OverrideInfoIcon, when set,
/// replaces the info icon and greys the row's information.
/// </summary>
public class SimpleProfileStatus : BaseProfileStatus
{
    public string IconName = string.Empty;

    public string Information = string.Empty;

    public string OverrideInfoIcon = string.Empty;
}
