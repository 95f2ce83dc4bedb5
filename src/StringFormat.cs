using System;

/// <summary>
/// Reading values written in the balancing sheets.
/// </summary>
public static class StringFormat
{
	/// <summary>
	/// A sheet's date and time, read as the importers read them, with the seconds dropped:
	/// "3/1/2017 10:30:45" gives 1 March 2017 10:30:00.
	/// </summary>
	public static DateTime CSVDateTimeWithoutSecond(string text)
	{
		var time = Convert.ToDateTime(text);
		return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind);
	}
}
