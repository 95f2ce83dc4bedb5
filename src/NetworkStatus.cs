/// <summary>
/// Whether the device is online. This build makes no network calls, so it reports no network.
/// </summary>
public static class NetworkStatus
{
	public static bool HaveNetwork
	{
		get { return false; }
	}
}
