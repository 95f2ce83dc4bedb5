using System.IO;

namespace EvdaFen.IO
{
	/// <summary>
	/// File work that differs per platform, such as reading out of the app's own streaming assets.
	/// </summary>
	public abstract class PlatformFileUtilities
	{
		private static readonly object instanceLock = new object();
		private static PlatformFileUtilities _Instance;

		/// <summary>
		/// Made on first use; the editor version is the one this build has.
		/// </summary>
		public static PlatformFileUtilities Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (_Instance == null)
						_Instance = new EditorPlatformFileUtilities();
					return _Instance;
				}
			}
		}

		/// <summary>
		/// path is relative to the app's streaming assets.
		/// </summary>
		public abstract bool FileExists(string path);

		/// <summary>
		/// src is relative to the app's streaming assets; a nonzero overwrite replaces dest.
		/// </summary>
		public abstract bool CopyFile(string src, string dest, int overwrite);

		/// <summary>
		/// Free space on the drive that holds path.
		/// </summary>
		public virtual long GetAvailableSpaceInBytes(string path)
		{
			var root = Path.GetPathRoot(Path.GetFullPath(path));
			return new DriveInfo(root).AvailableFreeSpace;
		}
	}
}
