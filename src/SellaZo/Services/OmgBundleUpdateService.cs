/*
 * Drives asset-bundle downloading for the game on top of a ParallelBundleUpdateService held in
 * _pbus, which Init obtains and most other members then use. UseNewBundleUpdateService picks one
 * of two paths. The older path queues tag downloads on the lowest-priority STP pool and listens to
 * _pbus progress events. The newer path resolves tags or file lists through BundleInfoDB into
 * outdated bundle or file names and starts each one through _DownloadBundleByBundleFileInfo.
 * Launch hooks forward to an optional listener and poll progress in main-thread coroutines, while
 * completions reach callers through NewBundleProgress delegates, mostly re-dispatched to the main
 * thread.
 */
using System;
using Cirrious.CrossCore;
using Amib.Threading;
using Cirrious.MvvmCross.Plugins.UserInteraction;
using EvdaFen;
using EvdaFen.Net;
using EvdaFen.Net.FileDownloader;
using EvdaFen.WebService;
using EvdaFen.IO;
using EvdaFen.Threading;
using EvdaFen.Diagnostics;
using SellaZo.Models.DB;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

namespace SellaZo.Services
{
    /// <summary>
    /// Overrides the launch hooks of its base class (setup, check for update, initial download,
    /// enter game). The base supplies ApplySettings and the ParallelBundleUpdateService property
    /// that Init reads.
    /// </summary>
    public class OmgBundleUpdateService : AbstractParallelBundleUpdateServiceLaunchingHandler
    {
        /// <summary>
        /// Read only inside Init, when the check-for-update settings are built, so a change made
        /// after Init does not reach the running service. Being static, one value is shared by
        /// every instance.
        /// </summary>
        public static BundleUpdateService.TextureQuality NowTextureQuality =
            BundleUpdateService.TextureQuality.hd_pvretc1;
        /// <summary>
        /// Both flags are copied from _pbus.nbus each time OnCheckForUpdateComplete runs on the
        /// newer path; until then they stay false.
        /// </summary>
        public bool IsOutdatedBundlesDownloaded = false;
        public bool IsInitialBundleDownloaded = false;
        public static BundleUpdateService.VersionHashMode VersionHashMode;
        public StreamWriter LogFileStream;
        
        private SmartThreadPool _OmgBundleStp;

        /// <summary>
        /// Lazily creates the pool used by the newer download path: one to four workers,
        /// above-normal thread and work-item priority, and idle workers retired after 10 seconds.
        /// Exceptions that escape a work item go to Debug.LogException instead of being lost. Work
        /// queued here is usually recorded in OmgBundleSTPTasks so that CancelAllDownload can reach
        /// it.
        /// </summary>
        public SmartThreadPool OmgBundleSTP
        {
            get
            {
                if (_OmgBundleStp == null)
                {
                    var smartInfo = new STPStartInfo();
                    smartInfo.IdleTimeout = 10 * 1000;
                    smartInfo.MaxWorkerThreads = 4;
                    smartInfo.MinWorkerThreads = 1;
                    smartInfo.WorkItemPriority = Amib.Threading.WorkItemPriority.AboveNormal;
                    smartInfo.ThreadPriority = System.Threading.ThreadPriority.AboveNormal;
                    _OmgBundleStp = new SmartThreadPool(smartInfo);
                    _OmgBundleStp.ExceptionDelegate += Debug.LogException;
                }

                return _OmgBundleStp;
            }
        }

        /// <summary>
        /// Handles of work items queued on OmgBundleSTP. CancelAllDownload cancels and clears them,
        /// and CleanupTaskWork drops the finished ones. _downloadLevelBundle adds to this list only
        /// on the main thread, dispatching there when it is called from a worker.
        /// </summary>
        private List<IWorkItemResult> OmgBundleSTPTasks = new List<IWorkItemResult>();

        /// <summary>
        /// Collects completed or cancelled handles first and removes them in a second pass, because
        /// removing while indexing forward through the same list would skip the element after each
        /// removal. Null entries are kept. Example: handles [done, running, cancelled] leave
        /// [running].
        /// </summary>
        public void CleanupTaskWork()
        {
            var temp = new List<IWorkItemResult>();

            for (int i = 0; i < OmgBundleSTPTasks.Count; i++)
            {
                if (OmgBundleSTPTasks[i] != null)
                {
                    if (OmgBundleSTPTasks[i].IsCompleted || OmgBundleSTPTasks[i].IsCanceled)
                    {
                        temp.Add(OmgBundleSTPTasks[i]);
                    }
                }
            }

            for (int i = 0; i < temp.Count; i++)
            {
                OmgBundleSTPTasks.Remove(temp[i]);
            }
            
            temp.Clear();
        }

        public NewBundleProgress CheckForUpdateProgress = new NewBundleProgress();

        /// <summary>
        /// Cancels every tracked work item, then forgets all handles. A cancelled item that is
        /// already running keeps going until it checks SmartThreadPool.IsWorkItemCanceled. The
        /// loops in PreCheckBundleDownloaded, the check-and-download methods and CopyFileDirectly
        /// make that check between steps. Work queued directly on STP or through ThreadService is
        /// not in this list.
        /// </summary>
        public void CancelAllDownload()
        {
            for (int i = 0; i < OmgBundleSTPTasks.Count; i++)
            {
                if (OmgBundleSTPTasks[i] != null)
                {
                    OmgBundleSTPTasks[i].Cancel();
                }
            }
            
            OmgBundleSTPTasks.Clear();
        }
        
        /// <summary>
        /// Captured from the singleton when this object is constructed;
        /// CheckAndDownloadBundles_Threaded reassigns it if it is null by then.
        /// </summary>
        public GameController GameController = GameController.Instance;
        /// <summary>
        /// Positive cache for IsBundleExist(string), guarded by DictLock. Only true results are
        /// stored, so a bundle that is not ready yet is asked about again on the next call. An
        /// entry is never removed once added.
        /// </summary>
        public Dictionary<string, bool> BundleExistDict = new Dictionary<string, bool>();
        private object DictLock = new object();
        public EvdaFen.WebService.ParallelBundleUpdateService BundleUpdaterService
        {
            get { return _pbus; }
        }

        /// <summary>
        /// False until Init has set _pbus, so every method that branches on this property takes the
        /// older path before then.
        /// </summary>
        public bool UseNewBundleUpdateService
        {
            get { return _pbus != null && _pbus.UseNewBundleUpdateService; }
        }
        private EvdaFen.WebService.ParallelBundleUpdateService _pbus;
        private SmartThreadPool _stp;
        private IOmgBundleUpdateServiceCallback _callback;

        /// <summary>
        /// Positive caches keyed by contest id and by item id. IsContestBgDownloaded and
        /// IsItemExist fill them and they are never cleared, so a file deleted later is still
        /// reported present.
        /// </summary>
        private Dictionary<int, bool> IsContestBgDownloadedDict = new Dictionary<int, bool>();
        private Dictionary<int, bool> IsItemExistDict = new Dictionary<int, bool>();
        
        private object itemDictLock = new object();
        private List<string> _fullTags = new List<string>();
        private object _NewBundleDownloadProgressDictLock = new object();
        /// <summary>
        /// Per-name download state for the newer path, keyed by the name passed to
        /// _DownloadBundleByBundleFileInfo (a .bun bundle name or a single file name). An entry's
        /// presence and state decide whether another request for the same name starts a new
        /// download. GetDownloadProgress and GetDownloadFilesStatus count its Complete entries.
        /// Accessed under _NewBundleDownloadProgressDictLock.
        /// </summary>
        public Dictionary<string, NewBundleDownloadProgress> NewBundleDownloadProgressDict = new Dictionary<string, NewBundleDownloadProgress>();
        /// <summary>
        /// Bundle and file names that DownloadBundleByTag found to have no outdated zip. Later
        /// calls skip these names without asking nbus again, for the rest of this object's life.
        /// </summary>
        private List<string> UpdatedBundleInfoNameList = new List<string>();
        /// <summary>
        /// The check-and-download coroutines set this to short status text around their contest
        /// step.
        /// </summary>
        public string CurrentUpdateStatus = "Preparing update checking";
        private TagToDownload _tagToDownload = new TagToDownload(string.Empty, 0, false, true, null);

        /// <summary>
        /// Lazily created pool for the older path. It has the same worker limits and idle timeout
        /// as OmgBundleSTP but the lowest thread priority. Its work items are not tracked, so
        /// CancelAllDownload does not reach them; only ShutDownThreadPool does.
        /// </summary>
        private SmartThreadPool STP
        {
            get
            {
                if (_stp == null)
                {
                    var smartInfo = new STPStartInfo();
                    smartInfo.IdleTimeout = 10 * 1000;
                    smartInfo.MaxWorkerThreads = 4;
                    smartInfo.MinWorkerThreads = 1;
                    smartInfo.ThreadPriority = System.Threading.ThreadPriority.Lowest;
                    _stp = new SmartThreadPool(smartInfo);
                    _stp.ExceptionDelegate += Debug.LogException;
                }

                return _stp;
            }

        }

        /// <summary>
        /// The order matters. Tracked items are cancelled first, then each pool cancels all
        /// remaining queued and running work. Only then are the pools shut down without a forced
        /// abort, waiting up to 1000 ms each. Reading STP or OmgBundleSTP here creates a pool that
        /// did not exist yet. Both shutdowns share one try block, so an exception from the first
        /// skips the second.
        /// </summary>
        public void ShutDownThreadPool()
        {
            CancelAllDownload();
            
            STP.Cancel();
            OmgBundleSTP.Cancel();
            
            try
            {
                STP.Shutdown(false,1000);
                OmgBundleSTP.Shutdown(false,1000);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            
        }
        
        /// <summary>
        /// Logs a marker line and then the exception itself.
        /// </summary>
        public void OMGBundleUpdateService(Exception e)
        {
            Debug.Log("OMGBUS Exception");
            Debug.LogException(e);
        }

        /// <summary>
        /// Configures and captures the underlying service. The settings are 2x images, the current
        /// build platform, NowTextureQuality, the hash mode from GameController, minor versions
        /// ignored and requests made by app code. They are applied under id "omg" in container
        /// "default".
        /// </summary>
        public override void Init()
        {
            string omgID = "omg";

            var settings = new CheckForUpdateSettings()
            {
                ImageQuality = BundleUpdateService.ImageQuality._2x,
                Platform = BuildPlatform.GetCurrentPlatform(),
                TextureQuality = NowTextureQuality,
                VersionHashMode = GameController.Instance.BundleVersionHashCode,
                IgnoreMinorVersion = true,
                RequestMethod = GeneralBundleUpdateServiceWebService.RequestMethods.AppCode
            };
            
            var containerName = "default";

            this.ApplySettings(omgID, settings, containerName);
            // Must come after ApplySettings. UseNewBundleUpdateService on the next line reads
            // _pbus, and so does almost every other member.
            _pbus = ParallelBundleUpdateService;

            // Older path only: routes service log lines to LogTofile and limits the primary
            // download stream to initial, outdated, common and level bundles.
            if (!UseNewBundleUpdateService)
            {
                ParallelBundleUpdateService.LogCallbackHandler += LogTofile;

                var stream = _pbus.PrimaryDownloadStream;
                stream.SetAcceptedBundleTypes(new List<ParallelBundleUpdateService.BundleTypes>()
                {
                    ParallelBundleUpdateService.BundleTypes.Initial,
                    ParallelBundleUpdateService.BundleTypes.Outdated,
                    ParallelBundleUpdateService.BundleTypes.Common,
                    ParallelBundleUpdateService.BundleTypes.Level
                });

            }
        }

        /// <summary>
        /// The body is empty, so log lines routed here in Init are discarded.
        /// </summary>
        public void LogTofile(string msg)
        {
        }

        /// <summary>
        /// Static counter of OnEnterGame calls that reached a listener. It is shared across
        /// instances and not reset in this class.
        /// </summary>
        public static int OnEnterGameCall;

        /// <summary>
        /// Forwards each statistics event raised by _pbus to statService, passing true as the third
        /// argument. Each call adds another handler, so calling it twice sends every event twice.
        /// Init must have run first, because _pbus is dereferenced without a check.
        /// </summary>
        public void SetLogEvent(EvdaFen.Diagnostics.StatisticsCollector statService)
        {
            _pbus.StatisticsCollector.LogEvent += (eventName, param) =>
            {
                statService.LogEvent(eventName, param, true);
            };
        }

        /// <summary>
        /// The listener is stored before SetupAsync starts, so OnSetupStart and the setup progress
        /// coroutine can already report to it. Before Init only the listener is stored.
        /// </summary>
        public void SetupBundleUpdateService(IOmgBundleUpdateServiceCallback cb)
        {
            _callback = cb;
            if (_pbus != null)
            {
                _pbus.SetupAsync();
            }
        }

        /// <summary>
        /// After this the launch hooks still do their own work but report nothing to a listener.
        /// </summary>
        public void RemoveCB()
        {
            _callback = null;
        }

        /// <summary>
        /// Notifies the listener, then starts OnSetupUpdateProcess on the main thread to poll setup
        /// progress.
        /// </summary>
        public override void OnSetupStart()
        {
            if (_callback != null)
            {
                _callback.OnSetupStart();
            }
            
            UIThreadDispatcher.Instance.EnqueueOnMainThread(OnSetupUpdateProcess()); 
        }

        public override void OnSetupFailure()
        {
            if (_callback != null)
            {
                _callback.OnSetupFailure();
            }
        }

        public override void OnSetupComplete()
        {
            if (_callback != null)
            {
                _callback.OnSetupComplete();
            }
        }

        /// <summary>
        /// Fetches the setup progress object once, then re-reads its State every 0.1 seconds and
        /// forwards Progress to the listener. The loop ends only when that object's State becomes
        /// Complete or Error; the value at that moment is not forwarded.
        /// </summary>
        IEnumerator OnSetupUpdateProcess()
        {
            var currentProgress = _pbus.GetSetupProgress();

            while (currentProgress.State != ProgressState.Complete &&
                   currentProgress.State != ProgressState.Error)
            {
                if (_callback != null)
                {
                    _callback.OnSetupUpdateProcess(currentProgress.Progress);
                }

                yield return new ContinueAfterSeconds(0.1f);
            }
        }

        /// <summary>
        /// This and the other small public entry points below do nothing before Init, when _pbus is
        /// still null.
        /// </summary>
        public void AsyncCheckForUpdate()
        {
            if (_pbus != null)
            {
                _pbus.AsyncCheckForUpdate();
            }
        }

        public int count = 0;

        public void AsyncCheckInitialBundle()
        {
            if (_pbus != null)
            {
                _pbus.AsyncCheckInitialBundle();
            }
        }

        /// <summary>
        /// Maps the VIP level to its configured bundle level and queues that level's bundle.
        /// Example: a VIP level whose config has BundleLevel 12 queues "level-12".
        /// </summary>
        public void DownloadVipItem(int vipLevel)
        {
            VIPLevelConfig config = GameController.Instance.UserDataService.GetVIPLevelConfig(vipLevel);
            int configLevel = config.BundleLevel;
            this._downloadLevelBundle(configLevel);
        }

        /// <summary>
        /// Uses Level directly as the number of the level bundle.
        /// </summary>
        public void DownloadMysterySetItem(int Level)
        {
            this._downloadLevelBundle(Level);
        }

        public void TryCheckForUpdate()
        {
            if (_pbus != null)
            {
                _pbus.TryCheckForUpdate();
            }
        }

        /// <summary>
        /// Notifies the listener and starts a main-thread coroutine that polls check-for-update
        /// progress every 0.1 seconds.
        /// </summary>
        public override void OnCheckForUpdateStart()
        {
            if (_callback != null)
            {
                _callback.OnCheckForUpdateStart();
            }
            
            UIThreadDispatcher.Instance.EnqueueOnMainThread(OnCheckForUpdateProcess());
        }

        /// <summary>
        /// CheckForUpdateRetry also calls this when a retry is refused, so the listener hears about
        /// that failure too.
        /// </summary>
        public override void OnCheckForUpdateFailure()
        {
            if (_callback != null)
            {
                _callback.OnCheckForUpdateFailure();
            }

            Debug.LogError("OnCheckForUpdateFailure");
        }

        /// <summary>
        /// On the older path this only forwards completion. On the newer path it decides what must
        /// finish before the game is entered. If nbus reports both outdated and initial bundles
        /// downloaded, nothing is waited for; otherwise the outdated initial names listed by nbus
        /// are downloaded first.
        /// </summary>
        public override void OnCheckForUpdateComplete()
        {
            if (!UseNewBundleUpdateService)
            {
                if (_callback != null)
                {
                    _callback.OnCheckForUpdateComplete();
                }
                return;
            }
              
            try
            {
                // Records both nbus flags so that other code can read them after this call.
                IsOutdatedBundlesDownloaded = _pbus.nbus.IsOutdatedBundleDownloaded;
                IsInitialBundleDownloaded = _pbus.nbus.IsInitialBundleDownloaded;
                if (!_pbus.nbus.IsOutdatedBundleDownloaded || !_pbus.nbus.IsInitialBundleDownloaded)
                {
                    // Names from nbus that the initial stage still needs; each is downloaded below
                    // and counted toward entering the game.
                    var list = _pbus.nbus.OutdatedInitialBundleInfoNameList;

                    int initialBundleTotalCount = 0;
                    int downloadedInitialBundleCount = 0;
                    var bundleFileInfoDictLock = new object();
                    var outdatedBundleFileListLock = new object();

                    var outdatedBundleFileName = new List<string>();

                    
                    var tagBundleInfos = new Dictionary<string, List<BundleInfo>>();
                    var needDownloadBundleFileName = new List<string>();
                    var downloadedBoundleFileName = new List<string>();
                    var waitToDownloadBoundleFileName = new List<string>();
                    
                    var initialBundleInfos = BundleInfoDB.Instance.GetBundleInfosByTag("initial-bundle");
                    var initialBundleNameList = initialBundleInfos.Select(x => x.BundleName).ToList();
                    var initialFileNameList = initialBundleInfos.Select(x => x.FileName).ToList();
                    
                    // An empty list means nothing is outstanding, so the game is entered right
                    // away. The EnterGame stage is logged as started before, and as completed
                    // after, OnEnterGame runs on the main thread. The loop below then does
                    // nothing.
                    if (list.Count == 0)
                    {
                        _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame
                            , BundleUpdateServiceStatisticsCollector.ProgressState.Start);
                        EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                        {
                            this.OnEnterGame();
                            _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame
                                , BundleUpdateServiceStatisticsCollector.ProgressState.Complete);
                        });
                    }
                    
                    // Without a connection, an alert with code "4001" is shown on the main thread,
                    // but the downloads below are still queued. Each of them then fails at once,
                    // because _DownloadBundleByBundleFileInfo calls OnError when no connection is
                    // available.
                    if (!HttpRequest.IsInternetConnectionAvailable)
                    {
                        UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                        {
                            var userInteraction = Mvx.Resolve<IMvxUserInteraction>();
                            userInteraction.ShowAlert<AlertView>(AlertFactory.CreateConnectionFailedAlert("4001"), (alert) =>
                            {
                            });
                        });
                    }

                    var DiskSpaceAvailable = BundleUpdateService.DiskSpaceAvailable;
                    // The InitialBundle stage start is logged only when there is something to
                    // download, matching the Complete logged in the completion handler below.
                    if (list.Count > 0)
                    {               
                        _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.InitialBundle,BundleUpdateServiceStatisticsCollector.ProgressState.Start);
                    }

                    // Set before any download starts, so every completion divides by the full
                    // count. Example: with 4 files, the third completion reports 3/4 = 0.75 to
                    // both OnInitialDownloadProcess and OnCheckForUpdateProcess.
                    initialBundleTotalCount = list.Count;
                          
                    for (int i = 0; i < list.Count; i++)
                    {
                        var fileName = list[i];
                        var newBundleProgress = new NewBundleProgress();
                        // Runs once per completed file, possibly on a download thread. The shared
                        // counter is updated under bundleFileInfoDictLock so that concurrent
                        // completions do not lose increments.
                        newBundleProgress.OnComplete += () =>
                        {
                            lock (bundleFileInfoDictLock)
                            {
                                downloadedInitialBundleCount += 1;
                                if (this._callback != null)
                                {
                                    float initialDownloadProgress = (float)downloadedInitialBundleCount / (float)initialBundleTotalCount;
                                    this._callback.OnInitialDownloadProcess(initialDownloadProgress);
                                    this._callback.OnCheckForUpdateProcess(initialDownloadProgress);
                                }
                                
                                // When the last file completes, the InitialBundle stage is closed
                                // and the game is entered on the main thread. The return skips the
                                // outdated-list check below.
                                if (initialBundleTotalCount == downloadedInitialBundleCount)
                                {
                                    _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.InitialBundle,
                                        BundleUpdateServiceStatisticsCollector.ProgressState.Complete);
                                    _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame,
                                        BundleUpdateServiceStatisticsCollector.ProgressState.Start);

                                    EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                                    {
                                        this.OnEnterGame();
                                        _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame,
                                            BundleUpdateServiceStatisticsCollector.ProgressState.Complete);
                                    });
                                    return;
                                }
                            }
                            
                            lock (outdatedBundleFileListLock)
                            {
                                if (outdatedBundleFileName.Contains(fileName))
                                {
                                    outdatedBundleFileName.Remove(fileName);
                                    if (outdatedBundleFileName.Count <= 0 && IsInitialBundleDownloaded)
                                    {
                                        _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame, 
                                            BundleUpdateServiceStatisticsCollector.ProgressState.Start);
                                        EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                                        {
                                            this.OnEnterGame();
                                            _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame, 
                                                BundleUpdateServiceStatisticsCollector.ProgressState.Complete);
                                        });
                                    }
                                }
                            }
                         
                        };
                        
                        // A failed file only logs here. It never increments
                        // downloadedInitialBundleCount, so this handler does not reach the
                        // enter-game branch because of that file.
                        newBundleProgress.OnError += OnBundleDownloadError;
                        
                        // Each download starts from the main thread. fileName and
                        // newBundleProgress are declared inside the loop, so each queued lambda
                        // captures its own values.
                        EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                        {
                            _DownloadBundleByBundleFileInfo(fileName, newBundleProgress);
                        });
                    }
                    
                }
                else//Is not down load any thing enter game directly
                {
                    // Both nbus flags are true, so there is nothing to wait for and the game is
                    // entered immediately.
                    _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame,
                        BundleUpdateServiceStatisticsCollector.ProgressState.Start);
                    UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                    {
                        this.OnEnterGame();
                        _pbus.StatisticsCollector.LogLaunchingStage(BundleUpdateServiceStatisticsCollector.LaunchStage.EnterGame,
                            BundleUpdateServiceStatisticsCollector.ProgressState.Complete);
                    });
                }

            }
            catch (Exception e)
            {
                // Exceptions are only logged; the listener is not told, and OnEnterGame is not
                // called from this method after the failure.
                Debug.LogException(e);
            } 

        }
        
        /// <summary>
        /// Shared OnError target for the initial-download and check-and-download progress objects;
        /// it only logs.
        /// </summary>
        private void OnBundleDownloadError()
        {
            Debug.LogError("OnBundleDownloadError");
        }
        
        private long GetDiskSpaceRequired()
        {
            return 0;
        }
        
        /// <summary>
        /// Same polling as OnSetupUpdateProcess, applied to the check-for-update progress.
        /// </summary>
        IEnumerator OnCheckForUpdateProcess()
        {
            var currentProgress = _pbus.GetCheckForUpdateProgress();
            
            while (currentProgress.State != ProgressState.Complete &&
                   currentProgress.State != ProgressState.Error)
            {
                if (_callback != null)
                {
                    _callback.OnCheckForUpdateProcess(currentProgress.Progress);
                }

                yield return new ContinueAfterSeconds(0.1f);
            }
        }

        /// <summary>
        /// When the service refuses the retry, the failure hook runs so the listener can react, for
        /// example by offering another attempt.
        /// </summary>
        public void CheckForUpdateRetry()
        {
            if (!_pbus.RetryCheckForUpdate())
            {
                OnCheckForUpdateFailure();
            }
        }

        /// <summary>
        /// Notifies the listener and starts polling initial-download progress on the main thread.
        /// </summary>
        public override void OnInitialDownloadStart()
        {
            if (_callback != null)
            {
                _callback.OnInitialDownloadStart();
            }
            
            UIThreadDispatcher.Instance.EnqueueOnMainThread(OnInitialDownloadProcess());
        }

        public override void OnInitialDownloadFailure()
        {
            if (_callback != null)
            {
                _callback.OnInitialDownloadFailure();
            }

            Debug.LogError("OnInitialDownloadFailure");
        }

        public override void OnInitialDownloadComplete()
        {
            if (_callback != null)
            {
                _callback.OnInitialDownloadComplete();
            }
        }

        /// <summary>
        /// Polls every 0.5 seconds, slower than the 0.1 seconds of the other two coroutines.
        /// NotEnoughContentToProceedAndNoInternetConnection also starts this coroutine after a
        /// successful retry.
        /// </summary>
        IEnumerator OnInitialDownloadProcess()
        {
            var currentProgress = _pbus.GetInitialDownloadProgress();

            while (currentProgress.State != ProgressState.Complete &&
                   currentProgress.State != ProgressState.Error)
            {
                if (_callback != null)
                {
                    _callback.OnInitialDownloadProcess(currentProgress.Progress);
                }

                yield return new ContinueAfterSeconds(0.5f);
            }
        }

        /// <summary>
        /// Resumes the interrupted download. A refusal is reported through
        /// OnInitialDownloadFailure, which also logs an error.
        /// </summary>
        public void InitialDownloadRetry()
        {
            if (!_pbus.ResumeDownload())
            {
                OnInitialDownloadFailure();
            }
        }

        /// <summary>
        /// Besides notifying the listener, this leaves a breadcrumb for the crash reporter.
        /// </summary>
        public override void OnNotEnoughContentToProceedAndNoInternetConnection()
        {
            if (_callback != null)
            {
                _callback.OnNotEnoughContentToProceedAndNoInternetConnection();
            }
            
            EvdaFenCrashReporter.Instance.LogBreadCrumbs("OnNotEnoughContentToProceedAndNoInternetConnection");
        }

        /// <summary>
        /// Retries the check. If the service accepts, polling of initial-download progress restarts
        /// on the main thread; otherwise the no-content hook runs again.
        /// </summary>
        public void NotEnoughContentToProceedAndNoInternetConnection()
        {
            if (!_pbus.RetryCheckForUpdate())
            {
                OnNotEnoughContentToProceedAndNoInternetConnection();
            }
            else
            {
                UIThreadDispatcher.Instance.EnqueueOnMainThread(OnInitialDownloadProcess());
            }
        }

        /// <summary>
        /// The static counter moves only when a listener is set, so it counts delivered enter-game
        /// notifications.
        /// </summary>
        public override void OnEnterGame()
        {
            if (_callback != null)
            {
                OnEnterGameCall++;
                _callback.OnEnterGame();

            }
        }

        /// <summary>
        /// Older path only. Before activating background download, it sets the shared extract
        /// timeout from the core count: 50 on two or fewer processors, 30 otherwise. Nothing
        /// happens before Init or while a background download is already running.
        /// </summary>
        public void StartBackgroundDownload()
        {
            if (_pbus != null && UseNewBundleUpdateService) return;
            
            if (_pbus != null && !_pbus.IsBackgroundDownloading)
            {
                if(EvdaFen.SystemInfo.ProcessorCount <= 2)
                {
                    BundleUpdateService.ExtractTimeout = 50;
                }
                else
                {
                    BundleUpdateService.ExtractTimeout =30;
                }
                _pbus.ActivateBackgroundDownload();
               
            }
        }

        public bool IsTagExist(string bundleTag)
        {
            return _pbus.CheckTag(bundleTag);
        }

        /// <summary>
        /// Cached lookup under DictLock. Example: the first call for "level-5" while that bundle is
        /// not ready increments count to 1 and caches nothing. Once the bundle is ready, the next
        /// call stores true and later calls return it without asking _pbus. count therefore counts
        /// uncached lookups.
        /// </summary>
        public bool IsBundleExist(string bundleTag)
        {
            lock (DictLock)
            {
                var newTag = new string[] { bundleTag };
                if (BundleExistDict.ContainsKey(bundleTag))
                {
                    return BundleExistDict[bundleTag];
                }
                else
                {
                    count++;
                    bool exist = IsBundleExist(newTag);
                    if (exist)
                    {
                        BundleExistDict.Add(bundleTag, true);    
                    }
                    return exist;
                }
                
            }
        }
        /// <summary>
        /// Returns false before Init; otherwise asks the service whether every given tag is ready.
        /// </summary>
        public bool IsBundleExist(string[] bundleTag)
        {
            if (_pbus == null)
            {
                return false;
            }
            
            return _pbus.IsBundleReady(bundleTag);
        }

        /// <summary>
        /// Older path only; wraps the single tag in an array. The array overload below has no such
        /// check.
        /// </summary>
        public void StartDownloadBundle(string bundleTag)
        {
            if (UseNewBundleUpdateService) return;
            
            var newTag = new string[] { bundleTag };
            StartDownloadBundle(newTag);
        }

        /// <summary>
        /// Queues the request on STP. The tags are copied into a new array, background download is
        /// started if needed, and then the service downloads them, so none of this runs on the
        /// caller's thread.
        /// </summary>
        public void StartDownloadBundle(string[] bundleTag)
        {
            STP.QueueWorkItem(() =>
            {
                List<string> newTag = new List<string>();
                
                foreach (string tag in bundleTag)
                {
                    var temp = new string[] { tag };
                    newTag.Add(tag);
                }

                StartBackgroundDownload();
                _pbus.DownloadBundle(newTag.ToArray());
            });
            
        }

        /// <summary>
        /// Returns a percentage as an int: 100 when the tag already exists, 0 when the service has
        /// no progress for it, and otherwise Progress times 100, truncated. Example: Progress 0.456
        /// gives 45.
        /// </summary>
        public int GetDownloadProcess(string tag)
        {
            Debug.Log("GetDownloadProcess");

            if (IsBundleExist(tag))
            {
                return (int)100f;
            }
            
            var progress = _pbus.GetBundleDownloadProgress(new string[] { tag });
            if(progress == null)
            {
                return 0;
            }

            return (int)(progress.Progress * 100);
        }

        /// <summary>
        /// The outputs default to 0 and Idle, which is what callers see when the service has no
        /// progress object for the tag.
        /// </summary>
        public void GetDownloadProcessInfoByTag(string tag, out float process, out ProgressState ps)
        {
            Debug.Log("GetDownloadProcessInfoByTag");

            process = 0f;
            ps = ProgressState.Idle;

            var progress = _pbus.GetBundleDownloadProgress(new string[] { tag });
            if (progress != null)
            {
                ps = progress.State;
                process = progress.Progress;
            }
        }

        private List<string> _allBundleTags; 
        /// <summary>
        /// Loaded once, on first read, from nbus on the newer path or from _pbus on the older one.
        /// The list is then reused, so the path active at the first read decides the source.
        /// </summary>
        public List<string> AllBundleTags
        {
            get
            {
                if (UseNewBundleUpdateService)
                {
                    if (_allBundleTags == null)
                    {
                        _allBundleTags = _pbus.nbus.GetAllTags();
                    }
                }
                else
                {
                    if (_allBundleTags == null)
                    {
                        _allBundleTags = _pbus.GetAllTags();
                    }
                }
                return _allBundleTags;
            }
        }
        
        /// <summary>
        /// Tag and key formats filled with an id. Example: ContestBgTag with contest id 12 gives
        /// "contest-bg-12". ContestAssetTag and ContestItemTag produce the same text.
        /// </summary>
        public const string ContestBgTag = "contest-bg-{0}";
        public const string ContestAssetTag = "contest-item-{0}";
        public const string ContestAssetThumbnailTag = "contest-item-thumbnails-{0}";
        /// <summary>
        /// DownloadBundlePriority_new fills this with a yyyyMMdd date, giving "daily_item_"
        /// followed by eight digits.
        /// </summary>
        public const string DailyItemKey = "daily_item_{0}";
        private const string shopBundleKey = "shop-{0}";
        public const string ItemAsset = "item-textures-{0}";
        public const string ItemAssetThumbnail = "item-thumbnails-{0}";
        /// <summary>
        /// Checks three sources in order. First the id cache. Then whether nbus recorded the
        /// contest-bg tag as downloaded, which also sets the contest's flag. Then whether the
        /// moodboard file exists. The last two checks cache a positive result by contest id, but
        /// the file check does not set the contest's flag.
        /// </summary>
        public bool IsContestBgDownloaded(Contest contest)
        {
            if (IsContestBgDownloadedDict.ContainsKey(contest.ContestId))
            {
                return true;
            }

            if (_pbus.nbus.IsBundleDownloadedByTag(string.Format(ContestBgTag, contest.ContestId)))
            {
                if (!IsContestBgDownloadedDict.ContainsKey(contest.ContestId))
                {
                    IsContestBgDownloadedDict.Add(contest.ContestId, true);
                }

                contest.IsContestBGDownloaded = true;
                return true;
            }
            else
            {
                if (FileRequestManager.FileExists(contest.MoodboardPath))
                {
                    if (!IsContestBgDownloadedDict.ContainsKey(contest.ContestId))
                    {
                        IsContestBgDownloadedDict.Add(contest.ContestId, true);
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        public const string ContestItemTag = "contest-item-{0}";
        /// <summary>
        /// Not cached; each call asks nbus about the contest-item tag.
        /// </summary>
        public bool IsContestItemDownloaded(int contestId)
        {
            
            if (_pbus.nbus.IsBundleDownloadedByTag(string.Format(ContestItemTag, contestId)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Number of background-download restarts made by RetryDownloadBundle. That method caps it
        /// at 20, and it is not reset in this class.
        /// </summary>
        public int RetryCount = 0;
        
        /// <summary>
        /// Progress object of the last older-path bulk download started by CheckAndDownloadBundles.
        /// </summary>
        private EvdaFen.WebService.BundleDownloadProgress BackupRestoreProgress;
        /// <summary>
        /// An item counts as present when both its efa file and its thumbnail exist. A positive
        /// answer is cached by item id under itemDictLock; a negative one is checked again on the
        /// next call.
        /// </summary>
        public bool IsItemExist(Item item)
        {
            if (IsItemExistDict.ContainsKey(item.ItemId))
            {
                return true;
            }

            var efaExist = FileRequestManager.FileExists(item.EfaFileName);
            var thumbnailExist = FileRequestManager.FileExists(item.Thumbnail);

            if (efaExist && thumbnailExist)
            {
                lock (itemDictLock)
                {
                    if (!IsItemExistDict.ContainsKey(item.ItemId))
                    {
                        IsItemExistDict.Add(item.ItemId, true);
                    }
                } 
                
                return true;
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// The first flag is set while a check-and-download coroutine works out what to fetch. The
        /// Complate flag is set once the downloads are about to start.
        /// </summary>
        public bool IsCalculatingOutdatedBundle = false;
        public bool IsCalculatingOutdatedBundleComplate = false;
        /// <summary>
        /// Step counter advanced by the check-and-download coroutines and shown by
        /// GetCalculatingProgress against TotalCheckForBundleTask. Each of the two coroutines
        /// advances it nine times when it runs through to the download step, matching 9. It is not
        /// reset here, so a second run shows values above the total.
        /// </summary>
        public int CurrentCompletedCheckForBundleTask = 0;
        public int TotalCheckForBundleTask = 9;
        /// <summary>
        /// Serialises the all-complete check in the completion handler of
        /// CheckAndDownloadBundlesNBUS.
        /// </summary>
        private object NeedToDownloadBundleNameLock = new object();
        
        /// <summary>
        /// Runs DownloadBundlePriority_new on OmgBundleSTP and tracks the handle so that
        /// CancelAllDownload can cancel it.
        /// </summary>
        public void DownloadBundlePriority_Threaded(int level)
        {
            OmgBundleSTPTasks.Add(OmgBundleSTP.QueueWorkItem(() =>
            {
                DownloadBundlePriority_new(level);
            }));
        }
        
        /// <summary>
        /// Starts newer-path downloads in a fixed order, which is also the order in which
        /// DownloadBundleByTag begins them. The order is: open shops unlocked at or below level,
        /// the seasonal tag, four days of daily items, background and assets for enterable
        /// contests, a limited number of votable contests, level bundles, and then assets of up to
        /// 20 finished contests. Each request runs on the calling thread until its download is
        /// handed to nbus.
        /// </summary>
        public void DownloadBundlePriority_new(int level)
        {
            List<TagToDownload> justDownloadTag = new List<TagToDownload>();
            string bundleTag = String.Empty;
            
            //Priority 1: Shops
            var boutiques = GameController.Instance.UserDataService.BoutiqueList;
            if (boutiques != null)
            {
                for (int i = 0; i < boutiques.Count; i++)
                {
                    Boutique boutique = boutiques[i];
                    if (boutique.UnlockLevel <= level)
                    {
                        // EndTime equal to DateTime.MinValue means the shop has no end, so only
                        // shops whose end time has passed are skipped.
                        if (boutique.EndTime > DateTime.MinValue && boutique.EndTime < DateTime.Now)
                        {
                            continue;
                        }
                        bundleTag = string.Format(shopBundleKey, boutique.BoutiqueId);
                        DownloadBundleByTag(bundleTag, null, lvl: 0, forceDownload: false, checkDownloaded: false);
                    }
                }
            }
            else
            {
                Debug.Log("boutique list is null");
            }
            
            //Priority seasonal
            bundleTag = "seasonal";
            // Seasonal content is requested whatever the level.
            DownloadBundleByTag(bundleTag, null, lvl: 0,forceDownload: false , checkDownloaded: true);
            
            //Priority daily
            for (int i = 0; i < 4; i++)
            {
                // Daily tags cover the server start day and the three following days (AddDays 0 to
                // 3), each formatted as yyyyMMdd.
                bundleTag = string.Format(DailyItemKey, GameTime.StartGameServerTime.AddDays(i).ToString("yyyyMMdd"));
                DownloadBundleByTag(bundleTag, null, lvl: 0,forceDownload: false , checkDownloaded: true);
            }
            
            // Cap on votable contests: 2, or 10 on one particular load location.
            int maxDownload = 2;
            if (HttpRequest.CurrentLoadLocation == HttpRequest.LoadLocation.EvdaFenACP)
            {
                maxDownload = 10;
            }
            
            //Priority 2: Currently Running contests
            var enterableContests = GameController.ContestService.GetEnterList();
            
            // For each enterable contest, the background and asset bundles are requested with
            // progress objects whose completion sets the matching flag on that contest. contest is
            // declared inside the loop, so each closure sets its own contest.
            for (int i = 0; i < enterableContests.Count; i++)
            {
                var contest = enterableContests[i];
                bundleTag = string.Format(ContestBgTag, contest.ContestId);
                var tempProgress3 = new NewBundleProgress();
                tempProgress3.OnComplete += () =>
                {
                    contest.IsContestBGDownloaded = true;
                };
                
                DownloadBundleByTag(bundleTag, tempProgress3, lvl: 0,forceDownload: false , checkDownloaded: true);

                bundleTag = string.Format(ContestAssetTag, contest.ContestId);

                var tempProgress4 = new NewBundleProgress();
                tempProgress4.OnComplete += () =>
                {
                    contest.IsContestRewardDownloaded = true;
                };
                
                DownloadBundleByTag(bundleTag, tempProgress4, lvl: 0,forceDownload: false , checkDownloaded: true);
            }
            
            //Priority 2: Active contest that I did not join.
            var votableContests = GameController.ContestService.GetVoteList().OrderBy(x => x.AverageVotedCount).ToList();
            enterableContests = votableContests;
            
            var downloadCount = 0;
            //Download top 2 popular contest
            for (int i = 0; i < enterableContests.Count; i++)
            {
                var contest = enterableContests[i];
                
                bundleTag = String.Format(ContestBgTag, contest.ContestId);

                var tempProgress3 = new NewBundleProgress();
                tempProgress3.OnComplete += () =>
                {
                    contest.IsContestBGDownloaded = true;
                };
                
                DownloadBundleByTag(bundleTag, tempProgress3, lvl: 0,forceDownload: false , checkDownloaded: true);
                
                bundleTag = string.Format(ContestAssetTag, contest.ContestId);

                var tempProgress4 = new NewBundleProgress();
                tempProgress4.OnComplete += () =>
                {
                    contest.IsContestRewardDownloaded = true;
                };
                
                DownloadBundleByTag(bundleTag, tempProgress4, lvl: 0,forceDownload: false , checkDownloaded: true);
                
                downloadCount++;
                // Example: with 5 votable contests and maxDownload 2, the first two in the sorted
                // list are requested and the loop stops.
                if(maxDownload > 0 && downloadCount >= maxDownload)
                {
                    break;
                }
            }
            

            //Priority 3: Bundle up to target level
            Debug.Log("bundle level:" + GameController.Instance.BundleDownloadLevel);
            // Inclusive range from level up to the user's level plus the extra download levels.
            // Example: level 5, UserLevel 5 and BundleDownloadLevel 2 request level-5, level-6 and
            // level-7.
            for (int i = level; i <= GameController.Instance.UserDataService.UserData.UserLevel + GameController.Instance.BundleDownloadLevel ; i++)
            {
                bundleTag = String.Format("level-{0}",i);
                DownloadBundleByTag(bundleTag, null, lvl: i,forceDownload: false , checkDownloaded: true);
            }
            // Then queues level bundles from level down to 1 through _downloadLevelBundle, each as
            // a tracked OmgBundleSTP work item.
            DownloadLevelBundleStartGame(level);


            //Priority 4: Not Downloaded Joined Contest item
            enterableContests = new List<Contest>(GameController.ContestService.AllFinishContestList);
            
            // Only finished contests whose asset tag nbus has not recorded yet count toward the
            // limit of 20. Contests already downloaded have their id added to DownloadedContestId
            // instead.
            downloadCount = 0;
            var maxContestItemDownload = 20;
            
            for (int i = 0; i < enterableContests.Count; i++)
            {
                var contest = enterableContests[i];
                var isSuccess = false;

                bundleTag = String.Format(ContestAssetTag, contest.ContestId);
                if (!_pbus.nbus.IsBundleDownloadedByTag(bundleTag))
                {
                    var tempProgress4 = new NewBundleProgress();
                    tempProgress4.OnComplete += () =>
                    {
                        contest.IsContestRewardDownloaded = true;
                    };
                    
                    DownloadBundleByTag(bundleTag, tempProgress4, lvl: 0,forceDownload: false , checkDownloaded: false);
                    isSuccess = true;
                }
                else if (!GameController.ContestService.DownloadedContestId.Contains(contest.ContestId))
                {
                    GameController.ContestService.DownloadedContestId.Add(contest.ContestId);
                }

                
                if (isSuccess)
                {
                    downloadCount++;
                }

                if (downloadCount >= maxContestItemDownload)
                {
                    break;
                }
                
            }
        }
        
        /// <summary>
        /// Older-path counterpart; returns at once on the newer path. Votable contests come first
        /// with limit 0, which _downloadVotableContests treats as no limit unless the load location
        /// raises it to 10. Then come level + 1, enterable contests, level + 2 upward, joined
        /// finished contests, and up to 20 finished contests.
        /// </summary>
        public void DownloadBundlePriority(int level)
        {
            if (UseNewBundleUpdateService) return;
            
            //Priority 1: Vote able contests
            _downloadVotableContests(0);
            
            //Priority 2: Bundle up to target level
            _downloadLevelBundle(level + 1);
        
            //Priority 3: Currently Running contests
            _downloadEnterableContests();
            
            DownloadLevelBundleLevelUp(level + 2);
            
            //Priority 4: Not Downloaded Joined Contest item
            _downloadJoinedFinishContestAssets();
            
            // Downloads up to three days worth of asset from all completed contest
            _downloadFinishedContestAssets(20);
        }

        /// <summary>
        /// Walks downward from level to 1, so the current level's bundle is queued first. Example:
        /// level 3 queues levels 3, 2 and 1.
        /// </summary>
        public void DownloadLevelBundleStartGame(int level)
        {
            for (int i = level; i >= 1 ; i--)
            {
                _downloadLevelBundle(i);
            }
        }
        
        /// <summary>
        /// Logs the bundle download level once per instance, then queues each level from level up
        /// to UserLevel + BundleDownloadLevel. The loop does nothing when level is already above
        /// that bound.
        /// </summary>
        public void DownloadLevelBundleLevelUp(int level)
        {
            if(!sentStats)
            {
                sentStats = true;
                Mvx.Resolve<StatisticsService>().LogBundleDownloadLevel();
            }
            
            for (int i = level; i <= GameController.Instance.UserDataService.UserData.UserLevel + GameController.Instance.BundleDownloadLevel ; i++)
            {
                _downloadLevelBundle(i);
            }
        }
        
        /// <summary>
        /// Queues three independent checks on OmgBundleSTP, each tracked for cancellation: contest
        /// reward items, mystery sets the user holds, and level bundles up to the user's level.
        /// They only update flags and caches; nothing is downloaded. Each loop stops early when its
        /// work item is cancelled.
        /// </summary>
        public void PreCheckBundleDownloaded()
        {
            var cachedTask = OmgBundleSTPTasks;
            var cachedPool = OmgBundleSTP;
            
            cachedTask.Add(cachedPool.QueueWorkItem(() =>
            {
                //预查一下玩家已押注Contest的兑换物品的bundle是否都下载完成
                var list = GameController.Instance.ContestService.GetCheatAllContestList();
                List<Contest> haveDownloadedContest = new List<Contest>();
                List<Contest> downloadingContest = new List<Contest>();

                // An empty contest list is only logged; both loops below then do nothing.
                if (list.Count == 0)
                {
                    Debug.Log("all contest count is 0");
                }
                
                foreach (var contest in list)
                {
                    // Only contests whose great reward is an item are considered. Contests whose
                    // item the user has unlocked are placed before the rest.
                    if (contest.RewardGreatType == "item")
                    {
                        var item = contest.RewardGreatValue;

                        if (GameController.Instance.UserDataService.HasUserUnlockItem("item", item))
                        {
                            haveDownloadedContest.Add(contest);
                        }
                        else
                        {
                            downloadingContest.Add(contest);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                haveDownloadedContest.AddRange(downloadingContest);
                foreach (var contest in haveDownloadedContest)
                {
                    // Cancellation is checked before each contest, so CancelAllDownload can stop a
                    // long list partway through.
                    if (SmartThreadPool.IsWorkItemCanceled)
                    {
                        break;
                    }
                    // Reads through GameController.Instance rather than this, so the check uses
                    // whichever instance the controller holds.
                    if (GameController.Instance.OmgBundleUpdateService.IsContestItemDownloaded(contest.ContestId))
                    {
                        contest.IsContestRewardDownloaded = true;
                    }
                }
                
            }));
            
            //預查一下已拿到的mystery set的bundle是否都下載完成

            OmgBundleSTPTasks.Add(OmgBundleSTP.QueueWorkItem(() =>
            {
                var mysteryDict = GameController.Instance.MysteryService.FullMysterySetDict;
   
                // Marks each mystery set whose tag is recorded or whose image files are present.
                for (int i = 0; i < mysteryDict.Keys.Count; i++)
                {
                    if (SmartThreadPool.IsWorkItemCanceled)
                    {
                        break;
                    }
                    if (IsMysterySetDownloaded(mysteryDict.Keys.ElementAt(i)))
                    {
                        mysteryDict.Keys.ElementAt(i).IsMysterySetDownloaded = true;
                    }
                }

            }));
            
            
            OmgBundleSTPTasks.Add(OmgBundleSTP.QueueWorkItem(() =>
            {
            	for (int i = 1; i <= GameController.Instance.UserDataService.UserData.UserLevel; i++)
    	        {
                    if (SmartThreadPool.IsWorkItemCanceled)
                    {
                        break;
                    }
    	            // Called for its side effects. On the newer path, a downloaded level is added
    	            // to both level caches and may raise CurrentBundleLevel. Levels 1 to 3 return
    	            // true at once.
    	            IsLevelBundleDownloaded(i);
    	        }
            }));

            
            
        }

        private const string _MysterySetKey = "mystery_set_{0}";
        /// <summary>
        /// A mystery set counts as downloaded when nbus records its tag, or, failing that, when
        /// both its icon and its full image exist under streaming assets.
        /// </summary>
        public bool IsMysterySetDownloaded(MysterySet mysterySet)
        {
            bool mysterySetBundleDownloaded = _pbus.nbus.IsBundleDownloadedByTag(string.Format(_MysterySetKey, mysterySet.MysterySetId));
            if (!mysterySetBundleDownloaded)
            {
                bool mysterySetThumbnailExist = File.Exists(this.GetStreamingAssetPath(mysterySet.FullIconPath));
                bool mysterySetImageExist = File.Exists(this.GetStreamingAssetPath(mysterySet.FullImagePath));

                if (mysterySetThumbnailExist && mysterySetImageExist)
                {
                    return true;
                }
            }
            return mysterySetBundleDownloaded;
        }

        /// <summary>
        /// Runs on a ThreadService thread at lowest priority rather than on OmgBundleSTP, so
        /// CancelAllDownload does not reach it.
        /// </summary>
        public void DownloadMysterySet(int mysterySetId)
        {
            ThreadService.StartThread(String.Empty, () =>
            {
                this.DownloadBundleByTag(String.Format(_MysterySetKey, mysterySetId), null, lvl: 0, forceDownload: false, checkDownloaded: true);
            },Amib.Threading.WorkItemPriority.Lowest);
        }
        
        private const string _SpecialDealKey = "special_deal_{0}";
        /// <summary>
        /// Same rule as IsMysterySetDownloaded, using the deal's thumbnail and deal image.
        /// </summary>
        public bool IsSpecialDealDownloaded(OmgSpecialDeal specialDeal)
        {
            bool specialDealBundleDownloaded =
                _pbus.nbus.IsBundleDownloadedByTag(string.Format(_SpecialDealKey, specialDeal.SpecialDealId));
            if (!specialDealBundleDownloaded)
            {
                bool specialDealThumbnailExist =
                    File.Exists(this.GetStreamingAssetPath(specialDeal.SpecialDealInfo.GetThumbnail()));
                bool specialDealImageExist =
                    File.Exists(this.GetStreamingAssetPath(specialDeal.SpecialDealInfo.GetDealImage()));

                if (specialDealThumbnailExist && specialDealImageExist)
                {
                    return true;
                }
            }
            return specialDealBundleDownloaded;
        }
        private string GetStreamingAssetPath(string filePath)
        {
            return StoragePath.Instance.GetStreamingAssetsPath(filePath);
        }
        
        /// <summary>
        /// The completion action is attached before the work is queued, so it cannot miss a
        /// completion. The progress object invokes it, possibly on a download thread, and more than
        /// once when the tag maps to several names.
        /// </summary>
        public void DownloadSpecialDeal(int specialDealId, Action onCompleteAction = null)
        {
            var newBundleProgress = new NewBundleProgress();
            if (onCompleteAction != null)
            {
                newBundleProgress.OnComplete += onCompleteAction;
            }
            
            OmgBundleSTPTasks.Add(OmgBundleSTP.QueueWorkItem(() =>
            {
                this.DownloadBundleByTag(String.Format(_SpecialDealKey, specialDealId), newBundleProgress, lvl: 0, forceDownload: false, checkDownloaded: false);   
            }));
        }

        //For download pack items
        public void DownloadwUnlockEarlyDealBundle()
        {
            // For each early-unlock deal id, the newer path requests the deal's own tag. The older
            // path instead queues the level bundle at the deal's MinBundleLevel.
            for (var i = 0; i < GameController.Instance.UnlockEarlyDealIds.Length; i++)
            {
                var specialDealId = GameController.Instance.UnlockEarlyDealIds[i];
                
                if (this.UseNewBundleUpdateService)
                {
                    var bundleTag = string.Format(_SpecialDealKey, specialDealId);
                    Debug.Log("download early special deal : " + bundleTag);
                    this.DownloadBundleByTag(bundleTag, null, lvl: 0,forceDownload: false , checkDownloaded: true);
                }
                else
                {
                    var specialDeal = GameController.Instance.UserDataService.GetSpecialDeal(specialDealId);
                    _downloadLevelBundle(specialDeal.MinBundleLevel);
                }
                
            }
        }
        //For boost pack, saleoff offers ,browsing deal
        public void DownloadwAllDealBundle()
        {
            // Makes the same choice as above for every special deal that the user data service
            // lists.
            var specialDealList = GameController.Instance.UserDataService.GetSpecialDeals();
            for (int i = 0; i < specialDealList.Count; i++)
            {
                if (this.UseNewBundleUpdateService)
                {
                    this.DownloadBundleByTag(string.Format(_SpecialDealKey, specialDealList[i].SpecialDealId), null, lvl: 0,forceDownload: false , checkDownloaded: true);
                }
                else
                {
                    this._downloadLevelBundle(specialDealList[i].MinBundleLevel);
                }
            }
        }

        /// <summary>
        /// Logs one error entry combining the error type, message, progress and state of a failed
        /// older-path download.
        /// </summary>
        private void OnBundleError(IStateAndProgress obj)
        {
            var failedResult = "";
            failedResult += string.Format("Error Type: {0}\n", obj.ErrorType.ToString());
            failedResult += string.Format("Error Msge: {0}]n", obj.GetErrorMessage());
            failedResult += string.Format("Progress : {0}]n", obj.Progress.ToString());
            failedResult += string.Format("State : {0}]n", obj.State.ToString());
            
            Debug.LogError(failedResult);
        }
        
        private void _DownloadBundleByTags(Dictionary<string, int> tagsToDownloadWithLevel, NewBundleProgress newBundleProgress , bool forceDownload = false , bool needCheckDownloadHistory = true)
        {
            var tempProgress = new NewBundleProgress();
            tempProgress.OnError = newBundleProgress.OnError;
            tempProgress.OnProgressChanged = newBundleProgress.OnProgressChanged;
            tempProgress.OnComplete = () =>
            {
                var isAllComplete = true;
                foreach (var tag in tagsToDownloadWithLevel.Keys)
                {
                    if (!_pbus.nbus.IsBundleDownloadedByTag(tag))
                    {
                        isAllComplete = false;
                        break;
                    }
                }

                if (isAllComplete)
                {
                    newBundleProgress.OnComplete();
                }

            };
            
            //FileName
            List<string> allDownloadBundleInfoFileNames = new List<string>();
            
            //OutdatedBundle
            for (int i = 0 ;  i < allDownloadBundleInfoFileNames.Count ; i++)
            {
                List<string> outdatedBundles = _pbus.nbus.GetOutdatedBundleZipName(allDownloadBundleInfoFileNames[i], string.Empty);
                for (int j = 0; j < outdatedBundles.Count; j++)
                {
                    var OutdatedOneInfoName = outdatedBundles[j];
                    if (!string.IsNullOrEmpty(OutdatedOneInfoName))
                    {
                        if (!allDownloadBundleInfoFileNames.Contains(OutdatedOneInfoName))
                        {
                            allDownloadBundleInfoFileNames.Add(OutdatedOneInfoName);
                        }
                    }
                }
            }
            //Launch Outdated
            for (int i = 0; i < allDownloadBundleInfoFileNames.Count; i++)
            {
                lock (_NewBundleDownloadProgressDictLock)
                {
                    var keyValue = allDownloadBundleInfoFileNames[i];
                    if (!NewBundleDownloadProgressDict.ContainsKey(keyValue))
                    {
                        NewBundleDownloadProgressDict.Add(keyValue, new NewBundleDownloadProgress()
                        {
                            DownloadState = NewBundleDownloadProgress.BundleDownloadState.Outdated
                        });
                    }
                    else
                    {
                        Debug.Log("added before? " + keyValue);
                    }
                }
            }
            //download outdated bundle
            for (var i = 0; i < allDownloadBundleInfoFileNames.Count; i++)
            {
                _DownloadBundleByBundleFileInfo(allDownloadBundleInfoFileNames[i], newBundleProgress);
            }
            
            //fileName
            foreach (var tagAndLevel in tagsToDownloadWithLevel)
            {
                var tag = tagAndLevel.Key;
                var bundleInfo = BundleInfoDB.Instance.GetBundleInfosByTag(tag);
                if (bundleInfo.Count > 0)
                {
                    if (needCheckDownloadHistory)
                    {
                        if (_pbus.nbus.IsBundleDownloadedByTag(tag))
                        {
                            if (forceDownload)
                            {
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    for (int i = 0; i < bundleInfo.Count; i++)
                    {
                        var info = bundleInfo[i];
                        if (NewBundleDownloadProgressDict.ContainsKey(info.BundleName) || NewBundleDownloadProgressDict.ContainsKey(info.FileName))
                        {
                            continue;
                        }

                        var bundleFilenames = _pbus.nbus.GetOutdatedBundleZipName(info.BundleName, info.FileName);
                        for (int j =0; j < bundleFilenames.Count; j++)
                        {
                            var oneBundleFileName = bundleFilenames[j];
                            if (!string.IsNullOrEmpty(oneBundleFileName))
                            {
                                _DownloadBundleByBundleFileInfo(oneBundleFileName, newBundleProgress);                            
                            }
                        } 
                    }
                    
                }
            }
            
        }

        /// <summary>
        /// Core tag download on the newer path. The tag's bundle infos come from BundleInfoDB. With
        /// forceDownload, each file record is marked Outdated and its whole bundle is requested;
        /// otherwise nbus says which zips of each bundle are outdated. Every collected name goes to
        /// _DownloadBundleByBundleFileInfo with the same newBundleProgress, so its OnComplete can
        /// run once per name.
        /// </summary>
        public void DownloadBundleByTag(string bundleTag , NewBundleProgress newBundleProgress , int lvl = 0 , bool forceDownload = false , bool checkDownloaded = true)
        {
            var downloadedFileNames = new List<string>();

            // Logs only when called on the main thread.
            if (ThreadService.IsMainThread)
            {
                UnityEngine.Debug.LogFormat("tag:{0} , check downloaded:{1} , is main thread:{2} ",bundleTag,checkDownloaded , ThreadService.IsMainThread);
            }
            
            if (BundleInfoDB.Instance.GetBundleInfosByTag(bundleTag).Count > 0)
            {
                List<string> bundleInfoNames = new List<string>();
                
                var bundleInfoList = BundleInfoDB.Instance.GetBundleInfosByTag(bundleTag);
                // Example: infos A and B belong to bundle X and C to bundle Y. If nbus lists
                // "X.bun" as outdated and nothing for Y, the result is ["X.bun"]. Y and C are
                // remembered in UpdatedBundleInfoNameList and skipped on later calls.
                for (int i = 0; i < bundleInfoList.Count; i++)
                {
                    var info = bundleInfoList[i];
                    if (forceDownload)
                    {
                        // Marks the file as outdated in the download history before requesting its
                        // bundle; each bundle name is requested once.
                        UserBundleDownloadInfoController.Instance.UpdateRecord(info.FileName,"",UserBundleDownloadInfoController.UserBundleHistoryStatus.Outdated);
                        
                        if (bundleInfoNames.Contains(info.BundleName))
                        {
                            continue;
                        }
                        bundleInfoNames.Add(info.BundleName);
                    }
                    else
                    {
                        if (bundleInfoNames.Contains(info.BundleName))
                        {
                            continue;
                        }
                        // Names already known to be current are skipped without another nbus
                        // query.
                        if (UpdatedBundleInfoNameList.Contains(info.BundleName) || UpdatedBundleInfoNameList.Contains(info.FileName))
                        {
                            continue;
                        }

                        var bundleFilenames = _pbus.nbus.GetOutdatedBundleZipName(info.BundleName, info.FileName);

                        
                        // No outdated zip means the bundle and file are up to date, so both names
                        // are remembered.
                        if (bundleFilenames.Count == 0)
                        {
                            UpdatedBundleInfoNameList.Add(info.BundleName);
                            UpdatedBundleInfoNameList.Add(info.FileName);
                        }
                        else
                        {
                            for (int j = 0; j < bundleFilenames.Count; j++)
                            {
                                var oneBundleFileName = bundleFilenames[j];
                                
                                if (!string.IsNullOrEmpty(oneBundleFileName))
                                {
                                    if (!bundleInfoNames.Contains(oneBundleFileName))
                                    {
                                        bundleInfoNames.Add(oneBundleFileName);
                                    }
                                }
                            }
                        }
                    }
                }

                // Nothing to fetch counts as done, so completion fires at once. The same happens
                // below when BundleInfoDB does not know the tag.
                if (bundleInfoNames.Count == 0)
                {
                    if (newBundleProgress != null)
                    {
                        if (newBundleProgress.OnComplete != null)
                        {
                            newBundleProgress.OnComplete();
                        }
                    }
                }

                for (int i = 0; i < bundleInfoNames.Count; i++)
                {
                    _DownloadBundleByBundleFileInfo(bundleInfoNames[i], newBundleProgress);
                }
            }
            else
            { 
                if (newBundleProgress != null && newBundleProgress.OnComplete != null)
                {
                    newBundleProgress.OnComplete();
                }
            }
        }

        /// <summary>
        /// Downloads one fixed bundle into the temporary folder and extracts it into streaming
        /// assets. The result passed to the callback is ignored.
        /// </summary>
        public void DownloadAssetEfa()
        {
            var url = "http://build.example:10001/Download/omg/bundles/2.86/91c28866/item-textures-hd_pvretc1-1-2.bun";
            
            var downloadPath = StoragePath.Instance.TemporaryPath + "/item-textures-hd_pvretc1-1-2.bun";
            var directory = Path.GetDirectoryName(downloadPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            _pbus.nbus.DownloadAndExtractFiles(url, downloadPath, StoragePath.Instance.StreamingAssetsPath, delegate (bool success) {
            });    
            
        }

        /// <summary>
        /// Uses the same shop filter as DownloadBundlePriority_new, but with forceDownload, so each
        /// shop's files are marked outdated and their whole bundles are fetched again.
        /// </summary>
        public void ForceDownlaodBoutiqueBundle(int level)
        {
            var boutiques = GameController.Instance.UserDataService.BoutiqueList;
            if (boutiques != null)
            {
                for (int i = 0; i < boutiques.Count; i++)
                {
                    Boutique boutique = boutiques[i];
                    if (boutique.UnlockLevel <= level)
                    {
                        if (boutique.EndTime > DateTime.MinValue && boutique.EndTime < DateTime.Now)
                        {
                            continue;
                        }
                        string bundleTag = string.Format(shopBundleKey, boutique.BoutiqueId);
                        DownloadBundleByTag(bundleTag, null, lvl: 0 , forceDownload: true , checkDownloaded: false);
                    }
                }
            }
            else
            {
                Debug.Log("boutique list is null");
            }
        }
        
        /// <summary>
        /// Downloads one name. A name ending in .bun is a bundle that is downloaded and extracted;
        /// any other name is a single file that is downloaded and moved into streaming assets.
        /// NewBundleDownloadProgressDict tracks its state. newBundleProgress gets OnComplete on
        /// success and OnError on failure, and callers may share it to count completions across
        /// many names. With checkProgressDict false, the duplicate check is skipped, for callers
        /// that registered their names beforehand.
        /// </summary>
        private void _DownloadBundleByBundleFileInfo(string bundleInfoName , NewBundleProgress newBundleProgress , bool checkProgressDict = true)
        {
            // No connection or no name: the error is reported immediately and the method returns
            // without touching the progress dictionary.
            if (!HttpRequest.IsInternetConnectionAvailable||String.IsNullOrEmpty(bundleInfoName))
            {
                if (newBundleProgress != null)
                {
                    if (newBundleProgress.OnError != null)
                    {
                        newBundleProgress.OnError();
                    }
                }

                if (String.IsNullOrEmpty(bundleInfoName))
                {
                    Debug.Log("why bundleinfo name is null of empty");
                }
                
                if (!HttpRequest.IsInternetConnectionAvailable)
                {
                    Debug.Log("InternetConnection Not Available");
                }

                return;
            }

            // Example: "X.bun" is looked up by bundle name, taking the first info of that bundle,
            // while "Images/a.png" is looked up by file name.
            var isFileName = !bundleInfoName.EndsWith(".bun");
            BundleInfo bundleInfo = new BundleInfo();

            if (isFileName)
            {
                bundleInfo = BundleInfoDB.Instance.GetBundleInfoByFileName(bundleInfoName);
            }
            else
            {
                bundleInfo = BundleInfoDB.Instance.GetBundleInfoListByBundleName(bundleInfoName).FirstOrDefault();
            }

            // A negative id is treated as not found. This counts as completion, not as an error,
            // so callers that count completions still reach their totals.
            if (bundleInfo.BundleInfoId < 0)
            {
                Debug.Log("why null:" + bundleInfoName);
                if (newBundleProgress != null)
                {
                    if (newBundleProgress.OnComplete != null)
                    {
                        newBundleProgress.OnComplete();
                    }
                }

                return;
            }

            // An existing entry blocks a new download unless its state is Outdated or
            // DownloadError. Any other state returns without calling newBundleProgress at all.
            // Example: a second request for a name that is already Downloading returns here.
            if (checkProgressDict)
            {
                lock (_NewBundleDownloadProgressDictLock)
                {
	                if (!NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
	                {
	                    NewBundleDownloadProgressDict.Add(bundleInfoName, new NewBundleDownloadProgress());
	                }
	                else
	                {
	                    if (NewBundleDownloadProgressDict[bundleInfoName].DownloadState ==
	                        NewBundleDownloadProgress.BundleDownloadState.Outdated ||
	                        NewBundleDownloadProgressDict[bundleInfoName].DownloadState ==
	                        NewBundleDownloadProgress.BundleDownloadState.DownloadError)
	                    {
	                        
	                    }
	                    else
	                    {
	                        return;
	                    }
	                }
                }
            }

            
            StringBuilder sb = new StringBuilder();
            // Bundle base URL: a CDN folder on the CF load location and a build server otherwise.
            // It is followed by the app's major.minor version and nbus's version hash, each ending
            // in a slash.
            string downloadUrl = "http://cdn.example/omg/sources/";
            
            if (HttpRequest.CurrentLoadLocation == HttpRequest.LoadLocation.CF)
            {
                downloadUrl = "http://cdn.example/omg/bundles/";
            }
            else
            {
                downloadUrl = "http://build.example:10001/Download/omg/bundles/";
            }
            
            var appVersion = ApplicationDetails.CurrentDetails.GetApplicationVersion()[0];
            
	        downloadUrl += String.Format("{0}.{1}/", appVersion,
		ApplicationDetails.CurrentDetails.GetApplicationVersion()[1]);
	        downloadUrl += _pbus.nbus.VersionHash + "/";	
                      
            // Callers may pass null; a fresh object is used instead so that the handlers below can
            // invoke it.
            if (newBundleProgress == null)
            {
                newBundleProgress = new NewBundleProgress();
            }

            // Names containing "bundle_info" are not fetched. The download record is removed, the
            // history is saved (for the single file, or for every file of the bundle), and
            // completion fires immediately.
            if (bundleInfoName.Contains("bundle_info"))
            {
                //remove from UserBundleDownloadInfoController
                if (isFileName)
                {
	                UserBundleDownloadInfoController.Instance.RemoveRecord(bundleInfoName);
                    _pbus.nbus.SaveToHistory(bundleInfo.FileName, bundleInfo.FileMd5, true);
                }
                else
                {
                    UserBundleDownloadInfoController.Instance.RemoveRecord(bundleInfoName);
                    
                    var bundleInfoList = BundleInfoDB.Instance.GetBundleInfoListByBundleName(bundleInfoName);
                    for (int i = 0; i < bundleInfoList.Count; i++)
                    {
                        var info = bundleInfoList[i];
                        _pbus.nbus.SaveToHistory(info.FileName, info.FileMd5, false);
                    }
                }
                
                
                newBundleProgress.OnComplete();
                return;
            }
            
            HTTPRequestFileDownloader downloader = null;
            
            // Single-file branch: the URL folder depends on the load location and on the kind of
            // file.
            if (isFileName)
            {
                var subFolder = string.Empty;
                
                // For .assetbundle files the subfolder comes from the name's prefix. Example:
                // "Cosmetic_x.assetbundle" goes under "Props". On the CF load location the prefix
                // choice is replaced by GameController.FurnitureDownloadPath.
                if(bundleInfoName.EndsWith(".assetbundle"))
                {
                    if (bundleInfoName.StartsWith("Furniture"))
                    {
                        subFolder = "Furniture";
                    }
                    else if (bundleInfoName.StartsWith("DisplayGraphic"))
                    {
                        subFolder = "DisplayGraphic";
                    }
                    else if (bundleInfoName.StartsWith("Wallpaper"))
                    {
                        subFolder = "Wallpaper";
                    }
                    else if (bundleInfoName.StartsWith("Accessories") ||bundleInfoName.StartsWith("Cosmetic") || bundleInfoName.StartsWith("Magazine"))
                    {
                        subFolder = "Props";
                    }
                    else if (bundleInfoName.StartsWith("FloorTile"))
                    {
                        subFolder = "FloorTile";
                    }
                    else if (bundleInfoName.StartsWith("Shop"))
                    {
                        subFolder = "Shop";
                    }

                    if (HttpRequest.CurrentLoadLocation == HttpRequest.LoadLocation.CF)
                    {
                        downloadUrl = "http://cdn.example/omg/AssetBundles/";
                        subFolder = GameController.Instance.FurnitureDownloadPath;
                    }
                    else
                    {
                        downloadUrl = "http://build.example:10001/Projects/SellaZo/SellaZo/";
                    }
                    downloadUrl = string.Format("{0}{1}/", downloadUrl, subFolder);
                }
                else
                {
                    // Other files: one folder on CF. Otherwise, names containing "Occasions" or
                    // "RewardDealSet" use the project root and everything else uses the
                    // StreamingAssets folder.
                    if (HttpRequest.CurrentLoadLocation == HttpRequest.LoadLocation.CF)
                    {
                        downloadUrl = "http://cdn.example/omg/sources/";
                    }
                    else
                    {
                        if (bundleInfoName.Contains("Occasions") || bundleInfoName.Contains("RewardDealSet"))
                        {
                            downloadUrl = "http://build.example:10001/Projects/SellaZo/SellaZo/";
                        }
                        else
                        {
                            downloadUrl = "http://build.example:10001/Projects/SellaZo/SellaZo/StreamingAssets/";
                        }
                    }
                }

                downloadUrl = String.Format("{0}{1}", downloadUrl, bundleInfoName);
                
                // The temporary path includes the version hash, which keeps files of different
                // hashes apart. The directory is created before downloading.
                var downloadPath = StoragePath.Instance.TemporaryPath  + "/" + _pbus.nbus.VersionHash + "/" + bundleInfoName;
                var directory = Path.GetDirectoryName(downloadPath);
                Directory.CreateDirectory(directory);
                
                downloader = _pbus.nbus.DownloadFile(downloadUrl, downloadPath, delegate (bool success) {
                    if (success)
                    {
                        // The downloaded file is moved into streaming assets. If it is still at
                        // the temporary path afterwards, the move did not happen, so the name is
                        // marked DownloadError and OnError runs instead of completion.
                        CopyFileDirectly(bundleInfoName, downloadPath);
                        if (File.Exists(downloadPath))
                        {
                            lock (_NewBundleDownloadProgressDictLock)
                            {
                                if (NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
                                {
                                    NewBundleDownloadProgressDict[bundleInfoName].DownloadState =
                                        NewBundleDownloadProgress.BundleDownloadState.DownloadError;
                                }
                            }
                            if (newBundleProgress.OnError != null)
                            {
                                newBundleProgress.OnError();
                            }
                            return;
                        }
                        lock (_NewBundleDownloadProgressDictLock)
                        {
                            if (NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
                            {
                                NewBundleDownloadProgressDict[bundleInfoName].DownloadState =
                                    NewBundleDownloadProgress.BundleDownloadState.Complete;
                            }
                        }
                        // Only after a successful move is the file written to history with its
                        // MD5; completion and statistics follow.
                        _pbus.nbus.SaveToHistory(bundleInfoName, bundleInfo.FileMd5, true);
                        
                        if (newBundleProgress.OnComplete != null)
                        {
                            newBundleProgress.OnComplete();
                        }

                        StatisticsService stat;
                        if (Mvx.TryResolve<StatisticsService>(out stat))
                        {
                            stat.LogDownloadBundleComplete(bundleInfoName, bundleInfo.FileSize);
                        }
                    }
                    else
                    {
                        // A failed single-file download is not retried; only OnError runs.
                        Debug.Log("not success!!");
                        
                        if (newBundleProgress != null)
                        {
                            if (newBundleProgress.OnError != null)
                            {
                                newBundleProgress.OnError();
                            }
                        }
                    }
                });

                if (downloader != null)
                {
                    // Logs the start of the download to statistics just before it begins, when a
                    // StatisticsService is registered.
                    downloader.OnBeforeStart += delegate (IFileDownloader theObj) {
                        StatisticsService statService;
                        if (Mvx.TryResolve<StatisticsService>(out statService))
                        {
                            statService.LogStartDownloadBundle(bundleInfoName);
                        }
                        
                    };
                }
            }
            else
            {
                // Bundle branch: downloads the .bun to the temporary path and extracts it into
                // streaming assets.
                var downloadPath = StoragePath.Instance.TemporaryPath  + "/" + _pbus.nbus.VersionHash + "/" + bundleInfoName;
                var directory = Path.GetDirectoryName(downloadPath);
                Directory.CreateDirectory(directory);

                downloader = _pbus.nbus.DownloadAndExtractFiles(downloadUrl+bundleInfoName,downloadPath
                    , StoragePath.Instance.StreamingAssetsPath, delegate (bool success) {
                        // On success, every file listed for the bundle is written to history, and
                        // the download record for the bundle name is removed before completion
                        // fires.
                        if (success)
                         {
                             lock (_NewBundleDownloadProgressDictLock)
                             {
                                 if (NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
                                 {
                                     NewBundleDownloadProgressDict[bundleInfoName].DownloadState =
                                         NewBundleDownloadProgress.BundleDownloadState.Complete;
                                 }
                             }
             
                             UserBundleDownloadInfoController.Instance.RemoveRecord(bundleInfoName);
                             var bundleInfoList = BundleInfoDB.Instance.GetBundleInfoListByBundleName(bundleInfoName);
                             for (int i = 0; i < bundleInfoList.Count; i++)
                             {
                                 var info = bundleInfoList[i];
                                 _pbus.nbus.SaveToHistory(info.FileName, info.FileMd5, false);
                             }

                             if (newBundleProgress.OnComplete != null)
                             {
                                 newBundleProgress.OnComplete();
                             }

                             StatisticsService stat;
                             if (Mvx.TryResolve<StatisticsService>(out stat))
                             {
                                 stat.LogDownloadBundleComplete(bundleInfoName, bundleInfo.FileSize);
                             }
                         }
                         else
                         {
                             // On failure the name is marked DownloadError. RetryCount lives on
                             // newBundleProgress, so callers that share one progress object share
                             // the retry budget: 101 retries in total across all their names
                             // before OnError is raised. Removing the entry before retrying lets
                             // the retry pass the duplicate check.
                             lock (_NewBundleDownloadProgressDictLock)
                             {
                                 if (NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
                                 {
                                     var progress = NewBundleDownloadProgressDict[bundleInfoName];
                                     NewBundleDownloadProgressDict[bundleInfoName].DownloadState = NewBundleDownloadProgress.BundleDownloadState.DownloadError;
                                     if (newBundleProgress.RetryCount > 100)
                                     {
                                         if(newBundleProgress.OnError != null){
                                             newBundleProgress.OnError();
                                         }
                                     }
                                     else
                                     {
                                         newBundleProgress.RetryCount++;
                                         NewBundleDownloadProgressDict.Remove(bundleInfoName);
                                         EvdaFenCrashReporter.Instance.LogBreadCrumbs("Download fail , call DownloadBundle , tag:" + bundleInfoName);
                                         _DownloadBundleByBundleFileInfo(bundleInfoName, newBundleProgress);
                                     }
                                 }
                             }
                         }
                     });

                if (downloader != null)
                {
                    downloader.OnBeforeStart += delegate (IFileDownloader theObj) {
                        StatisticsService statService;
                        if (Mvx.TryResolve<StatisticsService>(out statService))
                        {
                            statService.LogStartDownloadBundle(bundleInfoName);
                        }
                        
                    };
                }
            }

            // No downloader was created, so the request fails at once.
            if (downloader == null)
            {
                if (newBundleProgress != null)
                {
                    if (newBundleProgress.OnError != null)
                    {
                        newBundleProgress.OnError();
                    }
                }
                return;
            }

            downloader.OnComplete += (theObj) =>
            {};

            // A downloader error marks the name DownloadError, adding the entry if needed, so that
            // a later request for the same name can start again.
            downloader.OnError += (theObj, ex) =>
            {
                Debug.LogError(ex.Message);
                
                lock (_NewBundleDownloadProgressDictLock)
                {
                    if (NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
                    {
                        NewBundleDownloadProgressDict[bundleInfoName].DownloadState =
                            NewBundleDownloadProgress.BundleDownloadState.DownloadError;
                    }
                    else
                    {
                        NewBundleDownloadProgressDict.Add(bundleInfoName, new NewBundleDownloadProgress()
                        {
                            DownloadState = NewBundleDownloadProgress.BundleDownloadState.DownloadError
                        });
                    }
                }

                if (newBundleProgress.OnError != null)
                {
                    newBundleProgress.OnError();
                }
            };
            // Progress above zero marks the name Downloading, and zero marks it Queued. A name
            // missing from the dictionary gets a fresh entry instead.
            downloader.OnProgressChanged += delegate (IFileDownloader theObj) {
                
                lock (_NewBundleDownloadProgressDictLock)
                {
                    if (NewBundleDownloadProgressDict.ContainsKey(bundleInfoName))
                    {
                        NewBundleDownloadProgressDict[bundleInfoName].progress = theObj.Progress;
                        if (theObj.Progress > 0)
                        {
                            NewBundleDownloadProgressDict[bundleInfoName].DownloadState =
                                NewBundleDownloadProgress.BundleDownloadState.Downloading;
                        }
                        else
                        {
                            NewBundleDownloadProgressDict[bundleInfoName].DownloadState =
                                NewBundleDownloadProgress.BundleDownloadState.Queued;
                        }
                    }
                    else
                    {
                        NewBundleDownloadProgressDict.Add(bundleInfoName, new NewBundleDownloadProgress());
                    }
                }
            };
        }
        
        /// <summary>
        /// Handlers that the older-path methods attach to service progress objects. They may be
        /// null; combining a null delegate adds nothing.
        /// </summary>
        public Action<IStateAndProgress> OnDownloadBundleCompleteCallback { get; set; }
        public Action<IStateAndProgress> OnDownloadBundleErrorCallback { get; set; }
        public Action<IStateAndProgress> OnRecoveryDownloadBundleErrorCallback { get; set; }

        /// <summary>
        /// Older-path error handler: on an Error state it re-activates background download, at most
        /// 20 times over this object's life.
        /// </summary>
        public void RetryDownloadBundle(IStateAndProgress progress)
        {
            if (progress.State == ProgressState.Error
                && RetryCount < 20)
            {
                _pbus.ActivateBackgroundDownload();
                RetryCount++;
            }
        }
        
        /// <summary>
        /// Queues one level bundle. Newer path: DownloadBundleByTag runs on OmgBundleSTP, and the
        /// handle joins OmgBundleSTPTasks on the main thread. Older path, on STP: skips levels
        /// known to be downloaded or that have no tag, then starts the download with error, retry
        /// and completion handlers. On completion it records the level and raises
        /// CurrentBundleLevel on the main thread.
        /// </summary>
        private void _downloadLevelBundle(int lvl)
        {
            if (UseNewBundleUpdateService)
            {
                var levelTask = OmgBundleSTP.QueueWorkItem(() =>
                {
                    string tag = string.Format("level-{0}", lvl);
                    DownloadBundleByTag(tag, new NewBundleProgress(), lvl: lvl,forceDownload: false , checkDownloaded: true);
                });
                // OmgBundleSTPTasks is modified only on the main thread, so a call from a worker
                // dispatches the add there.
                if (ThreadService.IsMainThread)
                {
                    OmgBundleSTPTasks.Add(levelTask);
                }
                else
                {
                    UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                    {
                        OmgBundleSTPTasks.Add(levelTask);
                    });
                }
            return;
            }

            STP.QueueWorkItem(delegate () {
                lock (ILBDDLock)
                {
                    if (IsLevelBundleDownloadedDict.ContainsKey(lvl))
                    {
                        return;
                    }
                }
                
                string tag = string.Format("level-{0}", lvl);
                // If the bundle list has no tag for this level, the level has no bundle and
                // nothing is queued.
                if (!AllBundleTags.Contains(tag))
                {
                    // My level bundle doesn't exist
                    return;
                }
                if (!IsBundleExist(tag))
                {
                    StartDownloadBundle(tag);

                    // Handlers are attached after StartDownloadBundle has queued the download on
                    // STP. Each GetBundleDownloadProgress call asks for the progress of the same
                    // single-tag array.
                    _pbus.GetBundleDownloadProgress(new string[]{tag}).OnStart += delegate (IStateAndProgress progress) {};
                    _pbus.GetBundleDownloadProgress(new string[]{tag}).OnError += OnBundleError;
                    _pbus.GetBundleDownloadProgress(new string[]{tag}).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[]{tag}).OnError += RetryDownloadBundle;
                    _pbus.GetBundleDownloadProgress(new string[]{tag}).OnComplete += delegate (IStateAndProgress progress) {
                        if (progress.State == ProgressState.Complete) {
                            if (progress.State == ProgressState.Complete)
                            {
                                UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                                {
                                    // Runs on the main thread: the logged bundle level only moves
                                    // upward, and the level is recorded so that later calls return
                                    // early.
                                    if (GameController.UserDataService.UserStatLogger.CurrentBundleLevel < lvl)
                                    {
                                        GameController.UserDataService.UserStatLogger.CurrentBundleLevel = lvl;
                                    }

                                    lock (ILBDDLock)
                                    {
                                        if (!IsLevelBundleDownloadedDict.ContainsKey(lvl))
                                        {
                                            IsLevelBundleDownloadedDict.Add(lvl, true);
                                        }
                                    }
                                });
                            }
                        }
                    };

                    _recordDownloadBundle(tag);
                }
                else
                {
                    // The bundle is already present, so the level is recorded and the next call
                    // returns early.
                    lock (ILBDDLock)
                    {
                        if (!IsLevelBundleDownloadedDict.ContainsKey(lvl))
                        {
                            IsLevelBundleDownloadedDict.Add(lvl, true);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// For every future contest, starts each of its background, asset and thumbnail bundles
        /// that is listed and not yet present. Each gets error and retry handlers and is recorded
        /// as downloading.
        /// </summary>
        private void _downloadAllFurtureContests()
        {
	        STP.QueueWorkItem(() =>
	        {
		        List<Contest> contests = GameController.ContestService.GetAllFurtureContestsList();
		        foreach (var contest in contests)
		        {
			        string contestImageTag = String.Format(ContestBgTag, contest.ContestId);
			        if (AllBundleTags.Contains(contestImageTag) && !IsBundleExist(contestImageTag))
			        {
				        this.StartDownloadBundle(contestImageTag);
				        _pbus.GetBundleDownloadProgress(new string[] {contestImageTag}).OnError +=
					        OnDownloadBundleErrorCallback;
				        _pbus.GetBundleDownloadProgress(new string[] {contestImageTag}).OnError += RetryDownloadBundle;
				        this._recordDownloadBundle(contestImageTag);
			        }

			        string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);
			        if (AllBundleTags.Contains(contestItemTag) && !IsBundleExist(contestItemTag))
			        {
				        this.StartDownloadBundle(contestItemTag);
				        _pbus.GetBundleDownloadProgress(new string[] {contestItemTag}).OnError +=
					        OnDownloadBundleErrorCallback;
				        _pbus.GetBundleDownloadProgress(new string[] {contestItemTag}).OnError += RetryDownloadBundle;
				        this._recordDownloadBundle(contestItemTag);
			        }

			        string ContestThumbnailTag = String.Format(ContestAssetThumbnailTag, contest.ContestId);
			        if (AllBundleTags.Contains(ContestThumbnailTag) && !IsBundleExist(ContestThumbnailTag))
			        {
				        this.StartDownloadBundle(ContestThumbnailTag);
				        _pbus.GetBundleDownloadProgress(new string[] {ContestThumbnailTag}).OnError +=
					        OnDownloadBundleErrorCallback;
				        _pbus.GetBundleDownloadProgress(new string[] {ContestThumbnailTag}).OnError += RetryDownloadBundle;
				        this._recordDownloadBundle(ContestThumbnailTag);
			        }
		        }
	        });
        }
        
        /// <summary>
        /// Resolves the contest by id and downloads its bundles through _downloadContest.
        /// </summary>
        public void CheatDownloadContest(int contestId)
        {
	        Contest contest = GameController.Instance.ContestService.GetContest(contestId);
	        this._downloadContest(contest);
        }
        
        /// <summary>
        /// Newer path: runs on the caller's thread and requests the background and asset tags that
        /// nbus has not recorded; the background's completion sets the contest's flag. Older path:
        /// on STP, starts the background, asset and thumbnail bundles that are listed and missing.
        /// </summary>
        private void _downloadContest(Contest contest)
        {
            if (UseNewBundleUpdateService)
            {
                //Bg download
                string contestImageTag = String.Format(ContestBgTag,contest.ContestId);
                // The newer path decides from nbus's download records, not from AllBundleTags.
                if (!_pbus.nbus.IsBundleDownloadedByTag(contestImageTag))
                {
                    var tempProgress = new NewBundleProgress();
                    tempProgress.OnComplete += () =>
                    {
                        contest.IsContestBGDownloaded = true;
                    };
                    
                    DownloadBundleByTag(contestImageTag, tempProgress, lvl: 0 , forceDownload: false , checkDownloaded: false);
                }

                //Asset here
                contestImageTag = string.Format(ContestAssetTag, contest.ContestId);

                if (!_pbus.nbus.IsBundleDownloadedByTag(contestImageTag))
                {
                    DownloadBundleByTag(contestImageTag, new NewBundleProgress(), lvl: 0 , forceDownload: false , checkDownloaded: false);
                }
                
                return;
            }
            
            STP.QueueWorkItem(() =>
            {
                //Bg download
                string contestImageTag = String.Format(ContestBgTag,contest.ContestId);
                if (AllBundleTags.Contains(contestImageTag) && !IsBundleExist(contestImageTag))
                {
                    this.StartDownloadBundle(contestImageTag);
                    _pbus.GetBundleDownloadProgress(new string[] { contestImageTag }).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestImageTag }).OnError += RetryDownloadBundle;
                    this._recordDownloadBundle(contestImageTag);
                }

                //Asset here

                string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);

                if (AllBundleTags.Contains(contestItemTag) && !IsBundleExist(contestItemTag))
                {
                    this.StartDownloadBundle(contestItemTag);
                    _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += RetryDownloadBundle;
                    this._recordDownloadBundle(contestItemTag);
                }

                string contestThumbnailTag = String.Format(ContestAssetThumbnailTag,contest.ContestId);

                if (AllBundleTags.Contains(contestThumbnailTag) && !IsBundleExist(contestThumbnailTag))
                {
                    this.StartDownloadBundle(contestThumbnailTag);
                    _pbus.GetBundleDownloadProgress(new string[] { contestThumbnailTag }).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[] {contestThumbnailTag }).OnError += RetryDownloadBundle;
                    this._recordDownloadBundle(contestThumbnailTag);
                }
            });
        }

        /// <summary>
        /// Downloads every enterable contest in list order.
        /// </summary>
        private void _downloadEnterableContests()
        {
            List<Contest> enterableContests = GameController.ContestService.GetEnterList();
            for (int i = 0; i < enterableContests.Count; i++)
            {
                Contest contest = enterableContests[i];
                _downloadContest(contest);
            }
        }

        /// <summary>
        /// A downloadLimit of 0 or below means no limit. The load-location override sets 10
        /// whatever was passed, including 0 from DownloadBundlePriority and 500 from
        /// DownloadAllVotableContests.
        /// </summary>
        private void _downloadVotableContests(int downloadLimit = 2)
        {
            if (HttpRequest.CurrentLoadLocation == HttpRequest.LoadLocation.EvdaFenACP)
            {
                downloadLimit = 10;
            }
            
            if (UseNewBundleUpdateService)
            {
                // Newer path: contests are sorted by ascending AverageVotedCount, and every
                // contest visited counts toward the limit, even when nothing was requested for it.
                List<Contest> votableContests =
                    GameController.ContestService.GetVoteList().OrderBy(x => x.AverageVotedCount).ToList();
                var downloadCount = 0;
                for (int i = 0; i < votableContests.Count; i++)
                {
                    Contest contest = votableContests[i];
                    this._downloadContest(contest);

                    downloadCount++;
                    if (downloadLimit > 0 && downloadCount >= downloadLimit)
                    {
                        break;
                    }
                }

                return;
            }
            
            STP.QueueWorkItem(() =>
            {
                List<Contest> votableContests =
                    GameController.ContestService.GetVoteList().OrderBy(x => x.AverageVotedCount).ToList();
                // Older path: a contest counts only when at least one of its three bundles was
                // started. Example: with limit 2 and the first contest fully present, the second
                // and third contests are the ones counted.
                var downloadCount = 0;
                for (int i = 0; i < votableContests.Count; i++)
                {
                    Contest contest = votableContests[i];

                    var isSuccess = false;
            //Bg download
            string contestImageTag = string.Format(ContestBgTag, contest.ContestId);
            if (AllBundleTags.Contains(contestImageTag) && !IsBundleExist(contestImageTag))
            {
                this.StartDownloadBundle(contestImageTag);
                _pbus.GetBundleDownloadProgress(new string[] {contestImageTag}).OnError += OnDownloadBundleErrorCallback;
                _pbus.GetBundleDownloadProgress(new string[] {contestImageTag}).OnError += RetryDownloadBundle;
                this._recordDownloadBundle(contestImageTag);
                        isSuccess = true;
            }
            
            //Asset here
            string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);
            if (AllBundleTags.Contains(contestItemTag) && !IsBundleExist(contestItemTag))
            {
                this.StartDownloadBundle(contestItemTag);
                _pbus.GetBundleDownloadProgress(new string[] {contestItemTag}).OnError += OnDownloadBundleErrorCallback;
                _pbus.GetBundleDownloadProgress(new string[] {contestItemTag }).OnError += RetryDownloadBundle;
                this._recordDownloadBundle(contestItemTag);
                        isSuccess = true;
            }
            
            string contestThumbnailTag = string.Format(ContestAssetThumbnailTag,contest.ContestId);
            if (AllBundleTags.Contains(contestThumbnailTag) && !IsBundleExist(contestThumbnailTag))
            {
                this.StartDownloadBundle(contestThumbnailTag);
                _pbus.GetBundleDownloadProgress(new string[] { contestThumbnailTag }).OnError += OnDownloadBundleErrorCallback;
                        _pbus.GetBundleDownloadProgress(new string[] {contestThumbnailTag }).OnError +=
                            RetryDownloadBundle;
                this._recordDownloadBundle(contestThumbnailTag);
                        isSuccess = true;
            }

                    if (isSuccess)
                    {
                        downloadCount++;
            }

                    if (downloadLimit > 0 && downloadCount >= downloadLimit)
                    {
                        break;
                    }
                }
            });
        }
        
        /// <summary>
        /// 500 acts as the limit, except on the load location that forces 10.
        /// </summary>
        public void DownloadAllVotableContests()
        {
            this._downloadVotableContests(500);
        }
        
        public void DownloadAllEnterableContests()
        {
            this._downloadEnterableContests();
        }
        
        public void DownloadAllFurtureContests()
        {
	        this._downloadAllFurtureContests();
        }
        
        /// <summary>
        /// Covers at most 1000 finished contests.
        /// </summary>
        public void DownloadAllFinishedContestItems()
        {
            this._downloadFinishedContestAssets(1000);
        }

        /// <summary>
        /// Attaches completion, error and retry handlers before starting each missing bundle, so
        /// the completion handler is in place before StartDownloadBundle queues the download.
        /// </summary>
        public void DownloadContestItem(int contestId)
        {
            STP.QueueWorkItem(() =>
            {
                var downloadCount = 0;
                var isSuccess = false;
                //Bg download
                string contestImageTag = string.Format(ContestBgTag, contestId);
                if (AllBundleTags.Contains(contestImageTag) && !IsBundleExist(contestImageTag))
                {
                    _pbus.GetBundleDownloadProgress(new string[] { contestImageTag }).OnComplete += OnDownloadBundleCompleteCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestImageTag }).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestImageTag }).OnError += RetryDownloadBundle;
                    this.StartDownloadBundle(contestImageTag);
                    this._recordDownloadBundle(contestImageTag);
                }

                //Asset here
                string contestItemTag = string.Format(ContestAssetTag, contestId);
                if (AllBundleTags.Contains(contestItemTag) && !IsBundleExist(contestItemTag))
                {
                    _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnComplete += OnDownloadBundleCompleteCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += RetryDownloadBundle;
                    this.StartDownloadBundle(contestItemTag);
                    this._recordDownloadBundle(contestItemTag);
                    isSuccess = true;
                }
                string contestThumbnailTag = string.Format(ContestAssetThumbnailTag , contestId);
                if (AllBundleTags.Contains(contestThumbnailTag) && !IsBundleExist(contestThumbnailTag))
                {
                    _pbus.GetBundleDownloadProgress(new string[] { contestThumbnailTag }).OnComplete += OnDownloadBundleCompleteCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestThumbnailTag }).OnError += OnDownloadBundleErrorCallback;
                    _pbus.GetBundleDownloadProgress(new string[] { contestThumbnailTag }).OnError += RetryDownloadBundle;
                    this.StartDownloadBundle(contestThumbnailTag);
                    this._recordDownloadBundle(contestThumbnailTag);
                    isSuccess = true;
                }
                
                if (isSuccess)
                {
                    downloadCount++;
                }
            });
        }

        /// <summary>
        /// Each contest queues its own work item on STP.
        /// </summary>
        public void DownloadAllContestItems()
        {
            List<Contest> enterableContests = GameController.ContestService.GetCheatAllContestList();

            for (int i = 0; i < enterableContests.Count; i++)
            {
                Contest contest = enterableContests[i];
                DownloadContestItem(contest.ContestId);
            }
        }
        
        /// <summary>
        /// Requests item and thumbnail tags for finished contests in list order, stopping once
        /// downloadLimit contests have had something requested. Example: with limit 20, contests
        /// whose reward item files and tags are all present are passed over and do not count.
        /// </summary>
        private void _downloadFinishedContestAssets(int downloadLimit = 20)
        {
            var allFinishedContest =
                new List<Contest>(GameController.ContestService.AllFinishContestList);
            var downloadCount = 0;
            
            if (UseNewBundleUpdateService)
            {
                for (int i = 0; i < allFinishedContest.Count; i++)
                {
                    var contest = allFinishedContest[i];
                    bool isSuccess = false;

                    //Asset here
                    string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);
                    var itemId = contest.RewardGreatValue;
                    var item = GameController.UserDataService.GetItem(itemId);
                    var itemExist = IsItemExist(item);
                    // Newer path: a tag is requested when nbus lacks it or the reward item's files
                    // are missing, so a recorded tag is fetched again when its files are gone.
                    if (!_pbus.nbus.IsBundleDownloadedByTag(contestItemTag) || !itemExist)
                    {
                        DownloadBundleByTag(contestItemTag, new NewBundleProgress(), lvl: 0 , forceDownload: false , checkDownloaded: false);
                        isSuccess = true;
                    }

                    string ContestAssetThumnailTag =
                        string.Format(ContestAssetThumbnailTag, contest.ContestId);
                    if (!_pbus.nbus.IsBundleDownloadedByTag(ContestAssetThumnailTag) || !itemExist)
                    {
                        DownloadBundleByTag(ContestAssetThumnailTag, new NewBundleProgress(), lvl: 0 , forceDownload: false , checkDownloaded: false);
                        isSuccess = true;
                    }

                    if (isSuccess)
                    {
                        downloadCount++;
                    }

                    if (downloadCount >= downloadLimit)
                    {
                        break;
                    }
                }

                return;
            }
            
            STP.QueueWorkItem(() =>
            {
                for (int i = 0; i < allFinishedContest.Count; i++)
                {
                    var contest = allFinishedContest[i];
                    var isSuccess = false;
                    
                    //Asset here
                    string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);
                    var itemId = contest.RewardGreatValue;
                    var item = GameController.UserDataService.GetItem(itemId);
                    var itemExist = IsItemExist(item);
                    // Older path: a tag is requested only when it is listed and the reward item's
                    // files are missing.
                    if (AllBundleTags.Contains(contestItemTag) && !itemExist)
                    {
                        this.StartDownloadBundle(contestItemTag);
                        _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += OnDownloadBundleErrorCallback;
                        _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += RetryDownloadBundle;
                        this._recordDownloadBundle(contestItemTag);
                        isSuccess = true;
                    }

                    string ContestAssetThumnailTag = string.Format(ContestAssetThumbnailTag, contest.ContestId);
                    if (AllBundleTags.Contains(ContestAssetThumnailTag) && !itemExist)
                    {
                        this.StartDownloadBundle(ContestAssetThumnailTag);
                        _pbus.GetBundleDownloadProgress(new string[] { ContestAssetThumnailTag }).OnError += OnDownloadBundleErrorCallback;
                        _pbus.GetBundleDownloadProgress(new string[] { ContestAssetThumnailTag }).OnError += RetryDownloadBundle;
                        this._recordDownloadBundle(ContestAssetThumnailTag);
                        isSuccess = true;
                    }

                    if (isSuccess)
                    {
                        downloadCount++;
                    }
                    
                    if (downloadCount >= downloadLimit)
                    {
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Logs only.
        /// </summary>
        public void DownloadComplete(IStateAndProgress progress)
        {
            Debug.Log("download complete");
        }
        
        /// <summary>
        /// Chooses finished contests that the user joined (using the joined list's object) or whose
        /// reward item the user has unlocked, then requests their item and thumbnail tags. On the
        /// newer path both tags are requested unconditionally; on the older path only when listed
        /// and the item files are missing.
        /// </summary>
        private void _downloadJoinedFinishContestAssets()
        {
            var allFinishedContests =
                new List<Contest>(GameController.ContestService.AllFinishContestList);

            if (UseNewBundleUpdateService)
            {
                var joinedFinishContests = GameController.ContestService.JoinedFinishContest;
                var DownloadContestItemList = new List<Contest>();
                
                for (int i = 0; i < allFinishedContests.Count; i++)
                {
                    var contest = allFinishedContests[i];

                    var joinedContest = joinedFinishContests.Where(x => x.ContestId == contest.ContestId)
                        .FirstOrDefault();
                    if (joinedContest != null)
                    {
                        DownloadContestItemList.Add(joinedContest);
                    }
                    else
                    {
                        var itemId = contest.RewardGreatValue;
                        if (GameController.UserDataService.HasUserUnlockItem(
                            UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item), itemId))
                        {
                            DownloadContestItemList.Add(contest);
                        }
                    }
                }

                for (int i = 0; i < DownloadContestItemList.Count; i++)
                {
                    var contest = DownloadContestItemList[i];

                    var itemId = contest.RewardGreatValue;
                    var item = GameController.UserDataService.GetItem(itemId);
                    var itemExist = IsItemExist(item);
                    
                    string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);
                    DownloadBundleByTag(contestItemTag, new NewBundleProgress(), lvl: 0 , forceDownload: false , checkDownloaded: true);

                    string ContestAssetThumnailTag = string.Format(ContestAssetThumbnailTag, contest.ContestId);
                    DownloadBundleByTag(ContestAssetThumnailTag, new NewBundleProgress(), lvl: 0 , forceDownload: false , checkDownloaded: true);
                }

                return;
            }
            
            STP.QueueWorkItem(() =>
            {
                var joinedFinishContests = GameController.ContestService.JoinedFinishContest;
                var DownloadContestItemList = new List<Contest>();

                for (int i = 0; i < allFinishedContests.Count; i++)
                {
                    var contest = allFinishedContests[i];

                    var joinedContest = joinedFinishContests.Where(x => x.ContestId == contest.ContestId).FirstOrDefault();
                    if (joinedContest != null)
                    {
                        DownloadContestItemList.Add(joinedContest);
                    }
                    else
                    {
                        var itemId = contest.RewardGreatValue;
                        if (GameController.UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item), itemId))
                        {
                            DownloadContestItemList.Add(contest);
                        }
                    }
                }

                for (int i = 0 ;i < DownloadContestItemList.Count; i++)
                {
                    var contest = DownloadContestItemList[i];
                    var isSuccess = false;

                    var itemId = contest.RewardGreatValue;
                    var item = GameController.UserDataService.GetItem(itemId);
                    var itemExist = IsItemExist(item);
                    
                    string contestItemTag = string.Format(ContestAssetTag, contest.ContestId);
                    if (AllBundleTags.Contains(contestItemTag) && !itemExist)
                    {
                        this.StartDownloadBundle(contestItemTag);
                        _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += OnDownloadBundleErrorCallback;
                        _pbus.GetBundleDownloadProgress(new string[] { contestItemTag }).OnError += RetryDownloadBundle;
                        this._recordDownloadBundle(contestItemTag);
                    }

                    string ContestAssetThumnailTag = string.Format(ContestAssetThumbnailTag, contest.ContestId);
                    if (AllBundleTags.Contains(ContestAssetThumnailTag) && !itemExist)
                    {
                        this.StartDownloadBundle(ContestAssetThumnailTag);
                        _pbus.GetBundleDownloadProgress(new string[] { ContestAssetThumnailTag }).OnError += OnDownloadBundleErrorCallback;
                        _pbus.GetBundleDownloadProgress(new string[] { ContestAssetThumnailTag }).OnError += RetryDownloadBundle;
                        this._recordDownloadBundle(ContestAssetThumnailTag);
                    }
                }
            });
        }

        /// <summary>
        /// Older-path progress objects that GetDownloadProgress averages. _recordDownloadBundle
        /// adds one when a download starts without error and removes it when it completes without
        /// error; CheckAndDownloadBundles adds its bulk progress here too.
        /// </summary>
        public List<BundleDownloadProgress> ProgressList = new List<BundleDownloadProgress>();
        /// <summary>
        /// Adds the tag to the user stat logger's downloading list once (nothing is added when that
        /// list is null) and writes the list back. It also hooks start and completion so that
        /// ProgressList holds the tag's progress while it downloads.
        /// </summary>
        private void _recordDownloadBundle(string tag)
        {
            var bundles = GameController.UserDataService.UserStatLogger.DownloadingBundles;
            if (bundles != null)
            {
                if (!bundles.Contains(tag))
                {
                    bundles.Add(tag);
                }
            }
            GameController.UserDataService.UserStatLogger.DownloadingBundles = bundles;
            _pbus.GetBundleDownloadProgress(new string[] {tag}).OnStart += (IStateAndProgress progress) =>
            {
                if (progress.State != ProgressState.Error)
                {
                    ProgressList.Add(_pbus.GetBundleDownloadProgress(new string[] { tag }));
                }
            };
            _pbus.GetBundleDownloadProgress(new string[] {tag}).OnComplete += (IStateAndProgress progress) =>
            {
                if(progress.State != ProgressState.Error)
                {
                    ProgressList.Remove(_pbus.GetBundleDownloadProgress(new string[] { tag }));
                }
            };

        }

        /// <summary>
        /// Newer path: scans levels from 4 upward, moving _lowestNotDownloadedLevel past each
        /// downloaded level and returning it at the first gap. Example: 4 and 5 downloaded and 6
        /// not gives 6; the field keeps its value between calls. Older path: returns one more than
        /// the highest level in the cache, at least 4, without looking for gaps. Example: cached
        /// {4, 7} gives 8.
        /// </summary>
        public int GetLowestNotDownloadedLevelBundle()
        {
            int highestLevel = 3;
            if (UseNewBundleUpdateService)
            {
                for (int i = 4; i <= 999; i++)
                {
                    if (!IsLevelBundleDownloaded(i))
                    {
                        return _lowestNotDownloadedLevel;
                    }
                    else
                    {
                        _lowestNotDownloadedLevel = i + 1;
                    }
                }
                return _lowestNotDownloadedLevel;
            }
            
            // The keys are copied under the lock so the scan does not race with adds made from
            // download threads.
            List<int> downloadList = null;
            lock (ILBDDLock)
            {
                downloadList = IsLevelBundleDownloadedDict.Keys.ToList();
            }

            for (int i = 0; i < downloadList.Count; i++)
            {
                var level = downloadList[i];
                if (level > highestLevel)
                {
                    highestLevel = level;
                }
            }
            
            return highestLevel + 1;
        }
        
        /// <summary>
        /// ILBDDLock guards IsLevelBundleDownloadedDict, which both paths fill with levels found
        /// downloaded and which never shrinks.
        /// </summary>
        private object ILBDDLock = new object();
        private Dictionary<int, bool> IsLevelBundleDownloadedDict = new Dictionary<int, bool>();
        /// <summary>
        /// Starts at 4 because levels 1 to 3 always count as present.
        /// </summary>
        private int _lowestNotDownloadedLevel = 4;
        /// <summary>
        /// Newer-path cache of levels found downloaded, checked before asking nbus.
        /// </summary>
        private List<int> _LevelBundleDownloaded = new List<int>();

        private object _CompleteCountLock = new object();
        /// <summary>
        /// Levels below 4 count as downloaded on both paths. Newer path: a level not in the cache
        /// is checked with nbus; if downloaded, it is added to both caches and used to raise
        /// CurrentBundleLevel. Older path: answers only from IsLevelBundleDownloadedDict, which
        /// _downloadLevelBundle fills.
        /// </summary>
        public bool IsLevelBundleDownloaded(int level)
        {
            bool downloaded;
            
            if (UseNewBundleUpdateService)
            {
                if (level < 4)
                {
                    return true;
                }

                if (_LevelBundleDownloaded.Contains(level))
                {
                    return true;
                }

                var tags = string.Format("level-{0}", level);
                downloaded = _pbus.nbus.IsBundleDownloadedByTag(tags);

                if (downloaded)
                {
                    _LevelBundleDownloaded.Add(level);
                    lock (ILBDDLock)
                    {
                        if (!IsLevelBundleDownloadedDict.ContainsKey(level))
                        {
                            IsLevelBundleDownloadedDict.Add(level, true);
                        }
                    }
                    
                    if (GameController.UserDataService.UserStatLogger.CurrentBundleLevel < level)
                    {
                        GameController.UserDataService.UserStatLogger.CurrentBundleLevel = level;
                    }
                }

                return downloaded;
            }

            if (level < 4)
            {
                return true;
            }
            
            lock (ILBDDLock)
            {
                if (IsLevelBundleDownloadedDict.ContainsKey(level))
                {
                    return true;
                }
                else
                {
                    
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Null or empty names count as not downloaded.
        /// </summary>
        public bool IsFileDownloaded(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            
            return _pbus.nbus.IsBundleDownloadedByFileName(fileName);
        }

        /// <summary>
        /// A character counts as downloaded when every efa item in its list has a history record
        /// whose Status equals the name of the Downloaded value. A character missing from
        /// CharacterItemList returns false without its flag being changed; otherwise the flag is
        /// set to the result.
        /// </summary>
        public bool IsCharacterItemDownloaded(Character character)
        {
            bool isDownloaded = true;
            if (!GameController.Instance.UserDataService.CharacterItemList.ContainsKey(character.CharacterId))
            {
                return false;
            }
            var items = GameController.Instance.UserDataService.CharacterItemList[character.CharacterId];

            for(int i=0;i<items.Count;i++)
			{
                UserBundleDownloadInfo record = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(items[i].EfaFileName);
                if (items[i].IsEfaAsset)
				{
                    if (record.Status != UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
					{
                        character.IsCharcterDownloaded = false;
                        return false;
					}
				}
			}

            character.IsCharcterDownloaded = true;
            return isDownloaded;
        }

        /// <summary>
        /// These three checks all reduce to the level bundle check for the given level.
        /// </summary>
        public bool IsItemDownloaded(int level)
        {
            return IsLevelBundleDownloaded(level);
        }

        public bool IsFurnitureDownloaded(int level)
        {
           return IsLevelBundleDownloaded(level);
        }

        public bool IsBoutiqueDownloaded(int level)
        {
            return IsLevelBundleDownloaded(level);
        }

        public void EnterGameDownloadContests(int userLevel)
        {
        }

        /// <summary>
        /// Collects the files a profile needs: worn efa items, face and body animations unless
        /// empty or "none", and the background. Newer path: names are deduplicated, missing ones
        /// are fetched by DownloadMssingFileByNameList, and the count of collected names is
        /// returned, present files included. Older path: tags of files the service lacks are
        /// downloaded, the progress goes to dialogCharacter, and the tag count, duplicates
        /// included, is returned.
        /// </summary>
        public int CheckUserProfileAssetDownload(DialogCharacter dialogCharacter, UserProfile userProfile, string backgroundPath = "", System.Action callback = null)
        {
            var outdatedBundleNameList = new List<string>();
            var tagExist = new List<string>();

            //check props
            List<string> wearingList = userProfile.wearing_list;
            for (int i = 0; i < wearingList.Count; i++)
            {
                // Worn ids are stored as strings and parsed into item ids.
                var ids = int.Parse(wearingList[i]);
                var item = GameController.UserDataService.GetItem(ids);

                if (item.AssetType == "efa")
                {
                    string itemBundleName = string.Empty;
                    
                    itemBundleName = item.MaterialColorHdPvretc1PackageFileName;

                    if (UseNewBundleUpdateService)
                    {
                        if (!tagExist.Contains(itemBundleName))
                        {
                            tagExist.Add(itemBundleName);
                        }
                        continue;
                    }
                    
                    // Older path: a file the service lacks is looked up by its bare file name to
                    // find the tags that contain it.
                    if (!_pbus.HaveFile(itemBundleName))
                    {
                        itemBundleName = Path.GetFileName(itemBundleName);
                        outdatedBundleNameList.AddRange(_pbus.GetTags(itemBundleName));
                    }
                }
            }

            //Check efa Asset
            if (!string.IsNullOrEmpty(userProfile.face_animation_asset_path) &&
                !string.Equals(userProfile.face_animation_asset_path, "none"))
            {
                var fileName = userProfile.face_animation_asset_path;

                if (UseNewBundleUpdateService)
                {
                    if (!tagExist.Contains(fileName))
                    {
                        tagExist.Add(fileName);
                    }
                }
                else
                {
                    if (!_pbus.HaveFile(fileName))
                    {
                        fileName = Path.GetFileName(userProfile.face_animation_asset_path);
                        outdatedBundleNameList.AddRange(_pbus.GetTags(fileName));
                    }

                }
                
            }

            if (!string.IsNullOrEmpty(userProfile.body_animation_asset_path) &&
                !string.Equals(userProfile.body_animation_asset_path, "none"))
            {
                var fileName = userProfile.body_animation_asset_path;

                if (UseNewBundleUpdateService)
                {
                    if (!tagExist.Contains(fileName))
                    {
                        tagExist.Add(fileName);
                    }
                }
                else
                {
                    if (!_pbus.HaveFile(fileName))
                    {
                        fileName = Path.GetFileName(userProfile.body_animation_asset_path);
                        outdatedBundleNameList.AddRange(_pbus.GetTags(fileName));
                    }
                }
                
            }
            
            //Wallpaper
            if (!string.IsNullOrEmpty(backgroundPath))
            {
                var fileName = backgroundPath;

                if (UseNewBundleUpdateService)
                {
                    if (!tagExist.Contains(fileName))
                    {
                        tagExist.Add(fileName);
                    }
                }
                else
                {
                    if (!_pbus.HaveFile(fileName))
                    {
                        
                        fileName = Path.GetFileName(backgroundPath);
                        outdatedBundleNameList.AddRange(_pbus.GetTags(fileName));
                    }
                }

                
            }
            
            // Older path: a single bulk request, whose progress object is handed to the dialog
            // character for display.
            if (outdatedBundleNameList.Count > 0 && !UseNewBundleUpdateService)
            {
                _pbus.DownloadBundle(outdatedBundleNameList.ToArray());
                var progress = _pbus.GetBundleDownloadProgress(outdatedBundleNameList.ToArray());
                dialogCharacter.BundleDownloadProgress = progress;
            }else if (UseNewBundleUpdateService)
            {
                DownloadMssingFileByNameList(tagExist,dialogCharacter,callback);
            }

            if (UseNewBundleUpdateService)
            {
                return tagExist.Count;
            }

            return outdatedBundleNameList.Count;
            
        }

        /// <summary>
        /// Filters the names down to those not yet downloaded. If none remain, the character is
        /// marked complete with progress 1 on the main thread and the callback runs. Otherwise each
        /// name gets its own progress object, and each completion advances a shared counter.
        /// Example: three files report 1/3, 2/3 and 1. At the third, IsAllItemsDownloaded is set
        /// and the callback runs on the main thread, but only when a callback was given.
        /// </summary>
        public void DownloadMssingFileByNameList(List<string> fileList , DialogCharacter charactrer , Action callback)
        {
            List<string> needDownloadList =new List<string>();

            for (int i = 0; i < fileList.Count; i++)
            {
                var fileName = fileList[i];
                if (!IsFileDownloaded(fileName))
                {
                    needDownloadList.Add(fileName);
                }
            }

            if (needDownloadList.Count == 0)
            {
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                {
                    charactrer.IsAllItemsDownloaded = true;
                    charactrer.DownloadProgress = 1;
                    
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                var downloadCount = 0;
                for (int i = 0; i < needDownloadList.Count; i++)
                {
                    var progress = new NewBundleProgress();
                    progress.OnComplete += () =>
                    {
                        downloadCount++;
                        charactrer.DownloadProgress = (float)downloadCount / needDownloadList.Count;

                        if (downloadCount == needDownloadList.Count && callback != null)
                        {
                            EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                            {
                                charactrer.IsAllItemsDownloaded = true;
                                callback();
                            });
                        }
                    };
                    
                    _DownloadBundleByBundleFileInfo(needDownloadList[i],progress);
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL string literal. Example:
        /// it's becomes it''s. Null passes through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private TagToDownload GetTagToDownload(string tag, int level , bool forceDownload= false,bool checkedHistory = true)
        {
            
            if (tag.Contains("level"))
            {
                _fullTags.Add(String.Format("tags LIKE '{0}' OR ", EscapeSqlLiteral(tag)));
            }
            else
            {
                _fullTags.Add(String.Format("tags LIKE '%{0}%' OR ", EscapeSqlLiteral(tag)));
            }
            
            _tagToDownload.Tag = tag;
            _tagToDownload.Level = level;
            _tagToDownload.ForceDownload = forceDownload;
            _tagToDownload.CheckedHistory = checkedHistory;
            return _tagToDownload;
        }
        
        /// <summary>
        /// Older-style check that only reports what is missing: level tags from 1 to targetLevel,
        /// item and thumbnail tags for contests in UserContestDictionary, and tags of unlocked
        /// item, furniture, wallpaper and pose files the service lacks. Returns the tags
        /// deduplicated in first-seen order and logs the time taken.
        /// </summary>
        public List<string> CheckTags(int targetLevel)
        {
            Stopwatch sw = new Stopwatch();
            sw.Reset();
            sw.Start();

            bool needDownload = false;
            List<string> tagsNeedToDownload = new List<string>();

            for (int i = 1; i <= targetLevel; i++)
            {
                string tag = string.Format("level-{0}", i);
                if (AllBundleTags.Contains(tag) && !IsBundleExist(tag))
                {
                    needDownload = true;
                    tagsNeedToDownload.Add(tag);
                }
            }

	        
            if (GameController.ContestService != null)
            {
                foreach (var contestId in GameController.ContestService.UserContestDictionary.Keys)
                {
                    string contestItemTag = String.Format(ContestAssetTag, contestId);
                    if (AllBundleTags.Contains(contestItemTag) && !IsBundleExist(contestItemTag))
                    {
                        needDownload = true;
                        tagsNeedToDownload.Add(contestItemTag);
                    }

                    string contestThumbnailTag = String.Format(ContestAssetThumbnailTag,contestId);
                    if (AllBundleTags.Contains(contestThumbnailTag) && !IsBundleExist(contestThumbnailTag))
                    {
                        needDownload = true;
                        tagsNeedToDownload.Add(contestThumbnailTag);
                    }
                }   
            }
            else
            {
                Debug.Log("No contest data!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
            

            if (GameController.UserDataService.UserUnlockItemDict != null)
            {
                foreach (var unlockedItem in GameController.UserDataService.UserUnlockItemDict)
                {
                    if (unlockedItem.Value.UnlockType == "item")
                    {
                        // An exception while resolving one unlocked item is logged, and the loop
                        // continues with the next one.
                        try
                        {
                            var item = GameController.UserDataService.GetItem(unlockedItem.Value.UnlockId);
                            if (item.AssetType == "efa")
                            {
                                string itemBundleName = item.TemplatePackageFileName;
                                itemBundleName = Path.GetFileName(itemBundleName);

                                string material0BundleName = string.Empty;
                                material0BundleName = item.MaterialColorHdPvretc1PackageFileName;
                                material0BundleName = Path.GetFileName(material0BundleName);

                                if (_pbus.HaveFile(material0BundleName))
                                {
                                    continue;
                                }
                                else
                                {
                                    var tags = _pbus.GetTags(material0BundleName);
                                    tagsNeedToDownload.AddRange(tags);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    else if (unlockedItem.Value.UnlockType == "furniture")
                    {
                        var item = GameController.UserDataService.GetFurniture(unlockedItem.Value.UnlockId);
                        string itemBundleName = item.StreamingBundleGgl;
                        itemBundleName = item.StreamingBundleGgl;

                        if (_pbus.HaveFile(itemBundleName))
                        {
                            continue;
                        }
                        else
                        {
                            var tags = _pbus.GetTags(itemBundleName);
                            tagsNeedToDownload.AddRange(tags);
                        }
                    }
                    else if (unlockedItem.Value.UnlockType == "wallpaper")
                    {
                        var item = GameController.UserDataService.GetWallpaper(unlockedItem.Value.UnlockId);
                        string itemBundleName = item.StreamingBundleGgl;
                        itemBundleName = item.StreamingBundleGgl;

                        if (_pbus.HaveFile(itemBundleName))
                        {
                            continue;
                        }
                        else
                        {
                            var tags = _pbus.GetTags(itemBundleName);
                            tagsNeedToDownload.AddRange(tags);
                        }
                    }
                    else if (unlockedItem.Value.UnlockType == "pose")
                    {
                        var item = GameController.UserDataService.GetPose(unlockedItem.Value.UnlockId);
                        // Pose files are named from the body animation id; for example, id 7 gives
                        // animation.7.efa.
                        string itemBundleName = "animation." + item.BodyAnimationAssetId + ".efa";

                        if (_pbus.HaveFile(itemBundleName))
                        {
                            continue;
                        }
                        else
                        {
                            var tags = _pbus.GetTags(itemBundleName);
                            tagsNeedToDownload.AddRange(tags);
                        }
                    }
                }
            }
            
            // Example: [level-2, contest-item-5, level-2] becomes [level-2, contest-item-5].
            List<string> tagsList = new List<string>();
            
            foreach (string tag in tagsNeedToDownload)
            {
                if (!tagsList.Contains(tag))
                {
                    tagsList.Add(tag);
                }
            }
            sw.Stop();
            Debug.Log("Check took:" + sw.ElapsedMilliseconds +":" + targetLevel);
            return tagsList;
        }
        
        //默认会检查下载历史记录 
        public void CheckAndDownloadBundles_Threaded(int targetLevel, Action callback)
        {
            Debug.Log("check and download");
            
            Mvx.Resolve<StatisticsService>().LogEvent("OMGBUS", "{\"Event\":\"CheckAndDownloadBundles Call\"}");
            Debug.Log("Doing the prefetching!!!!!");
            
            if (GameController == null)
            {
                GameController = GameController.Instance;
            }

            Debug.Log("Checking and download bundles!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            OmgBundleSTPTasks.Add(OmgBundleSTP.QueueWorkItem(() =>
            {
                try
                {
                    CheckAndDownloadBundles(targetLevel, callback);
                }
                catch (System.Exception e)
                {
                    Debug.Log("Exception happened:" + e.Message);
                    Debug.LogException(e);
                }
            }));
        }

        /// <summary>
        /// Plans and starts newer-path downloads. Tags come from open shops, levels 1 to
        /// targetLevel and up to 21 recent finished contests; file names come from unlocked items
        /// and owned props. BundleInfoDB turns both into bundle names, then into outdated zip
        /// names. These are registered in NewBundleDownloadProgressDict and downloaded with one
        /// shared progress object that counts completions to fire callback once. Each yield returns
        /// the step counter, and CheckAndDownloadBundles may stop at any yield.
        /// </summary>
        public IEnumerator CheckAndDownloadBundlesNBUSNew(int targetLevel, Action callback)
        {
			bool needDownload = false;
            IsCalculatingOutdatedBundle = true;
            
            //步骤1 - 检查 Tag
            List<string> tagsNeedToDownload = new List<string>();
            
            string bundleTag = String.Empty;

            //Priority Store
            var boutiques = GameController.Instance.UserDataService.BoutiqueList;
            if (boutiques != null)
            {
                for (int i = 0; i < boutiques.Count; i++)
                {
                    Boutique boutique = boutiques[i];
                    // The test here is strictly below targetLevel, unlike the at-or-below test in
                    // DownloadBundlePriority_new.
                    if (boutique.UnlockLevel < targetLevel)
                    {
                        if (boutique.EndTime > DateTime.MinValue && boutique.EndTime < DateTime.Now)
                        {
                            continue;
                        }
                        bundleTag = string.Format(shopBundleKey, boutique.BoutiqueId);
                        tagsNeedToDownload.Add(bundleTag);
                    }
                }
            }
            
            //Priority Level
            for (int i = 1; i <= targetLevel; i++)
            {
                bundleTag = string.Format("level-{0}", i);
                tagsNeedToDownload.Add(bundleTag);
   
            }

            // The first of nine step advances in this coroutine; each is followed by a yield.
            CurrentCompletedCheckForBundleTask++;
            
            yield return this.CurrentCompletedCheckForBundleTask;
						
            string fullQuery = "select DISTINCT(tags) from bundle_info where ";
            List<string> queries = new List<string>();
            
			string query1 = string.Empty;
			string unlockedItemQuery = String.Empty;
			// Iterates a copy of the unlocked-items dictionary, so additions to the original
			// during the loop do not break enumeration.
			foreach (var unlockedItem in new Dictionary<string, UserUnlockItem>(GameController.UserDataService.UserUnlockItemDict))
			{
                
			    // A cancelled run stops collecting here but continues with what it has until the
			    // next yield, where the driving loop can stop it.
			    if (SmartThreadPool.IsWorkItemCanceled)
			    {
			        break;
			    }
			    
			    // Each unlock type contributes its asset file and its thumbnail, and occasions
			    // contribute only their icon path. Types not listed here add nothing.
			    if (unlockedItem.Value.UnlockType == "item")
				{
					var item = GameController.UserDataService.GetItem(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						if (item.AssetType == "efa")
						{
							queries.Add(string.Format("{0}", item.EfaFileName));
                            queries.Add(string.Format("{0}", item.Thumbnail));
                            unlockedItemQuery += string.Format("'{0}','{1}',",item.EfaFileName,item.Thumbnail);
						}
					}
				}
				else if (unlockedItem.Value.UnlockType == "furniture")
				{
					var item = GameController.UserDataService.GetFurniture(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingBundlePath));
                        queries.Add(string.Format("{0}", item.GetThumbnail()));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingBundlePath,item.GetThumbnail());
                    }
				}
				else if (unlockedItem.Value.UnlockType == "wallpaper")
				{
					var item = GameController.UserDataService.GetWallpaper(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingBundlePath));
                        queries.Add(string.Format("{0}", item.WallpaperThumbnail));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingBundlePath,item.WallpaperThumbnail);
                    }
				}
				else if (unlockedItem.Value.UnlockType == "pose")
				{
					var item = GameController.UserDataService.GetPose(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingAssetPath()));
                        queries.Add(string.Format("{0}", item.GetThumbnail()));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingAssetPath(),item.GetThumbnail());
                    }
				}
				else if (unlockedItem.Value.UnlockType == "occasion")
				{
                    queries.Add(string.Format("{0}", "Occasions/icon/" + unlockedItem.Value.UnlockId + ".png"));
                    unlockedItemQuery += string.Format("'{0}',","Occasions/icon/" + unlockedItem.Value.UnlockId + ".png");
                }  
                else if (unlockedItem.Value.UnlockType == "expression")
                {
                    //Trigger face download here
					var item = GameController.UserDataService.GetExpression(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingAssetPath()));
						queries.Add(string.Format("{0}", item.GetThumbnail()));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingAssetPath(),item.GetThumbnail());
					}
				}
			}

            string platform = "ggl";
            foreach (var userAsset in GameController.Instance.UserDataService.UserAssetDict)
            {
                if (SmartThreadPool.IsWorkItemCanceled)
                {
                    break;
                }
                var product = GameController.Instance.UserDataService.GetProduct(userAsset.Key);
                // Only products linked to props contribute files.
                if (product.PropsId > 0)
                {

                    var props = GameController.Instance.UserDataService.GetProps(product.PropsId);
                    if (props != null)
                    {
                        // Props bundles are named "<bundle name>.ggl.assetbundle". Example:
                        // PropsBundleName1 hat gives hat.ggl.assetbundle. Empty names are skipped.
                        var filenameTemplate = "{0}." + platform + ".assetbundle";
                        queries.Add(props.Thumbnail);
                        if (!string.IsNullOrEmpty(props.PropsBundleName1))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName1));
                        }
                        if (!string.IsNullOrEmpty(props.PropsBundleName2))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName2));
                        }
                        if (!string.IsNullOrEmpty(props.PropsBundleName3))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName3));
                        }
                        if (!string.IsNullOrEmpty(props.PropsBundleName4))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName4));
                        }
                    }
                }
            }

            CurrentCompletedCheckForBundleTask++;
            
            yield return this.CurrentCompletedCheckForBundleTask;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            List<string> needDownloadBundleInfoNames = new List<string>();
            List<string> downloadedFileNames = new List<string>();
            //步骤2：檢查還沒下載的contest img 跟 bundle
            if (GameController.Instance.ContestService != null)
            {
                CurrentUpdateStatus = "start check contest";
                if (GameController.Instance.ContestService.AllFinishContestList != null)
                {
                    int count = 0;
                    // Limits contest tags to the latest 21 finished contests, walking backwards
                    // from the end of the list; count 0 means no limit. Example: 30 finished
                    // contests use indexes 29 down to 9, which is 21 contests, while 15 contests
                    // use all 15.
                    if (GameController.Instance.ContestService.AllFinishContestList.Count > 21)
                    {
                        count = 21;
                    }
                    else
                    {
                        count = 0;
                    }
                    //只下載最近三天之內的已經開獎過的獎項
                    if (GameController.Instance.ContestService.AllFinishContestList.Count > 0)
                    {
                        for (int i = GameController.Instance.ContestService.AllFinishContestList.Count - 1;
                            i >= 0 && (count == 0 || i >= GameController.Instance.ContestService.AllFinishContestList.Count - count);
                            i--)
                        {
                            var contest = GameController.Instance.ContestService.AllFinishContestList[i];
                            bundleTag = string.Format("contest-item-{0}", contest.ContestId);
                            tagsNeedToDownload.Add(bundleTag);
                        }
                    }
                }
                CurrentUpdateStatus = "check contest complete";
            }

            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;
            
            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;
			
			// Tags become the file names that BundleInfoDB lists under them, and the unlocked-item
			// file names are appended to that list.
			List<string> allFiles = BundleInfoDB.Instance.GetFileNamesByTags(tagsNeedToDownload);
       
			CurrentCompletedCheckForBundleTask++;
			
			yield return this.CurrentCompletedCheckForBundleTask;
			query1 = unlockedItemQuery;
			allFiles.AddRange(queries);
			CurrentCompletedCheckForBundleTask++;
			yield return this.CurrentCompletedCheckForBundleTask;
			CurrentCompletedCheckForBundleTask++;
			yield return this.CurrentCompletedCheckForBundleTask;
			
			List<BundleInfo> bundleInfos = new List<BundleInfo>();
			StringBuilder sb = new StringBuilder();
			
            
			// Builds a quoted, escaped, comma-separated list. Example: files a and b' give
			// 'a','b''' once the trailing comma is removed.
			for (int i = 0; i < allFiles.Count; i++)
			{
				sb.AppendFormat("'{0}',", EscapeSqlLiteral(allFiles[i]));
			}

			if (allFiles.Count > 0)
			{
				// Guarded by the count check so that an empty list does not try to remove a
				// character from an empty builder.
				sb.Remove(sb.Length - 1, 1);
			}
            // Asks the database for the bundle names that hold these files, ordered by how many
            // rows each bundle has.
            fullQuery = String.Format("select bundle_name from bundle_info where bundle_name IN ( select distinct( bundle_name ) where file_name IN ({0}) )  group by bundle_name order by count(bundle_name) ", sb.ToString());
            needDownloadBundleInfoNames = BundleInfoDB.Instance.GetStringListByQuery(new List<string>(){fullQuery});
            List<string> needDownloadBundleInfos = new List<string>();
            for (int i = 0; i < needDownloadBundleInfoNames.Count; i++)
            {
                // Each bundle is expanded to its outdated zip names; bundles that are already
                // current add nothing.
                needDownloadBundleInfos.AddRange(_pbus.nbus.GetOutdatedBundleZipName(needDownloadBundleInfoNames[i],string.Empty));
            }
            
            needDownloadBundleInfos = needDownloadBundleInfos.Distinct().ToList();
            
            // More than 200 names to fetch sets ShowUpdateMessage on the controller.
            if(needDownloadBundleInfos.Count > 200)
            {
                GameController.ShowUpdateMessage = true;
            }
			CurrentCompletedCheckForBundleTask++;
			yield return this.CurrentCompletedCheckForBundleTask;
            
            // Names already tracked are dropped from this run. The index steps back after RemoveAt
            // so the element shifted into place is examined. Example: [a, b, c] with b tracked
            // leaves [a, c], and c is checked at the same index.
            lock (_NewBundleDownloadProgressDictLock)
            {
                for (int i = 0; i < needDownloadBundleInfos.Count; i++)
                {
                    var key = needDownloadBundleInfos[i];
                    if (!NewBundleDownloadProgressDict.ContainsKey(key))
                    {
                        NewBundleDownloadProgressDict.Add(key, new NewBundleDownloadProgress()
                        {
                            DownloadState = NewBundleDownloadProgress.BundleDownloadState.Outdated
                        });
                    }
                    else
                    {
                        needDownloadBundleInfos.RemoveAt(i);
                        i--;
                    }
                }
            }
            
            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;

            // Nothing is left to fetch, so the callback runs on the main thread and the iterator
            // ends.
            if (needDownloadBundleInfos.Count == 0)
            {
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                {
                    callback();
                });
                yield break;
            }
            
            IsCalculatingOutdatedBundleComplate = true;
            IsCalculatingOutdatedBundle = false;

            // One progress object serves every download of this run.
            NewBundleProgress newBundleProgress = new NewBundleProgress();
            newBundleProgress.OnError += OnBundleDownloadError;

            int currentCompleteCount = 0;
            int totalCount = needDownloadBundleInfos.Count;
            // Completions can arrive on several download threads at once, so the counter uses
            // Interlocked.Increment. The callback is queued when the count reaches the total, and
            // ExcutedCallback keeps it to once. Any OnComplete counts, including the not-found
            // case in _DownloadBundleByBundleFileInfo, while a name that ends in OnError does not.
            newBundleProgress.OnComplete += () =>
            {
                var completedCount = System.Threading.Interlocked.Increment(ref currentCompleteCount);
               if (completedCount == totalCount && !newBundleProgress.ExcutedCallback)
               {
                   newBundleProgress.ExcutedCallback = true;
                   EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                   {
                       callback();
                   });
               }
            };
            
            Stopwatch sw1 = new Stopwatch();
            sw1.Start();
            
            Debug.Log("call download start");
            for (int i = 0 ;  i < needDownloadBundleInfos.Count ; i++)
            {
                var fileName = needDownloadBundleInfos[i];
                // false skips the duplicate check, because these names were registered as Outdated
                // just above.
                _DownloadBundleByBundleFileInfo(fileName, newBundleProgress, false);
            }

            Debug.Log("call download complete : " + sw.ElapsedMilliseconds);
            sw1.Stop();

            Mvx.Resolve<StatisticsService>().LogEvent("OMGBUS", "{\"Event\":\"CheckAndDownloadBundles Done(New)\"}");
        }
        
        /// <summary>
        /// Older variant of the plan-and-start coroutine, with two differences. It also starts the
        /// special deal session. It also removes files that the download history already lists,
        /// then chooses per bundle between fetching the whole bundle and fetching single files.
        /// Completion is decided by asking nbus whether every chosen name is downloaded, not by
        /// counting.
        /// </summary>
        public IEnumerator CheckAndDownloadBundlesNBUS(int targetLevel, Action callback)
        {
			bool needDownload = false;
            IsCalculatingOutdatedBundle = true;
            
            //步骤1 - 检查 Tag
            Dictionary<string, int> TagsToDownloadWithDownloadLevl = new Dictionary<string, int>();
            List<string> tagsNeedToDownload = new List<string>();
            
            string bundleTag = String.Empty;

            //Priority Store
            var boutiques = GameController.Instance.UserDataService.BoutiqueList;
            if (boutiques != null)
            {
                for (int i = 0; i < boutiques.Count; i++)
                {
                    Boutique boutique = boutiques[i];
                    if (boutique.UnlockLevel < targetLevel)
                    {
                        if (boutique.EndTime > DateTime.MinValue && boutique.EndTime < DateTime.Now)
                        {
                            continue;
                        }
                        bundleTag = string.Format(shopBundleKey, boutique.BoutiqueId);
                        tagsNeedToDownload.Add(bundleTag);
                    }
                }
            }
            
            //Priority Level
            for (int i = 1; i <= targetLevel; i++)
            {
                bundleTag = string.Format("level-{0}", i);
                if (!TagsToDownloadWithDownloadLevl.ContainsKey(bundleTag))
                {
                    TagsToDownloadWithDownloadLevl.Add(bundleTag ,i);
                }
                tagsNeedToDownload.Add(bundleTag);
   
            }

            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;
						
            string fullQuery = "select DISTINCT(tags) from bundle_info where ";
            List<string> queries = new List<string>();
            
			string query1 = string.Empty;
			string unlockedItemQuery = String.Empty;
			foreach (var unlockedItem in new Dictionary<string, UserUnlockItem>(GameController.UserDataService.UserUnlockItemDict))
			{
                
			    if (SmartThreadPool.IsWorkItemCanceled)
			    {
			        break;
			    }
			    
			    if (unlockedItem.Value.UnlockType == "item")
				{
					var item = GameController.UserDataService.GetItem(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						if (item.AssetType == "efa")
						{
							queries.Add(string.Format("{0}", item.EfaFileName));
                            queries.Add(string.Format("{0}", item.Thumbnail));
                            unlockedItemQuery += string.Format("'{0}','{1}',",item.EfaFileName,item.Thumbnail);
						}
					}
				}
				else if (unlockedItem.Value.UnlockType == "furniture")
				{
					var item = GameController.UserDataService.GetFurniture(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingBundlePath));
                        queries.Add(string.Format("{0}", item.GetThumbnail()));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingBundlePath,item.GetThumbnail());
                    }
				}
				else if (unlockedItem.Value.UnlockType == "wallpaper")
				{
					var item = GameController.UserDataService.GetWallpaper(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingBundlePath));
                        queries.Add(string.Format("{0}", item.WallpaperThumbnail));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingBundlePath,item.WallpaperThumbnail);
                    }
				}
				else if (unlockedItem.Value.UnlockType == "pose")
				{
					var item = GameController.UserDataService.GetPose(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingAssetPath()));
                        queries.Add(string.Format("{0}", item.GetThumbnail()));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingAssetPath(),item.GetThumbnail());
                    }
				}
				else if (unlockedItem.Value.UnlockType == "occasion")
				{
                    queries.Add(string.Format("{0}", "Occasions/icon/" + unlockedItem.Value.UnlockId + ".png"));
                    unlockedItemQuery += string.Format("'{0}',","Occasions/icon/" + unlockedItem.Value.UnlockId + ".png");
                }  
                else if (unlockedItem.Value.UnlockType == "expression")
                {
                    //Trigger face download here
					var item = GameController.UserDataService.GetExpression(unlockedItem.Value.UnlockId);
					if (item != null)
					{
						queries.Add(string.Format("{0}", item.StreamingAssetPath()));
						queries.Add(string.Format("{0}", item.GetThumbnail()));
                        unlockedItemQuery += string.Format("'{0}','{1}',",item.StreamingAssetPath(),item.GetThumbnail());
                    }
				}
			}

            string platform = "ggl";
            foreach (var userAsset in GameController.Instance.UserDataService.UserAssetDict)
            {
                if (SmartThreadPool.IsWorkItemCanceled)
                {
                    break;
                }
                var product = GameController.Instance.UserDataService.GetProduct(userAsset.Key);
                if (product.PropsId > 0)
                {

                    var props = GameController.Instance.UserDataService.GetProps(product.PropsId);
                    if (props != null)
                    {
                        var filenameTemplate = "{0}." + platform + ".assetbundle";
                        queries.Add(props.Thumbnail);
                        if (!string.IsNullOrEmpty(props.PropsBundleName1))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName1));
                        }
                        if (!string.IsNullOrEmpty(props.PropsBundleName2))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName2));
                        }
                        if (!string.IsNullOrEmpty(props.PropsBundleName3))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName3));
                        }
                        if (!string.IsNullOrEmpty(props.PropsBundleName4))
                        {
                            queries.Add(string.Format(filenameTemplate, props.PropsBundleName4));
                        }
                    }
                }
            }

            CurrentCompletedCheckForBundleTask++;
            
            yield return this.CurrentCompletedCheckForBundleTask;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            List<string> needDownloadBundleInfoNames = new List<string>();
            List<string> downloadedFileNames = new List<string>();
            //步骤2：檢查還沒下載的contest img 跟 bundle
            if (GameController.Instance.ContestService != null)
            {
                CurrentUpdateStatus = "start check contest";
                if (GameController.Instance.ContestService.AllFinishContestList != null)
                {
                    int count = 0;
                    if (GameController.Instance.ContestService.AllFinishContestList.Count > 21)
                    {
                        count = 21;
                    }
                    else
                    {
                        count = 0;
                    }
                    //只下載最近三天之內的已經開獎過的獎項
                    if (GameController.Instance.ContestService.AllFinishContestList.Count > 0)
                    {
                        for (int i = GameController.Instance.ContestService.AllFinishContestList.Count - 1;
                            i >= 0 && (count == 0 || i >= GameController.Instance.ContestService.AllFinishContestList.Count - count);
                            i--)
                        {
                            var contest = GameController.Instance.ContestService.AllFinishContestList[i];
                            bundleTag = string.Format("contest-item-{0}", contest.ContestId);
                            tagsNeedToDownload.Add(bundleTag);
                        }
                    }
                }
                CurrentUpdateStatus = "check contest complete";
            }

            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;
            
            // Starts the special deal service's session when that service exists.
            CheckAndDownloadSpecialDeal(tagsNeedToDownload);
            
            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;
			
			List<string> allFiles = BundleInfoDB.Instance.GetFileNamesByTags(tagsNeedToDownload);
       
			CurrentCompletedCheckForBundleTask++;
			
			yield return this.CurrentCompletedCheckForBundleTask;
			query1 = unlockedItemQuery;
			// Unlike the newer coroutine, unlocked-item names are added only when they are not
			// already in the list.
			for (int i = 0; i < queries.Count; i++)
			{
				if (!allFiles.Contains(queries[i]))
				{
					allFiles.Add(string.Format("{0}", queries[i]));
				}
			}
			
			CurrentCompletedCheckForBundleTask++;
			
			yield return this.CurrentCompletedCheckForBundleTask;
			// Names that the download history reports as downloaded; each one is removed from
			// allFiles below.
			downloadedFileNames = UserBundleDownloadInfoController.Instance.GetDownloadedFileNameByFileNames();
			
			CurrentCompletedCheckForBundleTask++;
			
			yield return this.CurrentCompletedCheckForBundleTask;
			
			// The database lookup and the per-bundle choice below run only when this history list
			// is non-empty.
			if (downloadedFileNames.Count > 0)
			{
				query1 = string.Empty;
				for (int i = 0; i < downloadedFileNames.Count; i++)
				{
					allFiles.Remove(downloadedFileNames[i]);
				}

				// Everything requested is already downloaded, so the callback runs and the
				// iterator ends.
				if (allFiles.Count == 0)
				{
					EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
					{
                        callback();
					});
					yield break;
				}
				
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < allFiles.Count; i++)
				{
					sb.AppendFormat("'{0}',", EscapeSqlLiteral(allFiles[i]));
				}

				if (allFiles.Count > 0)
				{
					sb.Remove(sb.Length - 1, 1);
				}
                
				fullQuery = String.Format("select bundle_name from bundle_info where bundle_name IN ( select distinct( bundle_name ) where file_name IN ({0}) )  group by bundle_name order by count(bundle_name) ", sb.ToString());
                needDownloadBundleInfoNames = BundleInfoDB.Instance.GetStringListByQuery(new List<string>(){fullQuery});
                // Counts, per bundle, its total files and how many of them are in allFiles,
                // keeping the needed file names for each bundle.
                var originalDownload = BundleInfoDB.Instance.GetBundleInfoListByBundleNames(needDownloadBundleInfoNames);
                var totalBundleInfoCount = new Dictionary<String, int>();
                var downloadBundleInfoCount = new Dictionary<String, int>();
                var downloadBundleInfoNameDict = new Dictionary<string, List<string>>();
                List<string> finalDownloadBundleInfoNames = new List<string>();
                for (int i = 0; i < originalDownload.Count; i++)
                {
                    var info = originalDownload[i];
                    if (!totalBundleInfoCount.ContainsKey(info.BundleName))
                    {
                        totalBundleInfoCount.Add(info.BundleName, 0);
                    }

                    totalBundleInfoCount[info.BundleName] = totalBundleInfoCount[info.BundleName] + 1;

                    if (allFiles.Contains(info.FileName))
                    {
                        if (!downloadBundleInfoCount.ContainsKey(info.BundleName))
                        {
                            downloadBundleInfoCount.Add(info.BundleName, 0);
                        }

                        if (!downloadBundleInfoNameDict.ContainsKey(info.BundleName))
                        {
                            downloadBundleInfoNameDict.Add(info.BundleName, new List<string>());
                        }
                        downloadBundleInfoNameDict[info.BundleName].Add(info.FileName);
                        downloadBundleInfoCount[info.BundleName] = downloadBundleInfoCount[info.BundleName] + 1;
                    }
                }
                
                for (int i = 0; i < originalDownload.Count; i++)
                {
                    var name = originalDownload[i].BundleName;
                    if (downloadBundleInfoCount.ContainsKey(name))
                    {
                        var totalCount = totalBundleInfoCount[name];
                        var countNeedDownload = downloadBundleInfoCount[name];

                        // A bundle with more than half its files needed is fetched whole;
                        // otherwise only its needed files are fetched. Example: 6 of 10 needed is
                        // over 5, so the bundle is fetched; 5 of 10 is not, so those 5 files are
                        // fetched.
                        if (countNeedDownload > (totalCount * 0.5f))
                        {
                            if (!finalDownloadBundleInfoNames.Contains(name))
                            {
                                finalDownloadBundleInfoNames.Add(name);
                            }
                        }
                        else
                        {
                            for (int o = 0; o < downloadBundleInfoNameDict[name].Count ; o++)
                            {
                                if (!finalDownloadBundleInfoNames.Contains(downloadBundleInfoNameDict[name][o]))
                                {
                                    finalDownloadBundleInfoNames.Add(downloadBundleInfoNameDict[name][o]);
                                }
                            }
                        }
                    }
                }

                needDownloadBundleInfoNames = finalDownloadBundleInfoNames;
            }
            
            if(needDownloadBundleInfoNames.Count > 200)
            {
                GameController.ShowUpdateMessage = true;
            }
			CurrentCompletedCheckForBundleTask++;
			yield return this.CurrentCompletedCheckForBundleTask;
            
            lock (_NewBundleDownloadProgressDictLock)
            {
                for (int i = 0; i < needDownloadBundleInfoNames.Count; i++)
                {
                    var key = needDownloadBundleInfoNames[i];
                    if (!NewBundleDownloadProgressDict.ContainsKey(key))
                    {
                        NewBundleDownloadProgressDict.Add(key, new NewBundleDownloadProgress()
                        {
                            DownloadState = NewBundleDownloadProgress.BundleDownloadState.Outdated
                        });
                    }
                    else
                    {
                        needDownloadBundleInfoNames.RemoveAt(i);
                        i--;
                    }
                }
            }
            
            CurrentCompletedCheckForBundleTask++;
            yield return this.CurrentCompletedCheckForBundleTask;

            if (needDownloadBundleInfoNames.Count == 0)
            {
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                {
                    callback();
                });
                yield break;
            }
            
            IsCalculatingOutdatedBundleComplate = true;
            IsCalculatingOutdatedBundle = false;
            
            List<string> contestBundleInfoNames = new List<string>();
            // Moves names containing "contest" to the end so that other bundles start first; the
            // index steps back after each removal.
            for (int i = 0; i < needDownloadBundleInfoNames.Count; i++)
            {
                var bundleInfoName = needDownloadBundleInfoNames[i];
                if (bundleInfoName.Contains("contest"))
                {
                    needDownloadBundleInfoNames.Remove(bundleInfoName);
                    contestBundleInfoNames.Add(bundleInfoName);
                    i--;
                }
            }

            needDownloadBundleInfoNames.AddRange(contestBundleInfoNames);
            //將同一個bundle的檔案做sort，若同一個bundle的檔案超過50 % 則download該bundle

            
            List<string> tempNeedDownloadBundleInfoNames = new List<string>(needDownloadBundleInfoNames);

            NewBundleProgress newBundleProgress = new NewBundleProgress();
            newBundleProgress.OnError += OnBundleDownloadError;
            // Each completion checks, under NeedToDownloadBundleNameLock, whether nbus reports
            // every chosen name as downloaded, using a copy of the list taken before the downloads
            // start. The first check that passes queues the callback, once.
            newBundleProgress.OnComplete += () =>
            {
                lock (NeedToDownloadBundleNameLock)
                {
                    var isAllComplete = true;
                    for (int i = 0 ; i < tempNeedDownloadBundleInfoNames.Count ; i++)
                    {
                        if (!_pbus.nbus.IsBundleDownloadedByBundleName(tempNeedDownloadBundleInfoNames[i]))
                        {
                            isAllComplete = false;
                            break;
                        }
                    }

                    if (isAllComplete && !newBundleProgress.ExcutedCallback)
                    {
                        newBundleProgress.ExcutedCallback = true;
                        EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                        {
                            callback();
                        });
                    }
                }
            };
            
            Stopwatch sw1 = new Stopwatch();
            sw1.Start();
            
            Debug.Log("call download start");
            for (int i = 0 ;  i < needDownloadBundleInfoNames.Count ; i++)
            {
                var fileName = needDownloadBundleInfoNames[i];
                _DownloadBundleByBundleFileInfo(fileName, newBundleProgress, false);
            }

            Debug.Log("call download complete : " + sw.ElapsedMilliseconds);
            sw1.Stop();
            
            yield break;
        }
		
        /// <summary>
        /// Entry point for the full check. Newer path: drives CheckAndDownloadBundlesNBUSNew
        /// synchronously on this thread. Older path: gathers missing level, contest and
        /// unlocked-item tags. It then either runs callback at once or starts one bulk download
        /// whose completion runs it, followed by background download and level-up downloads.
        /// </summary>
        public void CheckAndDownloadBundles(int targetLevel, Action callback)
        {
    	    bool needDownload = false;
    
            Mvx.Resolve<StatisticsService>().LogEvent("OMGBUS", "{\"Event\":\"CheckAndDownloadBundles Start:" + targetLevel + "\"}");
            
            if (UseNewBundleUpdateService)
            {
                var enumer = CheckAndDownloadBundlesNBUSNew(targetLevel, callback);
                // MoveNext runs the coroutine up to its next yield. Between steps the loop stops
                // when the work item is cancelled or the shared pool is shutting down, and
                // callback is then not invoked.
                while (enumer.MoveNext())
                {
                    if (SmartThreadPool.IsWorkItemCanceled || ThreadService.SmartThreadPool.IsShuttingdown)
                    {
                        Debug.Log("Cancelling Check and Download bundles enumer:" + enumer.Current);
                        break;
                    }
                }
                
                return;
            }

            List<string> tagsNeedToDownload = new List<string>();
            List<int> alreadyDownloadLevelTag = new List<int>();

            for (int i = 1; i <= targetLevel; i++)
            {
	            {
	                string tag = string.Format("level-{0}", i);
	                if (AllBundleTags.Contains(tag) && !IsBundleExist(tag))
	                {
	                    needDownload = true;
	                    tagsNeedToDownload.Add(tag);
	                    
	                    if (!alreadyDownloadLevelTag.Contains(i))
	                    {
	                        alreadyDownloadLevelTag.Add(i);
	                    }
	                }
    	        }
            }
	        
            if (GameController.ContestService != null)
            {
                foreach (var contestId in GameController.ContestService.UserContestDictionary.Keys)
                {
                    string contestItemTag = String.Format(ContestAssetTag, contestId);
                    if (AllBundleTags.Contains(contestItemTag) && !IsBundleExist(contestItemTag))
                    {
                        needDownload = true;
                        tagsNeedToDownload.Add(contestItemTag);
                    }

                    string contestThumbnailTag = String.Format(ContestAssetThumbnailTag, contestId);
                    if (AllBundleTags.Contains(contestThumbnailTag) && !IsBundleExist(contestThumbnailTag))
                    {
                        needDownload = true;
                        tagsNeedToDownload.Add(contestThumbnailTag);
                    }
                }   
            }
            else
            {
                Debug.Log("No contest data!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
            

            if (GameController.UserDataService.UserUnlockItemDict != null)
            {
                foreach (var unlockedItem in GameController.UserDataService.UserUnlockItemDict)
                {
                    if (unlockedItem.Value.UnlockType == "item")
                    {
                        try
                        {
                            var item = GameController.UserDataService.GetItem(unlockedItem.Value.UnlockId);
                            if (item != null)
                            {
                                if (item.AssetType == "efa")
                                {
                                    string itemBundleName = item.TemplatePackageFileName;
                                    itemBundleName = Path.GetFileName(itemBundleName);

                                    string material0BundleName = string.Empty;
                                    material0BundleName = item.MaterialColorHdPvretc1PackageFileName;
                                    material0BundleName = Path.GetFileName(material0BundleName);

                                    if (_pbus.HaveFile(material0BundleName))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        var tags = _pbus.GetTags(material0BundleName);
                                        tagsNeedToDownload.AddRange(tags);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    else if (unlockedItem.Value.UnlockType == "furniture")
                    {
                        var item = GameController.UserDataService.GetFurniture(unlockedItem.Value.UnlockId);
                        if (item != null)
                        {
                            string itemBundleName = item.StreamingBundleGgl;
                            itemBundleName = item.StreamingBundleGgl;

                            if (_pbus.HaveFile(itemBundleName))
                            {
                                continue;
                            }
                            else
                            {
                                var tags = _pbus.GetTags(itemBundleName);
                                tagsNeedToDownload.AddRange(tags);
                            }
                        }
                    }
                    else if (unlockedItem.Value.UnlockType == "wallpaper")
                    {
                        var item = GameController.UserDataService.GetWallpaper(unlockedItem.Value.UnlockId);
                        if (item != null)
                        {
                            string itemBundleName = item.StreamingBundleGgl;
                            itemBundleName = item.StreamingBundleGgl;

                            if (_pbus.HaveFile(itemBundleName))
                            {
                                continue;
                            }
                            else
                            {
                                var tags = _pbus.GetTags(itemBundleName);
                                tagsNeedToDownload.AddRange(tags);
                            }
                        }
                    }
                    else if (unlockedItem.Value.UnlockType == "pose")
                    {
                        var item = GameController.UserDataService.GetPose(unlockedItem.Value.UnlockId);
                        if (item != null)
                        {
                            string itemBundleName = "animation." + item.BodyAnimationAssetId + ".efa";

                            if (_pbus.HaveFile(itemBundleName))
                            {
                                continue;
                            }
                            else
                            {
                                var tags = _pbus.GetTags(itemBundleName);
                                tagsNeedToDownload.AddRange(tags);
                            }
                        }
                        else
                        {
                            Debug.LogError("pose is null , pose id " + unlockedItem.Value.UserUnlockItemId);
                        }
                    }
                  
                }
            }


            // needDownload is set only by the level and contest checks above.
            if (!needDownload)
            {
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                {
                    callback();
                });
            }
            else
            {
                // Logs the raw tag count before deduplication.
                Debug.LogError("Not calling!!! TagsToDownload:" +tagsNeedToDownload.Count);

                List<string> tagsList = new List<string>();
                
                foreach (string tag in tagsNeedToDownload)
                {
                    if (!tagsList.Contains(tag))
                    {
                        tagsList.Add(tag);
                    }
                }
                Debug.Log("Filtered:" + tagsList.Count);

                if (tagsList.Count == 0)
                {
                    EvdaFenCrashReporter.Instance.LogBreadCrumbs("why need download but tag list count is 0");
                }
                
                {
                    // One progress object covers the whole deduplicated tag set. It is added to
                    // ProgressList for GetDownloadProgress, and its completion queues callback on
                    // the main thread.
                    EvdaFen.WebService.BundleDownloadProgress progress =
                        _pbus.GetBundleDownloadProgress(tagsList.ToArray());
                    
                    ProgressList.Add(progress);
                    progress.OnComplete += delegate(IStateAndProgress theProgress)
                    {
                        EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                        {
                            callback();
                        });
                    };
                    
                    // Errors on the bulk download go to the recovery handler property.
                    progress.OnError += OnRecoveryDownloadBundleErrorCallback;
                    _pbus.DownloadBundle(tagsList.ToArray());

                    StartBackgroundDownload();
                    BackupRestoreProgress = progress;

                    // After the bulk request, level bundles from targetLevel up to UserLevel +
                    // BundleDownloadLevel are queued as well.
                    DownloadLevelBundleLevelUp(targetLevel);
                    Debug.Log("check and download bundles threaded complete");
                }

            }
            
            Mvx.Resolve<StatisticsService>().LogEvent("OMGBUS", "{\"Event\":\"CheckAndDownloadBundles Done(Old)\"}");

        }

        /// <summary>
        /// Starts the special deal service's session when that service is present.
        /// </summary>
        public void CheckAndDownloadSpecialDeal(List<string> tagsNeedToDownload)
        {
            if (GameController.Instance.SpecialDealService != null)
            {
                GameController.Instance.SpecialDealService.OnStartSession();
            }
        }
        
        /// <summary>
        /// Returns the highest level such that every level from 4 up to it is downloaded, checking
        /// no further than 80, or 3 when level 4 is missing. Example: 4, 5 and 6 downloaded and 7
        /// not gives 6.
        /// </summary>
        public int CurrentBundleLevel()
        {
            int retLevel = 3;
            for (int level = retLevel+1; level <= 80; level++)
            {
                if (IsLevelBundleDownloaded(level))
                {
                    retLevel = level;
                }
                else
                {
                    break;
                }
            }
            return retLevel;
        }

        /// <summary>
        /// Example: three finished steps give "3/9".
        /// </summary>
        public string GetCalculatingProgress()
        {
            string calculatingString = string.Empty;
            
            calculatingString = string.Format("{0}/{1}",CurrentCompletedCheckForBundleTask,TotalCheckForBundleTask);
            
            return calculatingString;
        }

        /// <summary>
        /// Counts Complete entries against all tracked names; example: "4/10".
        /// </summary>
        public string GetDownloadFilesStatus()
        {
            string files = String.Empty;
            
            lock (_NewBundleDownloadProgressDictLock)
            {
                var count = NewBundleDownloadProgressDict.Values.Where(x => x.DownloadState == NewBundleDownloadProgress.BundleDownloadState.Complete).Count();
                files = String.Format("{0}/{1}",count.ToString(),NewBundleDownloadProgressDict.Count.ToString());
            }
            return files;
        }
        
        /// <summary>
        /// Newer path: the share of tracked names that are Complete, or 0 when none are tracked.
        /// Example: 3 of 12 gives 0.25.
        /// </summary>
        public float GetDownloadProgress(bool showProgressLog = false)
        {
            float progress = 0;
            if (UseNewBundleUpdateService)
            {
                lock (_NewBundleDownloadProgressDictLock)
                {
                    var count = NewBundleDownloadProgressDict.Values
                        .Where(x => x.DownloadState == NewBundleDownloadProgress.BundleDownloadState.Complete).Count();
                    
                    if (NewBundleDownloadProgressDict.Count > 0)
                    {
                        progress = (float)count / (float)NewBundleDownloadProgressDict.Count;
                    }

                    if (showProgressLog)
                    {
                        Debug.Log($"complete count:{count} , progress:{progress}");
                    }
                }
                return progress;
            }

            // Older path: each progress object contributes the mean of its completed-file ratio
            // and its own Progress. Example: 2 of 4 files and Progress 0.6 give (0.5 + 0.6) / 2 =
            // 0.55. The sum is then divided by the list size.
            for (int i = 0; i < ProgressList.Count; i++)
            {
                progress += ((float)ProgressList[i].CompletedBundleFiles / (float)ProgressList[i].TotalBundleFiles + ProgressList[i].Progress) / 2f;
            }

            // An empty list means nothing is downloading, which reports 1.
            if (ProgressList.Count <= 0)
            {
                progress = 1f;
            }
            else
            {
                progress /= ProgressList.Count;
            }
            GameController.Log("Bundle download Progress : " + progress + "::" + ProgressList.Count);
            // A result of 0 or less is replaced by the last positive value, so the reported
            // progress does not drop back to 0.
            if (progress > 0)
            {
                _PreviousProgress = progress;
                return progress;
            }
            else
            {
                return _PreviousProgress;
            }
        }

        private float _PreviousProgress = 0f;
        private int DLCount;
        private bool Done = false;
        /// <summary>
        /// Decrements the outstanding count and, once it reaches 0 or below, queues callback on the
        /// main thread. The first call made off the main thread logs a stack trace, once per
        /// instance.
        /// </summary>
        public void MultiTagCompleteCallback(Action callback, BundleDownloadProgress theProgress)
        {
            DLCount--;
            Debug.Log("Download done:Left:" + DLCount);
            if (!ThreadService.IsMainThread)
            {
                if (!Done)
                {
                    String Stack = UnityEngine.StackTraceUtility.ExtractStackTrace();
                    Done = true;
                    Debug.Log("Stack:" + Stack);
                }
            }
            if (DLCount <= 0)
            {
                Debug.Log("Tag downloaded Done");
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                {
                    callback();
                });
            }
        }

        /// <summary>
        /// Puts every non-efa item, and every efa item whose material package file the service has,
        /// into Equipable. Returns false when any efa item is missing. Null items are logged and
        /// skipped.
        /// </summary>
        public bool ItemsDownloaded(IEnumerable<Item> items, List<Item> Equipable)
        {
            bool isDownloaded = true;
            foreach (Item item in items)
            {
                if (item == null)
                {
                    Debug.LogError("Why item null?");
                    continue;
                }

                // For efa items, the material package file stands for the whole item.
                if (item.AssetType == "efa")
                {
                    string itemBundleName = string.Empty;
                    itemBundleName = item.MaterialColorHdPvretc1PackageFileName;
                    itemBundleName = Path.GetFileName(itemBundleName);

                    if (_pbus.HaveFile(itemBundleName))
                    {
                        Equipable.Add(item);
                    }
                    else
                    {
                        isDownloaded = false;
                    }
                }
                else
                {
                    Equipable.Add(item);
                }
            }

            return isDownloaded;
        }

        /// <summary>
        /// Requests the tags of efa items whose material package is missing and returns that
        /// progress object. Its completion hands the list of those items to Callback on the main
        /// thread. When nothing is missing, null is returned, and Callback runs with an empty list
        /// only when called on the main thread.
        /// </summary>
        public BundleDownloadProgress DownloadItems(IEnumerable<Item> items, Action<List<Item>> Callback = null)
        {
            List<Item> NeedDownload = new List<Item>();
            List<string> tagsNeedToDownload = new List<string>();

            foreach (Item item in items)
            {
                if (item.AssetType == "efa")
                {
                    string itemBundleName = string.Empty;
                    itemBundleName = item.MaterialColorHdPvretc1PackageFileName;
                    itemBundleName = Path.GetFileName(itemBundleName);

                    if (!_pbus.HaveFile(itemBundleName))
                    {
                        NeedDownload.Add(item);
                        tagsNeedToDownload.AddRange(_pbus.GetTags(itemBundleName));
                    }
                }
            }

            if (tagsNeedToDownload.Count > 0)
            {
                _pbus.DownloadBundle(tagsNeedToDownload.ToArray());
                var progress =
                    _pbus.GetBundleDownloadProgress(tagsNeedToDownload.ToArray());

                progress.OnComplete += delegate(IStateAndProgress theProgress)
                {
                    Debug.Log("All items downloaded!!! Woohoo");
                    if (Callback != null)
                    {
                        if (ThreadService.IsMainThread)
                        {
                            Callback(NeedDownload);
                        }
                        else
                        {
                            var cachedNeedDownload = NeedDownload;
                            var cachedCallBack = Callback;
                            EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(delegate() {
                                cachedCallBack(cachedNeedDownload);
                            });
                        }
                    }
                };

                return progress;
            }
            else
            {
                if (ThreadService.IsMainThread)
                {
                    if (Callback != null)
                    {
                        Callback(NeedDownload);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Moves a file from the temporary folder, or from downloadedPath, into streaming assets.
        /// An existing destination is deleted first, clearing its read-only flag; the loop exits on
        /// cancellation or on a delete exception. A failed move is only logged, which is why
        /// _DownloadBundleByBundleFileInfo checks afterwards whether the source is still there.
        /// </summary>
        public void CopyFileDirectly(string fileName , String downloadedPath = "")
        {
            if (SmartThreadPool.IsWorkItemCanceled)
            {
                return;
            }
            
            var desPath = StoragePath.Instance.GetStreamingAssetsPath(fileName);
            // An empty downloadedPath means the file is taken from the temporary path of the same
            // name.
            var srcPath =  downloadedPath == String.Empty ? StoragePath.Instance.GetTemporaryPath(fileName) : downloadedPath;
            while (File.Exists(desPath))
            {
                try
                {
                    if (SmartThreadPool.IsWorkItemCanceled)
                    {
                        break;
                    }
                    
                    if ((File.GetAttributes(desPath) & FileAttributes.ReadOnly) > 0)
                    {
                        File.SetAttributes(desPath, FileAttributes.Normal);
                    }
                    File.Delete(desPath);
                }
                catch(Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
            }
            string directory = Path.GetDirectoryName(desPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            try
            {
                File.Move(srcPath, desPath);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        
        /// <summary>
        /// Replays every name that DownloadMissingFile deferred before the game was entered; the
        /// list is not cleared afterwards.
        /// </summary>
        public void CheckForDownloadMissingFile()
        {
            foreach (var fileName in WaitForDownloadList)
            {
                DownloadMissingFile(fileName);
            }
        }

        /// <summary>
        /// Names that are never requested; one more is added whenever DownloadMissingFile gets an
        /// empty name.
        /// </summary>
        private List<string> IgnoreFileNameList = new List<string>(){"furniture_type_expand","Images/2x/Brand/collection_wall_street_small.png"};
        /// <summary>
        /// Names already handed to a download, so repeat requests are skipped.
        /// </summary>
        private List<string> DownloadedFileNameList = new List<string>();
        private List<string> WaitForDownloadList = new List<string>();
        
        /// <summary>
        /// Newer path only. Before the game is entered, names are deferred to WaitForDownloadList.
        /// Afterwards a name is skipped when the furniture download path is not set, or when the
        /// name is "none", ignored or already requested. ':' becomes '/', so "Furniture:chair.png"
        /// becomes "Furniture/chair.png". The download is then queued on OmgBundleSTP without a
        /// progress object.
        /// </summary>
        public void DownloadMissingFile(string fileName)
        {
            if (!UseNewBundleUpdateService)
            {
                return;
            }

            if (!GameController.Instance.IsEnteredGame)
            {
                WaitForDownloadList.Add(fileName);
                return;
            }
            
            if (string.IsNullOrEmpty(GameController.Instance.FurnitureDownloadPath) || fileName.Equals("none"))
            {
                return;
            }

            if (IgnoreFileNameList.Contains(fileName))
            {
                return;
            }

            if (DownloadedFileNameList.Contains(fileName))
            {
                return;
            }
            
            if (fileName.Contains(":"))
            {
                fileName = fileName.Replace(':', '/');
            }
            
            string bundleFileInfo = string.Empty;
            var fileNames = new List<string>()
            {
                fileName
            };
            
            for (int i =0; i < fileNames.Count; i++)
            {
                bundleFileInfo = fileNames[i];
                Debug.Log("Download missing file : " + fileName + " and need to download : " +bundleFileInfo);
                if (!String.IsNullOrEmpty(bundleFileInfo))
                {
                    OmgBundleSTPTasks.Add(OmgBundleSTP.QueueWorkItem(() =>
                    {
                        EvdaFenCrashReporter.Instance.LogBreadCrumbs("Download missing file , call DownloadBundle , tag:" + bundleFileInfo);
                        _DownloadBundleByBundleFileInfo(bundleFileInfo, null);
                    }));
			        
                    // Recorded at queue time, after the ':' replacement, so the download's outcome
                    // does not affect this list.
                    DownloadedFileNameList.Add(fileName);
                }
                else
                {
                    Debug.LogError("bundle info is null " + fileName);
                    IgnoreFileNameList.Add(fileName);
                }
            }
        }
        
        /// <summary>
        /// Set by DownloadLevelBundleLevelUp so that its statistics call happens only once.
        /// </summary>
        private bool sentStats = false;
    }
}
