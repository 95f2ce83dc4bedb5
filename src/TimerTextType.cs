/// <summary>
/// Converters.TimerText parameter: MINUTES_SECONDS shows whole minutes and seconds.
/// </summary>
public enum TimerTextType
{
	MINUTES_SECONDS,
}
