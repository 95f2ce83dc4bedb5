using System.Linq;

/// <summary>
/// String helpers.
/// </summary>
public static class StringExtensions
{
	/// <summary>
	/// "Tops & Skirts" gives "Tops&Skirts". A null gives null.
	/// </summary>
	public static string RemoveWhitespace(this string text)
	{
		if (text == null)
			return null;
		return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
	}

	/// <summary>
	/// string.Format with this text as the format: "lv{0}".Fmt(5) gives "lv5".
	/// </summary>
	public static string Fmt(this string format, params object[] args)
	{
		return string.Format(format, args);
	}
}
