/*
 * Queues and shows the main menu's return and reward popups, and handles entering and leaving the
 * Normal, Order, Decorate, Dress Up and Popup states. Popup checks add an entry to
 * GameController's QueuePopupService and move to popup state, in most places only when
 * CanGoPopupState allows it. Reward methods credit the currency through UserDataService first,
 * then open a CollectCurrencyViewModel; IsCollectCurrencyPanelShowing stays true until that
 * panel's close callback clears it. The state handlers share _slotBarIsActive, which saves the
 * slot bar's visibility on entry and restores it on leave, plus _decorateStateParam and _preState.
 * Several steps run as coroutines that wait one frame before acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using EvdaFen;
using EvdaFen.Threading;
using Pathfinding;
using SellaZo.Services;
using System.Linq;


public partial class MainMenuViewModel : BaseViewModel
{
    /// <summary>
    /// Waits until the end of the frame, then shows the reset alert from AlertFactory and passes cb
    /// through to ShowAlert so the caller runs its own code when the alert is done.
    /// </summary>
    private IEnumerator ShowSorryResetAlert (Action cb)
    {
        yield return new WaitForEndOfFrame ();
        ShowAlert (AlertFactory.CreateSorryResetAlert (), cb);
    }

    /// <summary>
    /// Does nothing after the wait unless GameController reports that a Google login may be tried.
    /// </summary>
    IEnumerator AutoSignInGooglePlay ()
	{
        // Delay 1 frame here to make sure that all components on the scene are already initialized
		yield return new WaitForEndOfFrame ();
		if(GameController.Instance.CanTryGoogleLogin)
		      GameController.Instance.OmgGooglePlayGameServices.AutoSignInGooglePlay ();
	}

	/// <summary>
	/// The else branch runs when canShowPanel is false or the panel is already showing, and then
	/// only refreshes the next gacha date. With canShowPanel true and the panel not showing, the
	/// box is queued only if the server start time is ready and at least one pick remains. If the
	/// box is not queued and no auto popup has been counted yet, auto show is switched back on.
	/// </summary>
	IEnumerator CheckAndShowMysteryPanel (bool canShowPanel = true)
	{
        // Delay 1 frame here to make sure that all components on the scene are already initialized
		yield return new WaitForEndOfFrame ();
		if(!canShowPanel)
		{
			// This runs before the lock check, so the start time is reset even while mystery is
			// locked.
			GameTime.StartGameServerTime = DateTime.MinValue;
		}
		if (!GameController.Instance.IsMysteryLocked)
		{
			if (canShowPanel && !GameController.Instance.IsMysteryPanelShowing)
			{
				if (GameTime.IsStartGameServerTimeReady
						&& UserDataService.UserData.MysteryBoxPick > 0)
				{
					// OnEnterNormalState checks this flag before it starts this coroutine, so
					// clearing it here keeps the box from being queued twice by later normal-state
					// entries.
					GameController.Instance.CanAutoShowMysteryPenal = false;
					GameController.Instance.AutoShowMysteryPenalCount++;
					GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.MysteryBox);
					// Queueing alone shows nothing. The state switch happens only when
					// GameController allows popup state now; otherwise the entry stays queued.
					if (GameController.Instance.CanGoPopupState())
					{
                        StateService.Instance.GoToPopupState ();
                    }

                    // Sent each time the box is queued, whether or not the state switch happened.
                    TenjinService.SendEvent("mystery_box_auto_popup", 1);
				}
				else if (GameController.Instance.AutoShowMysteryPenalCount == 0)
				{
					GameController.Instance.CanAutoShowMysteryPenal = true;
				}
			}
			else
			{
				UserDataService.CheckAndUpdateNextGachaDate ();
			}
		}
	}

    /// <summary>
    /// After one frame, marks the view model initialized and queues the return popups.
    /// totalCoinsGained and totalOfflineSeconds go to the sales report and special deal checks,
    /// which apply the offline-time thresholds.
    /// </summary>
    private IEnumerator ShowReturnPopups(int totalCoinsGained, int totalOfflineSeconds, bool isStartGame = true)
	{
        yield return new WaitForEndOfFrame ();
		// Set before any popup logic, so it is true even when nothing gets queued.
		IsInitialized = true;

		GameController.Instance.Log ("ShowReturnPopups: "+GameTime.Time);

		// Popups are queued in this order: sales report, special deal, daily special, then contest
		// popups.
		// Contest popups are skipped for confirmed cheaters.
		TryShowSaleReport (totalCoinsGained, totalOfflineSeconds);
		TryShowSpecialDeal (totalOfflineSeconds);
		TryShowDailySpecial ();
		if (!GameController.Instance.IsConfirmedCheat)
		{
			// If contests cannot be joined, only the winner popup is tried. Otherwise the result
			// popup is tried and then the started popup, which arrives asynchronously.
			if (!GameController.Instance.ContestService.CanJoinContest) {
				TryShowContestWinner ();
			}
			else {
				TryShowContestResult ();
				TryShowContestStartedPopup ();
			}
		}
		// One last check after everything has been enqueued, so popup state is entered even if
		// each Try method put off its own switch.
		if (GameController.Instance.CanGoPopupState ())
		{
            StateService.Instance.GoToPopupState ();
        }
    }

	/// <summary>
	/// Amounts of zero or less do nothing. Otherwise the tickets are credited under tp before the
	/// panel opens, so the balance changes even if the panel is never closed.
	/// </summary>
	public void TryShowRewardTicketViewModel(int ticket, TransactionPlace tp)
	{
		if (ticket > 0)
		{
			UserDataService.EarnTicket (ticket, tp);

			GameController.Instance.IsCollectCurrencyPanelShowing = true;
			var parm = new CollectCurrencyViewModel.Params();
		    parm.CurrencyType = CurrencyType.CURRENCY_TICKET.ToString();
		    parm.Amount = ticket;

            ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj)
            {
                GameController.Instance.IsCollectCurrencyPanelShowing = false;
            });
		}
	}

	/// <summary>
	/// Works like TryShowRewardTicketViewModel, but the amount comes from GetTicketFromVote and is
	/// booked as CONTEST_VOTE.
	/// </summary>
	public void TryShowVoteRewardTicketViewModel()
	{
		var ticket = UserDataService.GetTicketFromVote ();
		if (ticket > 0) {
			UserDataService.EarnTicket (ticket, TransactionPlace.CONTEST_VOTE);

			GameController.Instance.IsCollectCurrencyPanelShowing = true;
			var parm = new CollectCurrencyViewModel.Params ();
			parm.CurrencyType = CurrencyType.CURRENCY_TICKET.ToString ();
			parm.Amount = ticket;

			ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj) {
				GameController.Instance.IsCollectCurrencyPanelShowing = false;
			});
		}
	}


	/// <summary>
	/// Order of steps: credit the cleanup tickets, raise the panel flag, switch to normal state,
	/// then show the panel. Closing the panel clears the flag and moves straight to popup state
	/// without checking CanGoPopupState.
	/// </summary>
	public void TryShowCleanupRewardTicketViewModel()
	{
		var ticket = UserDataService.GetTicketFromCleanup ();
		if (ticket > 0) {
			UserDataService.EarnTicket (ticket, TransactionPlace.CLEAN_UP);

            GameController.Instance.IsCollectCurrencyPanelShowing = true;
            // The flag is set before this switch, so any normal-state entry code runs while
            // IsCollectCurrencyPanelShowing is already true.
            StateService.Instance.GoToNormalState ();

            var parm = new CollectCurrencyViewModel.Params ();
			  parm.CurrencyType = CurrencyType.CURRENCY_TICKET.ToString ();
			  parm.Amount = ticket;

            ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj) {
				GameController.Instance.IsCollectCurrencyPanelShowing = false;
                StateService.Instance.GoToPopupState ();
            });
		}
	}

	/// <summary>
	/// Coin version of the reward flow: credits coin under tp, then shows the collect panel.
	/// Amounts of zero or less return without doing anything.
	/// </summary>
	public void TryShowRewardCoinViewModel(int coin, TransactionPlace tp)
	{
		if (coin > 0)
		{
			UserDataService.EarnCoin (coin, tp);

			GameController.Instance.IsCollectCurrencyPanelShowing = true;

			var parm = new CollectCurrencyViewModel.Params();
		    parm.CurrencyType = CurrencyType.CURRENCY_COIN.ToString();
		    parm.Amount = coin;

			ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj)
            {
                GameController.Instance.IsCollectCurrencyPanelShowing = false;
            });
		}
	}

	/// <summary>
	/// Gem version of the same flow. The panel flag is cleared only in the close callback.
	/// </summary>
	public void TryShowRewardGemViewModel(int gem, TransactionPlace tp)
	{
		if (gem > 0)
		{
			UserDataService.EarnGem (gem, tp);

			GameController.Instance.IsCollectCurrencyPanelShowing = true;

			var parm = new CollectCurrencyViewModel.Params();
		    parm.CurrencyType = CurrencyType.CURRENCY_GEM.ToString();
		    parm.Amount = gem;

			ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj)
            {
                GameController.Instance.IsCollectCurrencyPanelShowing = false;
            });
		}
	}

	/// <summary>
	/// The ticket amount is worked out from shopper before any null check. A positive amount is
	/// credited as ASSIST, and the panel opens in normal state, returning to popup state on close.
	/// The Tenjin event is sent only when both the assist staff and shopper are present; otherwise
	/// only a warning is logged.
	/// </summary>
	public void TryShowAssistRewardTicketViewModel(OmgCharacter shopper)
	{
		var ticket = UserDataService.GetTicketFromAssist (shopper);
		if (ticket > 0)
		{
			UserDataService.EarnTicket (ticket, TransactionPlace.ASSIST);

            GameController.Instance.IsCollectCurrencyPanelShowing = true;
            StateService.Instance.GoToNormalState ();

            var parm = new CollectCurrencyViewModel.Params ();
			  parm.CurrencyType = CurrencyType.CURRENCY_TICKET.ToString ();
			  parm.Amount = ticket;

            ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj) {
				GameController.Instance.IsCollectCurrencyPanelShowing = false;
                StateService.Instance.GoToPopupState ();
            });

			if (GameController.Instance.CharacterService.AssistStaff != null && shopper != null)
			{
				// Placeholders are filled in order. For example, staff 3, shopper 12, occasion 5,
				// short boutique name "ab" and level 20 give
				// "assist_shopper_reward_ticket_staff3_shopper12_occasion5_ab_lv20", sent with the
				// ticket count as its value.
				TenjinService.SendEvent("assist_shopper_reward_ticket_staff{0}_shopper{1}_occasion{2}_{3}_lv{4}"
                    .Fmt (GameController.Instance.CharacterService.AssistStaff.CharacterId, 
                        shopper.CharacterId, shopper.AssistMode.OccasionId, 
                        GameController.Instance.CurrentBoutique.BoutiqueNameShort, UserDataService.UserData.UserLevel), 
				    ticket);
			}
			else
			{
				Debug.LogWarning("AssistStaff or Shopper are null");
			}
		}
	}

	/// <summary>
	/// The amount is given by the caller rather than computed. Unlike the ticket version, it also
	/// logs a gems_in statistics transaction and a Google Analytics gem event before showing the
	/// panel.
	/// </summary>
	public void TryShowAssistRewardGemViewModel(int gemAmount, int characterId = 0, int occasionId = 0)
	{
		var gem = gemAmount;
		if (gem > 0) {
			UserDataService.EarnGem (gem, TransactionPlace.ASSIST);

			StatisticsService.LogTransaction(
				StatisticsService.TransactionType.gems_in, 
				StatisticsService.TransactionSubType.assist_shopper, 
				StatisticsService.TransactionSubSubType.customer, 
				gem,
				0,
				String.Empty,
				0,
				String.Empty);

			OmgGoogleAnalyticsService.Instance.LogEconomyGemInEvent ("AssistShopper",
				UserDataService.UserData.UserLevel,
				gem);

			GameController.Instance.IsCollectCurrencyPanelShowing = true;
            StateService.Instance.GoToNormalState ();

            var parm = new CollectCurrencyViewModel.Params ();
			  parm.CurrencyType = CurrencyType.CURRENCY_GEM.ToString ();
			  parm.Amount = gem;

            ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj) {
				GameController.Instance.IsCollectCurrencyPanelShowing = false;
                StateService.Instance.GoToPopupState ();
            });

			// characterId plays the role of the shopper here. The default of 0 fails this test, so
			// callers that omit it only get the warning.
			if (GameController.Instance.CharacterService.AssistStaff != null && characterId >0)
			{
				TenjinService.SendEvent("assist_shopper_reward_gem_staff{0}_shopper{1}_occasion{2}_{3}_lv{4}"
					.Fmt(GameController.Instance.CharacterService.AssistStaff.CharacterId, 
						characterId, occasionId, 
						GameController.Instance.CurrentBoutique.BoutiqueNameShort, UserDataService.UserData.UserLevel), 
					gem);
			}
			else
			{
				Debug.LogWarning("AssistStaff or Shopper are null");
			}
		}
	}

	/// <summary>
	/// Returns false, without computing or crediting anything, while the Daily Special panel is
	/// showing. It also returns false when there are no tickets to give, and true only when the
	/// panel was opened. On close it returns to popup state only if the current state is Normal.
	/// </summary>
	public bool TryShowSpendGemRewardTicketViewModel()
	{
		if (DailySpecialPanelViewModel.IsShowing)
			return false;

		var ticket = UserDataService.GetTicketFromSpendGem ();

		if (ticket > 0) {
			UserDataService.EarnTicket (ticket, TransactionPlace.SPEND_GEM);

			GameController.Instance.IsCollectCurrencyPanelShowing = true;

			var parm = new CollectCurrencyViewModel.Params ();
			parm.CurrencyType = CurrencyType.CURRENCY_TICKET.ToString ();
			parm.Amount = ticket;

			ShowViewModel<CollectCurrencyViewModel> (parm, null, delegate(object obj) {
				GameController.Instance.IsCollectCurrencyPanelShowing = false;
				if(CurrentState == SellaZo.Services.MainState.Normal)
					StateService.Instance.GoToPopupState ();
			});
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns early when Daily Special is locked or server time is not ready, so none of the three
	/// flags take effect in that case. refreshNewItems clears the cached items. The cheat empties
	/// the last sale list and asks for random items. forceShow overwrites the stored auto-popup
	/// date.
	/// </summary>
	public void TryShowDailySpecial(bool forceShow = false, bool cheatAddRandomItems = false, bool refreshNewItems = false)
	{
		if (GameController.Instance.IsDailySpecialLocked
			|| !GameTime.IsStartGameServerTimeReady )
			return;

		if (refreshNewItems)
		{
			UserDataService.DailySpecialItems = null;
		}
		if(cheatAddRandomItems)
		{
			UserConfigService.Instance.SetArrayList(UserConfigKey.LastSaleItemList, new ArrayList());
			UserDataService.RandomDailyNewItemIfNoItemToday = true;
		}
		if (forceShow)
		{
			// DateTime.MinValue written in the same format can never match a real server date, so
			// the date check in the callback below passes.
			UserConfigService.Instance.SetString (UserConfigKey.LastSaleItemAutoPopupDate, DateTime.MinValue.ToString(UserDataService.DailySpecialDateFormat));
		}

		GameTime.GetServerTime ("DailySpecial", delegate(DateTime date) {
			var serverTimeStr = date.ToString (UserDataService.DailySpecialDateFormat);
			var lastSaleAutoPopupDate = UserConfigService.Instance.GetString (UserConfigKey.LastSaleItemAutoPopupDate, string.Empty);

			//Legacy Code
			var dailySpecialItemsList = UserDataService.DailySpecialItems.Select (e => e.Value).ToList ();

            // The stored and current dates are compared as formatted strings, so the check is only
            // as fine-grained as DailySpecialDateFormat. It also skips when UserDataService is not
            // waiting to show today's panel.
            if (serverTimeStr == lastSaleAutoPopupDate || !UserDataService.IsWaitingToShowDailyPanelForToday)
            {
                return;
            }
            else
            {
    			GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.DailySpecial);
    			// Unlike the other Try methods, this switches to popup state without asking
    			// CanGoPopupState.
    			StateService.Instance.GoToPopupState ();
            }
		});
    }

    /// <summary>
    /// Opens the Daily Special panel once server time arrives. The close result is read as a bool;
    /// false means the panel is finished. In that case closeCallback runs if one was given;
    /// otherwise popup state is used if allowed, else normal state is restored and characters are
    /// shown.
    /// </summary>
    void ShowDailySpecial(Action closeCallback = null)
    {
        Action tempCallback = closeCallback;
        GameTime.GetServerTime("DailySpecial", delegate (DateTime date)
        {
            var serverTimeStr = date.ToString(UserDataService.DailySpecialDateFormat);
            ShowViewModel<DailySpecialPanelViewModel>(null, null, delegate (object p)
            {
                // An explicit unboxing cast: a null or non-bool close result throws here. A true
                // result skips all of the follow-up below.
                bool show = (bool)p;
                GameController.Instance.Log("dressup: " + show);
                if (!show)
                {
                    if (tempCallback != null)
                    {
                        tempCallback();
                    }
                    else if (GameController.Instance.CanGoPopupState())
                        StateService.Instance.GoToPopupState();
                    else
                    {
                        if (CurrentState != MainState.Normal)
                        {
                            StateService.Instance.GoToNormalState();
                        }
                        GameController.Instance.CharacterService.ShowCharacters();
                    }
                }

            });
            // Written right after the panel is requested, not when it closes. So a second
            // TryShowDailySpecial on the same formatted date returns early even while this panel
            // is still open.
            UserConfigService.Instance.SetString(UserConfigKey.LastSaleItemAutoPopupDate, serverTimeStr);
        });
    }

	/// <summary>
	/// Negative totalCoinsGained does nothing. Below 1800 offline seconds the offline coins are
	/// collected straight away with no popup. From 1800 up, the report is queued only if some
	/// boutique entry is positive. For example, 1799 seconds collects at once, while 1800 seconds
	/// with one entry at 50 queues the report.
	/// </summary>
	void TryShowSaleReport(int totalCoinsGained, int totalOfflineSeconds)
	{
		if (totalCoinsGained >= 0)
		{
			if (totalOfflineSeconds >= 1800)
			{
	            var totalFurnitureSoldList = GameController.Instance.FurnitureService.OfflineSellBoutiqueCoins;

	            if (totalFurnitureSoldList != null)
				{
	                // Entries of zero or less are ignored, so a list holding only zeros queues
	                // nothing and leaves the coins uncollected.
	                if (totalFurnitureSoldList.Where(x => x.Value > 0).Count() > 0)
	                {
	                    GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ReturningSalesReport);

	                    if (GameController.Instance.CanGoPopupState())
	                        StateService.Instance.GoToPopupState();
	                }
	            }
			}
			else
			{
				GameController.Instance.FurnitureService.CollectAllOfflineSellBoutiqueCoins ();
			}
		}
	}

	/// <summary>
	/// Uses the same 1800-second offline threshold as the sales report and also needs at least one
	/// active deal. Shorter absences never queue a deal.
	/// </summary>
	void TryShowSpecialDeal (int totalOfflineSeconds)
    {
		if (totalOfflineSeconds >= 1800
            && GameController.Instance.SpecialDealService.ActiveDealCount > 0)
        {
			GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
			if (GameController.Instance.CanGoPopupState())
            	StateService.Instance.GoToPopupState();
        }
	}
	/// <summary>
	/// The shown flag is set only when the winner popup is actually queued. If the winner queue is
	/// empty, a later call can still try again.
	/// </summary>
	void TryShowContestWinner()
	{
		if (!ContestWinnerShown && GameController.Instance.ContestService.ContestWinneropupDataQueue.Count > 0)
		{
			GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestWinner);
			ContestWinnerShown = true;
			if (GameController.Instance.CanGoPopupState())
            	StateService.Instance.GoToPopupState();
		}
	}
	/// <summary>
	/// Same pattern as the winner popup, using ContestResultShown and the result data queue.
	/// </summary>
	void TryShowContestResult()
	{
		if (!ContestResultShown && GameController.Instance.ContestService.ContestResultPopupDataQueue.Count > 0)
		{
			GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestResult);
			ContestResultShown = true;
			if (GameController.Instance.CanGoPopupState())
            	StateService.Instance.GoToPopupState();
		}
	}
	/// <summary>
	/// ContestStartedShown is set before the maintenance check and the async update. So this is
	/// attempted once, even if maintenance blocks it or InitUpdate fails. A failed update queues
	/// nothing.
	/// </summary>
	void TryShowContestStartedPopup()
	{
		if (!ContestStartedShown)
		{
			ContestStartedShown = true;
			if (!GameController.Instance.IsChallengeMaintain)
			{
				GameController.Instance.ContestService.InitUpdate((success, errorCode) => {
					if(success)
					{
						// Queueing and state changes are done on the main thread. When the
						// callback arrives on another thread, the same work is posted through
						// UIThreadDispatcher, and the breadcrumb is logged only on the direct
						// path.
						if(ThreadService.IsMainThread)
						{
							var contest = GameController.Instance.ContestService.NewestEnterableContest;
							if(contest != null)
							{
								EvdaFen.Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs("MainMenuViewModel::TryShowContestStartedPopup::InitUpdate callback::ShowNewestEnterableContest");
								GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestStarted);
								if (GameController.Instance.CanGoPopupState())
									StateService.Instance.GoToPopupState();
							}
						}
						else
						{
							UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
								{
									var contest = GameController.Instance.ContestService.NewestEnterableContest;
									if(contest != null)
									{
										GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestStarted);
										if (GameController.Instance.CanGoPopupState())
											StateService.Instance.GoToPopupState();
									}
								});
						}
					}
				});
			}
		}
	}
	/// <summary>
	/// Notifies bindings only when the value actually changes; string inequality compares contents,
	/// so setting the same name twice raises one event.
	/// </summary>
	public string TextureQuestCharacterIconName
	{
		get { return _textureQuestCharacterIconName; }
		set { 
			if (_textureQuestCharacterIconName != value) {
				_textureQuestCharacterIconName = value;
				this.RaisePropertyChanged (() => TextureQuestCharacterIconName);
			}
		}
	}
	/// <summary>
	/// Resolves the service lazily from the Mvx container. While it is not registered, the getter
	/// returns null and tries again on the next read.
	/// </summary>
	public OmgCrossPromoService CrossPromoService
	{
		get
		{
			if (_crossPromoService == null && Cirrious.CrossCore.Mvx.CanResolve<OmgCrossPromoService> ())
			{
				_crossPromoService = Cirrious.CrossCore.Mvx.Resolve<OmgCrossPromoService>();
			}
			return _crossPromoService;
		}
	}
	#region NORMAL

    /// <summary>
    /// Enables normal actions, resets the idle timer, and refreshes quest, order, slot and contest
    /// data. It then takes exactly one branch: start the mystery check, go to popup state after a
    /// contest with a finished quest, or handle the queue and contest popups. The contest indicator
    /// is refreshed after whichever branch ran.
    /// </summary>
    void OnEnterNormalState(ChangeStateBaseParameter param)
	{
		GameController.Instance.FurnitureService.CanDoNormalAction = true;
		GameController.Instance.CharacterService.CanDoNormalAction = true;
		GameController.Instance.ResetIdleTimer ();
		TextureQuestCharacterIconName = GameController.Instance.QuestService.GetAvailCharacterThumbnail ();
		GameController.Instance.QuestService.RefreshNewQuestIndicator ();

		if(!GameController.Instance.CharacterService.CanSelectCharacter)
			GameController.Instance.CharacterService.ShowCharacters ();

        MultiBoutiquesPanelViewModel.CheckForReadyOrders();
        
        SlotPanel.UpdateSlotsTime ();
        RefreshReadyContestCount ();
        // Repeats most of CheckAndShowMysteryPanel's checks and adds the tutorial-unlock and
        // auto-show flags. The coroutine is therefore started only when it is likely to queue the
        // box, and it runs with canShowPanel true.
        if (!GameController.Instance.IsMysteryLocked       // Mystery is on
			&& GameController.Instance.MysteryService.IsUnlockFirstItem //  After tutorial
			&& GameController.Instance.CanAutoShowMysteryPenal
			&& GameTime.IsStartGameServerTimeReady
			&& UserDataService.UserData.MysteryBoxPick > 0)
		{
            UIThreadDispatcher.Instance.EnqueueOnMainThread(CheckAndShowMysteryPanel());
        }
        else if (_preState == MainState.Contest && GameController.Instance.QuestService.HaveFinishedQuest)
        {
            StateService.Instance.GoToPopupState();
        }
		else
		{
            // The screen view is logged only when no popups are waiting.
            if (GameController.Instance.QueuePopupService.QueueCount == 0)
            {
                OmgGoogleAnalyticsService.Instance.LogScreen("MainMenu");
            }
			// A queued level-up or quest auto-start popup forces popup state without asking
			// CanGoPopupState.
			if(GameController.Instance.QueuePopupService.HaveLevelUpPopupInQueue() || GameController.Instance.QueuePopupService.HavQuestAutoStartPopupInQueue())
            {
                StateService.Instance.GoToPopupState();
            }
			// Contest popups are skipped while isFirstLaunch is set.
			if (!isFirstLaunch)
			{
				_triggerContestPopups ();
			}
		}

		StatusBar.ContestIndicatorViewModel.Refresh ();
	}

	/// <summary>
	/// Acts only when returning from Order or Decorate, with an empty popup queue and no finished
	/// quest. Unlike ShowReturnPopups, it never tries the contest started popup.
	/// </summary>
	void _triggerContestPopups()
	{
		if (_preState == MainState.Order || _preState == MainState.Decorate)
		{
			if (GameController.Instance.QueuePopupService.QueueCount == 0 && !GameController.Instance.QuestService.HaveFinishedQuest)
			{
				if (!GameController.Instance.ContestService.CanJoinContest) {
					TryShowContestWinner ();
				}
				else {
					TryShowContestResult ();
				}
			}
		}
	}

	/// <summary>
	/// The parameters match the PropertyChangedEventHandler signature, so this can be subscribed to
	/// property change events as well as called with no arguments. It ignores both arguments either
	/// way.
	/// </summary>
	public void RefreshReadyContestCount(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		ReadyContestCount = UserDataService.UserData.UserContestCount;
	}


	/// <summary>
	/// Clears the two action flags that OnEnterNormalState set.
	/// </summary>
	void OnLeaveNormalState()
	{
		GameController.Instance.FurnitureService.CanDoNormalAction = false;
		GameController.Instance.CharacterService.CanDoNormalAction = false;
	}
	#endregion

	#region ORDER
	/// <summary>
	/// param must be a ChangeToOrderStateParameter, since the explicit cast throws otherwise. The
	/// current slot bar visibility is saved before the bar is forced visible and made non-hideable,
	/// so OnLeaveOrderState can put it back.
	/// </summary>
	void OnEnterOrderState(ChangeStateBaseParameter param)
	{
		GameController.Instance.IsOrderTabOpen = true;
		Publish (FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode (this));
		Publish (CharacterCollectionViewChangeModeMessage.ChangeToNormalMode (this));
		var p = (ChangeToOrderStateParameter)param;

		SelectedIndex = 0;
		_slotBarIsActive = SlotPanel.IsShow;
		SlotPanel.IsShow = true;
		SlotPanel.CanHide = false;
        SlotPanel.ShortenList = true;
		this.RaisePropertyChanged (() => OrderViewModel);
		// A product id takes priority, and the brand or category only chooses the tab it opens in,
		// with brand checked before category. For example, ProductId 7, BrandId 0 and CategoryId 4
		// calls ChooseProduct(7, Catogory). Ids of zero or less are ignored.
		if (p.ProductId > 0 || p.CategoryId > 0 || p.BrandId > 0)
		{
			if (p.ProductId > 0)
			{
				if (p.BrandId > 0)
					OrderViewModel.ChooseProduct (p.ProductId, OrderViewModel.OrderTab.Brand);
				else if(p.CategoryId > 0)
					OrderViewModel.ChooseProduct (p.ProductId, OrderViewModel.OrderTab.Catogory);
				else
					OrderViewModel.ChooseProduct (p.ProductId, OrderViewModel.OrderTab.None);
			}
			else if (p.BrandId > 0)
			{
				OrderViewModel.ChooseBrand (p.BrandId);
			}
			else if(p.CategoryId > 0)
			{
				OrderViewModel.ChooseCategory (p.CategoryId);
			}
		}
		// Runs after any preselection, whether or not an id was given.
		OrderViewModel.OnEnter ();

		OmgGoogleAnalyticsService.Instance.LogScreen ("Order");
	}

	/// <summary>
	/// Restores the slot bar visibility saved on entry and turns coins, gems, XP and slot bar
	/// expansion back on in the header.
	/// </summary>
	void OnLeaveOrderState()
	{
		GameController.Instance.IsOrderTabOpen = false;
		SlotPanel.IsShow = _slotBarIsActive;
		var headerMsg = new HeaderUIMessage (this);
		headerMsg.ShowCoinGems = true;
		headerMsg.ShowXP = true;
		headerMsg.CanExpandSlotBar = true;
		UpdateHeaderUI (headerMsg);
		OrderViewModel.OnLeave ();
	}
	#endregion

	#region DECORATE
	/// <summary>
	/// Sets tab index 1, hides the slot bar and characters, and stores param in
	/// _decorateStateParam. The shortcut coroutine and the delayed callbacks read that field later,
	/// not a copy. If a contest tip is requested and the active contest exists, the tip shows after
	/// a 10-frame delay with Duration 3, and contest details may open when it closes.
	/// </summary>
	void OnEnterDecorateState(ChangeStateBaseParameter param)
	{
		Publish (FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode (this));
		Publish (CharacterCollectionViewChangeModeMessage.ChangeToNormalMode (this));
		SelectedIndex = 1;
		_slotBarIsActive = SlotPanel.IsShow;
		SlotPanel.IsShow = false;
		SlotPanel.CanHide = false;
		GameController.Instance.CharacterService.HideCharacters ();
		GameController.Instance.IsDecorateTabOpen = true;
		_decorateStateParam = (ChangeToDecorateStateParameter)param;
		UIThreadDispatcher.Instance.EnqueueOnMainThread(ShowDecorateShortCut ());
		var activeContest = UserDataService.GetContest(StatusBar.ContestIndicatorViewModel.ActiveContestId);

		if(_decorateStateParam.ShowContestTip && activeContest != null)
		{
			GameController.Instance.DelayFrame (10, () => {
				ContestTipViewModel.Parameters param1 = new ContestTipViewModel.Parameters();
				param1.Title = activeContest.Title;
				param1.TipImagePath = activeContest.TipImagePath;
				param1.Duration = 3;

				ShowViewModel<ContestTipViewModel>(param1, null, delegate(object a)
				{
					if(_decorateStateParam.ShowContestIndicator)
					{
						UIThreadDispatcher.Instance.EnqueueOnMainThread(() => {
							StatusBar.ContestIndicatorViewModel.ShowContestDetailsCommand.Execute(null);
						});
					}
				});
			});
		}
		else if (_decorateStateParam.ShowContestIndicator)
		{
			GameController.Instance.DelayFrame (10, () => {
				StatusBar.ContestIndicatorViewModel.ShowContestDetailsCommand.Execute(null);
			});
		}

	}

	/// <summary>
	/// Runs one frame after entering decorate. A positive ManuId wins; otherwise any nonzero
	/// TypeId, including a negative one, is used; otherwise a positive FurnitureId is looked up to
	/// find its type. For example, ManuId 0, TypeId -1 and FurnitureId 9 calls
	/// ChooseFurnitureType(-1, 9). OnEnter and the screen log run even when the parameters are
	/// invalid.
	/// </summary>
	IEnumerator ShowDecorateShortCut()
	{
        yield return new WaitForEndOfFrame ();
		if (_decorateStateParam.ManuId > 0) {
			DecorateViewModel.ChooseManufacturer (_decorateStateParam.ManuId, _decorateStateParam.FurnitureId);
		} else if (_decorateStateParam.TypeId > 0 || _decorateStateParam.TypeId < 0) {
			DecorateViewModel.ChooseFurnitureType (_decorateStateParam.TypeId, _decorateStateParam.FurnitureId);
		}
		else if (_decorateStateParam.FurnitureId > 0)
		{
			// The deco filter is reset before the lookup, and stays reset even when the furniture
			// is not found.
			UserDataService.DecoFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DECO);
			var furniture = UserDataService.GetFurniture (_decorateStateParam.FurnitureId);
			if (furniture != null)
				DecorateViewModel.ChooseFurnitureType (furniture.FurnitureTypeId, furniture.FurnitureId);
			else {
				Debug.Log ("Attempt ShowDecorateShortCut but invalid params");
			}
		}
		DecorateViewModel.OnEnter ();
		OmgGoogleAnalyticsService.Instance.LogScreen("Decorate");
	}

	/// <summary>
	/// Undoes decorate entry: restores the saved slot bar visibility and the header, allows
	/// click-to-close, and shows the characters that entry hid.
	/// </summary>
	void OnLeaveDecorateState()
	{
		Publish (FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode (this));
		SlotPanel.IsShow = _slotBarIsActive;
		var headerMsg = new HeaderUIMessage (this);
		headerMsg.ShowCoinGems = true;
		headerMsg.ShowXP = true;
		headerMsg.CanExpandSlotBar = true;
		UpdateHeaderUI (headerMsg);
		DecorateViewModel.OnLeave ();

		GameController.Instance.CanClickToClose = true;
		GameController.Instance.CharacterService.ShowCharacters ();
		GameController.Instance.IsDecorateTabOpen = false;

	}
    #endregion

	#region DRESS UP
	/// <summary>
	/// Sets tab index 2 and calls OnEnter before the sub-state view is chosen. The header then
	/// hides coins, gems and XP and forces the slot bar hidden. A sub-state outside the three cases
	/// gets only OnEnter and the header change.
	/// </summary>
	void OnEnterDressUpStaffState(ChangeStateBaseParameter param)
	{
		GameController.Instance.IsDressupTabOpen = true;
		SelectedIndex = 2;
		var parm = (ChangeToDressUpStateParameter)param;

		DressupViewModel.OnEnter ();
		switch (parm.SubState) 
		{
		case ChangeToDressUpStateParameter.DressupSubState.Staff:
			DressupViewModel.ShowStaff (parm);
			break;

		case ChangeToDressUpStateParameter.DressupSubState.Mannequin:
			DressupViewModel.ShowMannequin (parm);
			break;

		case ChangeToDressUpStateParameter.DressupSubState.Contest:
			var activeContest = UserDataService.GetContest(StatusBar.ContestIndicatorViewModel.ActiveContestId);
			// Uses the character and contest id carried in parm.
			DressupViewModel.ShowContestWithStaff (parm.Character, parm.ContestId, true, parm.ShowContestTip);
			break;
		}
		var headerMsg = new HeaderUIMessage (this);
		headerMsg.ShowCoinGems = false;
		headerMsg.ShowXP = false;
		headerMsg.CanExpandSlotBar = false;
		headerMsg.ForceHideSlotBar = true;
		UpdateHeaderUI (headerMsg);
	}

	/// <summary>
	/// Puts back the header elements that dress up entry hid.
	/// </summary>
	void OnLeaveDressUpStaffState()
	{
		GameController.Instance.IsDressupTabOpen = false;
		var headerMsg = new HeaderUIMessage (this);
		headerMsg.ShowCoinGems = true;
		headerMsg.ShowXP = true;
		headerMsg.CanExpandSlotBar = true;
		UpdateHeaderUI (headerMsg);
		DressupViewModel.OnLeave ();
	}
	#endregion

	#region POPUP
	/// <summary>
	/// Entering popup state always calls DoPopup with no delay.
	/// </summary>
	void OnEnterPopupState(ChangeStateBaseParameter param)
	{
        DoPopup(0f);
    }

    /// <summary>
    /// Opens both sales report panels one after the other without waiting. Each panel's close
    /// callback calls DoPopup(0f) on its own.
    /// </summary>
    public void Show()
    {
        ShowViewModel<ReturningSalesReportPanelViewModel>(null, null, delegate (object t) {
            DoPopup(0f);
        });

        ShowViewModel<SalesReportPanelViewModel>(null, null, delegate(object t) {
            DoPopup(0f);
        });
    }

    /// <summary>
    /// A delay of zero or less, negative values included, calls the string overload at once with an
    /// empty string. A positive delay waits through GameController.Delay and hides characters
    /// first, which the immediate path does not do.
    /// </summary>
    public void DoPopup(float delay = 0.0f)
    {
        if (delay <= 0.0f)
        {
            DoPopup(string.Empty);
        }
        else
        {
            GameController.Instance.Delay(delay, delegate ()
            {
                GameController.Instance.CharacterService.HideCharacters();
                DoPopup(string.Empty);
            });
        }
    }
    #endregion
}
