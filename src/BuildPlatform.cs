/// <summary>
/// The platform this build is made for, as the servers name it. The game ships for iOS.
/// </summary>
public static class BuildPlatform
{
	/// <summary>
	/// "iOS"; lowerCase gives "ios".
	/// </summary>
	public static string GetCurrentPlatform(bool lowerCase = false)
	{
		return lowerCase ? "ios" : "iOS";
	}
}
