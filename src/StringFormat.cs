using System;

/// <summary>
/// Reading values written in the balancing sheets, and writing times for the screens.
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

	/// <summary>
	/// A time left as hours:minutes:seconds, hours not wrapped at a day; for example 1 day 2 h
	/// 3 min 4 s gives "26:03:04". A negative span counts as zero.
	/// </summary>
	public static string HoursMinutesSeconds(TimeSpan time)
	{
		if (time < TimeSpan.Zero)
			time = TimeSpan.Zero;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}
}
