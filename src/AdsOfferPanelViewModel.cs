/*
 * Drives the rewarded-video offer panel. Init copies the pending offer from the shared
 * AdsOfferService into bindable properties and hides the characters if they could be selected.
 * ShowVideoAdsCommand marks the service as getting a reward, subscribes once to AdsOfferEvent,
 * then either starts the rewarded ad or shows an alert. When the ad event fires, OnV4VCResult
 * grants the reward that matches the service's NextOfferType, unsubscribes and closes the panel.
 * Dispose then tells the requester through RequestedBy.CallBack whether the close came from a
 * currency reward.
 */
using System.Linq;
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;
using SellaZo.Services;
using SellaZo.Models.DB;
using System;
using System.Windows.Input;
using EvdaFen.Net;

public class AdsOfferPanelViewModel : BaseViewModel
{
    private string _RewardName;
    public string RewardName
    {
        get { return _RewardName; }
        set
        {
            _RewardName = value;
            RaisePropertyChanged(() => RewardName);
        }
    }

    private string _Description;
    public string Description
    {
        get { return _Description; }
        set
        {
            _Description = value;
            RaisePropertyChanged(() => Description);
        }
    }

    private int _RewardAmount = 0;
    public int RewardAmount
    {
        get { return _RewardAmount; }
        set
        {
            _RewardAmount = value;
            RaisePropertyChanged(() => RewardAmount);
        }
    }

    private string _BackgroundTexture;
    public string RewardTexture
    {
        get { return _BackgroundTexture; }
        set
        {
            _BackgroundTexture = value;
            RaisePropertyChanged(() => RewardTexture);
        }
    }

    private SellaZo.Services.AdsOfferService.OfferType _Type;
    /// <summary>
    /// Set by Init from the service's NextOfferType and used only to build the analytics event
    /// names; the reward itself is chosen from the service's current NextOfferType, not from this
    /// property.
    /// </summary>
    public SellaZo.Services.AdsOfferService.OfferType Type
    {
        get { return _Type; }
        set
        {
            _Type = value;
            RaisePropertyChanged(() => Type);
        }
    }

    /// <summary>
    /// Guards against subscribing to AdsOfferEvent more than once. It is set to true only in
    /// OnV4VCEventRegistered, and UnsubscribeEvents does not clear it.
    /// </summary>
    private bool V4VCEventRegistered;
    /// <summary>
    /// Set to true only when a gems, tickets or cash reward was granted, and passed to
    /// RequestedBy.CallBack in Dispose.
    /// </summary>
    private bool CloseWithCurrencyCollectPopup = false;

    private string _IconSpriteName;
    public string IconSpriteName
    {
        get { return _IconSpriteName; }
        set
        {
            _IconSpriteName = value;
            RaisePropertyChanged(() => IconSpriteName);
        }
    }

    /// <summary>
    /// Each read of this property builds a new MvxCommand around the same handler.
    /// </summary>
    public ICommand ShowVideoAdsCommand
    {
        get
        {
            return new MvxCommand(OnShowVideoAdsCommand);
        }
    }

	/// <summary>
	/// Records in Init whether characters could be selected, so that a non-currency reward can show
	/// them again after Init hid them.
	/// </summary>
	private bool _wasShowingCustomers;

	public AdsOfferPanelViewModel ()
	{
	}

    private void OnShowVideoAdsCommand()
    {
		// The flag is raised before the ad is requested and cleared again on the failure branches
		// below, or after a non-currency reward is granted.
		GameController.Instance.AdsOfferService.GettingAdsReward = true;

		Debug.Log ("OnShowVideoAdsCommand");

        // Subscribes on the first click only, so a reward event can reach this panel before the ad
        // starts.
        if (!V4VCEventRegistered)
        {
            OnV4VCEventRegistered();
        }
        
        var isAvailable = UserDataService.RewardedVideoAvailble;

		// The event name ends with the numeric value of Type; for example, an offer type whose
		// enum value is 2 sends "click_offer_2".
		TenjinService.SendEvent("click_offer_" + (int)this.Type, 1);

        if (isAvailable)
        {
            // The reward arrives later through AdsOfferEvent, which reaches
            // AdsOfferAfterWatchingAdsEvent and then OnV4VCResult.
            AdsManager.OmgGameEvents.showRewardBasedAd(AdsManager.OmgGameEvents.OmgRewardType.AdsOffer, AdsManager.OmgGameEvents.BoostType.None);
        }
        else
        {
            // Chooses the alert by connectivity: a reachable network means the ad is not ready,
            // otherwise there is no internet.
            if (HttpRequest.UnityIsInternetReachable)
            {
				ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert(), null, null);
                GameController.Instance.AdsOfferService.GettingAdsReward = false;
            }
            else
            {
                ShowAlert(AlertFactory.CreateVideoAdsNotInterntAlert(), null, null);
                GameController.Instance.AdsOfferService.GettingAdsReward = false;
            }
            
            // Clears the flag on both alert branches, so no failed attempt leaves the service
            // marked as getting a reward.
            GameController.Instance.AdsOfferService.GettingAdsReward = false;
        }
    }
    
    private void OnV4VCEventRegistered()
    {
        if (!this.V4VCEventRegistered)
        {
			// Removing before adding keeps exactly one subscription, even if the handler was
			// already attached.
			AdsManager.OmgGameEvents.AdsOfferEvent -= AdsOfferAfterWatchingAdsEvent;
			AdsManager.OmgGameEvents.AdsOfferEvent += AdsOfferAfterWatchingAdsEvent;

            V4VCEventRegistered = true;
        }
    }

	/// <summary>
	/// Always reports success; the currency and amount are passed along, but the grant methods read
	/// the amount from the service instead.
	/// </summary>
	private void AdsOfferAfterWatchingAdsEvent(string currency, float amount)
	{
		OnV4VCResult(true, currency, amount);
	}

    private void OnV4VCResult(bool success, string name, float amount)
    {
        if (success)
        {
            var service = GameController.Instance.AdsOfferService;
            // Stays true for speed-up and boost rewards; gems, tickets and cash set it to false so
            // that the offer is left for the currency collect popup.
            var autoCloseSelf = true;
            
            // With no service, nothing happens at all: no reward, no unsubscribe and no close.
            if (service != null)
            {
           		TenjinService.SendEvent("collect_offer_" + (int)Type, 1);
                    
                    // Dispatches on the service's NextOfferType. An offer type that matches none
                    // of these branches grants nothing but still takes the auto-close path.
                    if (service.NextOfferType == SellaZo.Services.AdsOfferService.OfferType.Gems)
                    {
                        EarnGems();
                        autoCloseSelf = false;
                    }
                    else if (service.NextOfferType == SellaZo.Services.AdsOfferService.OfferType.Tickets)
                    {
                        EarnTickets();
                        autoCloseSelf = false;
                    }
                    else if (service.NextOfferType == SellaZo.Services.AdsOfferService.OfferType.Cash)
                    {
                        EarnCash();
                        autoCloseSelf = false;
                    }
                    else if (service.NextOfferType == SellaZo.Services.AdsOfferService.OfferType.SpeedupSlot)
                    {
                        SpeedUpSlot();
                    }
					else if (service.NextOfferType == SellaZo.Services.AdsOfferService.OfferType.BoostUpTips)
					{
						BoostUpTips();
					}
					else if (service.NextOfferType == SellaZo.Services.AdsOfferService.OfferType.BoostUpSale)
					{
						BoostUpSale();
					}
                    
                // The non-currency path resets the offer, clears the reward flag, shows the main
                // menu bar again and restores the characters if Init hid them.
                if (autoCloseSelf)
                {
                    GameController.Instance.AdsOfferService.ResetOffer();
                    GameController.Instance.AdsOfferService.GettingAdsReward = false;

					GameController.Instance.MainMenuViewModel.ShowMainMenuBar = true;
					if (this._wasShowingCustomers)
					{
						GameController.Instance.CharacterService.ShowCharacters(true);
					}
                }
                else
                {
                    // The currency path neither resets the offer nor clears GettingAdsReward here;
                    // it only marks the close so that Dispose reports true to the requester.
                    CloseWithCurrencyCollectPopup = true;
                }
                
                // Detaches the handler first, so that a later AdsOfferEvent is not delivered to a
                // panel that is closing.
                UnsubscribeEvents();
                DoClose();
            }
        }
    }

    /// <summary>
    /// Reads the reward amount from the service at grant time, then queues the reward popup state
    /// that follows a currency grant.
    /// </summary>
    public void EarnGems()
    {
        // fill gems
        UserDataService.EarnGem(GameController.Instance.AdsOfferService.RewardAmount, TransactionPlace.ADS);

        GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.AdsOfferReward);
        
    }

    public void EarnTickets()
    {
        // fill tickets
        UserDataService.EarnTicket(GameController.Instance.AdsOfferService.RewardAmount, TransactionPlace.ADS);
        
        GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.AdsOfferReward);
    }

    public void EarnCash()
    {
        // fill cash
        UserDataService.EarnCoin(GameController.Instance.AdsOfferService.RewardAmount, TransactionPlace.ADS);
        
        GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.AdsOfferReward);
    }
    
    /// <summary>
    /// Speeds up every slot that is filled and has a product. A null menu, slot panel or slot list
    /// skips the whole step.
    /// </summary>
    public void SpeedUpSlot()
    {
        if (GameController.Instance.MainMenuViewModel != null && 
            GameController.Instance.MainMenuViewModel.SlotPanel != null &&
            GameController.Instance.MainMenuViewModel.SlotPanel.SlotList != null)
        {
            // Iterates over a copy of SlotList made by ToList, not over the panel's own
            // collection.
            var slotList = GameController.Instance.MainMenuViewModel.SlotPanel.SlotList.ToList();
            if (slotList != null)
            {
                TenjinService.SendEvent(string.Empty, 1);

				for (int i = 0; i < slotList.Count; i++)
				{
                    var slot = slotList.ElementAt(i);
					if (slot != null && 
                        slot.UserSlot != null  && slot.UserSlot.SlotState == SlotState.IsFilled &&
                        slot.Product !=null)
					{                            
						GameController.Instance.MainMenuViewModel.SlotPanel.SpeedUpSlot(slot);
					}
				}
            }
        }
    }

	/// <summary>
	/// Extends the tips booster by the controller's TipsTimePeriodN, refreshes the booster timer
	/// and plays the boost sound.
	/// </summary>
	public void BoostUpTips()
	{
		// add booster
		UserDataService.AddTipsBoosterTime(GameController.Instance.TipsTimePeriodN);
		var rt = UserDataService.TipsBoosterRemainTime;
		// update booster timer
		UserDataService.UpdateBoosterTimer();
		// sound
		GameController.Instance.SoundService.PlaySoundEffect("BoostAction", false);
	}

	/// <summary>
	/// Same sequence as BoostUpTips, using the sold-out booster and SellFasterTimePeriodN.
	/// </summary>
	public void BoostUpSale()
	{
		// add booster
		UserDataService.AddSoldOutBoosterTime(GameController.Instance.SellFasterTimePeriodN);
		var rt = UserDataService.SoldOutBoosterRemainTime;
		// update booster timer
		UserDataService.UpdateBoosterTimer();
		// sound
		GameController.Instance.SoundService.PlaySoundEffect("BoostAction", false);
	}

    /// <summary>
    /// Clears the controller's reference to the current panel and removes the reward handler;
    /// V4VCEventRegistered stays true.
    /// </summary>
    public void UnsubscribeEvents()
    {
        GameController.Instance.CurrentAdsOfferPanelViewModel = null;
        
        AdsManager.OmgGameEvents.AdsOfferEvent -= AdsOfferAfterWatchingAdsEvent;
    }
    
    /// <summary>
    /// Maps Cash, Gems and Tickets to the "coin", "gem" and "ticket" sprites; any other offer type
    /// gets an empty icon name.
    /// </summary>
    public void Init()
    {
        Type = GameController.Instance.AdsOfferService.NextOfferType;
        
        Debug.Log("AdsOfferPanelViewModel Init");
        
        
        if (Type.Equals(SellaZo.Services.AdsOfferService.OfferType.Cash))
        {
            IconSpriteName = "coin";
        }
        else if (Type.Equals(SellaZo.Services.AdsOfferService.OfferType.Gems))
        {
            IconSpriteName = "gem";
        }
        else if (Type.Equals(SellaZo.Services.AdsOfferService.OfferType.Tickets))
        {
            IconSpriteName = "ticket";
        }
        else
        {
            IconSpriteName = string.Empty;
        }

        RewardTexture = GameController.Instance.AdsOfferService.RewardImagePath;
        
        RewardAmount = GameController.Instance.AdsOfferService.RewardAmount;
        RewardName = GameController.Instance.AdsOfferService.RewardName;
        Description = GameController.Instance.AdsOfferService.Description;

		// Captured before hiding, so that the reward path knows whether to show the characters
		// again.
		_wasShowingCustomers = GameController.Instance.CharacterService.CanSelectCharacter;

		if (this._wasShowingCustomers)
		{
			GameController.Instance.CharacterService.HideCharacters();
		}
    }

    /// <summary>
    /// Tears down the panel the same way as the reward path, but grants nothing and does not reset
    /// the offer.
    /// </summary>
    public void ForceQuit()
    {
        UnsubscribeEvents();
        
        DoClose();
    }

    private void ResumeGame(PauseGameMessage obj)
    {
        Debug.Log("AdsOfferPanelViewModel ResumeGame()");
    }

    protected override bool DoClose()
    {
        Debug.Log("AdsOfferPanel DoClose");
        return base.DoClose();
    }

    /// <summary>
    /// Reports true to the requester only when a currency reward set CloseWithCurrencyCollectPopup,
    /// otherwise false. It clears the controller's panel reference again before base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        Debug.Log("AdsOfferPanel Dispose");
        
        if (RequestedBy != null &&
            RequestedBy.CallBack != null )
        {
            
            if (CloseWithCurrencyCollectPopup)
            {
                RequestedBy.CallBack(true);
            }
            else
            {
                RequestedBy.CallBack(false);
            }
        }
        
        GameController.Instance.CurrentAdsOfferPanelViewModel = null;
        
        base.Dispose(disposing);
    }
}
