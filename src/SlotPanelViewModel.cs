/*
 * Drives the slot bar for the current boutique. It loads the user's slots, orders them by state
 * and wraps each one in an element view model that the view binds to through property-change
 * notifications. Init must run after construction: it builds the list, subscribes to mode-change
 * messages and queues a main-thread tick that refreshes each slot's remaining time and the ready
 * count once a second. Selecting a slot opens its options and prices a gem rush, and the rush,
 * speed-up and remove commands act on SelectedSlot. A boutique change rebuilds the list, and
 * Dispose takes down the listener, the tick and the ad-event hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

public class SlotPanelViewModel : BaseViewModel
{
    /// <summary>
    /// Handle to the repeating tick queued in Init, kept so Dispose can remove it from the
    /// dispatcher.
    /// </summary>
    private UIThreadDispatcher.TaskNode tickTimer;
    private bool _isShow;
    private bool _canHide;
    private bool _shortenList;
    private int _scrollToSlotNumber;
    private ObservableCollection<SlotElementViewModel> _slotList;
    private SlotElementViewModel _SelectedSlot;
    private bool _IsShowAssetDetails;
    private bool _IsShowSlotOptions;
    private int _RushGemCost;
    private int _ReadySlotCount;
    private ICommand _AssetDetailsCloseCommand;
    private ICommand _SlotOptionsCloseCommand;
    private ICommand _rushCommand;
    private ICommand _speedUpCommand;
    /// <summary>
    /// Set once the speed-up ad handler is attached, so _speedUp attaches it only once and Dispose
    /// knows whether to detach it.
    /// </summary>
    private bool V4VCEventRegistered;
    private ICommand _removeCommand;
    private ICommand _showHideSlotBarCommand;

    /// <summary>
    /// The boutique listener is added only if a GameController instance exists at construction;
    /// without it, boutique changes never reload this list.
    /// </summary>
    public SlotPanelViewModel(UserDataService userDataService) : base()
    {
        base.UserDataService = userDataService;
        if (GameController.Instance)
        {
            GameController.Instance.CurrentBoutiqueChanged.AddListener(UpdateCurrentBoutiqueId);
        }
    }

    public bool IsShow
    {
        get
        {
            return _isShow;
        }
        set
        {
            _isShow = value;
            // Clearing the selection also hides the slot options and resets RushGemCost to 0
            // through the SelectedSlot setter.
            if (!_isShow)
            {
                SelectedSlot = null;
            }
            RaisePropertyChanged(() => IsShow);
        }
    }

    public bool CanHide
    {
        get
        {
            return _canHide;
        }
        set
        {
            _canHide = value;
            RaisePropertyChanged(() => CanHide);
        }
    }

    public bool ShortenList
    {
        get
        {
            return _shortenList;
        }
        set
        {
            _shortenList = value;
            RaisePropertyChanged(() => ShortenList);
        }
    }

    public int ScrollToSlotNumber
    {
        get
        {
            return _scrollToSlotNumber;
        }
        set
        {
            _scrollToSlotNumber = value;
            RaisePropertyChanged(() => ScrollToSlotNumber);
        }
    }

    /// <summary>
    /// Has no change logic of its own; ReloadSlotList raises a notification for it after a boutique
    /// switch so bound views can react even though the value itself never changes.
    /// </summary>
    public bool TriggerContentChanged { get; set; }

    private void UpdateCurrentBoutiqueId()
    {
        ReloadSlotList(true);
    }

    public void Init()
    {
        ReloadSlotList(false);
        this.Subscribe<FurnitureCollectionViewChangeModeMessage>(OnChangeMode, null);
        // The coroutine waits 1000 * 0.001 = 1 second between ticks, and SlotList is already set
        // by the line above before the first tick reads it.
        tickTimer = UIThreadDispatcher.Instance.EnqueueOnMainThread(UpdateSlotsTime(1000f));
        // The backing fields are set directly, so the initial visibility raises no change
        // notifications.
        _isShow = true;
        _canHide = true;
    }

    /// <summary>
    /// Rebuilds SlotList for GameController.Instance.CurrentBoutiqueId in a fixed order: stocking,
    /// ready, filled by ReceiveTime ascending, empty, then slots needing purchase by UnlockGemCost
    /// ascending. Slots in any other state are left out. Each call creates new element view models,
    /// so an element held by SelectedSlot is not part of the new list.
    /// </summary>
    public void ReloadSlotList(bool isChangeBoutique = false)
    {
        List<UserSlot> orderedSlots = new List<UserSlot>();
        // On a boutique switch, slots in the old list that are still stocking are marked ready on
        // their in-memory objects before the new list is read.
        if (isChangeBoutique && SlotList != null)
        {
            foreach (SlotElementViewModel slot in SlotList)
            {
                if (slot.UserSlot.SlotState == SlotState.IsStocking)
                {
                    slot.UserSlot.SlotState = SlotState.IsReady;
                }
            }
        }

        List<UserSlot> userSlots = UserDataService.GetSlotListByBoutiqueId(GameController.Instance.CurrentBoutiqueId);
        orderedSlots.AddRange(userSlots.Where(x => x.SlotState == SlotState.IsStocking));
        orderedSlots.AddRange(userSlots.Where(x => x.SlotState == SlotState.IsReady));
        orderedSlots.AddRange(userSlots.Where(x => x.SlotState == SlotState.IsFilled).OrderBy(x => x.ReceiveTime));
        orderedSlots.AddRange(userSlots.Where(x => x.SlotState == SlotState.Empty));
        orderedSlots.AddRange(userSlots.Where(x => x.SlotState == SlotState.RequiresPurchasing).OrderBy(x => x.Slot.UnlockGemCost));

        // Stocking slots in the newly read list have their state written back through
        // UpdateSlotState.
        if (isChangeBoutique)
        {
            foreach (UserSlot userSlot in orderedSlots)
            {
                if (userSlot.SlotState == SlotState.IsStocking)
                {
                    UserDataService.UpdateSlotState(userSlot);
                }
            }
        }

        // Assigning a new collection raises one SlotList change, so views rebind to the whole list
        // instead of getting item-level notifications.
        SlotList = new ObservableCollection<SlotElementViewModel>(orderedSlots.Select(x => new SlotElementViewModel(this, x)));

        if (isChangeBoutique)
        {
            RaisePropertyChanged(() => TriggerContentChanged);
        }
    }

    /// <summary>
    /// Undoes the constructor's listener, Init's tick and the ad hook from _speedUp. The tick is
    /// removed only while the dispatcher still exists, and the handle is cleared either way.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (GameController.Instance)
        {
            GameController.Instance.CurrentBoutiqueChanged.RemoveListener(UpdateCurrentBoutiqueId);
        }
        if (tickTimer != null && UIThreadDispatcher.Instantiated)
        {
            UIThreadDispatcher.Instance.RemoveTaskFromMainThread(tickTimer);
        }
        tickTimer = null;
        if (V4VCEventRegistered)
        {
            AdsManager.OmgGameEvents.SpeedUpSlotEvent -= _OnSpeedUpSlotEventReceived;
            V4VCEventRegistered = false;
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Never ends by itself; it stops only when Dispose removes the task. The argument is in
    /// milliseconds and is converted to seconds for each wait.
    /// </summary>
    private IEnumerator UpdateSlotsTime(float milliseconds)
    {
        while (true)
        {
            UpdateSlotsTime();
            yield return new ContinueAfterSeconds(milliseconds * 0.001f);
        }
    }

    public void UpdateSlotsTime()
    {
        // Iterates a snapshot of the list, so the loop does not enumerate the live collection
        // while each slot updates.
        foreach (SlotElementViewModel slot in SlotList.ToArray())
        {
            slot.UpdateRemainingTime(null, null);
        }
        ReadySlotCount = GetReadySlotCount();
    }

    /// <summary>
    /// Called after every action that can change slot states, so the ready count is current without
    /// waiting for the next tick.
    /// </summary>
    private int GetReadySlotCount()
    {
        return SlotList.ToArray().Where(x => x.UserSlot.SlotState == SlotState.IsReady).Count();
    }

    public ObservableCollection<SlotElementViewModel> SlotList
    {
        get
        {
            return _slotList;
        }
        set
        {
            _slotList = value;
            RaisePropertyChanged(() => SlotList);
        }
    }

    public SlotElementViewModel SelectedSlot
    {
        get
        {
            return _SelectedSlot;
        }
        // A non-null selection shows the options, hides the asset details and prices the rush
        // through RushSlotGemCost. Null hides the options and sets the cost to 0.
        set
        {
            _SelectedSlot = value;
            RaisePropertyChanged(() => SelectedSlot);
            if (_SelectedSlot == null)
            {
                IsShowSlotOptions = false;
                RushGemCost = 0;
            }
            else
            {
                IsShowSlotOptions = true;
                IsShowAssetDetails = false;
                RushGemCost = UserDataService.RushSlotGemCost(_SelectedSlot.UserSlot);
            }
        }
    }

    public bool IsShowAssetDetails
    {
        get
        {
            return _IsShowAssetDetails;
        }
        set
        {
            _IsShowAssetDetails = value;
            RaisePropertyChanged(() => IsShowAssetDetails);
        }
    }

    public bool IsShowSlotOptions
    {
        get
        {
            return _IsShowSlotOptions;
        }
        set
        {
            _IsShowSlotOptions = value;
            RaisePropertyChanged(() => IsShowSlotOptions);
        }
    }

    public int RushGemCost
    {
        get
        {
            return _RushGemCost;
        }
        set
        {
            _RushGemCost = value;
            RaisePropertyChanged(() => RushGemCost);
        }
    }

    public int ReadySlotCount
    {
        get
        {
            return _ReadySlotCount;
        }
        set
        {
            _ReadySlotCount = value;
            RaisePropertyChanged(() => ReadySlotCount);
        }
    }

    public ICommand AssetDetailsCloseCommand
    {
        get
        {
            return _AssetDetailsCloseCommand ?? (_AssetDetailsCloseCommand = new MvxCommand(AssetDetailsClose));
        }
    }

    private void AssetDetailsClose()
    {
        IsShowAssetDetails = false;
    }

    public ICommand SlotOptionsCloseCommand
    {
        get
        {
            return _SlotOptionsCloseCommand ?? (_SlotOptionsCloseCommand = new MvxCommand(SlotOptionsClose));
        }
    }

    private void SlotOptionsClose()
    {
        SelectedSlot = null;
    }

    public ICommand RushCommand
    {
        get
        {
            return _rushCommand ?? (_rushCommand = new MvxCommand(_rush));
        }
    }

    /// <summary>
    /// Captures the cost and the selected slot before spending, so the callback works on the values
    /// seen at tap time even if SelectedSlot changes before it runs.
    /// </summary>
    private void _rush()
    {
        int rushGemCost = RushGemCost;
        SlotElementViewModel temp = SelectedSlot;
        GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, rushGemCost, (bool success) =>
        {
            if (success)
            {
                Item item = UserDataService.GetItem(temp.Product.GetItemId());
                Product product = temp.Product;
                // Read before RushSlot so the log records the time that the gems skipped.
                float remainingTime = UserDataService.GetSlotRemainingTime(temp.UserSlot);
                int productId = temp.UserSlot.ProductId;
                UserDataService.RushSlot(temp.UserSlot);
                ReadySlotCount = GetReadySlotCount();
                // Statistics and events are sent only when the slot's item resolves; the rush
                // itself has already been applied by this point.
                if (item != null)
                {
                    StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.rush_slot, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), rushGemCost, productId, product.Name, 0, remainingTime.ToString());
                    OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Rush", UserDataService.UserData.UserLevel);
                    OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("Rush", UserDataService.UserData.UserLevel, rushGemCost);
                    string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                    categoryName = categoryName.Trim();
                    categoryName = StringExtensions.RemoveWhitespace(categoryName);
                    TenjinService.SendEvent("Rush_" + categoryName, temp.Product.ProductId);
                }
            }
            // Runs on both success and failure, closing the slot options.
            SelectedSlot = null;
        }, TransactionPlace.RUSH, false, string.Empty);
    }

    public ICommand SpeedUpCommand
    {
        get
        {
            return _speedUpCommand ?? (_speedUpCommand = new MvxCommand(_speedUp));
        }
    }

    /// <summary>
    /// Clears the pending reward type first, then applies the speed-up only on success for a slot
    /// that still has a product.
    /// </summary>
    private void OnV4VCResult(bool success, string name, int amount, SlotElementViewModel selectedSpeedUpSlot)
    {
        AdsManager.OmgGameEvents.ClearRewardType();
        if (success && selectedSpeedUpSlot != null && selectedSpeedUpSlot.Product != null)
        {
            SpeedUpSlot(selectedSpeedUpSlot);
            OmgGoogleAnalyticsService.Instance.LogGameActionEvent("LevelSpeedupSlots", UserDataService.UserData.UserLevel);
            TenjinService.SendEvent("LevelSpeedupSlots_video", 1);
        }
    }

    /// <summary>
    /// The value passed to UserDataService.SpeedUpSlot is the whole remaining time when it is below
    /// 600, and remainingTime * SpeedUpSlotsPercentReduced at 600 or more. For example, 1200 with a
    /// factor of 0.25 passes 300. The value is truncated to int.
    /// </summary>
    public void SpeedUpSlot(SlotElementViewModel slot)
    {
        float remainingTime = UserDataService.GetSlotRemainingTime(slot.UserSlot);
        int productId = slot.UserSlot.ProductId;
        float reducedTime = remainingTime;
        if (remainingTime >= 600f)
        {
            reducedTime = remainingTime * GameController.Instance.SpeedUpSlotsPercentReduced;
        }
        // The element's displayed time is captured before the update and written back afterwards
        // as FakeRemainingTime, so the element keeps the pre-boost value.
        float fakeRemainingTime = slot.RemainingTime;
        UserDataService.SpeedUpSlot(slot.UserSlot, (int)reducedTime);
        ReadySlotCount = GetReadySlotCount();
        slot.FakeRemainingTime = fakeRemainingTime;
        GameController.Instance.SoundService.PlaySoundEffect("BoostAction", false);
    }

    /// <summary>
    /// Treats every event received as a successful reward for the slot it carries; the currency and
    /// amount are ignored.
    /// </summary>
    private void _OnSpeedUpSlotEventReceived(string currency, float amount, SlotElementViewModel slot)
    {
        OnV4VCResult(true, "Booster", 1, slot);
    }

    /// <summary>
    /// Stores the selected slot with the ad manager so the reward event can hand it back. It
    /// attaches the handler once, then shows a rewarded ad if one is available. Otherwise it shows
    /// one of two alerts, depending on whether the internet is reachable.
    /// </summary>
    private void _speedUp()
    {
        AdsManager.OmgGameEvents.SetSpeedUpSlot(SelectedSlot);
        if (!V4VCEventRegistered)
        {
            // Removing the handler before adding it ensures that at most one copy stays
            // subscribed.
            AdsManager.OmgGameEvents.SpeedUpSlotEvent -= _OnSpeedUpSlotEventReceived;
            AdsManager.OmgGameEvents.SpeedUpSlotEvent += _OnSpeedUpSlotEventReceived;
            V4VCEventRegistered = true;
        }
        bool isVideoAvailable = UserDataService.RewardedVideoAvailble;
        Debug.LogWarning("SpeedUp->Is Vedio Available: " + isVideoAvailable);
        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("LevelSpeedupSlotsTry", UserDataService.UserData.UserLevel);
        if (isVideoAvailable)
        {
            AdsManager.OmgGameEvents.showRewardBasedAd(AdsManager.OmgGameEvents.OmgRewardType.SpeedupSlot, AdsManager.OmgGameEvents.BoostType.None);
        }
        else if (EvdaFen.Net.HttpRequest.UnityIsInternetReachable)
        {
            ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert(), null, null);
        }
        else
        {
            ShowAlert(AlertFactory.CreateVideoAdsNotInterntAlert(), null, null);
        }
    }

    public ICommand RemoveCommand
    {
        get
        {
            return _removeCommand ?? (_removeCommand = new MvxCommand(_remove));
        }
    }

    /// <summary>
    /// Needs SelectedSlot set, with a product and category that resolve, before anything is
    /// removed. After removing the asset, it clears the selection and rebuilds the list.
    /// </summary>
    private void _remove()
    {
        Product product = UserDataService.GetProduct(SelectedSlot.UserSlot.ProductId);
        string categoryName = UserDataService.GetCategory(product.CategoryId).DisplayName;
        categoryName = categoryName.Trim();
        categoryName = StringExtensions.RemoveWhitespace(categoryName);
        TenjinService.SendEvent("Discard_" + categoryName, product.ProductId);
        UserDataService.RemoveAsset(SelectedSlot.UserSlot);
        ReadySlotCount = GetReadySlotCount();
        SelectedSlot = null;
        ReloadSlotList(false);
        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Discard", UserDataService.UserData.UserLevel);
    }

    /// <summary>
    /// Any furniture collection mode change closes the asset details.
    /// </summary>
    private void OnChangeMode(FurnitureCollectionViewChangeModeMessage message)
    {
        IsShowAssetDetails = false;
    }

    public ICommand ShowHideSlotBarCommand
    {
        get
        {
            return _showHideSlotBarCommand ?? (_showHideSlotBarCommand = new MvxCommand(ShowHideSlotBar));
        }
    }

    /// <summary>
    /// Toggles the bar; hiding it clears the selection.
    /// </summary>
    public void ShowHideSlotBar()
    {
        IsShow = !IsShow;
        if (!IsShow)
        {
            SelectedSlot = null;
        }
    }

    /// <summary>
    /// Passes the flag on to each element's Show.
    /// </summary>
    public void RefreshSlotText(bool show)
    {
        foreach (SlotElementViewModel slot in SlotList)
        {
            slot.Show(show);
        }
    }
}
