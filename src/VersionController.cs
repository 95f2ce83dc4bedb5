/// <summary>
/// Version numbers and the features this version has.
/// </summary>
public static class VersionController
{
	/// <summary>
	/// This version lets players share outfits in chat.
	/// </summary>
	public static bool ShareOutfitEnabled
	{
		get { return true; }
	}

	/// <summary>
	/// A dotted version as one number, its digits run together: "0.4.7" gives 47 and "2.36.0"
	/// gives 2360. Empty or unreadable text gives 0.
	/// </summary>
	public static int GetVersionCode(string version)
	{
		int code;
		if (string.IsNullOrEmpty(version) || !int.TryParse(version.Replace(".", string.Empty), out code))
			return 0;
		return code;
	}
}
