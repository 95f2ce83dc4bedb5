/// <summary>
/// Version numbers and the features this version has. View models hand the one instance
/// (Instance) to their views.
/// </summary>
public class VersionController
{
	public static readonly VersionController Instance = new VersionController();

	/// <summary>
	/// This version lets players share their boutique with their club.
	/// </summary>
	public bool ShareBoutiqueEnabled
	{
		get { return true; }
	}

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
