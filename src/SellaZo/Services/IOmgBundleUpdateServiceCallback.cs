namespace SellaZo.Services
{
    /// <summary>
    /// Hears the launch steps of OmgBundleUpdateService: setup, check for update, initial
    /// download (each with start, progress from 0 to 1, failure and completion), the case of too
    /// little content with no connection, and the moment the game can be entered.
    /// </summary>
    public interface IOmgBundleUpdateServiceCallback
    {
        void OnSetupStart();
        void OnSetupUpdateProcess(float progress);
        void OnSetupFailure();
        void OnSetupComplete();
        void OnCheckForUpdateStart();
        void OnCheckForUpdateProcess(float progress);
        void OnCheckForUpdateFailure();
        void OnCheckForUpdateComplete();
        void OnInitialDownloadStart();
        void OnInitialDownloadProcess(float progress);
        void OnInitialDownloadFailure();
        void OnInitialDownloadComplete();
        void OnNotEnoughContentToProceedAndNoInternetConnection();
        void OnEnterGame();
    }
}
