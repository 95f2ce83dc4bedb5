using System.IO;

namespace EvdaFen.IO
{
	/// <summary>
	/// Finds a content file by its relative path: a downloaded copy in the streaming assets
	/// folder comes first, then the copy shipped in the app's own streaming assets.
	/// </summary>
	public static class FileRequestManager
	{
		/// <summary>
		/// Returns false when neither copy exists; path is then the downloaded location.
		/// </summary>
		public static bool FilePath(string relativePath, out string path)
		{
			var downloaded = StoragePath.Instance.GetStreamingAssetsPath(relativePath);
			if (File.Exists(downloaded))
			{
				path = downloaded;
				return true;
			}
			var shipped = StoragePath.Instance.GetApplicationStreamingAssetsPath(relativePath);
			if (File.Exists(shipped))
			{
				path = shipped;
				return true;
			}
			path = downloaded;
			return false;
		}

		public static bool FileExists(string relativePath)
		{
			if (string.IsNullOrEmpty(relativePath))
				return false;
			string path;
			return FilePath(relativePath, out path);
		}
	}
}
