using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvdaFen.IO;
using EvdaFen.Net;
using EvdaFen.Threading;

namespace EvdaFen.WebService
{
    /// <summary>
    /// Keeps the game's asset bundles up to date. The bundles, their history and their packing
    /// list live in nbus (NewBundleUpdateService); this class runs the launch steps for its
    /// launching handler and downloads bundles by tag. The steps run on worker threads and report
    /// through the handler. When the server cannot be reached the game goes on with the bundles
    /// it already has, unless the initial bundles are missing.
    /// </summary>
    public class ParallelBundleUpdateService
    {
        public enum BundleTypes
        {
            Common,
            Initial,
            Level,
            Outdated
        }

        /// <summary>The stream the bundle downloads go through, and which kinds of bundle it takes.</summary>
        public class DownloadStream
        {
            private List<BundleTypes> _acceptedBundleTypes = new List<BundleTypes>();

            public void SetAcceptedBundleTypes(List<BundleTypes> bundleTypes)
            {
                _acceptedBundleTypes = new List<BundleTypes>(bundleTypes);
            }
        }

        /// <summary>Hears a line for each step the service takes.</summary>
        public static event Action<string> LogCallbackHandler;

        public NewBundleUpdateService nbus;

        private readonly AbstractParallelBundleUpdateServiceLaunchingHandler _handler;
        private readonly string _id;
        private readonly CheckForUpdateSettings _settings;
        private readonly string _containerName;
        private readonly GeneralBundleUpdateServiceWebService _webService = new GeneralBundleUpdateServiceWebService();
        private readonly BundleDownloadProgress _setupProgress = new BundleDownloadProgress();
        private readonly BundleDownloadProgress _checkForUpdateProgress = new BundleDownloadProgress();
        private readonly BundleDownloadProgress _initialDownloadProgress = new BundleDownloadProgress();
        private readonly Dictionary<string, BundleDownloadProgress> _bundleProgress = new Dictionary<string, BundleDownloadProgress>();
        private readonly Dictionary<string, string[]> _requestedTags = new Dictionary<string, string[]>();

        public ParallelBundleUpdateService(AbstractParallelBundleUpdateServiceLaunchingHandler handler, string id, CheckForUpdateSettings settings, string containerName)
        {
            _handler = handler;
            _id = id;
            _settings = settings;
            _containerName = containerName;
            UseNewBundleUpdateService = true;
            StatisticsCollector = new BundleUpdateServiceStatisticsCollector();
            PrimaryDownloadStream = new DownloadStream();
            nbus = new NewBundleUpdateService(StoragePath.Instance.SecureDocumentPath, StoragePath.Instance.StreamingAssetsPath);

            _initialDownloadProgress.OnComplete += progress => _handler.OnInitialDownloadComplete();
            _initialDownloadProgress.OnError += progress => _handler.OnInitialDownloadFailure();
        }

        /// <summary>True: bundles are fetched file by file through nbus and its download history.</summary>
        public bool UseNewBundleUpdateService { get; private set; }

        public BundleUpdateServiceStatisticsCollector StatisticsCollector { get; private set; }

        public DownloadStream PrimaryDownloadStream { get; private set; }

        public bool IsBackgroundDownloading { get; private set; }

        public IStateAndProgress GetSetupProgress()
        {
            return _setupProgress;
        }

        public IStateAndProgress GetCheckForUpdateProgress()
        {
            return _checkForUpdateProgress;
        }

        public IStateAndProgress GetInitialDownloadProgress()
        {
            return _initialDownloadProgress;
        }

        /// <summary>The bundle store was opened with the service; setup only reports it ready.</summary>
        public void SetupAsync()
        {
            ThreadService.StartThread("BundleSetup", () =>
            {
                _handler.OnSetupStart();
                _setupProgress.Start(1);
                Log("Setup " + _id + "/" + _containerName + ", version " + nbus.VersionHash);
                _setupProgress.FileCompleted();
                _handler.OnSetupComplete();
            });
        }

        public void AsyncCheckForUpdate()
        {
            ThreadService.StartThread("BundleCheckForUpdate", CheckForUpdate);
        }

        /// <summary>Starts a check unless one is running.</summary>
        public void TryCheckForUpdate()
        {
            if (_checkForUpdateProgress.State != ProgressState.Start)
                AsyncCheckForUpdate();
        }

        /// <summary>A retry needs a connection; false when there is none and nothing was started.</summary>
        public bool RetryCheckForUpdate()
        {
            if (!HttpRequest.IsInternetConnectionAvailable)
                return false;
            AsyncCheckForUpdate();
            return true;
        }

        private void CheckForUpdate()
        {
            _handler.OnCheckForUpdateStart();
            _checkForUpdateProgress.Start(1);
            Hashtable packingList;
            bool reached = _webService.CheckForUpdate(_id, _settings, _containerName, out packingList);
            if (reached)
            {
                // The new packing list replaces the saved one, its bundle_info.db the old one;
                // then the initial bundles are checked against it.
                nbus.SetPackingList(packingList, true);
                reached = SetBundleInfoDb(packingList);
                if (reached)
                    nbus.CheckOutdatedBundles();
            }
            if (reached || nbus.IsInitialBundleDownloaded)
            {
                Log(reached ? "Packing list is up to date" : "Bundle server unreachable, using the bundles on the device");
                _checkForUpdateProgress.FileCompleted();
                _handler.OnCheckForUpdateComplete();
            }
            else
            {
                Log("Bundle server unreachable and the initial bundles are missing");
                _checkForUpdateProgress.Fail("Bundle server unreachable");
                _handler.OnNotEnoughContentToProceedAndNoInternetConnection();
            }
        }

        /// <summary>Fetches the bundle-info archive the packing list names and waits for it.</summary>
        private bool SetBundleInfoDb(Hashtable packingList)
        {
            var files = packingList["files"] as ArrayList;
            var entry = files == null ? null : files.OfType<Hashtable>().Select(x => x["name"] as string).FirstOrDefault(x => x != null && x.Contains("bundle_info"));
            if (entry == null)
                return false;
            var done = new ManualResetEventSlim();
            var success = false;
            nbus.SetBundleInfoDb(entry, result =>
            {
                success = result;
                done.Set();
            });
            done.Wait();
            Log(success ? "Bundle info " + nbus.VersionHash : "Bundle info download failed");
            return success;
        }

        /// <summary>Downloads the initial bundles the device lacks.</summary>
        public void AsyncCheckInitialBundle()
        {
            ThreadService.StartThread("BundleInitialDownload", () =>
            {
                _handler.OnInitialDownloadStart();
                DownloadBundleFiles(nbus.OutdatedInitialBundleInfoNameList.ToList(), _initialDownloadProgress);
            });
        }

        /// <summary>A resume needs a connection; false when there is none and nothing was started.</summary>
        public bool ResumeDownload()
        {
            if (!HttpRequest.IsInternetConnectionAvailable)
                return false;
            AsyncCheckInitialBundle();
            return true;
        }

        /// <summary>Turns background downloading on and downloads again the tag requests that failed.</summary>
        public void ActivateBackgroundDownload()
        {
            IsBackgroundDownloading = true;
            List<string[]> failed;
            lock (_bundleProgress)
            {
                failed = _requestedTags.Where(x => _bundleProgress[x.Key].State == ProgressState.Error).Select(x => x.Value).ToList();
            }
            foreach (var tags in failed)
                DownloadBundle(tags);
        }

        public BundleDownloadProgress GetBundleDownloadProgress(string[] tags)
        {
            var key = string.Join(",", tags);
            lock (_bundleProgress)
            {
                BundleDownloadProgress progress;
                if (!_bundleProgress.TryGetValue(key, out progress))
                {
                    progress = new BundleDownloadProgress();
                    _bundleProgress.Add(key, progress);
                }
                return progress;
            }
        }

        /// <summary>Downloads every outdated bundle that carries one of the tags.</summary>
        public void DownloadBundle(string[] tags)
        {
            var progress = GetBundleDownloadProgress(tags);
            lock (_bundleProgress)
            {
                _requestedTags[string.Join(",", tags)] = tags;
            }
            var bundleNames = new List<string>();
            foreach (var tag in tags)
            {
                foreach (var info in BundleInfoDB.Instance.GetBundleInfosByTag(tag))
                    bundleNames.AddRange(nbus.GetOutdatedBundleZipName(info.BundleName, info.FileName));
            }
            DownloadBundleFiles(bundleNames.Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList(), progress);
        }

        public bool IsBundleReady(string[] tags)
        {
            return nbus.IsBundleDownloadedByTags(tags.ToList());
        }

        public List<string> GetAllTags()
        {
            return nbus.GetAllTags();
        }

        public bool CheckTag(string tag)
        {
            return GetAllTags().Contains(tag);
        }

        public bool HaveFile(string fileName)
        {
            return nbus.IsBundleDownloadedByFileName(fileName);
        }

        /// <summary>The tags under which the file is downloaded.</summary>
        public List<string> GetTags(string fileName)
        {
            var info = BundleInfoDB.Instance.GetBundleInfoByFileName(fileName);
            return info == null || string.IsNullOrEmpty(info.Tag) ? new List<string>() : new List<string> { info.Tag };
        }

        private void DownloadBundleFiles(List<string> bundleNames, BundleDownloadProgress progress)
        {
            progress.Start(bundleNames.Count);
            foreach (var bundleName in bundleNames)
            {
                var downloadPath = StoragePath.Instance.TemporaryPath + "/" + nbus.VersionHash + "/" + bundleName;
                Directory.CreateDirectory(Path.GetDirectoryName(downloadPath));
                var name = bundleName;
                var downloader = nbus.DownloadAndExtractFiles(nbus.BaseUrl + name, downloadPath, StoragePath.Instance.StreamingAssetsPath, success =>
                {
                    Log((success ? "Downloaded " : "Download failed: ") + name);
                    if (success)
                        progress.FileCompleted();
                    else
                        progress.Fail("Download failed: " + name);
                });
                if (downloader == null)
                {
                    progress.Fail("Download pool is shutting down");
                    return;
                }
            }
        }

        private static void Log(string message)
        {
            var handler = LogCallbackHandler;
            if (handler != null)
                handler(message);
        }
    }
}
