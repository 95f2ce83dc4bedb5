/*
 * Backs the main menu's bindable state. Each flag setter stores its value and raises a
 * property-change notification, the label and progress getters derive text and ratios from
 * UserDataService, and each command is created on first access and cached. Init reconciles
 * special-deal purchases into bought deals and reward sets, runs a one-time check of deal-linked
 * unlocked items guarded by a saved preference, returns to the normal state and calls DailyUpdate
 * when the UTC day key changes. UpdateLevel does part of its level-up work at once and queues the
 * rest onto the main thread. The Prepare methods attach reward and ad-availability handlers with
 * +=, so each call adds another subscription.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvdaFen;
using EvdaFen.IO;
using EvdaFen.Services.Polljoy;
using EvdaFen.Services.Adcolony;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using System.Windows.Input;
using SellaZo.Services;
using SellaZo.Models.DB;
using UnityEngine.Profiling;
using Prime31;
using EvdaFen.Threading;

public partial class MainMenuViewModel : BaseViewModel
{
	/// <summary>
	/// Like the other flags below, the setter raises a notification on every assignment, even when
	/// the value does not change, so bound views refresh each time.
	/// </summary>
	public bool ShowMainMenuBar
	{
		get { return _ShowMainMenuBar; }
		set
		{
			_ShowMainMenuBar = value;
			RaisePropertyChanged(()=>ShowMainMenuBar);
		}
	}
	public bool ShowVipBtn
	{
		get { return _showVipBtn; }
		set
		{
			_showVipBtn = value;
			RaisePropertyChanged(()=>ShowVipBtn);
		}
	}
	public bool ShowXpContainer
	{
		get { return _showXpContainer; }
		set
		{
			_showXpContainer = value;
			RaisePropertyChanged(()=>ShowXpContainer);
		}
	}

	public bool ShowCoinGemContainer
	{
		get { return _showCoinGemContainer; }
		set
		{
			_showCoinGemContainer = value;
			RaisePropertyChanged(()=>ShowCoinGemContainer);
		}
	}
	public bool ShowNagButton
	{
		get { return _showNagButton; }
		set
		{
			_showNagButton = value;
			RaisePropertyChanged(()=>ShowNagButton);
		}
	}
	public bool ShowXpDetailsBox
	{
		get { return _showXpDetailsBox; }
		set
		{
			_showXpDetailsBox = value;
			RaisePropertyChanged(()=>ShowXpDetailsBox);
		}
	}
	public int ReadyContestCount{
		get{ return _readyCountestCount;}
		set{_readyCountestCount = value;RaisePropertyChanged(()=>ReadyContestCount);}
	}

	public bool EnableBoostToggle
	{
		get { return _EnableBoostToggle; }
		set
		{
			_EnableBoostToggle = value;
			RaisePropertyChanged(()=>EnableBoostToggle);
		}
	}

	/// <summary>
	/// Each assignment stores the text and sends one "Startup_MainMenu" statistics event whose JSON
	/// payload is built by string concatenation. The getter only returns the last stored text.
	/// </summary>
	public string message
	{
		get { return _StartMessage;}
		set 
		{
			_StartMessage = value;
			Mvx.Resolve<StatisticsService>().LogEvent("Startup_MainMenu",
				"{\"Event\":\""  + _StartMessage + "\"}");
		}
	}

	/// <summary>
	/// Nothing runs until the enumerator is stepped. The first yield hands back a
	/// ContinueAfterSeconds(3), so the event goes out only when the runner resumes it. A level that
	/// fails to parse leaves int_level at 0: "12" sends 12, "abc" sends 0.
	/// </summary>
	public IEnumerable SendLevel1Statistic (string level){
		yield return new ContinueAfterSeconds (3);
		int int_level = 0;
		int.TryParse (level, out int_level);
		TenjinService.SendEvent ("LevelUp", int_level);

	}

	/// <summary>
	/// Acts only when music is already on. It sets MusicOn to false and then back to true, so both
	/// setter paths run and the flag ends up true. When music is off, nothing happens.
	/// </summary>
	public void ResumMuicsHackOnEnterGame()
	{
		if(GameController.Instance.SoundService.MusicOn)
		{
			GameController.Instance.SoundService.MusicOn = false;
			GameController.Instance.SoundService.MusicOn = true;
		}
	}
	
	public void Init()
	{
		ShowTakeBoutiqueSnapShot = false;
		ShowBoutiqueSnapshotPreview = false;
		Debug.Log("init!!!!!!");
		// Walks the deal catalogue from highest id to lowest. Every deal the user holds with
		// BoughtQty above zero is recorded as bought. Deals the user doesn't hold, or whose record
		// lookup returns null, are skipped.
		foreach (var item in UserDataService.GetSpecialDeals().OrderByDescending(x => x.SpecialDealId))
		{
			if (!UserDataService.IsUserSpecialDeal(item.SpecialDealId))
			{
				continue;
			}
			var usd = UserDataService.GetUserSpecialDeal(item.SpecialDealId);
			if (usd != null)
			{
				if (usd.BoughtQty > 0)
				{
					UserDataService.AddUserBoughtSpecialDeal(item.SpecialDealId);
				}
			}
			else
			{
				continue;
			}
		}
		// Read after the loop above, so deals recorded there are included. The same list decides
		// deal availability in the one-time check further down.
		var list_deal_ids = UserDataService.GetUserBoughtSpecialDeals().Select(x => x.SpecialDealId).ToList();
		ShowDealCollectorBtn = list_deal_ids.Count > 0;
		if (ShowDealCollectorBtn)
		{
			// Every four bought deals earn one reward set, by integer division: 9 bought gives 2,
			// 3 bought gives 0. The count is capped at the number of defined sets, so GetRange
			// never runs past the list.
			var s = list_deal_ids.Count / 4;
			var setListCount = UserDataService.RewardDealSetList.Count;
			var userRewardListCount = UserDataService.UserRewardDealList.Count;
			if (s > setListCount)
			{
				s = setListCount;
			}
			var list_setIDs = UserDataService.RewardDealSetList.GetRange(0, s).Select(x => x.RewardDealSetId).ToList();
			// Drops the ids of sets the user already has in the reward list. The loop below then
			// unlocks only sets that have just become reachable.
			for (int i = 0; i < userRewardListCount; i++)
			{
				if (list_setIDs.Contains(UserDataService.UserRewardDealList.ElementAt(i)))
				{
					list_setIDs.Remove(UserDataService.UserRewardDealList.ElementAt(i));
				}
			}
			// Unlocks the contents of each remaining set. An id with no matching set definition is
			// skipped.
			for (int i = 0; i < list_setIDs.Count; i++)
			{
				var rds = UserDataService.GetRewardDealSet(list_setIDs.ElementAt(i));
				if (rds != null)
				{
					UserDataService.UnlockRewardDealContents(rds);
				}
			}
		}
		// Runs once per install. After the pass, the flag is set to true and saved, so later Init
		// calls skip this block.
		var isChecked = Preferences.Instance.GetBool("is_checked_user_unlocked_deal_item");
		if (!isChecked)
		{
			var ids_for_remove = new List<string>();
			foreach (var kvp in UserDataService.UserUnlockItemDict)
			{
				var is_available = true;
				// An unlocked entry is marked unavailable only when its definition exists, has a
				// DealId above zero, and that deal is not in the bought list. A DealId of 0, a
				// missing definition, "occasion", or an unknown type all leave the entry
				// available.
				switch (kvp.Value.UnlockType)
				{
					case "expression":
						var expression = UserDataService.GetExpression(kvp.Value.UnlockId);
						if (expression != null)
						{
							if (expression.DealId > 0 && !list_deal_ids.Contains(expression.DealId))
							{
								Debug.Log(string.Format("Expression {0}: {1}", expression.ExpressionId, expression.DealId));
								is_available = false;
							}
						}
						break;
					case "floor_tile":
						var floortile = UserDataService.GetFloorTile(kvp.Value.UnlockId);
						if (floortile != null)
						{
							if (floortile.DealId > 0 && !list_deal_ids.Contains(floortile.DealId))
							{
								Debug.Log(string.Format("FloorTile {0}: {1}", floortile.FloorTileId, floortile.DealId));
								is_available = false;
							}
						}
						break;
					case "furniture":
						var furniture = UserDataService.GetFurniture(kvp.Value.UnlockId);
						if (furniture != null)
						{
							if (furniture.DealId > 0 && !list_deal_ids.Contains(furniture.DealId))
							{
								Debug.Log(string.Format("Furniture {0}: {1}", furniture.FurnitureId, furniture.DealId));
								is_available = false;
							}
						}
						break;
					case "pose":
						var pose = UserDataService.GetPose(kvp.Value.UnlockId);
						if (pose != null)
						{
							if (pose.DealId > 0 && !list_deal_ids.Contains(pose.DealId))
							{
								Debug.Log(string.Format("Pose {0}: {1}", pose.PoseId, pose.DealId));
								is_available = false;
							}
						}
						break;
					case "prop":
						var prop = UserDataService.GetProps(kvp.Value.UnlockId);
						if (prop != null)
						{
							if (prop.DealId > 0 && !list_deal_ids.Contains(prop.DealId))
							{
								Debug.Log(string.Format("Props {0}: {1}", prop.PropsId, prop.DealId));
								is_available = false;
							}
						}
						break;
					case "wallpaper":
						var wallpaper = UserDataService.GetWallpaper(kvp.Value.UnlockId);
						if (wallpaper != null)
						{
							if (wallpaper.DealId > 0 && !list_deal_ids.Contains(wallpaper.DealId))
							{
								Debug.Log(string.Format("Wallpaper {0}: {1}", wallpaper.WallpaperId, wallpaper.DealId));
								is_available = false;
							}
						}
						break;
					case "item":
						var item = UserDataService.GetItem(kvp.Value.UnlockId);
						if (item != null)
						{
							if (item.DealId > 0 && !list_deal_ids.Contains(item.DealId))
							{
								Debug.Log(string.Format("Item {0}: {1}", item.ItemId, item.DealId));
								is_available = false;
							}
						}
						break;
					case "occasion":
						break;
				}
				if (!is_available)
				{
					ids_for_remove.Add(kvp.Key);
				}
			}
			// Keys were collected during the dictionary enumeration and are handled only after it
			// ends. Each one is looked up again in the same dictionary, so the indexer finds it.
			foreach (var id in ids_for_remove)
			{
				var uui = UserDataService.UserUnlockItemDict[id];
				if (uui != null)
				{
					Debug.Log("StatisticsService.LogRemoveUnlockedDealItem(uui);");
					StatisticsService.LogRemoveUnlockedDealItem(uui);
				}
			}
			Preferences.Instance.SetBool("is_checked_user_unlocked_deal_item", true);
			Preferences.Instance.Save();
		}
		// Init always finishes in the normal state, whatever state was active before.
		if (_state != MainState.Normal)
		{
			StateService.Instance.GoToNormalState();
		}
		var now = UnbiasedTime.Instance.Now();
		// The day key is the unbiased time converted to UTC and formatted as month_day_year
		// without zero padding. Any stored value that differs, including one from a first run,
		// counts as a new day.
		var day = now.ToUniversalTime().ToString("M_d_yyyy");
		var userDay = Preferences.Instance.GetString("user_last_login_date");
		if (day != userDay)
		{
			// The new day is saved before DailyUpdate runs, so a second Init on the same UTC day
			// does not repeat the daily reset.
			Preferences.Instance.SetString("user_last_login_date", day);
			DailyUpdate();
		}
	}
	
	public void DailyUpdate()
	{
		// Refills the global video-ad customer count to the controller's request limit, once per
		// UTC day through Init.
		UserDataService.GlobalVideoAdCustomerCount = GameController.Instance.VideoRequestCountLimit;
	}

	protected override void Dispose(bool disposing)
	{
		// The header message subscription is released only if one was made, and before base
		// disposal runs.
		if (_headerUIMessageToken != null)
			Unsubscribe(_headerUIMessageToken);
		base.Dispose(disposing);
	}

	/// <summary>
	/// The optional sender and event-args parameters give it the shape of a PropertyChanged
	/// handler, so it can be attached to a model or called directly. It re-raises both XP-derived
	/// properties.
	/// </summary>
	void UpdateXp(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		RaisePropertyChanged(()=>XpBarLabelText);
		RaisePropertyChanged(()=>XpBarProgress);
	}
	public void UpdateLevel(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		Log("start");
		// Queues the level-up popup first. The popup-state switch further down then has something
		// to show.
		GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.Levelup);
		Log("1");
		GameController.Instance.QuestService.LevelUp();
		Log("2");
		// Quest progress is checked against the new level, and canGoToPopupState lets it add its
		// own popups.
		GameController.Instance.QuestService.ReachLevel(UserDataService.UserData.UserLevel, canGoToPopupState: true);
		Log("3");
		SlotPanel.ReloadSlotList();
		// Decoration, furniture capacity, special-deal and nag-button updates run later on the
		// main thread, not inside this call; the slot list is reloaded again there, once the
		// level's new slots are made.
		UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
		{
			SlotPanel.ReloadSlotList();
			DecorateViewModel.InitFurnitureType(0);
			DecorateViewModel.ResetUIState();
			DecorateViewModel.FurnitureCapacityViewModel.OnLevelUp();
			GameController.Instance.SpecialDealService.OnStartSession();
			UpdateNagButtonState();
		});
		// Switches to the popup state only when not already in it and when the controller allows
		// it. Queued popups, including the level-up one, are then shown.
		if(_state!=MainState.Popup && GameController.Instance.CanGoPopupState())
			StateService.Instance.GoToPopupState();
		Log("4");
		Log("5");
		// Resets the disk-full popup count on each level-up.
		UserDataService.UserStatLogger.TotalDiskFullPopups = 0;
		GameController.Instance.DelayedTriggerLevelBundleDownload();
		Log("6");
		// The event name combines platform and level, for example "<Platform>_LevelUp_12". A
		// "LevelUp" event with the numeric level is sent as well.
		FacebookCombo.logEvent(string.Format("{0}_LevelUp_{1}",Platform,UserDataService.UserData.UserLevel.ToString()));
		TenjinService.SendEvent("LevelUp", UserDataService.UserData.UserLevel);
	}

	void Log(string s)
	{
	}

	void UpdateKey(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		RaisePropertyChanged(()=>KeyLabelText);
	}

	public string KeyLabelText
	{
		get
		{
			// Shows current keys over the maximum, for example "3/5".
			return string.Format("{0}/{1}",UserDataService.UserData.UserKey,UserDataService.UserData.UserMaxKey);
		}
	}

	public string XpBarLabelText
	{
		get
		{
			// Shows current XP over the XP the current level requires, for example "150/600".
			return string.Format("{0}/{1}",UserDataService.UserData.UserXp,CurrentLevelConfig.RequireXp);
		}
	}
	public float XpBarProgress
	{
		get
		{
			// The float cast keeps the division from truncating: 150/600 gives 0.25 instead of 0.
			// A RequireXp of 0 gives Infinity or NaN rather than throwing.
			return (float)UserDataService.UserData.UserXp/CurrentLevelConfig.RequireXp;
		}
	}

	public string VipPtBarLabelText
	{
		get
		{
			// Fetches the VIP config again by the current config's VipLevel and shows the points
			// over its RequirePoints, for example "40/100".
			return string.Format("{0}/{1}",UserDataService.UserData.UserVIP_Pt,
				UserDataService.GetVIPLevelConfig(CurrentVIP_LevelConfig.VipLevel).RequirePoints);
		}
	}
	public float VipPtBarProgress
	{
		get
		{
			// Same ratio as the label, computed in float: 40/100 gives 0.4.
			return (float)UserDataService.UserData.UserVIP_Pt/
			UserDataService.GetVIPLevelConfig(CurrentVIP_LevelConfig.VipLevel).RequirePoints;
		}
	}

	public ICommand ToggleCheatCommand
	{
		get
		{
			return _ToggleCheatCommand ?? (_ToggleCheatCommand = new MvxCommand(()=>
			{
				ToggleCheating();
			}));
		}
	}

	/// <summary>
	/// Flips the cheat flag on every call. The counter-driven debug toggles below run only when
	/// cheating has just been switched on. Switching cheating off leaves the stat logger's
	/// IsCheatMode as it was.
	/// </summary>
	void ToggleCheating()
	{
		UserDataService.UserData.IsCheating = !UserDataService.UserData.IsCheating;

		if(UserDataService.UserData.IsCheating)
		{
			UserDataService.UserStatLogger.IsCheatMode = true;

			// When ToggleTime % 1 is zero, flips the debug console button component. This happens
			// only if both the named GameObject and its component exist.
			if(ToggleTime%1==0)
			{
				var manager = GameObject.Find("DevManager(NGUI)");
				if(manager!=null)
				{
					var script = manager.GetComponent<DebugConsoleButton>();
					if(script!=null)
					{
						script.enabled = !script.enabled;
					}
				}

			}

			// After the increment, a counter of 7, 14 and so on toggles the FPS graph, and a
			// counter of 19, 39 and so on toggles the header UI.
			ToggleTime ++;
			if(ToggleTime%7==0)
				GameController.Instance.ToggleFPSGraph();
			if(ToggleTime%20==19)
				GameController.Instance.TogglHeaderUI();

		}

		// Unless mysteries are locked, the available mystery set is rebuilt with the new cheat
		// flag in both directions.
		if(!GameController.Instance.IsMysteryLocked)
		{
			GameController.Instance.MysteryService.UpdateAvailableMysterySet(UserDataService.UserData.IsCheating);
		}
	}

	void PrepareForPollJoyReward()
	{
		var polljoyService = Mvx.Resolve<IPolljoyService>();
		// VirtualCurrency is lowercased and trimmed, so " Gem " matches "gem". VirtualAmount is a
		// quantity for vip, coin, gem, key and ticket, and an id for the other types. An unmatched
		// currency grants nothing, but the poll is still logged at the end.
		polljoyService.PollDidResponded += (EvdaFen.Services.Polljoy.PJPoll poll) => {
			var rewardAmount = poll.VirtualAmount;
			var rewardItem = poll.VirtualCurrency.ToLower().Trim();
			if(rewardItem == "vip")
			{
				UserDataService.EarnVIP_Pt(rewardAmount, TransactionPlace.POLL);
			}
			else if(rewardItem == "coin")
			{
				UserDataService.EarnCoin(rewardAmount, TransactionPlace.POLL);
				Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.coins_in
					,StatisticsService.TransactionSubType.poll
					,StatisticsService.TransactionSubSubType.none
					,rewardAmount
					,0,string.Empty,0,string.Empty);
				OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("PollReward",UserDataService.UserData.UserLevel, rewardAmount);
			}
			else if(rewardItem == "gem")
			{
				UserDataService.EarnGem(rewardAmount, TransactionPlace.POLL);
				Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.gems_in
					,StatisticsService.TransactionSubType.poll
					,StatisticsService.TransactionSubSubType.none
					,rewardAmount
					,0,string.Empty,0,string.Empty);
				OmgGoogleAnalyticsService.Instance.LogEconomyGemInEvent("PollReward",UserDataService.UserData.UserLevel, rewardAmount);
			}
			else if(rewardItem == "deal")
			{
				// Unlocks the deal's contents even when GetSpecialDeal returns null. VIP points
				// are added only when the definition exists.
				UserDataService.UnlockSpecialDealContents(rewardAmount);
				var def = UserDataService.GetSpecialDeal(rewardAmount);
				if(def != null)
				{
					UserDataService.EarnVIP_Pt(def.VipPoint, TransactionPlace.POLL);
				}
			}
			else if(rewardItem == "prod")
			{
				var def = UserDataService.GetProduct(rewardAmount);
				if(def != null)
					UserDataService.AddUserUnlockItem(def);
			}
			else if(rewardItem == "pose")
			{
				var def = UserDataService.GetPose (rewardAmount);
				if(def!=null)
					UserDataService.AddUserUnlockItem(def);
			}
			else if(rewardItem == "youcus")
			{
				var def = UserDataService.GetYouCustomization (rewardAmount);
				if(def!=null)
					UserDataService.AddUserUnlockItem (def);
			}
			else if(rewardItem == "furn")
			{
				var def = UserDataService.GetFurniture (rewardAmount);
				// A furniture reward unlocks the piece only the first time, but increments the
				// inventory on every reward.
				if(def != null && !UserDataService.HasUserUnlockItem ("furniture",def.FurnitureId)){
					UserDataService.AddUserUnlockItem (def);
				}
				if(def != null){
					UserDataService.IncrementUserFurnitureInventory(def.FurnitureId);
				}
			}
			else if(rewardItem == "wall")
			{
				var def = UserDataService.GetWallpaper (rewardAmount);
				if(def!=null&& !UserDataService.HasUserUnlockItem ("wallpaper",def.WallpaperId))
					UserDataService.AddUserUnlockItem ("wallpaper",def.WallpaperId);
			}
			else if(rewardItem == "tile")
			{
				var def = UserDataService.GetFloorTile (rewardAmount);
				if(def!=null&& !UserDataService.HasUserUnlockItem ("floor_tile",def.FloorTileId))
					UserDataService.AddUserUnlockItem ("floor_tile",def.FloorTileId);
			}
			else if(rewardItem == "reward")
			{
				// Treats the amount as a contest id and unlocks that contest's RewardGreatValue as
				// an "item", unless it is already unlocked.
				var def = UserDataService.GetContest (rewardAmount);
				if(def!=null&& !UserDataService.HasUserUnlockItem ("item",def.RewardGreatValue))
					UserDataService.AddUserUnlockItem ("item",def.RewardGreatValue);
			}
			else if(rewardItem == "key")
			{
				UserDataService.EarnKey(rewardAmount);
			}
			else if(rewardItem == "ticket")
			{
				UserDataService.EarnTicket(rewardAmount,TransactionPlace.NONE);
			}
			else if(rewardItem =="cq")
			{
				// Treats the amount as a quest id and force-finishes that quest.
				GameController.Instance.QuestService.ForceFinishQuest(rewardAmount, true);
			}

			GameController.Instance.Log(string.Format("{0}:{1}:{2}",poll.PollText,poll.VirtualCurrency,poll.VirtualAmount));
		};
	}

	void PrepareForAdmobReward()
	{
		// Availability starts false and becomes true only when an ad-received event arrives. The
		// first ad is requested at the end, after all handlers are attached.
		UserDataService.RewardedVideoAvailble = false;
		AdsManager.rewardBasedAdReceivedEvent += () => {
			UserDataService.RewardedVideoAvailble = true;
		};

		AdsManager.rewardBasedAdFailedEvent += (error) => {
			UserDataService.RewardedVideoAvailble = false;
			Debug.LogError("AdsManager.rewardBasedAdFailedEvent RewardedVideoAvailble = false");
		};

		AdsManager.OmgGameEvents.CharacterVideoEvent += (message, amount) =>
		{
			// A watched video uses up the loaded ad. Availability drops, and the next ad is
			// requested straight away.
			UserDataService.RewardedVideoAvailble = false;
			Debug.LogError("AdsManager.CharacterVideoEvent RewardedVideoAvailble = false");
			AdsManager.requestRewardBasedAd(
				EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId,
				EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId);
			if (GameController.Instance.CurrentRewardAdsMode == GameController.RewardAdsMode.CustomerVideoAd)
			{
				var rewardAction = new Action(() => {
					StatisticsService.LogVideoAdBubbleStatus("after_ad");
					GameController.Instance.MainMenuViewModel.TryShowAssistRewardGemViewModel(GameController.Instance.VideoRequestGemReward);
					GameController.Instance.ReduceGlobalVideoAdCustomerCount();
					GameController.Instance.IsSpawningVideoAdCustomer = false;
					GameController.Instance.LastSpawnVideoAdCustomerGameTime = GameTime.Time;
				});
				// Reward handling is queued onto the main thread. When a closing dialog is
				// configured and enabled, the reward is deferred by chaining it onto
				// AfterPlayVideoAdAction and queuing the dialog popup. Otherwise it runs
				// immediately, followed by AfterPlayVideoAdAction.
				UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
				{
					if (GameController.Instance.VideoRequestCloseDialogId > 0
						&& GameController.Instance.EnableVideoAdDialog)
					{
						GameController.Instance.AfterPlayVideoAdAction += rewardAction;
						UserConfigService.Instance.SetBool(GameController.Instance.VideoAdClosingDialogKey, true);
						GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.VideoAdClosingDialog);
						if (GameController.Instance.CanGoPopupState())
							StateService.Instance.GoToPopupState();
					}
					else
					{
						rewardAction.Invoke();
						GameController.Instance.AfterPlayVideoAdAction.Invoke();
					}
				});
			}
		};
		AdsManager.requestRewardBasedAd(
			EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId,
			EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId);
	}

	void PrepareForAdColonyReward()
	{
		IAdColonyService adColonyService = null;
		// TryResolve leaves the service null when none is registered, and the whole method then
		// does nothing.
		Mvx.TryResolve(out adColonyService);
		if (adColonyService != null)
		{
			UserDataService.RewardedVideoAvailble = adColonyService.IsV4VCAvailable(
				EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCGemsZoneId);
			adColonyService.AdAvailabilityChanged += (available,zone_id) => {
				// Only changes for the gems zone id update availability. Events for any other zone
				// are ignored.
				if (zone_id == EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCGemsZoneId)
				{
					if (available) {
						Debug.LogWarning ("zone_id:" + zone_id + " available");
						UserDataService.RewardedVideoAvailble = true;
					} else {
						Debug.LogWarning ("zone_id:" + zone_id + "not available");
						UserDataService.RewardedVideoAvailble = false;
						Debug.LogError ("adColonyService RewardedVideoAvailble = false");
					}
				}
			};
		}

	}


	public bool ShowDealCollectorBtn
	{
		get 
		{ 
			return _ShowDealCollectorBtn; 
		}
		set
		{
			_ShowDealCollectorBtn = value;
			RaisePropertyChanged(()=>ShowDealCollectorBtn);
		}
	}

	public ICommand ShowDealCollectorPanelCommand
	{
		get{return _ShowDealCollectorPanelCommand ?? (_ShowDealCollectorPanelCommand = new MvxCommand(ShowDealCollectorPanel));}
	}

	void ShowDealCollectorPanel()
	{
		// Queues the panel variant without stamping, then enters the popup state unless already in
		// it. The click event name carries the level, for example
		// "click_deal_collector_icon_lv12".
		GameController.Instance.QueuePopupService.EnqueuePopupState (QueuePopupService.QueuePopupState.DealCollectorPanelNoStamping);
		if(_state!=MainState.Popup){
			StateService.Instance.GoToPopupState();
		}
		TenjinService.SendEvent("click_deal_collector_icon_lv" + UserDataService.UserData.UserLevel, 1);

	}

	public ICommand GainXpCommand
	{
		get
		{
			return _GainXpCommand ?? (_GainXpCommand = new MvxCommand(GainXp));
		}
	}

	void GainXp()
	{
		// The details box toggles on every tap. The XP grant below runs only while cheating.
		ShowXpDetailsBox = !ShowXpDetailsBox;
		if(!UserDataService.UserData.IsCheating)
			return;

		var levelConfig = UserDataService.GetLevelConfig(UserDataService.UserData.UserLevel);

		var require = levelConfig.RequireXp;
		var s = require/2;
		var end = require-1;
		// With a requirement of 600, XP at 599 earns 1 and reaches 600. Any other value is set to
		// 0, and 599 is earned. Alternate taps therefore bring XP just short of the requirement,
		// then onto it.
		if(UserDataService.UserData.UserXp == require-1)
		{
			end = 1;
		}
		else
		{
			UserDataService.UserData.UserXp = 0;
			end = require-1;
		}
		UserDataService.EarnXp(end
			,StatisticsService.TransactionSubType.cheat
			,StatisticsService.TransactionSubSubType.none
			,0
			,string.Empty,0,string.Empty);
	}

	public ICommand GainCoinsCommand
	{
		get
		{
			// Created on first access and cached, like the other commands here.
			return _GainCoinsCommand ?? (_GainCoinsCommand = new MvxCommand(GainCoins));
		}
	}
}
