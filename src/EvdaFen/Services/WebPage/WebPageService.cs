using UnityEngine;

namespace EvdaFen.Services.WebPage
{
	/// <summary>
	/// Shows a web page inside the game, over the game's screens. This build has no web view: the
	/// page goes to the device's stand-in (DeviceApps), which records it.
	/// </summary>
	public static class WebPageService
	{
		public static void ShowWebView(string url)
		{
			Debug.Log("WebPageService.ShowWebView: " + url);
			DeviceApps.OpenWebPage(url);
		}
	}
}
