/*
 * Backs the boost panel that sells two timed boosters, tips and fast sell, either for gems or for
 * a rewarded video ad. ChangeToTipsBoostMode and ChangeToSoldOutBoostMode choose the mode and fill
 * the bound texts with Activate or Extend wording, depending on whether that booster still has
 * time left. A gem purchase goes through GameController.SpendCurrency and adds time in its
 * callback. A video goes through OmgGameEvents.showRewardBasedAd, and its reward returns later
 * through BoostUpEvent, which Init subscribes to and Dispose releases. Both paths end in the same
 * Add...BoosterTime methods, which update user data, refresh the texts and publish the new
 * remaining time.
 */
using SellaZo.Services;
using SellaZo.Models.DB;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using static AdsManager;
using UnityEngine;

public class BoostUpPanelViewModel : BaseViewModel
{
	public enum BoostMode
	{
		TipsBoost,
		SoldOutBoost
	}

	private string _title = string.Empty;
	private string _boostDescription = string.Empty;
	private string _boostGemActionText = string.Empty;
	private string _boostGemAmountText = string.Empty;
	private bool _isExtentMode = false;
	/// <summary>
	/// A value of -1 means there is no freshly bought time to show. Each ChangeTo...Mode call
	/// resets it to -1, and the Add...BoosterTime methods then set it to the booster's new
	/// remaining time.
	/// </summary>
	private float _fakeRemainingTime = -1;
	private bool _isBoostTipsMode = false;
	
	/// <summary>
	/// This is the public field behind CurrentPanelBoostMode; writing it directly skips the
	/// IsBoostTipsMode update that the property setter performs.
	/// </summary>
	public BoostUpPanelViewModel.BoostMode _CurrentPanelBoostMode = BoostUpPanelViewModel.BoostMode.SoldOutBoost;

	public BoostUpPanelViewModel(UserDataService userDataService)
	{
		UserDataService = userDataService;
	}

	public string Title
	{
		get
		{
			return _title;
		}
		set
		{
			_title = value;
			RaisePropertyChanged(() => this.Title);
		}
	}

	public string BoostDescription
	{
		get
		{
			return _boostDescription;
		}
		set
		{
			_boostDescription = value;
			RaisePropertyChanged(() => this.BoostDescription);
		}
	}

	public string BoostGemActionText
	{
		get
		{
			return _boostGemActionText;
		}
		set
		{
			_boostGemActionText = value;
			RaisePropertyChanged(() => this.BoostGemActionText);
		}
	}

	public string BoostGemAmountText
	{
		get
		{
			return _boostGemAmountText;
		}
		set
		{
			_boostGemAmountText = value;
			RaisePropertyChanged(() => this.BoostGemAmountText);
		}
	}

	public bool IsExtentMode
	{
		get
		{
			return _isExtentMode;
		}
		set
		{
			_isExtentMode = value;
			RaisePropertyChanged(() => this.IsExtentMode);
		}
	}

	public float FakeRemainingTime
	{
		get
		{
			return _fakeRemainingTime;
		}
		set
		{
			_fakeRemainingTime = value;
			RaisePropertyChanged(() => this.FakeRemainingTime);
		}
	}

	public BoostUpPanelViewModel.BoostMode CurrentPanelBoostMode
	{
		get
		{
			return _CurrentPanelBoostMode;
		}
		set
		{
			_CurrentPanelBoostMode = value;
			// This setter raises no change notice for the mode itself, so IsBoostTipsMode is the
			// notified flag that follows it; in SoldOutBoost it is false.
			IsBoostTipsMode = _CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.TipsBoost;
		}
	}

		public bool IsBoostTipsMode
		{
			get { return _isBoostTipsMode; }
			set
			{
				_isBoostTipsMode = value;
				RaisePropertyChanged(() => IsBoostTipsMode);
			}
		}

		#region Init

		private bool V4VCEventRegistered = false;

		public void Init()
		{
			// Subscribes once per instance, so that one reward event adds boost time only once;
			// Dispose unsubscribes. The handler treats every event as a success and ignores
			// currency and amount.
			if (!V4VCEventRegistered)
			{
			OmgGameEvents.BoostUpEvent += OnBoostUpEvent;
            V4VCEventRegistered = true;
			}
		}

		private void OnBoostUpEvent(string currency, float amount, OmgGameEvents.BoostType type)
		{
			// The name and the amount of 1 are fixed here; OnV4VCResult picks the booster from
			// type alone.
			this.OnV4VCResult(true, "Booster", 1, type);
		}

		public void ChangeToTipsBoostMode()
		{
			CurrentPanelBoostMode = BoostUpPanelViewModel.BoostMode.TipsBoost;
			// Any remaining time above zero switches the texts to the Extend wording; zero or less
			// shows the Activate wording.
			IsExtentMode = this.UserDataService.TipsBoosterRemainTime > 0;
			if (!IsExtentMode)
			{
				Title = "Activate Tips Boost!";
				// The period is divided by 60 to give minutes, so a TipsTimePeriodN of 1800 reads
				// as 30; the float division lets 90 show as 1.5.
				BoostDescription = string.Format("Buy a boost or watch an ad to activate tips for {0} minutes.  You'll earn more with each sale!",
				                                 GameController.Instance.TipsTimePeriodN / 60f);
				BoostGemActionText = "Boost";
				BoostGemAmountText = GameController.Instance.TipsGems.ToString();
			}
			else
			{
				Title = "Extend Tips Boost!";
				BoostDescription = string.Format("Buy a boost or watch an ad to extend tips by {0} more minutes.",
				                                 GameController.Instance.TipsTimePeriodN / 60f);
				BoostGemActionText = "Extend";
				BoostGemAmountText = GameController.Instance.TipsGems.ToString();
			}
			
			// Clears any earlier remaining time; AddTipsBoosterTime sets it again after this call.
			FakeRemainingTime = -1;
		}

		public void ChangeToSoldOutBoostMode()
		{
			CurrentPanelBoostMode = BoostUpPanelViewModel.BoostMode.SoldOutBoost;
			IsExtentMode = this.UserDataService.SoldOutBoosterRemainTime > 0;
			if (!IsExtentMode)
			{
				Title = "Activate Fast Sell Boost!";
				BoostDescription = string.Format("Buy a boost or watch an ad to speed up sales for {0} hours.  Your stock will sell faster!",
				                                 GameController.Instance.SellFasterTimePeriodN / 3600f);
				BoostGemActionText = "Boost";
				BoostGemAmountText = GameController.Instance.SellFasterGems.ToString();
			}
			else
			{
				Title = "Extend Fast Sell Boost!";
				BoostDescription = string.Format("Buy a boost or watch an ad to extend fast sell by {0} more hours.",
				                                 GameController.Instance.SellFasterTimePeriodN / 3600f);
				BoostGemActionText = "Extend";
				BoostGemAmountText = GameController.Instance.SellFasterGems.ToString();
			}

			FakeRemainingTime = -1;
		}

		#endregion
	
		/// <summary>
		/// Chooses the booster from the event's boost type, not from the panel's current mode; a
		/// type other than Sale or Tips adds nothing, though the reward type is still cleared.
		/// </summary>
		private void OnV4VCResult(bool success, string name, int amount, OmgGameEvents.BoostType type)
		{
			if (success)
			{
				OmgGameEvents.ClearRewardType();

				if (type == AdsManager.OmgGameEvents.BoostType.Sale)
				{
					AddSoldOutBoosterTime();
					OmgGoogleAnalyticsService.Instance.LogGameActionEvent("LevelSellFasterBoost", this.UserDataService.UserData.UserLevel);
				}
				else if (type == AdsManager.OmgGameEvents.BoostType.Tips)
				{
					AddTipsBoosterTime();
					OmgGoogleAnalyticsService.Instance.LogGameActionEvent("LevelTipsBoost", this.UserDataService.UserData.UserLevel);
				}
			}
		}

	#region Buy

		private void AddTipsBoosterTime()
		{
			//1. prepare data
			this.UserDataService.AddTipsBoosterTime(GameController.Instance.TipsTimePeriodN);
			// Read after the add, so it holds the new total rather than the old one.
			int fakeTime = this.UserDataService.TipsBoosterRemainTime;

			//2. panels
			this.UserDataService.UpdateBoosterTimer();
			// Refreshes the texts from the updated remaining time, which resets FakeRemainingTime
			// to -1, so the captured value must be assigned after this call.
			ChangeToTipsBoostMode();
			FakeRemainingTime = fakeTime;

			GameController.Instance.SoundService.PlaySoundEffect("BoostAction");
		}

		private void AddSoldOutBoosterTime()
		{
			//1. prepare data
			this.UserDataService.AddSoldOutBoosterTime(GameController.Instance.SellFasterTimePeriodN);
			// Same order as the tips path: capture after the add, publish after
			// ChangeToSoldOutBoostMode.
			int fakeTime = this.UserDataService.SoldOutBoosterRemainTime;

			//2. panels
			this.UserDataService.UpdateBoosterTimer();
			ChangeToSoldOutBoostMode();
			FakeRemainingTime = fakeTime;

			GameController.Instance.SoundService.PlaySoundEffect("BoostAction");
		}

	#endregion

	protected override bool DoClose()
	{
		// Returns the game to its normal state before the base close runs.
		StateService.Instance.GoToNormalState();
		return base.DoClose();
	}

	protected override void Dispose(bool disposing)
	{
		// Signals the requester with null when the panel is disposed, then drops the reward event
		// subscription so a disposed panel adds no more time.
		if (RequestedBy != null && RequestedBy.CallBack != null)
		{
			RequestedBy.CallBack(null);
		}
		if (V4VCEventRegistered)
		{
			OmgGameEvents.BoostUpEvent -= OnBoostUpEvent;
			V4VCEventRegistered = false;
		}
		base.Dispose(disposing);
	}

	private ICommand _boostByGemCommandCommand;
	public ICommand BoostByGemCommand
	{
		get
		{
			// Created on first access and cached, so bindings get the same command instance each
			// time.
			return _boostByGemCommandCommand ??
				(_boostByGemCommandCommand =
				 new MvxCommand(() => BoostByGem())
				 );
		}
	}

	/// <summary>
	/// Boosts the by gem.
	/// </summary>
	void BoostByGem()
	{
		// Both enum values replace this starting cost with the configured gem price for the
		// current mode.
		int boostGemCost = 20;
		if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.SoldOutBoost)
		{
			boostGemCost = GameController.Instance.SellFasterGems;
		}
		else if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.TipsBoost)
		{
			boostGemCost = GameController.Instance.TipsGems;
		}

		// The cost is fixed when the spend starts, while the callback rereads
		// CurrentPanelBoostMode when it runs; on failure nothing is added or logged.
		GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, boostGemCost,
		                                      (success) =>
		                                      {
			if (success)
			{
				if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.SoldOutBoost)
				{
					AddSoldOutBoosterTime();
					OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("SoldOutBoost", this.UserDataService.UserData.UserLevel, boostGemCost);
					OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("BoostSellFaster", this.UserDataService.UserData.UserLevel, boostGemCost);
					TenjinService.SendEvent("LevelSellFasterBoost_gem", 1);
				}
				else if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.TipsBoost)
				{
					AddTipsBoosterTime();
					OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("TipsBoost", this.UserDataService.UserData.UserLevel, boostGemCost);
					OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("BoostTips", this.UserDataService.UserData.UserLevel, boostGemCost);
					TenjinService.SendEvent("LevelTipsBoost_gem", 1);
				}
			}
		}, TransactionPlace.BOOST);
	}

	private ICommand _showVideoAdsCommand;

	public ICommand ShowVideoAdsCommand
	{
		get 
		{
			return _showVideoAdsCommand ?? (_showVideoAdsCommand = new MvxCommand(() => this.ShowVideoAds()));
		}
	}

	public void ShowVideoAds()
	{
		var available = this.UserDataService.RewardedVideoAvailble;
		Debug.LogWarning("SpeedUp->Is Vedio Available: " + available);
		// The Try events are logged before availability is checked, so they count attempts even
		// when no video can play.
		if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.TipsBoost)
		{
			OmgGoogleAnalyticsService.Instance.LogGameActionEvent("LevelTipsBoostTry", this.UserDataService.UserData.UserLevel);
		}
		else if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.SoldOutBoost)
		{
			OmgGoogleAnalyticsService.Instance.LogGameActionEvent("LevelSellFasterBoostTry", this.UserDataService.UserData.UserLevel);
		}
		// The reward does not come back here; it arrives later through BoostUpEvent, so Init must
		// have run for the time to be added.
		if (available)
		
		{

			if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.TipsBoost)
			{
				GameController.Instance.CurrentRewardAdsMode = GameController.RewardAdsMode.TipsBoost;

				TenjinService.SendEvent("LevelTipsBoost_video", 1);
			}
			else if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.SoldOutBoost)
			{
				GameController.Instance.CurrentRewardAdsMode = GameController.RewardAdsMode.SoldOutBoost;

				TenjinService.SendEvent("LevelSellFasterBoost_video", 1);
			}

			if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.TipsBoost)
			{
				OmgGameEvents.showRewardBasedAd(OmgGameEvents.OmgRewardType.Boostup, OmgGameEvents.BoostType.Tips);
			}
			else if (CurrentPanelBoostMode == BoostUpPanelViewModel.BoostMode.SoldOutBoost)
			{
				OmgGameEvents.showRewardBasedAd(OmgGameEvents.OmgRewardType.Boostup, OmgGameEvents.BoostType.Sale);
			}
		}
		else
		{
			// Without a video, the alert tells apart a reachable network that has no ad ready from
			// no connection at all.
			if (EvdaFen.Net.HttpRequest.UnityIsInternetReachable)
			{
				this.ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert());
			}
			else
			{
				this.ShowAlert(AlertFactory.CreateVideoAdsNotInterntAlert());
			}
		}
	}
}
