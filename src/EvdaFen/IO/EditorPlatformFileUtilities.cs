/*
 * Editor-side file helpers that resolve source paths against the application's streaming assets
 * folder through StoragePath.Instance.
 */
using System;

using System.IO;

namespace EvdaFen.IO
{
	internal class EditorPlatformFileUtilities : PlatformFileUtilities
	{
		public EditorPlatformFileUtilities()
		{ }

		public override bool FileExists(string path)
		{
			return File.Exists(StoragePath.Instance.GetApplicationStreamingAssetsPath(path));
		}

		/// <summary>
		/// Creates the destination folder, then copies with overwrite for any nonzero flag; any
		/// exception is logged and reported as false, and success means dest exists afterward.
		/// </summary>
		public override bool CopyFile(string src, string dest, int overwrite)
		{
			string _src = StoragePath.Instance.GetApplicationStreamingAssetsPath(src);
			try
			{
				var parent = Path.GetDirectoryName(dest);
				if (!Directory.Exists(parent))
					Directory.CreateDirectory(parent);

				File.Copy(_src, dest, overwrite != 0);
				return File.Exists(dest);
			}
			catch (Exception ex)
			{
				EvdaFenDebugTrace.TaggedError(this.GetType().Name, ex.Message, ex);
				return false;
			}
		}
	}
}
