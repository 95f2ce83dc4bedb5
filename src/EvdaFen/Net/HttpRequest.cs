namespace EvdaFen.Net
{
	/// <summary>
	/// Where content is loaded from and whether the internet can be reached. This build makes no
	/// network calls: the internet counts as reachable when the setting LocalServer.Address points
	/// at the local server stand-in on this machine.
	/// </summary>
	public static class HttpRequest
	{
		public enum LoadLocation
		{
			Live,
			CF,
			EvdaFenACP,
		}

		public static LoadLocation CurrentLoadLocation = LoadLocation.Live;

		public static bool IsInternetConnectionAvailable
		{
			get { return Server.LocalServer.Reachable; }
		}

		public static bool UnityIsInternetReachable
		{
			get { return Server.LocalServer.Reachable; }
		}
	}
}
