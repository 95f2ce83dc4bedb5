/// <summary>
/// Converters.TimerText parameter: None shows every unit.
/// </summary>
public enum TimerType
{
	None,
}
