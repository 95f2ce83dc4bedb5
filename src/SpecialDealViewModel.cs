/*
 * Drives a popup that shows one special deal at a time from the game's active deals, lets the user
 * step through them, and buys or claims the shown deal. The constructor starts a one-second
 * countdown task on the main-thread dispatcher and weakly subscribes to the active deal count, the
 * store's product list and this view model's own CurrentDeal. Init and the next/previous commands
 * only set CurrentDeal; that change then rebuilds the item list and price. A purchase goes through
 * BuyIapPackage, either unlocking locally or calling the store, and ends in OnPurchaseDone, which
 * records it, may grant a collector reward and closes. DoClose clears the shared IsShowingPopup
 * flag that OnPurchaseDone reads, and Dispose removes the timer and calls the requester's
 * callback.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.CustomerService;
using EvdaFen.Services.Iap;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using UnityEngine;

public class SpecialDealViewModel : BaseViewModel
{
    /// <summary>
    /// Handle of the repeating countdown task queued in the constructor; Dispose removes it from
    /// the dispatcher and sets it to null.
    /// </summary>
    UIThreadDispatcher.TaskNode tickTimer;

    // Activity timers
    public SpecialDealViewModel(UserDataService userDataService)
    : base()
    {
        // Needed later by deal loading, content lookup and the purchase path.
        UserDataService = userDataService;

        // Update deal remaining time
        tickTimer = UIThreadDispatcher.Instance.EnqueueOnMainThread(_updateDealRemainingTime(1000));

        // Weak subscription: the service can raise the change without holding this view model
        // alive. On each change of ActiveDealCount, _onActiveDealsChanged checks whether the shown
        // deal is still active.
        AddDisposable(
            MvxWeakSubscriptionExtensionMethods.WeakSubscribe<int>(GameController.Instance.SpecialDealService,
                                               () => GameController.Instance.SpecialDealService.ActiveDealCount,
                                               _onActiveDealsChanged));

        // When the store's product list is replaced, OnListChanged looks up the shown deal's local
        // price again.
        AddDisposable(
            MvxWeakSubscriptionExtensionMethods.WeakSubscribe<List<IapProductInfo>>(IapService.Instance,
                                                                           () => IapService.Instance.IapInfoList,
                                                                           OnListChanged));

        // Subscribes to itself, so every assignment to CurrentDeal, from Init or next/previous,
        // rebuilds the name, item list and price through OnCurrentDealChanged.
        AddDisposable(
            MvxWeakSubscriptionExtensionMethods.WeakSubscribe<OmgSpecialDeal>(this,
                                                     () => CurrentDeal,
                                                     OnCurrentDealChanged));

        // Shared flag read by OnPurchaseDone to decide whether to run reward and alert steps;
        // DoClose sets it back to false.
        GameController.Instance.SpecialDealService.IsShowingPopup = true;
    }

    #region Properties
    ObservableCollection<DealElementViewModel> _SpecialDealItemList;
    /// <summary>
    /// Replaced as a whole by OnCurrentDealChanged rather than edited, so a binding sees one change
    /// per deal.
    /// </summary>
    public ObservableCollection<DealElementViewModel> SpecialDealItemList
    {
        get { return _SpecialDealItemList; }
        set
        {
            _SpecialDealItemList = value;
            this.RaisePropertyChanged(() => SpecialDealItemList);
        }
    }

    string _specialDealTexture;
    /// <summary>
    /// Either a file path saved from a downloaded deal image or the deal's own image name; empty
    /// when there is no deal.
    /// </summary>
    public string SpecialDealTextureName
    {
        get { return _specialDealTexture; }
        set
        {
            _specialDealTexture = value;
            this.RaisePropertyChanged(() => SpecialDealTextureName);
        }
    }

    double _remainingTime;
    /// <summary>
    /// Seconds until the shown deal stops, refreshed every second; it goes negative once the stop
    /// time passes, as _updateTime does not clamp it.
    /// </summary>
    public double RemainingTime
    {
        get { return _remainingTime; }
        set
        {
            _remainingTime = value;
            this.RaisePropertyChanged(() => RemainingTime);
        }
    }

    bool _canBuyDeal;
    /// <summary>
    /// True only when no purchase is running and the deal has not been bought; set on each deal
    /// load and cleared by _onActiveDealsChanged.
    /// </summary>
    public bool CanBuyDeal
    {
        get { return _canBuyDeal; }
        set
        {
            _canBuyDeal = value;
            this.RaisePropertyChanged(() => CanBuyDeal);
        }
    }

    bool _canPressNext;
    public bool CanPressNext
    {
        get { return _canPressNext; }
        set
        {
            _canPressNext = value;
            this.RaisePropertyChanged(() => CanPressNext);
        }
    }

    bool _canPressPrevious;
    public bool CanPressPrevious
    {
        get { return _canPressPrevious; }
        set
        {
            _canPressPrevious = value;
            this.RaisePropertyChanged(() => CanPressPrevious);
        }
    }

    string _localPrice;

    public string LocalPrice
    {
        get { return _localPrice; }
        set
        {
            _localPrice = value;
            this.RaisePropertyChanged(() => LocalPrice);
        }
    }

    string _BuyLabel;

    /// <summary>
    /// "Claim!" for deals with no SKU, "Buy Now!" otherwise, set by UpdateBuyLabel.
    /// </summary>
    public string BuyLabel
    {
        get { return _BuyLabel; }
        set
        {
            _BuyLabel = value;
            this.RaisePropertyChanged(() => BuyLabel);
        }
    }

    string _InfoLabel;

    public string InfoLabel
    {
        get { return _InfoLabel; }
        set
        {
            _InfoLabel = value;
            this.RaisePropertyChanged(() => InfoLabel);
        }
    }

    RewardDealSet _unlockDealReward;

    /// <summary>
    /// The next reward set returned after a successful purchase; null when there is none.
    /// </summary>
    public RewardDealSet UnlockDealReward
    {
        get { return _unlockDealReward; }
        set
        {
            _unlockDealReward = value;
            this.RaisePropertyChanged(() => UnlockDealReward);
        }
    }

    string _dealRewardThumbnail;
    /// <summary>
    /// Icon and image paths of the reward, set only when the reward is actually granted.
    /// </summary>
    public string DealRewardThumbnail
    {
        get { return _dealRewardThumbnail; }
        set
        {
            _dealRewardThumbnail = value;
            this.RaisePropertyChanged(() => DealRewardThumbnail);
        }
    }
    string _dealRewardTexture;
    public string DealRewardTexture
    {
        get { return _dealRewardTexture; }
        set
        {
            _dealRewardTexture = value;
            this.RaisePropertyChanged(() => DealRewardTexture);
        }
    }

    OmgSpecialDeal _CurrentDeal;

    /// <summary>
    /// Raises the change on every assignment, even with the same deal, so the item list is rebuilt
    /// each time.
    /// </summary>
    public OmgSpecialDeal CurrentDeal
    {
        get { return _CurrentDeal; }
        set
        {
            _CurrentDeal = value;
            this.RaisePropertyChanged(() => CurrentDeal);
        }
    }

    private void OnCurrentDealChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // With no deal, the name, item list and price keep their previous values.
        if (CurrentDeal == null)
            return;

        InfoLabel = CurrentDeal.SpecialDealInfo.DealName;

        ObservableCollection<DealElementViewModel> tempList = new ObservableCollection<DealElementViewModel>();
		IList<SellaZo.Models.DB.SpecialDealContent> rewardList = this.UserDataService.GetSpecialDealContent(CurrentDeal.SpecialDealId);
        
		// Without contents the method returns early, so the previous deal's items and price stay
		// shown.
		if (rewardList == null)
		{
			UnityEngine.Debug.LogError("Special Deal Contents not found, deal id: " + CurrentDeal.SpecialDealId);
			return;
		}

        foreach (SellaZo.Models.DB.SpecialDealContent rewardItem in rewardList)
		{
			// One element view model per content row, in the order the service returns them.
			DealElementViewModel item = new DealElementViewModel(0, this.UserDataService, rewardItem, null);

			tempList.Add(item);
		}

        // Assigned once after the loop so the view receives a single change notification.
        SpecialDealItemList = tempList;
        // The store's product list may already be there: the new deal's price is looked up now.
        OnListChanged();
    }

    // Buy command
    private ICommand _buyCommand;
    public ICommand BuyCommand
    {
        // Created on first read and cached for later reads.
        get { return _buyCommand ?? (_buyCommand = new MvxCommand(BuyIapPackage)); }
    }

    bool _isPurchasing;
    public bool IsPurchasing
    {
        get { return _isPurchasing; }
        set
        {
            _isPurchasing = value;
            this.RaisePropertyChanged(() => IsPurchasing);
        }
    }

    private void BuyIapPackage()
    {
        // Guards run in this order and each returns before any analytics is logged, so only
        // attempts that pass all checks count as clicks.
        if (IsPurchasing) return;

        if (CurrentDeal == null)
        {
            Debug.LogError("_currentDeal = null");
            return;
        }

        // Uses the service's clock, the same one _updateTime uses, so the shown countdown and this
        // check agree.
        if (CurrentDeal.UserSpecialDeal.StopDateTime < GameController.Instance.SpecialDealService.GetCurrentTime())
        {
            ShowAlert(AlertFactory.Create("Countdown Finished", "This offer is not available now. Check back for more deals later.", false, "Okay"));
            return;
        }

        if (CurrentDeal.UserSpecialDeal.BoughtQty > 0)
        {
            ShowAlert(AlertFactory.Create("Already Purchased", "You have this package already.", false, "Okay"));
            return;
        }

        StatisticsService.LogSpecialDealClickBuy(CurrentDeal.SpecialDealInfo.DealName);

        var dealSku = CurrentDeal.SpecialDealInfo.Sku;

		OmgGoogleAnalyticsService.Instance.LogSpecialDealWithLevel("ClickDeal", CurrentDeal.SpecialDealId, UserDataService.UserData.UserLevel);

        TenjinService.SendEvent("ClickDeal_" + dealSku, 1);

        // Cheating users and deals without a SKU skip the store: contents and VIP points are
        // granted here, then OnPurchaseDone(true, null) runs the success path at once.
        if (UserDataService.UserData.IsCheating || string.IsNullOrEmpty(dealSku))
        {
            UserDataService.UnlockSpecialDealContents(CurrentDeal.SpecialDealInfo);
            UserDataService.EarnVIP_Pt(CurrentDeal.SpecialDealInfo.VipPoint, TransactionPlace.CHEAT);
            OnPurchaseDone(true, null);
        }
        else
        {
            // Set before calling the store so further taps and next/previous are ignored until
            // OnPurchaseDone clears it.
            IsPurchasing = true;
            Cirrious.CrossCore.Mvx.Resolve<OmgIapService>()
                .Purchase(dealSku, OnPurchaseDone);
        }
    }

    /// <summary>
    /// Callback for the store purchase and also called directly by the free path in BuyIapPackage.
    /// </summary>
    void OnPurchaseDone(bool success, IapPackage package)
    {
        // Cleared first so the navigation and buy commands respond again whatever the result.
        IsPurchasing = false;

        if (success)
        {
            UserDataService.AddUserBoughtSpecialDeal(CurrentDeal.SpecialDealId);

            // The count already includes the deal recorded just above.
            var boughtDealsNumber = UserDataService.GetUserBoughtSpecialDeals().Count();

			CustomerService.Instance.SetHasUserPay();

            GameController.Instance.MainMenuViewModel.ShowDealCollectorBtn = true;
            // Toggled rather than set, so every purchase changes the value and raises a change.
            GameController.Instance.StatusBarViewModel.UpdateIndicatorPosition = !GameController.Instance.StatusBarViewModel.UpdateIndicatorPosition;

            // If the popup has already been closed, no reward is looked up and only the close
            // runs.
            if (GameController.Instance.SpecialDealService.IsShowingPopup)
            {
                UnlockDealReward = UserDataService.GetNextRewardDeal();

                // Every fourth bought deal grants the reward: counts 4 and 8 enter here, while a
                // count of 5 goes to the else branch, which only queues the collector panel when a
                // reward exists.
                if (boughtDealsNumber % 4 == 0)
                {
                    // Award user deal reward
                    if (UnlockDealReward != null)
                    {
                        GameController.Instance.SoundService.PlaySoundEffect("BlingBling", false);

                        DealRewardThumbnail = UnlockDealReward.IconPath;
                        DealRewardTexture = UnlockDealReward.ImagePath;

                        this.UserDataService.UnlockRewardDealContents(UnlockDealReward);

                        // Queued at the front of the popup queue, ahead of popups already waiting.
                        GameController.Instance.QueuePopupService.EnqueuePopupStateAtFirst(SellaZo.Services.QueuePopupService.QueuePopupState.DealCollectorPanel);
                    }
                }
                else
                {
                    if (UnlockDealReward != null)
                    {
                        GameController.Instance.QueuePopupService.EnqueuePopupStateAtFirst(SellaZo.Services.QueuePopupService.QueuePopupState.DealCollectorPanel);
                    }
                }

                CloseCommand.Execute(null);
            }
            else
            {
                CloseCommand.Execute(null);
            }
        }
        else
        {
            if (GameController.Instance.SpecialDealService.IsShowingPopup)
            {
                // The failure alert is shown only while the popup is still open.
                ShowAlert(AlertFactory.CreatePurchaseFailedAlert());
            }
        }
        CanPressNext = (!IsPurchasing) && CanPressNext;
        CanPressNext = (!IsPurchasing) && CanPressPrevious;
    }

    // Next deal command
    private ICommand _nextDealCommand;
    public ICommand NextDealCommand
    {
        get
        {
            return _nextDealCommand ?? (_nextDealCommand = new MvxCommand(_nextDeal));
        }
    }

    private ICommand _previousDealCommand;
    public ICommand PreviousDealCommand
    {
        get
        {
            return _previousDealCommand ?? (_previousDealCommand = new MvxCommand(_previousDeal));
        }
    }

    void _previousDeal()
    {
        // Ignored while a purchase is running; false asks the service for the previous deal.
        if (IsPurchasing) return;
        _loadDeal(false);
    }

    void _nextDeal()
    {
        // Ignored while a purchase is running; the default asks for the next deal.
        if (IsPurchasing) return;
        _loadDeal();
    }

    private ICommand _showDealRewardCommand;
    public ICommand ShowDealRewardCommand
    {
        get
        {
            return _showDealRewardCommand ?? (_showDealRewardCommand = new MvxCommand(showDealRewardPanel));
        }
    }

    void showDealRewardPanel()
    {
        // Queues the collector panel at the front of the queue, then closes this popup.
        GameController.Instance.QueuePopupService.EnqueuePopupStateAtFirst(SellaZo.Services.QueuePopupService.QueuePopupState.DealCollectorPanel);

        DoClose();
    }


    /// <summary>
    /// Refreshes the active deal list and clears IsShowingPopup, so a purchase callback that
    /// arrives after closing skips the reward and alert steps.
    /// </summary>
    protected override bool DoClose()
    {
        if (GameController.Instance.SpecialDealService != null)
        {
            GameController.Instance.SpecialDealService.UpdateActiveDeals();
        }
        GameController.Instance.SpecialDealService.IsShowingPopup = false;
        return base.DoClose();
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Entry point after construction: shows the first active deal.
    /// </summary>
    public void Init()
    {
        _loadTopDeal();
    }

    protected void _loadDeal(bool isNextDeal = true)
    {
        // The service picks the next or previous deal relative to the current one; assigning it
        // rebuilds the item list before the image is chosen below.
        CurrentDeal = GameController.Instance.SpecialDealService.GetNextDeal(CurrentDeal, isNextDeal);

        if (CurrentDeal != null)
        {
            // A downloaded image is used only when all three dictionaries hold the deal id and its
            // enable flag is true; otherwise the deal's own image is used.
            if (GameController.Instance.SpecialDealService.DealUrlDict.ContainsKey(CurrentDeal.SpecialDealId) &&
                GameController.Instance.SpecialDealService.DealEnableUrlDict.ContainsKey(CurrentDeal.SpecialDealId) &&
                GameController.Instance.SpecialDealService.DealUrlVersionDict.ContainsKey(CurrentDeal.SpecialDealId))
            {
                if (GameController.Instance.SpecialDealService.DealEnableUrlDict[CurrentDeal.SpecialDealId])
                {
                    // The download runs as a main-thread coroutine and its callback fires later;
                    // on a failed download the texture name keeps its previous value.
                    UIThreadDispatcher.Instance.EnqueueOnMainThread
                    (
                        SpecialDealService.LoadImageAsyncEnumerator(GameController.Instance.SpecialDealService.DealUrlDict[CurrentDeal.SpecialDealId],
                        (success, data) =>
                        {
                            if (success)
                            {
                                // The downloaded data is saved together with the deal's URL
                                // version, and the returned file path becomes the texture.
                                GameController.Instance.SpecialDealService.SaveToGallery(CurrentDeal.SpecialDealId,
                                                                                         GameController.Instance.SpecialDealService.DealUrlVersionDict[CurrentDeal.SpecialDealId],
                                                                                         data,
                                                                                         (filepath) =>
                                                                                         {
                                                                                             SpecialDealTextureName = filepath;
                                                                                             Debug.Log("filepath: " + filepath);
                                                                                         });
                            }
                        })
                    );
                }
                else
                {
                    SpecialDealTextureName = CurrentDeal.SpecialDealInfo.GetDealImage();
                }

            }
            else
            {
                SpecialDealTextureName = CurrentDeal.SpecialDealInfo.GetDealImage();
            }

            // Both arrows are enabled only with more than one active deal; with a count of 1 both
            // are false.
            CanPressNext = GameController.Instance.SpecialDealService.ActiveDealCount > 1;
            CanPressPrevious = GameController.Instance.SpecialDealService.ActiveDealCount > 1;
            // A deal already bought, or a purchase in progress, disables the buy button.
            CanBuyDeal = (!IsPurchasing) && CurrentDeal.UserSpecialDeal.BoughtQty == 0;

            StatisticsService.LogSpecialDealPopup(CurrentDeal.SpecialDealInfo.DealName);

            UpdateBuyLabel(CurrentDeal.SpecialDealInfo.Sku);
        }
        else
        {
            SpecialDealTextureName = string.Empty;
            CanPressNext = false;
            CanPressPrevious = false;
            CanBuyDeal = false;
        }

        if (CurrentDeal != null)
            OmgGoogleAnalyticsService.Instance.LogSpecialDealWithLevel("ShowDeal", CurrentDeal.SpecialDealId, UserDataService.UserData.UserLevel);

        // "ShowDeal" is logged on every load, but the first-show event is sent once per deal id,
        // because the id is then added to a saved list.
        if (CurrentDeal != null && (!GameController.Instance.SpecialDealService.ShowDealIdList.Contains(CurrentDeal.SpecialDealId)))
        {
            TenjinService.SendEvent("ShowDeal_" + CurrentDeal.SpecialDealInfo.Sku, 1);
            GameController.Instance.SpecialDealService.AddShowDealId(CurrentDeal.SpecialDealId);
            GameController.Instance.SpecialDealService.SaveShowDealIdList();
        }

        // Refreshes the countdown at once instead of waiting up to a second for the timer.
        _updateTime();
    }

    /// <summary>
    /// Same steps as _loadDeal but starts from ActiveDeals[0]; with no active deals CurrentDeal
    /// keeps its value, which is null on first use, giving the empty state.
    /// </summary>
    protected void _loadTopDeal()
    {
        if (GameController.Instance.SpecialDealService.ActiveDealCount > 0)
        {
            // Assigning here runs OnCurrentDealChanged before the image handling below.
            CurrentDeal = GameController.Instance.SpecialDealService.ActiveDeals[0];
        }

        if (CurrentDeal != null)
        {
            if (GameController.Instance.SpecialDealService.DealUrlDict.ContainsKey(CurrentDeal.SpecialDealId) &&
                GameController.Instance.SpecialDealService.DealEnableUrlDict.ContainsKey(CurrentDeal.SpecialDealId) &&
                GameController.Instance.SpecialDealService.DealUrlVersionDict.ContainsKey(CurrentDeal.SpecialDealId))
            {
                if (GameController.Instance.SpecialDealService.DealEnableUrlDict[CurrentDeal.SpecialDealId])
                {
                    UIThreadDispatcher.Instance.EnqueueOnMainThread
                    (
                        SpecialDealService.LoadImageAsyncEnumerator(GameController.Instance.SpecialDealService.DealUrlDict[CurrentDeal.SpecialDealId],
                        (success, data) =>
                        {
                            if (success)
                            {
                                GameController.Instance.SpecialDealService.SaveToGallery(CurrentDeal.SpecialDealId,
                                                                                         GameController.Instance.SpecialDealService.DealUrlVersionDict[CurrentDeal.SpecialDealId],
                                                                                         data,
                                                                                         (filepath) =>
                                                                                         {
                                                                                             SpecialDealTextureName = filepath;
                                                                                             Debug.Log("filepath: " + filepath);
                                                                                         });
                            }
                        })
                    );
                }
                else
                {
                    SpecialDealTextureName = CurrentDeal.SpecialDealInfo.GetDealImage();
                }

            }
            else
            {
                SpecialDealTextureName = CurrentDeal.SpecialDealInfo.GetDealImage();
            }

            CanPressNext = GameController.Instance.SpecialDealService.ActiveDealCount > 1;
            CanPressPrevious = GameController.Instance.SpecialDealService.ActiveDealCount > 1;
            CanBuyDeal = (!IsPurchasing) && CurrentDeal.UserSpecialDeal.BoughtQty == 0;

            StatisticsService.LogSpecialDealPopup(CurrentDeal.SpecialDealInfo.DealName);

            UpdateBuyLabel(CurrentDeal.SpecialDealInfo.Sku);
        }
        else
        {
            SpecialDealTextureName = string.Empty;
            CanPressNext = false;
            CanPressPrevious = false;
            CanBuyDeal = false;
        }

        if (CurrentDeal != null)
        {
            OmgGoogleAnalyticsService.Instance.LogSpecialDealWithLevel("ShowDeal", CurrentDeal.SpecialDealId, UserDataService.UserData.UserLevel);

            if ((!GameController.Instance.SpecialDealService.ShowDealIdList.Contains(CurrentDeal.SpecialDealId)))
            {
                TenjinService.SendEvent("ShowDeal_" + CurrentDeal.SpecialDealInfo.Sku, 1);
                GameController.Instance.SpecialDealService.AddShowDealId(CurrentDeal.SpecialDealId);
                GameController.Instance.SpecialDealService.SaveShowDealIdList();
            }
        }

        _updateTime();
    }

    /// <summary>
    /// A null or empty SKU matches the free-claim path in BuyIapPackage.
    /// </summary>
    public void UpdateBuyLabel(string sku)
    { 
        if(string.IsNullOrEmpty(sku))
        {
            BuyLabel = "Claim!";
        }
        else
        {
            BuyLabel = "Buy Now!";
        }
    }


    protected override void Dispose(bool disposing)
    {
        // The timer is removed only if the dispatcher still exists, but the handle is cleared
        // either way.
        if (tickTimer != null && UIThreadDispatcher.Instantiated)
        {
            UIThreadDispatcher.Instance.RemoveTaskFromMainThread(tickTimer);
        }
        tickTimer = null;

        // The requester's callback, if any, is called with null.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }

        base.Dispose(disposing);
        // Runs after the base disposal.
        TryPopVIPLevelUpPanel();
    }

    public void TryPopVIPLevelUpPanel()
    {
        // Shows the VIP level-up panel only when the game flags a level-up.
        if (GameController.Instance.IsVIPLevelUp == true)
        {
            ShowViewModel<VIPLevelUpPanelViewModel>();
        }
    }

    // Deal timer updaters
    System.Collections.IEnumerator _updateDealRemainingTime(float milliseconds)
    {
        // Runs until its task is removed from the dispatcher, as Dispose does; the argument is in
        // milliseconds, so 1000 waits 1.0 second between updates.
        while (true)
        {
            _updateTime();
            yield return new ContinueAfterSeconds(milliseconds * 0.001f);
        }
    }

    void _updateTime()
    {
        if (CurrentDeal != null)
        {
            // Example: stop time 12:00:30 and service time 12:00:00 give 30; with no deal the
            // value is left unchanged.
            RemainingTime = (CurrentDeal.UserSpecialDeal.StopDateTime - GameController.Instance.SpecialDealService.GetCurrentTime()).TotalSeconds;
        }
    }

    void _onActiveDealsChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        // Acts only when the shown deal has dropped out of the active list: buying is disabled,
        // and the arrows stay enabled if any active deal remains and no purchase is running. A
        // deal still active leaves everything unchanged.
        if (!GameController.Instance.SpecialDealService.ActiveDeals.Contains(CurrentDeal))
        {
            CanBuyDeal = false;
            bool canPressPreviousOrNext = !IsPurchasing && (GameController.Instance.SpecialDealService.ActiveDealCount > 0);
            CanPressPrevious = canPressPreviousOrNext;
            CanPressNext = canPressPreviousOrNext;
        }
    }
	
	void OnListChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		// Matches the store's ProductId against the deal's SKU; with no match LocalPrice keeps its
		// previous value.
		var tempIapResult = IapService.Instance.IapInfoList.FirstOrDefault(x => x.ProductId == CurrentDeal.SpecialDealInfo.Sku);
		if(tempIapResult != null)
		{
			LocalPrice = tempIapResult.Price;
		}
	}

	#endregion

}
