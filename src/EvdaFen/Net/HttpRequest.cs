namespace EvdaFen.Net
{
	/// <summary>
	/// Where content is loaded from and whether the internet can be reached. This build makes no
	/// network calls, so it reports the internet as unreachable.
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
			get { return false; }
		}

		public static bool UnityIsInternetReachable
		{
			get { return false; }
		}
	}
}
