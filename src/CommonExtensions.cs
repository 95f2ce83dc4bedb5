/// <summary>
/// Parses a string as an int, or returns the given default on failure.
/// </summary>
public static class CommonExtensions
{
	public static int ParseInt(this string value, int defaultIntValue = 0)
	{
		int value2;
		return int.TryParse(value, out value2) ? value2 : defaultIntValue;
	}
}
