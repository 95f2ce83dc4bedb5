namespace SellaZo.Services
{
    /// <summary>
    /// Where the download of one bundle file stands in OmgBundleUpdateService.NewBundleDownloadProgressDict.
    /// A new entry is queued.
    /// </summary>
    public class NewBundleDownloadProgress
    {
        public enum BundleDownloadState
        {
            Queued,
            Downloading,
            Complete,
            DownloadError,
            Outdated
        }

        public BundleDownloadState DownloadState;
        public float progress;
    }
}
