namespace EvdaFen.Net.FileDownloader
{
	/// <summary>
	/// Makes the downloader for a URL and the file it is saved to. Unless threaded is false,
	/// Download returns at once and the transfer runs on a pool thread.
	/// </summary>
	public static class FileDownloaderFactory
	{
		public static IFileDownloader Create(string url, string targetPath)
		{
			return Create(url, targetPath, true);
		}

		public static IFileDownloader Create(string url, string targetPath, bool threaded)
		{
			return new HTTPRequestFileDownloader(url, targetPath) { Threaded = threaded };
		}
	}
}
