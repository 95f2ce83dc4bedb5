namespace SellaZo.Services
{
	/// <summary>
	/// The player's Facebook sign-in. Sign-in is not part of this build: the SDK is never
	/// initialised and nobody is signed in, so there is no Facebook id.
	/// </summary>
	public static class FacebookService
	{
		public static bool Inited
		{
			get { return false; }
		}

		public static string FacebookId
		{
			get { return string.Empty; }
		}
	}
}
