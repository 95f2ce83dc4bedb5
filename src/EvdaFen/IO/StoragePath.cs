using System.IO;

namespace EvdaFen.IO
{
	/// <summary>
	/// The folders the app reads and writes. A subclass says where each folder lies on its
	/// platform; the Get*Path helpers combine names under them, so
	/// GetSecureDocumentPath("user.db") gives SecureDocumentPath/user.db.
	/// </summary>
	public abstract class StoragePath
	{
		private static readonly object instanceLock = new object();
		private static StoragePath _Instance;

		/// <summary>
		/// Made on first use with the current application details, and its folders are created
		/// then. The editor layout is the one this build has.
		/// </summary>
		public static StoragePath Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (_Instance == null)
					{
						var storagePath = new EditorStoragePath(ApplicationDetails.CurrentDetails);
						storagePath.SetupFolders();
						_Instance = storagePath;
					}
					return _Instance;
				}
			}
		}

		protected StoragePath(ApplicationDetails applicationDetails)
		{
			this.ApplicationDetails = applicationDetails;
		}

		protected ApplicationDetails ApplicationDetails { get; private set; }

		public abstract void SetupFolders();

		protected void CreateFolders(params string[] folders)
		{
			foreach (var folder in folders)
			{
				if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
					Directory.CreateDirectory(folder);
			}
		}

		public abstract string StreamingAssetsPath { get; }
		public abstract string TemporaryPath { get; }
		public abstract string CachePath { get; }
		public abstract string UserDocumentPath { get; }
		public abstract string SecureDocumentPath { get; }
		public abstract string ApplicationStreamingAssetsPath { get; }
		protected abstract string ApplicationPath { get; }

		public string GetStreamingAssetsPath(params string[] names) { return Combine(StreamingAssetsPath, names); }
		public string GetTemporaryPath(params string[] names) { return Combine(TemporaryPath, names); }
		public string GetSecureDocumentPath(params string[] names) { return Combine(SecureDocumentPath, names); }
		public string GetApplicationStreamingAssetsPath(params string[] names) { return Combine(ApplicationStreamingAssetsPath, names); }
		public string GetApplicationPath(params string[] names) { return Combine(ApplicationPath, names); }

		/// <summary>
		/// No names gives the folder itself.
		/// </summary>
		private static string Combine(string folder, string[] names)
		{
			var path = folder;
			if (names != null)
			{
				foreach (var name in names)
					path = Path.Combine(path, name);
			}
			return path;
		}
	}
}
