/*
 * Keeps a local copy of remote content bundles current: it downloads zip archives on one
 * SmartThreadPool, unpacks them on another, and records each bundle file's status and MD5 in a
 * per-user database reached through UserBundleDownloadInfoController. The constructor must run
 * first, because it opens that database, loads the packing-list header and BundleInfoDB, and then
 * migrates the JSON history and queue files into the database when the database is newly created.
 * GetOutdatedBundleZipName and CheckOutdatedBundles compare the BundleInfoDB catalogue with those
 * stored records. Queued download and extract work items are kept in lists so they can be pruned,
 * cancelled together and stopped before the pools shut down. Extraction callbacks run on pool
 * threads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.IO;
using Amib.Threading;
using EvdaFen.Net.FileDownloader;
using Ionic.Zip;
using EvdaFen.IO;
using UnityEngine;
using System;
using System.Diagnostics;
using EvdaFen.Diagnostics;
using EvdaFen.WebService;
using Debug = UnityEngine.Debug;
using ThreadPriority = System.Threading.ThreadPriority;
using System.Text;
using fastJSON;
using System.Linq;

public class NewBundleUpdateService
{
	/// <summary>
	/// Backing fields for the three lazily built pools; each one stays null until its property is
	/// first read, and once built it is reused even after shutdown.
	/// </summary>
	private SmartThreadPool _DownloadStp= null;
	private SmartThreadPool _ExtractStp= null;
	private SmartThreadPool _ExtractCallbackStp = null;
	public BundleUpdateProgressState CheckForUpdateState;
	/// <summary>
	/// Read only when a pool is first built, so changing it afterwards does not resize a pool that
	/// already exists.
	/// </summary>
	public static int MaxWorkerThread = 4;
	
	/// <summary>
	/// Handles of queued work items. Each list is also its own lock object, so adding, pruning and
	/// cancelling never overlap.
	/// </summary>
	private List<IWorkItemResult> DownloadTasks = new List<IWorkItemResult> ();
	private List<IWorkItemResult> ExtractTasks = new List<IWorkItemResult> ();
	private List<IWorkItemResult> ExtractCallbackTasks = new List<IWorkItemResult>();
	/// <summary>
	/// Relative default. A path passed to the constructor replaces it and gets a trailing "/".
	/// </summary>
	private string _SecureDocumentPath = "LocalData/SecureDocuments";
	private string _StreamingAssetsPath = string.Empty;
	private const string BundleInfoDbName = "bundle_info.db";
	/// <summary>
	/// 128 KiB buffer handed to each ZipFile opened by ExtractFile.
	/// </summary>
	public int ZipBufferSize = 128 * 1024;

	public long initialBundleTotalSize;
	public long InitialBundleSize;

	private long Size;
	public bool IsPackingListValid;

	private int attemps = 0;
	private Dictionary<string, bool> DownloadFolderCreated = new Dictionary<string, bool>();

	private object DownloadFolderDictLock = new object();

	private Dictionary<string,string> BundleHistoryDict = new Dictionary<string, string>();
	private object SaveHistoryLock = new object();

	public long OutdatedBundleSize;
	/// <summary>
	/// Cache of tags already found fully downloaded. It is read and filled under SaveHistoryLock,
	/// and entries are never removed here.
	/// </summary>
	private List<string> DownloadedTagList = new List<string>();

	public string VersionHash = string.Empty;
	public string BaseUrl = string.Empty;
	public Dictionary<string, BundleFileInfo> BundleInfoList = new Dictionary<string, BundleFileInfo>();
	public Dictionary<string, List<string>> BundleTagList = new Dictionary<string, List<string>>();
	public List<BundleInfo> InitialBundleList = new List<BundleInfo>();
	private Dictionary<string, BundleQueueState> QueuedBundleFileInfo = new Dictionary<string, BundleQueueState>();
	private object QueuedBundleFileInfoLock = new object();
	/// <summary>
	/// Starts true. CheckOutdatedBundles is the only shown code that sets it, and it only sets it
	/// to false.
	/// </summary>
	public bool IsInitialBundleDownloaded = true;
	public bool IsOutdatedBundleDownloaded = true;
	private Dictionary<string, string> NeedToSaveHistory = new Dictionary<string, string>();
	private List<string> NeedToRemoveHistory = new List<string>();
	/// <summary>
	/// Filled by CheckOutdatedBundles with bundle names or file names, without duplicates.
	/// </summary>
	public List<string> OutdatedInitialBundleInfoNameList = new List<string>();

	/// <summary>
	/// With an explicit secure path, streamingAssetsPath is used as given, even when empty;
	/// otherwise both paths stay relative, with StreamingAssets under the default secure folder.
	/// </summary>
	public NewBundleUpdateService(string secureDocumentPath = "", string streamingAssetsPath = "")
	{
		try
		{
			if (!string.IsNullOrEmpty(secureDocumentPath))
			{
				this._SecureDocumentPath = secureDocumentPath + "/";
				this._StreamingAssetsPath = streamingAssetsPath;
			}
			else
			{
				this._StreamingAssetsPath = Path.Combine(this._SecureDocumentPath,"StreamingAssets");
			}

			// The user database is opened first, because SetBundleHistory and
			// SetQueuedBundleFileInfo read IsDBCreatedBefore to decide whether to migrate the JSON
			// files.
			UserBundleDownloadInfoController.Instance.Init(Path.Combine(this._SecureDocumentPath,_UserBundleDownloadInfoDbName));

			// These calls share one try block. If the packing-list file is missing,
			// File.ReadAllText throws, and the history and queue steps are skipped after the log.
			SetPackingList();
			SetBundleHistory();
			SetQueuedBundleFileInfo();
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Built on first use. It runs from 1 to MaxWorkerThread threads, and idle threads beyond the
	/// minimum exit after 10 seconds. Unhandled work-item exceptions go to Debug.LogException.
	/// </summary>
	private SmartThreadPool DownloadStp
	{
		get
		{
			if (_DownloadStp == null)
			{
				var stpStartInfo = new STPStartInfo();
				stpStartInfo.IdleTimeout = 10 * 1000; // Kill thread after 10 sec of inactivity to save memory from idle.
				stpStartInfo.MaxWorkerThreads = MaxWorkerThread; // as a guess for number of cores
				stpStartInfo.MinWorkerThreads = 1; // leave at least 1 thread running for speed
				stpStartInfo.WorkItemPriority = WorkItemPriority.AboveNormal;
				stpStartInfo.ThreadPriority = ThreadPriority.AboveNormal;
				_DownloadStp = new SmartThreadPool(stpStartInfo);
				_DownloadStp.ExceptionDelegate += Debug.LogException;
			}

			return _DownloadStp;
		}
	}

	/// <summary>
	/// Same setup as the download pool, but with the highest work-item and thread priority, so
	/// extraction is scheduled ahead of queued downloads.
	/// </summary>
	private SmartThreadPool ExtractStp
	{
		get
		{
			if (_ExtractStp == null)
			{
				var stpStartInfo = new STPStartInfo();
				stpStartInfo.IdleTimeout = 10 * 1000; // Kill thread after 10 sec of inactivity to save memory from idle.
				stpStartInfo.MaxWorkerThreads = MaxWorkerThread; // as a guess for number of cores
				stpStartInfo.MinWorkerThreads = 1; // leave at least 1 thread running for speed
				stpStartInfo.WorkItemPriority = WorkItemPriority.Highest;
				stpStartInfo.ThreadPriority = ThreadPriority.Highest;
				_ExtractStp = new SmartThreadPool(stpStartInfo);
				_ExtractStp.ExceptionDelegate += Debug.LogException;
			}

			return _ExtractStp;
		}
	}

	/// <summary>
	/// A third pool with the same settings as the extraction pool.
	/// </summary>
	private SmartThreadPool ExtractCallbackStp
	{
		get
		{
			if(_ExtractCallbackStp == null)
			{
				var stpStartInfo = new STPStartInfo();
				stpStartInfo.IdleTimeout = 10 * 1000; // Kill thread after 10 sec of inactivity to save memory from idle.
				stpStartInfo.MaxWorkerThreads = MaxWorkerThread; // as a guess for number of cores
				stpStartInfo.MinWorkerThreads = 1; // leave at least 1 thread running for speed
				stpStartInfo.WorkItemPriority = WorkItemPriority.Highest;
				stpStartInfo.ThreadPriority = ThreadPriority.Highest;
				_ExtractCallbackStp = new SmartThreadPool(stpStartInfo);
				_ExtractCallbackStp.ExceptionDelegate += Debug.LogException;
			}

			return _ExtractCallbackStp;
		}
	}

	/// <summary>
	/// Reading the properties builds the pools if needed. Extraction is then capped at two threads,
	/// and both pools drop to the lowest thread priority.
	/// </summary>
	public void UpdateThreadPoolsSetting()
	{
		DownloadStp.ThreadPoolPriority = ThreadPriority.Lowest;
		ExtractStp.ThreadPoolPriority = ThreadPriority.Lowest;
		ExtractStp.MaxThreads = 2;
	}

	public void GetThreadPoolsConfig()
	{
		Debug.Log("Extract : " + ExtractStp.STPStartInfo.ThreadPriority);
		Debug.Log("Download : " + DownloadStp.STPStartInfo.ThreadPriority);
		Debug.Log(ExtractStp.MaxThreads);
	}

	/// <summary>
	/// Tracked items are cancelled before the pools themselves. Each Shutdown waits up to 1000 ms
	/// without forcing threads to abort. Afterwards IsShuttingdown is true, so DownloadFile returns
	/// null and ExtractFile returns without queueing.
	/// </summary>
	public void ShutDownThreadPools()
	{
		try
		{
			CancelAllExtract();
			CancelAllDownload();

			Debug.Log("Extract shutting down");	
			ExtractStp.Cancel();

			Debug.Log("Download shutting down");
			DownloadStp.Cancel();

			Debug.Log("Extract Shutdown");
			ExtractStp.Shutdown(false,1000);

			Debug.Log("Download Shutdown");
			DownloadStp.Shutdown(false,1000);
		}
		catch(Exception ex)
		{
			Debug.Log("shutdown thread pools has exception!");
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// The database sits directly under _StreamingAssetsPath, which the constructor chose.
	/// </summary>
	private string BundleInfoDbFilePath
	{
		get
		{
			return Path.Combine(_StreamingAssetsPath, BundleInfoDbName);
		}
	}

	private string _Platform
	{
		get
		{
			return "ggl";
		}
	}

	private string _TextureQualities
	{
		get
		{
			return "hd_pvretc1";
		}
	}

	/// <summary>
	/// With the fixed values below, this yields
	/// "bundle-queue.default.default.ggl-hd_pvretc1-2x.json". Note "default.default" here, where
	/// the other file names use "default.general".
	/// </summary>
	private string _BundleQueueFileName{
		get{
			return string.Format("bundle-queue.default.default.{0}-{1}-2x.json",this._Platform,this._TextureQualities);
		}
	}

	private string _BundleHistoryFileName{
		get{
			return string.Format("bundle-history.default.general.{0}-{1}-2x.json",this._Platform,this._TextureQualities);
		}
	}

	private string _UserBundleDownloadInfoDbName
	{
		get
		{
			return string.Format ("bundle-history.default.general.{0}-{1}-2x.db", this._Platform, this._TextureQualities);
		}
	}

	/// <summary>
	/// Full path of the packing-list JSON under the secure folder. SetPackingList reads this file,
	/// and the autoSave paths overwrite it.
	/// </summary>
	private string FilePath
	{
		get
		{
			string fileName = string.Format("bundle-package.default.general.{0}-{1}-2x.json", this._Platform, this._TextureQualities);
			return Path.Combine (this._SecureDocumentPath, fileName);
		}
	}

	/// <summary>
	/// Stored by name in the queue JSON; SetQueuedBundleFileInfo matches the strings against these
	/// member names.
	/// </summary>
	public enum BundleQueueState
	{
		Outdated,
		None,
		New,
		Downloading
	}

	/// <summary>
	/// Chains the two stages: extraction is queued only after a successful download. A failed
	/// download reports false straight away, and by default the extracted zip is deleted.
	/// </summary>
	public HTTPRequestFileDownloader DownloadAndExtractFiles (string url, string downloadPath, string targetPath, Action<bool> callback)
	{
		return DownloadFile(url, downloadPath, downloadStatus =>
		{
			if (downloadStatus)
			{
				ExtractFile(downloadPath, targetPath, callback);
			}
			else
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		});
	}

	/// <summary>
	/// Returns the downloader at once, or null while the pool shuts down. The transfer itself runs
	/// later as a pool work item, and callback reports the outcome.
	/// </summary>
	public HTTPRequestFileDownloader DownloadFile (string url, string downloadPath, Action<bool> callback)
	{
		if (DownloadStp.IsShuttingdown)
			return null;

		bool Error = false;

		var http = new HTTPRequestFileDownloader(url, string.Empty);
		http.BufferSize = 8 * 1024;

		http.OnBeforeStart += theObj =>
		{
			// The file opens with FileShare.None only when the download starts, so no other stream
			// can touch it while bytes arrive.
			http.OutputStream = new FileStream(downloadPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			if (http.OutputStream == null)
			{
				Debug.Log("Stream is null");
			}
		};
		
		// The output stream is closed before callback runs, so the callback can open or extract
		// the finished file.
		http.OnComplete += theobj =>
		{
			theobj.OutputStream.Close();

			if (!Error)
			{
				if (callback != null)
				{
					callback(true);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(false);
				}
			}
			http.Close();
		};

		// Error is set here so that a later OnComplete for the same transfer reports false instead
		// of true.
		http.OnError += (theobj, exc) =>
		{
			Debug.LogError(exc.Message);

			if (exc.InnerException != null)
			{
				Debug.LogError(exc.InnerException.Message);
			}

			theobj.OutputStream.Close();
			Error = true;
			if (callback != null)
			{
				callback(false);
			}
			http.Close();
		};

		// IsWorkItemCanceled reads the cancel flag of the work item on the calling thread. It only
		// takes effect when this event is raised on the pool thread running SyncDownload.
		http.OnProgressChanged += (theobj) =>
		{
			if (SmartThreadPool.IsWorkItemCanceled)
			{
				Debug.Log("Work item has been cancelled");
				theobj.Cancel();
				theobj.OutputStream.Close();
			}
		};

		// The handle is kept so CancelAllDownload and CleanupTaskWork can reach it later.
		lock (DownloadTasks) DownloadTasks.Add(DownloadStp.QueueWorkItem(() =>
		{
			http.SyncDownload();
		}));

		return http;
	}

	public void ShowExtractStpStatus()
	{
		Debug.Log("ActiveThreads:" + ExtractStp.ActiveThreads);
		Debug.Log("Concurrency:" + ExtractStp.Concurrency);
		Debug.Log("InUseThreads:" + ExtractStp.InUseThreads);
		Debug.Log("IsIdle:" + ExtractStp.IsIdle);
		Debug.Log("ThreadPoolPriority:" + ExtractStp.ThreadPoolPriority);
		Debug.Log("WorkItemsCount:" + ExtractStp.WorkItemsCount);
	}

	/// <summary>
	/// Returns immediately. A pool work item unpacks every entry of sourcePath under targetPath,
	/// with an existing file being replaced, and then reports true only if no entry failed. A
	/// cancelled item skips the callback entirely.
	/// </summary>
	public void ExtractFile (string sourcePath, string targetPath, Action<bool> callback, bool deleteFile = true)
	{
		if (ExtractStp.IsShuttingdown)
			return;

		lock (ExtractTasks) ExtractTasks.Add(ExtractStp.QueueWorkItem(() =>
		{
			try
			{
				bool errorOccured = false;

				// Computed once so each entry's resolved path can be checked against it.
				var extractRoot = GetExtractRoot(targetPath);

				using (var zipInputStream = new ZipFile(sourcePath))
				{
					zipInputStream.BufferSize = ZipBufferSize;
					// -1 turns off DotNetZip's parallel deflate for this archive.
					zipInputStream.ParallelDeflateThreshold = -1;

					foreach (var zipEntry in zipInputStream.Entries)
					{
						// Cancellation stops at the next entry boundary. Files already written
						// stay on disk.
						if (SmartThreadPool.IsWorkItemCanceled)
						{
							errorOccured = true;
							break;
						}

						try
						{
							var fullFilePath = Path.Combine(targetPath, zipEntry.FileName);

							// Entries whose resolved path falls outside the extract root, for
							// example "../x" or a rooted name that Path.Combine returns unchanged,
							// are skipped and mark the run as failed. The rest keep extracting.
							if (!Path.GetFullPath(fullFilePath).StartsWith(extractRoot, StringComparison.Ordinal))
							{
								Debug.LogError("Zip entry outside of extract folder: " + zipEntry.FileName);
								errorOccured = true;
								continue;
							}

							var directory = Path.GetDirectoryName(fullFilePath);

							Directory.CreateDirectory(directory);

							if (File.Exists(fullFilePath))
							{
								// Read-only is cleared first, because File.Delete can refuse a
								// read-only file.
								if ((System.IO.File.GetAttributes(fullFilePath) & FileAttributes.ReadOnly) > 0)
								{
									System.IO.File.SetAttributes(fullFilePath, FileAttributes.Normal);
								}
								File.Delete(fullFilePath);
							}

							using (FileStream fStream = File.Create(fullFilePath))
							{
								zipEntry.Extract(fStream);
								fStream.Close();
							}
						}
						catch (Exception)
						{
							// One bad entry does not stop the loop; it only turns the final result
							// into false.
							errorOccured = true;
						}
					}
				}

				// The archive is deleted even after a failed or cancelled extraction when
				// deleteFile is true.
				if (deleteFile)
				{
					if ((System.IO.File.GetAttributes(sourcePath) & FileAttributes.ReadOnly) > 0)
					{
						System.IO.File.SetAttributes(sourcePath, FileAttributes.Normal);
					}

					File.Delete(sourcePath);
				}
				
				if (!SmartThreadPool.IsWorkItemCanceled)
				{
					if (!errorOccured)
					{
                        if (callback != null)
                        {
                            callback(true);
                        }
					}
					else if (errorOccured)
					{
                        if (callback != null)
                        {
                            callback(false);
                        }
					}
				}

			}
			catch (Exception ex)
			{
				// On an unexpected exception, such as an unreadable archive, the zip is deleted
				// whatever deleteFile says, and false is reported unless the item was cancelled.
				Debug.LogException(ex);

                if (File.Exists(sourcePath))
					File.Delete(sourcePath);

				if (callback != null && !SmartThreadPool.IsWorkItemCanceled)
				{
					callback(false);
				}
			}
		}));
	}

	/// <summary>
	/// Returns the absolute target folder with a trailing separator. For a root of "/data/out", the
	/// sibling "/data/out2/a" then fails the prefix test. An empty target means the current
	/// directory.
	/// </summary>
	private static string GetExtractRoot(string targetPath)
	{
		var root = Path.GetFullPath(string.IsNullOrEmpty(targetPath) ? "." : targetPath);
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			root += Path.DirectorySeparatorChar;
		}
		return root;
	}

	/// <summary>
	/// Makes sure the JSON history file exists. When the user database is new, it replaces every
	/// database row with one Downloaded record per key in that file, keeping the key and its MD5
	/// value.
	/// </summary>
	public void SetBundleHistory()
	{
		var parentFolder = _SecureDocumentPath;
		var historyFile = Path.Combine(parentFolder, _BundleHistoryFileName);

		var isCreated = false;

		// if history file does not exist, create a file
		if (!File.Exists(historyFile))
		{
			using (var fileWriter = File.CreateText(historyFile))
			{
				fileWriter.Write(JSON.ToJSON(string.Empty));
				fileWriter.Dispose();
			}

			isCreated = true;
		}
		// read all history file
		var jsonFullText = File.ReadAllText(historyFile);

		// if the file existed before and does not end with "}", it's an abnormal json file, so cut off the broken lines and put "}" at the end of text!
		if (isCreated == false && !UserBundleDownloadInfoController.Instance.IsDBCreatedBefore && !jsonFullText.EndsWith("}"))
		{
			// Repair of a truncated history. It only runs for a file that already existed, while
			// the user database is new, and when there is more than one line. A complete "key":
			// "value" line has exactly four double quotes. If the last line lacks them, trailing
			// lines without four are cut from the end. Then trailing line breaks and a trailing
			// comma are dropped and "}" appended.
			var lines = File.ReadAllLines(historyFile);
			// Worked example: lines "{", "\"a\": \"x\",", "\"b\": \"y" end in a line with three
			// quotes. That line is cut, the line with four quotes stops the loop, then the newline
			// and comma are trimmed, leaving {"a": "x"} after the brace is added.
			if (lines.LongLength > 1)
			{
				var lastLine = lines[lines.LongLength-1];
				if(lastLine.Count(x=> x.Equals('"'))!=4)
				{
					for (var lineIndex = lines.LongLength - 1;lineIndex >= 0;lineIndex--)
					{
						var line = lines[lineIndex];
						if (line.Count(x => x.Equals('"')) == 4)
							break;
						jsonFullText = jsonFullText.TrimEnd('\r', '\n');
						jsonFullText = jsonFullText.Remove(jsonFullText.Length - line.Length);
					}
				}

				jsonFullText = jsonFullText.TrimEnd('\r', '\n').TrimEnd(',');

				jsonFullText += "}";
			}
		}

		if (!UserBundleDownloadInfoController.Instance.IsDBCreatedBefore)
		{
			var userBundleHistory = new Hashtable();
			try
			{
				// If parsing throws, the empty Hashtable stays and only the DELETE below runs. If
				// the parsed value is not a Hashtable, "as" yields null and nothing is written.
				userBundleHistory = JSON.Parse(jsonFullText) as Hashtable;
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			
			if (userBundleHistory != null)
			{
				try
				{
                    var baseInsertSql = "INSERT INTO UserBundleDownloadInfo (bundle_info_name, md5, status) VALUES ";
					var insertRecordSb = new StringBuilder ();

					var insertSqlList = new List<string> ();
					int countForLimitLoop = 0;
					// Rows are grouped 500 per INSERT. For example, 1,201 keys produce the DELETE
					// plus INSERTs of 500, 500 and 201 rows.
					int countLimit = 500;

					// The first query clears the table, so the migration replaces existing rows
					// instead of merging with them.
					insertSqlList.Add ("DELETE FROM UserBundleDownloadInfo;");

					var insertSql = string.Empty;

					var bundleInfoNameListWhichHasNeedToBeUniqueInDictionary = new List<string>();

					foreach (var bundleHistoryKey in userBundleHistory.Keys)
					{
						// this code is check for key save of userBundleHistory is unique, 
						if (!bundleInfoNameListWhichHasNeedToBeUniqueInDictionary.Contains(bundleHistoryKey.ToString()))
						{
							bundleInfoNameListWhichHasNeedToBeUniqueInDictionary.Add(bundleHistoryKey.ToString());

							// Double quotes inside the key and value are doubled so each value
							// stays inside its quoted SQL literal. Each row ends with a comma that
							// is trimmed when its batch closes.
							insertRecordSb.AppendFormat ("(\"{0}\",\"{1}\",\"{2}\"),",
                                bundleHistoryKey.ToString().Replace("\"", "\"\""),userBundleHistory[bundleHistoryKey].ToString().Replace("\"", "\"\""), 
                                UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString());
						}
						else
						{
							Debug.LogError("why have same key in bundle history!?");
							continue;
						}

						countForLimitLoop += 1;
						if (countForLimitLoop >= countLimit)
						{
							// Drops the trailing comma of the last row before the batch becomes a
							// statement.
							insertSql = string.Format ("{0}{1}",baseInsertSql,insertRecordSb.Remove (insertRecordSb.Length - 1, 1));
							insertSqlList.Add (insertSql);
							countForLimitLoop = 0;
							insertRecordSb = new StringBuilder ();
						}
					}
					// Flushes the remaining rows when the key count is not a multiple of 500.
					if (insertRecordSb.Length > 0)
					{
						insertSql = baseInsertSql + insertRecordSb;
						insertSql = insertSql.Remove (insertSql.Length - 1);

						insertSqlList.Add (insertSql);
					}

					UserBundleDownloadInfoController.Instance.RunQueries (insertSqlList);
					bundleInfoNameListWhichHasNeedToBeUniqueInDictionary.Clear();
				}
				catch (Exception ex)
				{
					Debug.LogException (ex);
				}
			}
		}
	}

	/// <summary>
	/// True only when every catalogue file of the bundle has a Downloaded record. A bundle with no
	/// catalogue entries counts as downloaded.
	/// </summary>
	public bool IsBundleDownloadedByBundleName(string bundleName)
	{
		var isAllBundleDownloaded = true;

		var bundleInfoList= BundleInfoDB.Instance.GetBundleInfoListByBundleName(bundleName);

		for (int bundleInfoIndex = 0; bundleInfoIndex < bundleInfoList.Count; bundleInfoIndex++)
		{
			if (!IsBundleDownloadedByFileName(bundleInfoList[bundleInfoIndex].FileName))
			{
				return false;
			}
		}

		return isAllBundleDownloaded;
	}

	/// <summary>
	/// Compares the stored status string with the Downloaded member name. Any other status,
	/// including Queued, Downloading and Outdated, returns false.
	/// </summary>
	public bool IsBundleDownloadedByFileName(string fileName)
	{
		var isDownloaded = true;

		if (UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(fileName).Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
		{
			isDownloaded = true;
		}
		else
		{
			isDownloaded = false;
		}

		return isDownloaded;
	}
	
	/// <summary>
	/// Stops at the first tag that is not fully downloaded. An empty list returns true.
	/// </summary>
	public bool IsBundleDownloadedByTags(List<string> tags)
	{
		var isAllBundleDownloaded = true;

		for (int tagIndex = 0; tagIndex < tags.Count; tagIndex++)
		{
			string tag = tags[tagIndex];
			if (!IsBundleDownloadedByTag(tag))
			{
				return false;
			}
		}

		return isAllBundleDownloaded;
	}
	
	/// <summary>
	/// A tag counts as downloaded when every catalogue file carrying it has a Downloaded record.
	/// Entries with an empty FileName are ignored. Only positive results for tags that have entries
	/// are cached; tags with no entries return true each time and are looked up again.
	/// </summary>
	public bool IsBundleDownloadedByTag(string tag)
	{
		var isDownloaded = true;

		lock(SaveHistoryLock)
		{
			if (DownloadedTagList.Contains(tag))
			{
				return isDownloaded;
			}

			var bundleInfoList = BundleInfoDB.Instance.GetBundleInfosByTag(tag);

			if (bundleInfoList.Count > 0)
			{
				for (int iter = 0; iter < bundleInfoList.Count; iter++)
				{
					var bundleInfo = bundleInfoList[iter];

					if(string.IsNullOrEmpty(bundleInfo.FileName))
						continue;

					var bundleDownloadInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName (bundleInfo.FileName);

					if (bundleDownloadInfo.Status != UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
					{
						return false;
					}

					if (bundleDownloadInfo.Status != UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
					{
						return false;
					}
				}

				DownloadedTagList.Add (tag);
			}
			else
			{
				return isDownloaded;
			}
		}

		return isDownloaded;
	}

	/// <summary>
	/// Marks the file Downloaded with the given MD5 in the user database at once.
	/// </summary>
	public void SaveToHistory(string bundleName, string md5, bool autoSave = true)
	{
		UserBundleDownloadInfoController.Instance.UpdateRecord (bundleName, md5, UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded);
	}

	public void SaveHistory()
	{		
		lock(SaveHistoryLock)
		{
			HistorySave();
		}
	}

	private void HistorySave()
	{
	}

	/// <summary>
	/// Loads only the header fields from the saved packing list, without writing it back, then
	/// opens BundleInfoDB if its database file is already present.
	/// </summary>
	public void SetPackingList()
	{
		var parentFolder = _SecureDocumentPath;

		var jsonText = File.ReadAllText(FilePath);
		var jsonObject = JSON.Parse(jsonText);

		this.SetPackingListHeader(jsonObject as Hashtable, false);

		if (File.Exists(BundleInfoDbFilePath))
		{
			BundleInfoDB.Instance.SetupBundleInfoDb(BundleInfoDbFilePath);
		}
	}
	/// <summary>
	/// Downloads the zipped database into a temporary folder named after VersionHash and extracts
	/// it into StoragePath's streaming-assets folder. On success it reopens BundleInfoDB. The
	/// callback is called without a null check, so it must be non-null.
	/// </summary>
	public void SetBundleInfoDb(string bundleInfoDbPath, Action<bool> callback)
	{
		var extractPath = StoragePath.Instance.TemporaryPath +"/"+VersionHash+"/"+ bundleInfoDbPath;
		var fileUrl = BaseUrl + bundleInfoDbPath;
		var directory = Path.GetDirectoryName(extractPath);
		if (!Directory.Exists(directory))
			Directory.CreateDirectory(directory);
		DownloadAndExtractFiles(fileUrl, extractPath, StoragePath.Instance.StreamingAssetsPath, success =>
		{
			if (success)
			{
				BundleInfoDB.Instance.SetupBundleInfoDb(BundleInfoDbFilePath);
			}

			callback(success);
		});
	}

	public void SetPackingListHeader(Hashtable packingList = null, bool autoSave = false)
	{
		// Nothing changes unless both version_hash and base_url are present. A null value becomes
		// an empty string.
		if (packingList != null && packingList.ContainsKey("version_hash") && packingList.ContainsKey("base_url"))
		{
            this.VersionHash = packingList["version_hash"] != null ? packingList["version_hash"].ToString() : string.Empty;
            this.BaseUrl = packingList["base_url"] != null ? packingList["base_url"].ToString() : string.Empty;
            
			// The same initial_file_size fills both size fields. A non-numeric value throws
			// FormatException, which this method does not catch.
			this.initialBundleTotalSize = packingList["initial_file_size"] != null ? long.Parse(packingList["initial_file_size"].ToString()) : 0;
			this.InitialBundleSize = packingList["initial_file_size"] != null ? Convert.ToInt64(packingList["initial_file_size"].ToString()) : 0;
			
            // Writes back through GetPackingList, so the saved file keeps the Size loaded earlier.
            if (autoSave)
			{
				using (var fileWriter = File.CreateText(FilePath))
				{
					fileWriter.Write(JSON.ToJSON(GetPackingList()));
				}
			}
		}
	}
	
	public void SetPackingList(Hashtable packingList, bool autoSave = false)
	{
		var initialBundleNameList = new ArrayList();
		var initialBundleName = string.Empty;
		
		if (packingList != null && packingList.ContainsKey("version_hash") && packingList.ContainsKey("base_url"))
		{
			try
			{
				this.VersionHash = packingList["version_hash"] != null ? packingList["version_hash"].ToString() : string.Empty;
				this.BaseUrl = packingList["base_url"] != null ? packingList["base_url"].ToString() : string.Empty;
				this.initialBundleTotalSize = packingList["initial_file_size"] != null ? long.Parse(packingList["initial_file_size"].ToString()) : 0;


				// The list becomes valid only when size and files are present as well. This method
				// sets IsPackingListValid only to true, so an earlier true survives a later
				// invalid list.
				if (packingList.ContainsKey("size") && packingList.ContainsKey("files"))
				{
					if (!string.IsNullOrEmpty(initialBundleName))
					{
						var trimedFileName = initialBundleName;
					}
						
					this.Size = Convert.ToInt64(packingList["size"]);

					this.IsPackingListValid = true;
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		// With autoSave, the file is written only when the list is valid, either now or from an
		// earlier call.
		if (this.IsPackingListValid)
		{
			if (autoSave)
			{
				using (var fileWriter = File.CreateText(FilePath))
				{
					fileWriter.Write(JSON.ToJSON(GetPackingList()));
				}
			}
		}
	}

	/// <summary>
	/// Writes the same four keys that SetPackingListHeader and SetPackingList read, so the saved
	/// header can be loaded again.
	/// </summary>
	private Hashtable GetPackingList()
	{
		var packingList = new Hashtable();
		
		packingList.Add("version_hash", VersionHash);
        packingList.Add("base_url", BaseUrl);
		packingList.Add("size", this.Size);
		packingList.Add ("initial_file_size", this.initialBundleTotalSize);

		return packingList;
	}

	/// <summary>
	/// Collects distinct tags in order of first appearance. The dictionary values are copied into
	/// an array before iterating, and null entries are skipped.
	/// </summary>
	public List<string> GetAllTags()
	{
		List<string> allTags = new List<string> ();

		if(BundleInfoList.Values.Count>0)
		{
			BundleFileInfo[] bundleInfoArray = null;
			bundleInfoArray = new BundleFileInfo[BundleInfoList.Values.Count];
			BundleInfoList.Values.CopyTo(bundleInfoArray, 0);

			foreach (BundleFileInfo bundleInfo in bundleInfoArray)
			{
				if (bundleInfo == null)
					continue;
				
				foreach (string tag in bundleInfo.Tags)
				{
					if (!allTags.Contains(tag))
					{
						allTags.Add(tag);
					}
				}
			}	
		}
		
		return allTags;
	}

	/// <summary>
	/// A missing queue file is created empty and nothing is migrated. When the user database is
	/// new, each queued name is stored with an empty MD5 and a status mapped from its saved state.
	/// </summary>
	public void SetQueuedBundleFileInfo()
	{
		var parentFolder = _SecureDocumentPath;
		var queueFile = Path.Combine(parentFolder, _BundleQueueFileName);

		if (!File.Exists(queueFile))
		{
			File.Create(queueFile).Dispose();
			return;
		}

		if (!UserBundleDownloadInfoController.Instance.IsDBCreatedBefore)
		{
			var updateJsonStr = File.ReadAllText (queueFile);

			var queuedBundleFileInfo = JSON.Parse (updateJsonStr) as Hashtable;

			if (queuedBundleFileInfo != null)
			{
				
				foreach (var bundleName in queuedBundleFileInfo.Keys)
				{
					// Queued is the default, so New, None and any unknown state all become Queued.
					var historyStatus = UserBundleDownloadInfoController.UserBundleHistoryStatus.Queued;

					if (queuedBundleFileInfo [bundleName].ToString() == BundleQueueState.New.ToString())
					{
					}
					else if (queuedBundleFileInfo [bundleName].ToString() == BundleQueueState.Downloading.ToString())
					{
						historyStatus = UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloading;
					}
					else if (queuedBundleFileInfo [bundleName].ToString() == BundleQueueState.Outdated.ToString())
					{
						historyStatus = UserBundleDownloadInfoController.UserBundleHistoryStatus.Outdated;
					}

					UserBundleDownloadInfoController.Instance.UpdateRecord (bundleName.ToString (), string.Empty, historyStatus);
				}
			}
		}
	}

	/// <summary>
	/// Records the file as Queued with an empty MD5, whatever bundleState is passed.
	/// </summary>
	public void EnqueueBundleFile(string bundleFileName, BundleQueueState bundleState, bool autoSave = false)
	{
		UserBundleDownloadInfoController.Instance.UpdateRecord (bundleFileName, string.Empty,UserBundleDownloadInfoController.UserBundleHistoryStatus.Queued);
	}

	public void RemoveFromQueue(string bundleName, bool autoSave = false)
	{
	}

	private void SaveDownloadQueueFile()
	{
	}

	/// <summary>
	/// For each file tagged "initial-bundle", a record that is not Downloaded, or whose MD5 differs
	/// from the catalogue (case-insensitive), adds the outdated names from GetOutdatedBundleZipName
	/// to OutdatedInitialBundleInfoNameList and marks the initial bundle as not downloaded.
	/// </summary>
	public void CheckOutdatedBundles()
	{
		var totalSw = new Stopwatch();
		totalSw.Start();
		// Holds the stage name. The catch block logs it, so a failure logs the start message.
		var temp = "start check and download outdated bundle";
		try
		{
			var bundleInfoList = BundleInfoDB.Instance.GetBundleInfosByTag("initial-bundle");

			for (int outBundleInfoIndex = 0; outBundleInfoIndex < bundleInfoList.Count; outBundleInfoIndex++)
			{
				BundleInfo bundleInfo = bundleInfoList[outBundleInfoIndex];

				var userBundleInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(bundleInfo.FileName);

				if (string.IsNullOrEmpty(userBundleInfo.Status) || userBundleInfo.Status!= UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
				{
					var outdatedBundleZipNameList = this.GetOutdatedBundleZipName(bundleInfo.BundleName, bundleInfo.FileName);
						
					for (int outdatedBundleZipNameIndex = 0; outdatedBundleZipNameIndex < outdatedBundleZipNameList.Count; outdatedBundleZipNameIndex++)
					{
						var outdatedBundleZipName = outdatedBundleZipNameList[outdatedBundleZipNameIndex];
						if (!string.IsNullOrEmpty(outdatedBundleZipName))
						{
							if(!this.OutdatedInitialBundleInfoNameList.Contains (outdatedBundleZipName))
							{
								this.OutdatedInitialBundleInfoNameList.Add (outdatedBundleZipName);
							}

							this.IsInitialBundleDownloaded = false;
						}
					}
				}
				else if (string.IsNullOrEmpty(userBundleInfo.Md5)||userBundleInfo.Md5.ToLower()!=bundleInfo.FileMd5.ToLower())
				{
					var outdatedBundleZipNameList = this.GetOutdatedBundleZipName(bundleInfo.BundleName, bundleInfo.FileName);
						
					for (int outdatedBundleZipNameIndex = 0; outdatedBundleZipNameIndex < outdatedBundleZipNameList.Count; outdatedBundleZipNameIndex++)
					{
						var outdatedBundleZipName = outdatedBundleZipNameList[outdatedBundleZipNameIndex];
						if (!string.IsNullOrEmpty(outdatedBundleZipName))
						{
							if(!this.OutdatedInitialBundleInfoNameList.Contains (outdatedBundleZipName))
							{
								this.OutdatedInitialBundleInfoNameList.Add (outdatedBundleZipName);
							}
							this.IsInitialBundleDownloaded = false;
						}
					}
				}
			}

			temp = "complete check and download outdated bundle";
			totalSw.Stop();
		}
		catch (Exception ex)
		{
			Debug.Log(temp);
			Debug.LogException (ex);
		}
	}

	public void EnqueueInitialBundleFile(string bundleFileName, BundleQueueState bundleState, bool autoSave = false)
	{
	}
	/// <summary>
	/// if bundle has multiple file, for example, eiffel_tower - "furniture_eiffel_tower_v01"
	/// there have a lot of files under the "furniture_eiffel_tower_v01",in this situation,
	/// return each zip file name
	/// if Version is outdated, return bundle name only
	/// if thers is no bundle file, return vacant list
	/// </summary>
	/// <param name="bundleName"></param>
	/// <returns></returns>
	public List<string> GetOutdatedBundleZipName(string bundleName = "", string fileName = "")
	{
		try
		  {
			  var outdatedCount = 0;
			  var userBundleHistoryDic = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoDict ();

			  var outdatedBundleZipNameList = new List<string> ();

			 var hasAssetBundleFile = false;

			if (!string.IsNullOrEmpty(bundleName))
			{
				var totalbundlenumber = 0;
				var bundleInfoList = BundleInfoDB.Instance.GetBundleInfoListByBundleName(bundleName);
				for (int bundleInfoIndex = 0; bundleInfoIndex < bundleInfoList.Count; bundleInfoIndex++)
				{
					var bundleInfo = bundleInfoList[bundleInfoIndex];

					if (bundleInfo.FileName.EndsWith (".assetbundle"))
					{
						hasAssetBundleFile = true;		
					}

					// With an empty user database, each file counts as outdated but is not listed,
					// so the half rule always picks the bundle name.
					if(userBundleHistoryDic.Count>0)
					{
						if (userBundleHistoryDic.ContainsKey(bundleInfo.FileName))
						{
							// A record is outdated when its status or MD5 is empty, or its MD5
							// differs from the catalogue ignoring case.
							if(string.IsNullOrEmpty(userBundleHistoryDic[bundleInfo.FileName].Status)||string.IsNullOrEmpty(userBundleHistoryDic[bundleInfo.FileName].Md5)||(userBundleHistoryDic[bundleInfo.FileName].Md5.ToLower()!= bundleInfo.FileMd5.ToLower()))
							{
								outdatedCount+=1;
								outdatedBundleZipNameList.Add (bundleInfo.FileName);		
							}
						}
						else if (!userBundleHistoryDic.ContainsKey(bundleInfo.FileName))
						{
							outdatedCount += 1;
							outdatedBundleZipNameList.Add (bundleInfo.FileName);
						}
					}
					else
					{
						outdatedCount += 1;
					}
					totalbundlenumber += 1;
				}

				// Example: 4 files with 2 outdated gives 2 >= 2, so the bundle name is returned. A
				// bundle with no files also returns its name, because 0 >= 0 holds.
				if (outdatedCount >= totalbundlenumber * 0.5f)
				{
					return new List<string> { bundleName };
				}
				else if (outdatedCount > 0 && string.IsNullOrEmpty(GameController.Instance.FurnitureDownloadPath))
				{
					if (hasAssetBundleFile)
					{
						return new List<string> { bundleName };
					}
				}

				// Otherwise the outdated file names are returned one by one. With no outdated
				// file, control falls through to the empty list at the end.
				if (outdatedCount > 0 && string.IsNullOrEmpty(fileName) && outdatedBundleZipNameList.Count > 0)
				{
					return outdatedBundleZipNameList;
				}
				else if (outdatedCount > 0 && string.IsNullOrEmpty(fileName))
				{
					return new List<string> { bundleName };
				}
				else if (outdatedCount > 0 && !string.IsNullOrEmpty(fileName))
				{
					return outdatedBundleZipNameList;
				}
				else if (outdatedCount > 0)
				{
					return new List<string> {bundleName};
				}
			}
			else
			{
				// Given only a file name, the same half rule is applied to all files of that
				// file's bundle. An entry with BundleInfoId 0 or less counts as not found and
				// yields an empty list.
				var bundleInfo = BundleInfoDB.Instance.GetBundleInfoByFileName(fileName);
				if (bundleInfo.BundleInfoId > 0)
				{
					var totalNumberOfBundle = 0;
					var bundleInfoList = BundleInfoDB.Instance.GetBundleInfoListByBundleName(bundleInfo.BundleName);
					for (int bundleInfoIndex = 0; bundleInfoIndex < bundleInfoList.Count; bundleInfoIndex++)
					{
						var outBundleInfo = bundleInfoList[bundleInfoIndex];

						if (outBundleInfo.FileName.EndsWith (".assetbundle"))
						{
							hasAssetBundleFile = true;		
						}

						if(userBundleHistoryDic.Count>0)
						{
							if (userBundleHistoryDic.ContainsKey(outBundleInfo.FileName))
							{
								if(string.IsNullOrEmpty(userBundleHistoryDic[outBundleInfo.FileName].Status)||string.IsNullOrEmpty(userBundleHistoryDic[outBundleInfo.FileName].Md5)||(userBundleHistoryDic[outBundleInfo.FileName].Md5.ToLower()!= outBundleInfo.FileMd5.ToLower()))
								{
									outdatedCount += 1;	
								}
							}
							else if (!userBundleHistoryDic.ContainsKey(outBundleInfo.FileName))
							{
								outdatedCount += 1;
							}
						}
						else
						{
							outdatedCount += 1;
						}
						totalNumberOfBundle += 1;
					}

					if (outdatedCount >= totalNumberOfBundle * 0.5f)
					{
						return new List<string> {bundleInfo.BundleName};
					}
					else if (outdatedCount == 0)
					{
						return new List<string>();
					}
					else if(string.IsNullOrEmpty(GameController.Instance.FurnitureDownloadPath))
					{
						if (hasAssetBundleFile)
						{
							return new List<string> {bundleInfo.BundleName};
						}
					}
					// Only the requested file is returned when some files of its bundle are
					// outdated but the bundle-wide rules do not apply.
					return new List<string>{fileName};
				}
				else
				{
					return new List<string>();	
				}
			}
		}
		catch(Exception ex)
		{
			// Records both arguments as a crash-report breadcrumb before logging. The method then
			// returns an empty list.
			EvdaFenCrashReporter.StaticLogBreadCrumbs (string.Format("Get OutdatedBundle , bundleName:{0} , fileName:{1}",bundleName,fileName));
			Debug.LogException (ex);
		}

		return new List<string> ();
	}

	/// <summary>
	/// Copies pending entries into BundleHistoryDict, overwriting existing keys, and removes
	/// pending names from the user database. Each item takes SaveHistoryLock separately.
	/// </summary>
	private void CleanUpHistory()
	{
		var historyNeedUpdate = false;

		if (NeedToSaveHistory.Count > 0)
		{
			foreach (var item in NeedToSaveHistory)
			{
				lock(SaveHistoryLock)
				{
					if (this.BundleHistoryDict.ContainsKey(item.Key))
					{
						this.BundleHistoryDict[item.Key] = item.Value;
					}
					else
					{
						this.BundleHistoryDict.Add(item.Key, item.Value);
					}
				}
			}

			historyNeedUpdate = true;
		}

		if (NeedToRemoveHistory.Count > 0)
		{
			for (var index = 0; index < NeedToRemoveHistory.Count; index++)
			{
				var item = NeedToRemoveHistory[index];
				lock(SaveHistoryLock)
				{
					UserBundleDownloadInfoController.Instance.RemoveRecord (item);
				}
			}

			historyNeedUpdate = true;
		}
	}

	/// <summary>
	/// Drops handles of finished or cancelled work items so the lists do not grow without bound.
	/// Null entries are kept.
	/// </summary>
	public void CleanupTaskWork()
	{
		var itemRemoveList = new List<IWorkItemResult>();
		lock (DownloadTasks)
		{
			for (var index = 0; index < this.DownloadTasks.Count; index++)
			{
				if (this.DownloadTasks[index] == null)
					continue;

				if (this.DownloadTasks[index].IsCompleted || this.DownloadTasks[index].IsCanceled)
				{
					itemRemoveList.Add(this.DownloadTasks[index]);
				}
			}

			// Items are removed after the scan, because removing while indexing forward would skip
			// the element after each removal.
			for (var index2 = 0; index2 < itemRemoveList.Count; index2++)
			{
				this.DownloadTasks.Remove(itemRemoveList[index2]);
			}
		}

		itemRemoveList.Clear();

		lock (ExtractTasks)
		{
			for (var index = 0; index < this.ExtractTasks.Count; index++)
			{
				if (this.ExtractTasks[index] == null)
					continue;
				if (this.ExtractTasks[index].IsCompleted || this.ExtractTasks[index].IsCanceled)
				{
					itemRemoveList.Add(this.ExtractTasks[index]);
				}
			}

			for (var index2 = 0; index2 < itemRemoveList.Count; index2++)
			{
				this.ExtractTasks.Remove(itemRemoveList[index2]);
			}
		}

		itemRemoveList.Clear();
	}

	/// <summary>
	/// Queued items are cancelled before they start. Running items are not aborted; they see the
	/// cancel through SmartThreadPool.IsWorkItemCanceled, which the download progress handler
	/// polls. The list is then emptied.
	/// </summary>
	public void CancelAllDownload()
	{
		lock (DownloadTasks)
		{
			for (int downloadTaskIndex = 0; downloadTaskIndex < DownloadTasks.Count; downloadTaskIndex++)
			{
				DownloadTasks[downloadTaskIndex].Cancel();
			}

			DownloadTasks.Clear();
		}
	}

	/// <summary>
	/// Same as CancelAllDownload for extraction. A running ExtractFile stops at its next entry and
	/// skips its callback.
	/// </summary>
	public void CancelAllExtract()
	{
		lock (ExtractTasks)
		{
			for (int extractTaskIndex = 0; extractTaskIndex < ExtractTasks.Count; extractTaskIndex++)
			{
				ExtractTasks[extractTaskIndex].Cancel();
			}

			ExtractTasks.Clear();
		}
	}
}
