/// <summary>
/// Whether the device is online: whether the game's server (its local stand-in, which the setting
/// Server.LocalServer.Address points at) can be reached.
/// </summary>
public static class NetworkStatus
{
	public static bool HaveNetwork
	{
		get { return Server.LocalServer.Reachable; }
	}
}
