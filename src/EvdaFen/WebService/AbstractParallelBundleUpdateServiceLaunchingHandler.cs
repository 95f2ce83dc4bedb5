namespace EvdaFen.WebService
{
    /// <summary>
    /// Drives the bundle update at launch: ApplySettings makes the ParallelBundleUpdateService,
    /// which reports each step (setup, check for update, initial download, entering the game)
    /// back through these methods, often from a worker thread.
    /// </summary>
    public abstract class AbstractParallelBundleUpdateServiceLaunchingHandler
    {
        public ParallelBundleUpdateService ParallelBundleUpdateService { get; private set; }

        public abstract void Init();

        public void ApplySettings(string id, CheckForUpdateSettings settings, string containerName)
        {
            ParallelBundleUpdateService = new ParallelBundleUpdateService(this, id, settings, containerName);
        }

        public abstract void OnSetupStart();
        public abstract void OnSetupFailure();
        public abstract void OnSetupComplete();
        public abstract void OnCheckForUpdateStart();
        public abstract void OnCheckForUpdateFailure();
        public abstract void OnCheckForUpdateComplete();
        public abstract void OnInitialDownloadStart();
        public abstract void OnInitialDownloadFailure();
        public abstract void OnInitialDownloadComplete();
        public abstract void OnNotEnoughContentToProceedAndNoInternetConnection();
        public abstract void OnEnterGame();
    }
}
