/*
 * Editor storage layout rooted at a LocalData folder, with each path built once on first access
 * and cached in its field.
 */
using System.IO;

namespace EvdaFen.IO
{
	internal class EditorStoragePath : StoragePath
	{
		private const string StreamingAssets = "StreamingAssets";
		private const string Cache = "Caches";
		private const string Temp = "Temp";

		public EditorStoragePath(ApplicationDetails applicationDetails)
			: base(applicationDetails)
		{
			UnityEngine.Debug.Log("Instantiating editor storage path");
		}
		/// <summary>
		/// LocalData must exist first because every other folder is nested under it, or under
		/// SecureDocuments inside it.
		/// </summary>
		public override void SetupFolders()
		{
			CreateFolders(EditorLocalDataPath);
			CreateFolders(UserDocumentPath, SecureDocumentPath, StreamingAssetsPath, TemporaryPath, CachePath);
		}

		private string _StreamingAssetsPath;
		public override string StreamingAssetsPath
		{
			get
			{
				// The cache check uses IsNullOrEmpty, so a value that computes to an empty string
				// is rebuilt on every call.
				if (string.IsNullOrEmpty(_StreamingAssetsPath))
					return _StreamingAssetsPath = Path.Combine(SecureDocumentPath, StreamingAssets);
				return _StreamingAssetsPath;
			}
		}
		private string _TemporaryPath;
		public override string TemporaryPath
		{
			get
			{
				if (string.IsNullOrEmpty(_TemporaryPath))
					return _TemporaryPath = Path.Combine(SecureDocumentPath, Temp);
				return _TemporaryPath;
			}
		}

		private string _CachePath;
		public override string CachePath
		{
			get
			{
				if (string.IsNullOrEmpty(_CachePath))
					return _CachePath = Path.Combine(SecureDocumentPath, Cache);
				return _CachePath;
			}
		}

		private string _UserDocumentPath;
		public override string UserDocumentPath
		{
			get
			{
				if (string.IsNullOrEmpty(_UserDocumentPath))
					return _UserDocumentPath = Path.Combine(EditorLocalDataPath, "UserDocuments");
				return _UserDocumentPath;
			}
		}

		private string _SecureDocumentPath;
		public override string SecureDocumentPath
		{
			get
			{
				if (string.IsNullOrEmpty(_SecureDocumentPath))
					return _SecureDocumentPath = Path.Combine(EditorLocalDataPath, "SecureDocuments");
				return _SecureDocumentPath;
			}
		}

		private string _ApplicationPath;
		protected override string ApplicationPath
		{
			get
			{
				if (string.IsNullOrEmpty(_ApplicationPath))
					return _ApplicationPath = EditorApplicationPath;
				return _ApplicationPath;
			}
		}

		private string _ApplicationStreamingAssetsPath;
		public override string ApplicationStreamingAssetsPath
		{
			get
			{
				if (string.IsNullOrEmpty(_ApplicationStreamingAssetsPath))
					return _ApplicationStreamingAssetsPath = Path.Combine(EditorDataPath, StreamingAssets);
				return _ApplicationStreamingAssetsPath;
			}
		}

		#region editor position

		protected string EditorPath { get { return "."; } }
		/// <summary>
		/// Application.dataPath is an absolute path, so Path.Combine discards the "." and returns
		/// dataPath alone.
		/// </summary>
		protected string EditorDataPath { get { return Path.Combine(EditorPath, UnityEngine.Application.dataPath); } } // 'Assets'
		/// <summary>
		/// Path.GetDirectoryName(".") gives an empty string, so LocalData resolves relative to the
		/// working directory, for example "LocalData/SecureDocuments/StreamingAssets".
		/// </summary>
		protected string EditorApplicationPath { get { return Path.GetDirectoryName(EditorPath); } }
		protected string EditorLocalDataPath { get { return Path.Combine(EditorApplicationPath, "LocalData"); } }
		#endregion
	}

}
