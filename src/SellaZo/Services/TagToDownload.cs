namespace SellaZo.Services
{
    /// <summary>
    /// A bundle tag to fetch, the level it belongs to, whether to fetch it even when downloaded,
    /// whether the download history is checked first, and who hears of the download.
    /// </summary>
    public class TagToDownload
    {
        public string Tag;
        public int Level;
        public bool ForceDownload;
        public bool CheckedHistory;
        public NewBundleProgress Progress;

        public TagToDownload(string tag, int level, bool forceDownload, bool checkedHistory, NewBundleProgress progress)
        {
            Tag = tag;
            Level = level;
            ForceDownload = forceDownload;
            CheckedHistory = checkedHistory;
            Progress = progress;
        }
    }
}
