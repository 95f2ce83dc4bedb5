/*
 * GameController's members for the dress-up and contest screens: the unlock statistics (written to
 * the log, as analytics is in this build), the bundle readiness check (from the download records of
 * the level's bundles) and its alert.
 */
public partial class GameController
{
    /// <summary>An item unlocked (or, early, for gems) from a screen; early tells which.</summary>
    public void SendUIUnlockStatistics(TransactionPlace tp, string categoryName, bool early)
    {
        Log(string.Format("unlock_statistics place={0} category={1} early={2}", tp, categoryName, early));
    }

    public void SendUIEarlyUnlockStatistics(TransactionPlace tp, string categoryName, bool early)
    {
        SendUIUnlockStatistics(tp, categoryName, early);
    }

    /// <summary>An item unlocked while dressing for a contest of the given type and id.</summary>
    public void SendContestUnlockStatistics(string contestType, int contestId, string categoryName, bool early)
    {
        Log(string.Format("contest_unlock_statistics type={0} contest={1} category={2} early={3}", contestType, contestId, categoryName, early));
    }

    public void SendContestEarlyUnlockStatistics(string contestType, int contestId, string categoryName, bool early)
    {
        SendContestUnlockStatistics(contestType, contestId, categoryName, early);
    }

    /// <summary>
    /// Whether the player has reached the level but its bundles (tag level-N) are not downloaded
    /// yet. The caller that asks with showAlert shows ShowBundleDownloadingAlert itself.
    /// </summary>
    public bool IsLevelReachedButBundleNotReady(int level, bool showAlert = false)
    {
        return level <= UserDataService.UserData.UserLevel && !OmgBundleUpdateService.IsLevelBundleDownloaded(level);
    }

    public void ShowBundleDownloadingAlert()
    {
        MainMenuViewModel.ShowAlert(AlertFactory.Create("Downloading", "This item is still downloading. Please try again in a moment."));
    }
}
