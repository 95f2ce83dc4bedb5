using UnityEngine;

namespace EvdaFen.Services.WebPage
{
	/// <summary>
	/// Shows a web page inside the game, over the game's screens. This build has no web view, so
	/// the page is only logged.
	/// </summary>
	public static class WebPageService
	{
		public static void ShowWebView(string url)
		{
			Debug.Log("WebPageService.ShowWebView: no web view, " + url + " not shown");
		}
	}
}
