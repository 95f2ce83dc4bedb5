/*
 * Backs the level-up panel. The constructor reads the current user level's config and message.
 * Init fills UnlockList with up to ten non-hidden products that unlock at that level, so
 * UnlockList stays null until Init runs. Closing publishes a header message that shows coins, gems
 * and XP. Dispose starts a bundle download for the level, may queue the mystery box popup, and
 * calls the requester's callback.
 */
using System.Linq;
using System.Collections.ObjectModel;
using SellaZo.Models.DB;
using SellaZo.Services;

/// <summary>
/// This class holds the info of the Level Up Panel
/// </summary>
public class LevelUpPanelViewModel : BaseViewModel
{
    private ObservableCollection<UnlockElementViewModel> _UnlockList;
    private string _levelUpMessage;

    /// <summary>
    /// Static, so shared by every panel: once set it is never cleared here, and later panels skip
    /// the mystery box enqueue.
    /// </summary>
    private static bool _IS_MYSTERYBOX_ENQUEUED = false;
    private static bool _IS_DAILY_SPECIAL_ENQUEUED = false;

    public LevelUpPanelViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;

        LevelConfig = UserDataService.GetLevelConfig(UserDataService.UserData.UserLevel);
        LevelUpMessage = LevelConfig.LevelUpMessage;
    }

    public LevelConfig LevelConfig { get; private set; }

    public ObservableCollection<UnlockElementViewModel> UnlockList
    {
        get { return _UnlockList; }
        set
        {
            _UnlockList = value;
            RaisePropertyChanged(() => UnlockList);
        }
    }

    public string LevelUpMessage
    {
        get { return _levelUpMessage; }
        set
        {
            _levelUpMessage = value;
            RaisePropertyChanged(() => LevelUpMessage);
        }
    }

    public void Init()
    {
		// The ten taken follow the enumeration order of ProductList.Values; any products past ten
		// are left out.
		var newUnlocks = UserDataService.ProductList.Values.Where(x => x.UnlockLevel == UserDataService.UserData.UserLevel && x.IsHidden == false).Take(10).ToArray();

        UnlockList = new ObservableCollection<UnlockElementViewModel>();

        foreach (var newUnlock in newUnlocks)
        {
            var localImageUrl = (newUnlock != null) ? newUnlock.GetThumbnail() : string.Empty;
            // A product whose object isn't downloaded gets a null image rather than its thumbnail
            // path.
            if (!newUnlock.IsObjectDownloaded) localImageUrl = null;
            UnlockList.Add(new UnlockElementViewModel(this, newUnlock.Name, UserDataService.GetBrand(newUnlock.BrandId).DisplayName, localImageUrl));
        }

        //Google Analytics
        OmgGoogleAnalyticsService.Instance.LogScreen("LevelUp");
    }

    protected override bool DoClose()
    {
        var message = new HeaderUIMessage(this);
        message.ShowCoinGems = true;
        message.ShowXP = true;
        message.CanExpandSlotBar = true;
        Publish(message);

        return Close(this);
    }

    protected override void Dispose(bool disposing)
    {
        GameController.Instance.OmgBundleUpdateService.DownloadBundlePriority_Threaded(UserDataService.UserData.UserLevel);    //DownLoad Bundle by Check BundleDiff..Level

        // Queues the popup only when mystery is unlocked, this panel's level equals
        // MysteryUnlockLevel and no panel has queued it yet.
        if (!GameController.Instance.IsMysteryLocked && LevelConfig.UserLevel == GameController.Instance.MysteryUnlockLevel && !_IS_MYSTERYBOX_ENQUEUED)
        {
            _IS_MYSTERYBOX_ENQUEUED = true;
            GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.MysteryBox);
        }

        // The callback runs with null before base disposal.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }

        base.Dispose(disposing);
    }
}
