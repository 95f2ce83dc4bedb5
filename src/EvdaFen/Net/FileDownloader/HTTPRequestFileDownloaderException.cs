using System;

namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// A download of Url failed; InnerException holds the cause.
	/// </summary>
	public class HTTPRequestFileDownloaderException : Exception
	{
		public string Url { get; private set; }

		public HTTPRequestFileDownloaderException(string url, Exception innerException)
			: base("Download failed: " + url, innerException)
		{
			Url = url;
		}
	}
}
