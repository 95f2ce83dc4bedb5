/*
 * Backs a panel that lists either today's daily-special items or on-sale items and handles buying
 * them, unlocking them through a rewarded video, and leaving for dress-up. The constructor marks
 * the panel as showing, enables the daily tab only when some item is for today, and subscribes to
 * the ad unlock event. Picking a tab through PanelTabCommand rebuilds ItemList and the background
 * path, and each element calls back into OnBuyItem or OnWatchVideoAdsItem. Dispose clears the
 * showing flag, passes the try-item choice to the requester's callback, unsubscribes from the ad
 * event, and may then switch game state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;
using OmgRewardType = AdsManager.OmgGameEvents.OmgRewardType;

/// <summary>
/// NONE matches no case in OnTabChanged, so choosing it leaves an empty list and keeps the previous
/// background.
/// </summary>
public enum DailySpecialPanelTab
{
	DAILY_SPECIAL,
	ON_SALE,
	NONE
}

public class DailySpecialPanelViewModel : BaseViewModel
{
    public static readonly string DAILY_SPECIAL_BG = "DailySpecial/daily_special_bg.png";
    public static readonly string ON_SALE_BG = "DailySpecial/on_sale_bg.png";
    
    public static readonly string DAILY_SPECIAL_DRESSUP_BG = "DailySpecial/daily_special_dressup_bg.png";
    public static readonly string ON_SALE_DRESSUP_BG = "DailySpecial/on_sale_dressup_bg.png";
    
    /// <summary>
    /// Shared by all instances: a constructor sets it true and Dispose sets it false, so the last
    /// panel to do either decides the value.
    /// </summary>
    public static bool IsShowing;

    /// <summary>
    /// Set only by the try command and read in Dispose to pick the next game state.
    /// </summary>
    bool _GotoDressup;
	
	DailySpecialPanelTab _DailySpecialTab;
	
    ObservableCollection<DailySpecialElementViewModel> _ItemList;

    bool _EnableDailySpecialTab;
    IDressupObject _TargetDressupObject;
    string _TargetDressupObjectThumbnail;
    string _TargetDressupObjectName;
    string _BackgroundTextureName;

    public DailySpecialPanelViewModel(UserDataService userDataService)
    {
        IsShowing = true;
        this.UserDataService = userDataService;

        var DailySpecialItems = this.UserDataService.DailySpecialItems;
        // The daily tab is enabled when at least one value in DailySpecialItems passes
        // IsDailyItemForToday; three stored items with none for today leave it disabled.
        var tabItems = DailySpecialItems.Select(x => x.Value)
            .Where(x => UserDataService.IsDailyItemForToday(x)).ToList();

        if (tabItems == null || tabItems.Count == 0)
        {
            this.EnableDailySpecialTab = false;
        }
        else
        {
            this.EnableDailySpecialTab = true;
        }

        this.OnV4VCEventRegistered();
    }


    /// <summary>
    ///     获取UI图片资源统一路径
    /// </summary>
    /// <param name="imagePath"></param>
    /// <returns></returns>
    public string GetImagePath(string imagePath)
    {
        // For example, GetImagePath(DAILY_SPECIAL_BG) gives
        // "Images/2x/DailySpecial/daily_special_bg.png".
        return string.Format("Images/2x/{0}", imagePath);
    }

    /// <summary>The time left until the daily items change, as hours:minutes:seconds.</summary>
    public string GetTimeString(System.TimeSpan time)
    {
        return StringFormat.HoursMinutesSeconds(time);
    }

    public DailySpecialPanelTab DailySpecialTab
    {
        get { return _DailySpecialTab; }
        set { _DailySpecialTab = value; RaisePropertyChanged(() => DailySpecialTab); }
    }

    #region --------------------------- Property ---------------------------

    public LevelConfig LevelConfig
    {
        get;
        private set;
    }

    public ObservableCollection<DailySpecialElementViewModel> ItemList
    {
        get
        {
            // Created lazily so a binding never reads null before the first tab change.
            if (_ItemList == null)
            {
                _ItemList = new ObservableCollection<DailySpecialElementViewModel>();
            }
            return _ItemList;
        }
        set { _ItemList = value; RaisePropertyChanged(() => ItemList); }
    }

    public bool EnableDailySpecialTab
    {
        get { return _EnableDailySpecialTab; }
        set { _EnableDailySpecialTab = value; RaisePropertyChanged(() => EnableDailySpecialTab); }
    }

    public IDressupObject TargetDressupObject
    {
        get { return _TargetDressupObject; }
        set { _TargetDressupObject = value; RaisePropertyChanged(() => TargetDressupObject); }
    }

    public string TargetDressupObjectThumbnail
    {
        get { return _TargetDressupObjectThumbnail; }
        set { _TargetDressupObjectThumbnail = value; RaisePropertyChanged(() => TargetDressupObjectThumbnail); }
    }

    public string TargetDressupObjectName
    {
        get { return _TargetDressupObjectName; }
        set { _TargetDressupObjectName = value; RaisePropertyChanged(() => TargetDressupObjectName); }
    }

    public string BackgroundTextureName
    {
        get { return _BackgroundTextureName; }
        set { _BackgroundTextureName = value; RaisePropertyChanged(() => BackgroundTextureName); }
    }

    /// <summary>
    /// A plain field with no change notification; OnWatchVideoAdsItem sets it, OnTabChanged clears
    /// it, and OnDesignWithTickets reads it.
    /// </summary>
    public DailySpecialElementViewModel SelectedDailySpecialElementViewModel;

    #endregion

    #region --------------------------- Public Function ---------------------------

    public void Init()
    {
        
    }

    public ICommand PanelTabCommand
    {
        get
        {
            // Each read of the property builds a new command.
            return new MvxCommand<DailySpecialPanelTab>(
                tab =>
                {
                    // OnTabChanged runs first, so the list and background notifications are raised
                    // before the tab notification.
                    this.OnTabChanged(tab);
                    DailySpecialTab = tab;
                }
            );
        }
    }

    public void OnTabChanged(DailySpecialPanelTab tab)
    {
        // Cleared so a later ticket claim cannot reach an element from the list being replaced.
        SelectedDailySpecialElementViewModel = null;
        List<IDressupObject> itemList = new List<IDressupObject>();
        switch (tab)
        {
            case DailySpecialPanelTab.DAILY_SPECIAL:
                var DailySpecialItems = this.UserDataService.DailySpecialItems;
                itemList = DailySpecialItems.Select(x => x.Value)
                    .Where(x => UserDataService.IsDailyItemForToday(x)).ToList();
                BackgroundTextureName = GetImagePath(DAILY_SPECIAL_BG);
                break;
            case DailySpecialPanelTab.ON_SALE:
                var OnSaleItems = this.UserDataService.DailySpecialItems;
                itemList = OnSaleItems.Select(x => x.Value)
                    .Where(x => UserDataService.IsDailyOnSaleItem(x)).Take(4).ToList();
                BackgroundTextureName = GetImagePath(ON_SALE_BG);
                break;
        }
        ObservableCollection<DailySpecialElementViewModel> viewmodels =
            new ObservableCollection<DailySpecialElementViewModel>();
        // Each element gets its 0-based position in the new list.
        int index = 0;
        foreach (IDressupObject item in itemList)
        {
			// The boolean is true only on the daily-special tab, and the two callbacks route buy
			// and watch-video actions back to this view model.
			DailySpecialElementViewModel viewmodel =
				new DailySpecialElementViewModel(
					index,
					UserDataService,
					null,
					item,
					(tab == DailySpecialPanelTab.DAILY_SPECIAL) ? true : false,
					OnBuyItem,
					OnWatchVideoAdsItem);
			viewmodels.Add(viewmodel);
			index++;
        }
        // A new collection is assigned rather than the old one cleared, so ItemList raises a
        // single change.
        ItemList = viewmodels;
    }

    #endregion

    /// <summary>
    /// Thumbnail and name are set before TargetDressupObject, so listeners of that property see
    /// them already filled in. A customization name wins over a product name; if neither is found,
    /// the previous name stays.
    /// </summary>
    public void OnBuyItem(IDressupObject obj)
    {
        TargetDressupObjectThumbnail = obj.GetThumbnail();
        // The item returned here is dereferenced right away, so its id must resolve.
        Item item = UserDataService.GetItem(obj.GetItemId());
        YouCustomization customization = UserDataService.GetYouCustomizationByItemId(item.ItemId);
        if (customization != null)
        {
            TargetDressupObjectName = customization.Name;
        }
        else
        {
            Product product = UserDataService.GetProductByItemId(item.ItemId);
            if (product != null)
                TargetDressupObjectName = product.Name;
        }
        TargetDressupObject = obj;
    }

    #region --------------------------- ADS ---------------------------

    bool V4VCEventRegistered = false;
    void OnV4VCEventRegistered()
    {
        if (!V4VCEventRegistered)
        {
            // The flag makes repeated calls on one instance subscribe once, and Dispose
            // unsubscribes; the handler unlocks whichever element the ad event hands back.
            AdsManager.OmgGameEvents.UnlockDailyItemEvent += OnUnlockDailyItemEvent;
            V4VCEventRegistered = true;
        }
    }

    /// <summary>
    /// Currency and amount are ignored, and every unlock is reported as a success for the element
    /// the event carries.
    /// </summary>
    void OnUnlockDailyItemEvent(string currency, float amount, DressupElementViewModel devm)
    {
        OnV4VCResult(true, "UnlockItem", 1, devm);
    }

    void OnV4VCResult(bool success, string name, int amount, DressupElementViewModel devm)
    {
        if (success && devm != null)
        {
            // Passes 0 to the element's own OnBuyItem, then logs an event named with the user
            // level; level 7 gives "claim_video_ads_item_lv7".
            devm.OnBuyItem(0);

            TenjinService.SendEvent("claim_video_ads_item_lv" + UserDataService.UserData.UserLevel, 1);
        }
    }

	/// <summary>
	/// The element is remembered, and the watch event is logged before the availability check, so
	/// attempts are counted even when no ad plays.
	/// </summary>
	public void OnWatchVideoAdsItem(DailySpecialElementViewModel obj)
	{
		SelectedDailySpecialElementViewModel = obj;

		bool HasRewardedVideoAvailable = this.UserDataService.RewardedVideoAvailble;

        TenjinService.SendEvent("watch_video_ads_item_lv" + UserDataService.UserData.UserLevel, 1);

        // With an ad ready it is shown; otherwise the alert depends on whether the internet is
        // reachable.
        if (HasRewardedVideoAvailable)
        {
            AdsManager.OmgGameEvents.showRewardBasedAd(OmgRewardType.UnlockDailyItem, AdsManager.OmgGameEvents.BoostType.None);
        }
        else if (EvdaFen.Net.HttpRequest.UnityIsInternetReachable)
        {
            this.ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert(), null, null);
        }
        else
        {
            this.ShowAlert(AlertFactory.CreateVideoAdsNotInterntAlert(), null, null);
        }
    }

    /// <summary>
    /// Acts on the element remembered by OnWatchVideoAdsItem and does nothing when none is
    /// selected.
    /// </summary>
    void OnDesignWithTickets(int tickets)
    {
        if (SelectedDailySpecialElementViewModel != null)
        {
            SelectedDailySpecialElementViewModel.OnBuyItem(tickets);

            TenjinService.SendEvent("claim_video_ads_item_with_tickets_lv" + UserDataService.UserData.UserLevel, 1);
        }
    }

    #endregion



    protected override bool DoClose()
    {
        return Close(this);
    }

    protected override void Dispose(bool disposing)
    {
        IsShowing = false;

        // The callback gets the try-item choice before the ad handler is removed and the base
        // dispose runs.
        if (RequestedBy != null && RequestedBy.CallBack != null)
            RequestedBy.CallBack (_GotoDressup);
        
        if (V4VCEventRegistered)
        {
            AdsManager.OmgGameEvents.UnlockDailyItemEvent -= OnUnlockDailyItemEvent;
            V4VCEventRegistered = false;
        }
        base.Dispose(disposing);

        // The state switch comes after base disposal and looks up the staff with character id 1.
        // If there are daily special items and the daily dress-up panel is waiting for today, it
        // opens the daily dress-up state; otherwise it opens fashion dress-up with zeros. With no
        // such staff it returns to the normal state.
        if (_GotoDressup)
        {
	        var staff = GameController.Instance.CharacterService.GetStaffByCharacterId(1);
	        if (null != staff)
	        {
			    if (GameController.Instance.MainMenuViewModel.UserDataService.DailySpecialItems.Count > 0 &&
                    GameController.Instance.MainMenuViewModel.UserDataService.IsWaitingToShowDailyDressupPanelForToday)
	            {
				    StateService.Instance.GoToDailySpecialDressupStaffState(staff);
	            }
	            else
	            {
				    StateService.Instance.GoToFashionDressUpStaffState(staff, 0, 0, 0);
	            }
	        }
	        else
	        {
	        	StateService.Instance.GoToNormalState(null);
	        }
        }
    }




    #region --------------------------- Command ---------------------------

    ICommand _TryCommand;
    public ICommand TryCommand
    {
        get
        {
            // Built once and reused on later reads.
            _TryCommand = _TryCommand ?? new MvxCommand(_OnTryItem);
            return _TryCommand;
        }
    }

    void _OnTryItem()
    {
        // The flag is set before closing so Dispose, run as part of closing, sees it.
        _GotoDressup = true;

        DoClose ();
    }

    ICommand _RewardEffectFinishCommand;
    public ICommand RewardEffectFinishCommand
    {
        get
        {
            _RewardEffectFinishCommand = _RewardEffectFinishCommand ?? new MvxCommand(_OnRewardEffectFinish);
            return _RewardEffectFinishCommand;
        }
    }

    /// <summary>
    /// Passes control to the main menu view model once the reward effect has finished playing.
    /// </summary>
    void _OnRewardEffectFinish()
    {
        GameController.Instance.MainMenuViewModel.TryShowSpendGemRewardTicketViewModel();
    }

    #endregion
}
