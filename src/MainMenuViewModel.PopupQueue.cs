/*
 * Runs the main menu's popup queue and the state hooks and helper popups around it. DoPopup hides
 * the slot bar and characters, takes one state from QueuePopupService and opens the matching
 * panel. Each panel's onClose calls DoPopup again, so queued popups are shown one at a time until
 * Empty returns the menu to the normal state. The enter and leave hooks for the popup, contest and
 * map states share _slotBarIsActive and SelectedIndex. Several Show* helpers keep their close
 * callbacks in fields, and each field is read only when its panel closes.
 */
using EvdaFen;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.UserInteraction;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Cirrious.CrossCore;
using EvdaFen.Services.SaveToGallery;
using SellaZo.Services;
using System.Collections;
using SellaZo.Models;
using UnityEngine;
using Cirrious.MvvmCross.Views;
using EvdaFen.Threading;
using Amib.Threading;

public partial class MainMenuViewModel : BaseViewModel
{
	/// <summary>
	/// obj is the previous-state string passed to the profile and club panels. When one of those
	/// panels closes with a non-null result, that result's ToString() comes back in here as the
	/// next obj.
	/// </summary>
	public void DoPopup(string obj)
	{
		// A paused menu or a missing GameController stops the chain here, with nothing dequeued.
		// GameController.Instance is tested through Unity's object bool conversion, so a destroyed
		// controller also counts as missing.
		if (IsPaused)
			return;
		
		if (!GameController.Instance)
			return;

		// The slot bar and characters are hidden before any panel opens. Leaving the popup state,
		// or the AdsOfferReward and mystery close paths, shows the characters again.
		SlotPanel.IsShow = false;
		SlotPanel.CanHide = false;
		GameController.Instance.CharacterService.HideCharacters();

		var nextPopup =
            GameController.Instance.QueuePopupService.DequeuePopupState();

		// Unknown states fall into default. They show nothing and do not call DoPopup, so the
		// chain ends there.
		switch (nextPopup)
		{
			case SellaZo.Services.QueuePopupService.QueuePopupState.Empty:
			{
				// The queue has run dry. The menu only asks StateService for the normal state if
				// it is not already in it.
				if(_state != MainState.Normal)
				{
					SellaZo.Services.StateService.Instance.GoToNormalState();
				}
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.Levelup:
			{
				// lastLevelUp holds the last level whose panel has been shown, so each level gets
				// one panel. For example, with lastLevelUp 4 and UserLevel 5 the panel opens and
				// its close sets lastLevelUp to 5. A second Levelup entry while still at level 5
				// then skips the panel.
				CurrentLevelConfig = UserDataService.GetLevelConfig(this.UserDataService.UserData.UserLevel);
				if (lastLevelUp < UserDataService.UserData.UserLevel)
				{
					// The XP bar bindings are refreshed before the panel opens, so the bar already
					// shows the new level behind it.
					RaisePropertyChanged(() => XpBarLabelText);
                    RaisePropertyChanged(() => XpBarProgress);
					ShowViewModel<LevelUpPanelViewModel>(onClose:(t) =>
					{
						ShowAdsAfterGoNormalState = true;
                        lastLevelUp = UserDataService.UserData.UserLevel;
                        this.DoPopup(0f);
					});

					GameController.Instance.SoundService.PlaySoundEffect("LevelUp");
				} 
				else if(this.UserDataService.UserData.UserLevel != int.Parse( this.UserDataService.GetGeneralConfigValue(GeneralConfigType.SocialJoinClubLevel) ) )
				{
					DoPopup(0f);
				}
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.QuestReward:
			{
				// Any open AlertView is closed first, so the reward panel is the only dialog on
				// screen.
				var currentAlert = GameObject.FindObjectOfType<AlertView>();
				if(currentAlert != null)
				{
					currentAlert.DoClose();
				}

				ShowViewModel<QuestRewardViewModel>(onClose:(t) =>
				{
					ShowAdsAfterGoNormalState = true;
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.QuestAutoStart:
			{
				// The new-quest id is read and then cleared, so a repeated QuestAutoStart entry
				// does not reuse the same id.
				var questId = GameController.Instance.QuestService.GetNewQuestId();
                GameController.Instance.QuestService.ResetNewQuest();
				var quest = GameController.Instance.QuestService.GetQuest(questId);
				if(quest != null)
				{
					quest.IsNew = false;
					// If the quest's opening dialog cannot play, the chain moves on at once
					// without registering the quest as auto-started.
					if (!this.UserDataService.CanPlayDialog(quest.OpenDialogId))
					{
						DoPopup(0f);
					}
					else
					{
						var avatarParam = new SingleAvatarDialogViewModel.Parameters()
						{
							SlideShowId = 	quest.OpenDialogId
						};

						ShowViewModel<SingleAvatarDialogViewModel>(avatarParam, onClose : (t) =>
						{
							DoPopup(0f);
						});
						// These two calls run as soon as the dialog is opened, before it closes.
						// TaskPanelShow is already queued when the dialog's close calls DoPopup.
						GameController.Instance.QuestService.RegisterAutoStartQuestId(questId);
						GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.TaskPanelShow);
					}

					//For analytics
					StatisticsService.LogNewQuestOpened(quest.QuestId);
				}

				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.QuestAutoStartBTest:
			{
                // The quest id is fixed here and loaded through GetQuestRaw. Unlike
                // QuestAutoStart, nothing here reads or resets the new-quest id.
                int nextColleagueQuestId = 6465;
				var quest = GameController.Instance.QuestService.GetQuestRaw(nextColleagueQuestId);
				if(quest != null)
				{
                    if (!UserDataService.CanPlayDialog(quest.OpenDialogId))
                    {
                        DoPopup(0f);
                    }
                    else
                    {
                        var avatarParam = new SingleAvatarDialogViewModel.Parameters()
                        {
                            SlideShowId = quest.OpenDialogId
                        };

                        // This close handler does not call DoPopup. It switches to the dress-up
                        // state for the staff with character id 1 and queues QuestAutoStart for a
                        // later pass. Any exception is only logged.
                        ShowViewModel<SingleAvatarDialogViewModel>(avatarParam, onClose: (t) =>
                            {
                                try
                                {
                                    var staff = GameController.Instance.CharacterService.GetStaffByCharacterId(1);
                                    SellaZo.Services.StateService.Instance.GoToFashionDressUpStaffState(staff, 0, 0, 0);
                                    GameController.Instance.QueuePopupService.EnqueuePopupState(SellaZo.Services.QueuePopupService.QueuePopupState.QuestAutoStart);
                                }
                                catch (Exception) { Debug.Log("<color=red>Caught Exception</color>"); }
                            });
                    }
				}

				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.QuestPanelShow:
			{
				ShowViewModel<QuestPanelViewModel>(onClose:(t) => 
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.CrossPromoGreeting:
			{
				// SlideShowId is -1 here, unlike the quest dialogs, which pass a quest's
				// OpenDialogId.
				var avatarParam = new SingleAvatarDialogViewModel.Parameters()
				{
					SlideShowId = -1
				};
				
				ShowViewModel<SingleAvatarDialogViewModel>(avatarParam, onClose : (t) =>
                   {
                       // The chain does not continue when the dialog closes. It continues only
                       // once CrossPromoService.CheckHaveFinishData invokes its callback.
                       CrossPromoService.CheckHaveFinishData(() => 
                       {
                           DoPopup(0f);
                       });
					});
				
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.CrossPromoFarewell:
			{
				var avatarParam = new SingleAvatarDialogViewModel.Parameters()
				{
					SlideShowId = -1
				};
				
				ShowViewModel<SingleAvatarDialogViewModel>(avatarParam, onClose : (t) =>
				{
					DoPopup(0f);
				});
				
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.TaskPanelShow:
            {
                ShowViewModel<QuestPanelViewModel>(onClose: (t) =>
                {
                    this.DoPopup(0f);
                });
                break;
            }
            case SellaZo.Services.QueuePopupService.QueuePopupState.SmartAds:
			{
				ShowViewModel<SmartAdsPanelViewModel>(onClose:(t) =>
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.SpecialDeal:
			{
				ShowViewModel<SpecialDealViewModel>(onClose:(t) =>
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.DealCollectorPanel:
			{
				// pageNumber -1 with the stamping animation, while DealCollectorPanelNoStamping
				// below opens page 0 without it.
				var dealCollectorParam = new DealCollectorPanelViewModel.Params()
				{
					pageNumber = -1,
					showStampingAnimation = true
				};
				ShowViewModel<DealCollectorPanelViewModel>(dealCollectorParam, onClose:(t) =>
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.DealCollectorPanelNoStamping:
			{
				var dealCollectorParam = new DealCollectorPanelViewModel.Params()
				{
					pageNumber = 0,
					showStampingAnimation = false
				};
				ShowViewModel<DealCollectorPanelViewModel>(dealCollectorParam, onClose:(t) =>
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.SalesReport:
			{
				ShowViewModel<SalesReportPanelViewModel>(onClose:(t) =>
                    this.DoPopup(0f));
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ReturningSalesReport:
			{
				ShowViewModel<ReturningSalesReportPanelViewModel>(onClose:(t) =>
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ContestWinner:
			{
				ShowViewModel<ContestWinnerPanelViewModel>(onClose:(t) =>
				{
                    this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ContestResult:
			{
                // The result panel opens only when the contest service has queued result data.
                // With an empty queue the chain moves straight on.
                if (GameController.Instance.ContestService.ContestResultPopupDataQueue.Count > 0)
                {
                    ShowViewModel<ContestResultPanelViewModel>(onClose: (t) =>
                    {
                        this.DoPopup(0f);
                    });
                }
                else
                {
                    this.DoPopup(0f);
                }
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ContestStarted:
			{
				// The close result is unboxed as a bool. When it is true the chain stops here.
				// TryShowContestStartedPopup runs first in both cases.
				ShowViewModel<ContestStartedPanelViewModel>(onClose:(IsGoContest) =>
				{
					TryShowContestStartedPopup();
					if(!((bool)IsGoContest))
						this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.Profile:
			{
				// The social media services are registered again when chat or the club connection
				// is down, so the profile panel opens with them available.
				if( ChatService.IsConnected == false || ClubService.ClubStatus == ClubStatus.DISCONNECTED )
				{
					Setup.RegisterSocialMediaService();
				}

				var param = new ProfilePanelViewModel.Params();
				// The previous-state string is handed to the panel. The panel's non-null close
				// result becomes obj for the next DoPopup, while null goes through DoPopup(0f).
				param.PreviousState = obj;

				ShowViewModel<ProfilePanelViewModel>(param, onClose:(t) =>
				{
					if( t != null )
						this.DoPopup(t.ToString());
					else
						this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ClubInfoEdit:
			{
				var param = new ClubInfoEditViewModel.Params();
				param.PreviousState = obj;
				
				ShowViewModel<ClubInfoEditViewModel>(param, onClose:(t) =>
				                                     {
					if( t != null )
						this.DoPopup(t.ToString());
					else
						this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ClubFind:
			{
				var param = new ClubFindPanelViewModel.Params();
				param.PreviousState = obj;
				
				ShowViewModel<ClubFindPanelViewModel>(param, onClose:(t) =>
				                                      {
					if( t != null )
						this.DoPopup(t.ToString());
					else
						this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ClubCreate:
			{
				var param = new SellaZo.Services.ClubCreatePanelViewModel.Params();
				// This panel takes the previous state in a field named FROM rather than
				// PreviousState.
				param.FROM = obj; 
				
				ShowViewModel<SellaZo.Services.ClubCreatePanelViewModel>(param, onClose:(t) =>
				{
					if( t != null )
						this.DoPopup(t.ToString());
					else
						this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ClubInfo:
			{
				// The selected club id is written through LogError before it is copied into the
				// panel parameters.
				GameController.Instance.LogError("ClubService.SelectedClubId: " + ClubService.SelectedClubId);
				var param = new ClubInfoPanelViewModel.Params();
				param.clubId = ClubService.SelectedClubId;
				param.PreviousState = obj;

				ShowViewModel<ClubInfoPanelViewModel>(param, onClose:(t) =>
				{
					if( t != null )
						this.DoPopup(t.ToString());
					else
						this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.GooglePanelShow:
			{
				ShowViewModel<GooglePanelViewModel>(onClose:(t) => 
                {
                    this.DoPopup(0f);
                });
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.JoinClub:
			{
				// DynamoDBService.MyUserProfile.user_level is a string and is parsed with
				// int.Parse for the analytics call.
				SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogSocialWithLevelEvent("Join_Club", int.Parse(DynamoDBService.MyUserProfile.user_level));
				// Chat is closed and OnOpenPopup is raised on the status bar before the popup is
				// shown.
				GameController.Instance.StatusBarViewModel.IsOpenChat = false;
                GameController.Instance.StatusBarViewModel.OnOpenPopup.Invoke();

				var param = new SimplePopupViewModel.Parameter();
				param.Title = "Joined Club!";
				param.Message = "Congratulations! You were accepted into " + ClubService.MyClubInfo.ClubDisplayName + "!";
				param.Done = "Okay";
				// SimplePopupViewModel takes its text through the static Params rather than a
				// navigation argument, so Params must be set before ShowViewModel. A later popup
				// overwrites it.
				SimplePopupViewModel.Params = param;
				ShowViewModel<SimplePopupViewModel>(onClose:(t) => 
				{
					this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.ChangeLeader:
			{
                GameController.Instance.StatusBarViewModel.OnOpenPopup.Invoke();
				var param = new SimplePopupViewModel.Parameter();
				param.Title = "Leader Change!";
				param.SubTitle = "Congratulations";
				param.Message = "you are now the leader of " + ClubService.MyClubInfo.ClubDisplayName + "!";
				param.Done = "Okay";
				SimplePopupViewModel.Params = param;
				ShowViewModel<SimplePopupViewModel>(onClose:(t) => 
				{
					this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.MysteryBox:
			{
				// Set id 0 is passed, and the callback takes the place of ShowMysteryPanel's own
				// popup-state or normal-state return, so the queue continues.
				ShowMysteryPanel(0, () =>
				{
					this.DoPopup(0f);
				});
				break;
			}
			case SellaZo.Services.QueuePopupService.QueuePopupState.DailySpecial:
				ShowDailySpecial(() => this.DoPopup(0f));
				break;
			default:
				break;
		    case SellaZo.Services.QueuePopupService.QueuePopupState.VideoAdOpeningDialog:
		    {
                 // The dialog opens only when a dialog id is set and video ad dialogs are enabled.
                 // Otherwise nothing is shown and DoPopup is not called, so the chain ends here.
                 if (GameController.Instance.VideoRequestOpenDialogId > 0 && GameController.Instance.EnableVideoAdDialog) 
		         {
		             var avatarParam = new SingleAvatarDialogViewModel.Parameters()
		             {
		                 SlideShowId = GameController.Instance.VideoRequestOpenDialogId,
                         AutoSwitchStatusBar = true
		             };

		             ShowViewModel<SingleAvatarDialogViewModel>(avatarParam, onClose: (t) =>
		             {
		                 // The dialog id is cleared only when a play action was present and ran.
		                 // With no action the id stays set.
		                 if (GameController.Instance.PlayVideoAdAction != null)
                         {
                             GameController.Instance.PlayVideoAdAction();
                             GameController.Instance.VideoRequestOpenDialogId = 0;
                         } 
		                 this.DoPopup(0f);
		             });
		         }
		        break;
		    }
		    case SellaZo.Services.QueuePopupService.QueuePopupState.VideoAdClosingDialog:
		    {
		        if (GameController.Instance.VideoRequestCloseDialogId > 0 && GameController.Instance.EnableVideoAdDialog) 
		         {
		             var avatarParam = new SingleAvatarDialogViewModel.Parameters()
		             {
		                 SlideShowId = GameController.Instance.VideoRequestCloseDialogId,
                         AutoSwitchStatusBar = true
		             };

		             ShowViewModel<SingleAvatarDialogViewModel>(avatarParam, onClose: (t) =>
		             {
		                 if (GameController.Instance.AfterPlayVideoAdAction != null)
                         {
                             GameController.Instance.AfterPlayVideoAdAction();
                             GameController.Instance.VideoRequestCloseDialogId = 0;
                         }
		                 this.DoPopup(0f);
		             });
		         }
		        break;
            }
			case SellaZo.Services.QueuePopupService.QueuePopupState.AdsOfferReward:
			{
				GameController.Instance.CharacterService.HideCharacters();
				var rewardType = GameController.Instance.AdsOfferService.RewardType;
				var amount = GameController.Instance.AdsOfferService.RewardAmount;
				
				string type = string.Empty;
				
				// The ads reward type is mapped to a currency name for CollectCurrencyViewModel. A
				// reward type outside these three leaves type empty, so no panel is shown and the
				// chain ends.
				if (rewardType == AdsOfferService.CurrencyRewardType.Gems) {
					type = CurrencyType.CURRENCY_GEM.ToString();
				} else if (rewardType == AdsOfferService.CurrencyRewardType.Tickets) {
					type = CurrencyType.CURRENCY_TICKET.ToString();
				} else if (rewardType == AdsOfferService.CurrencyRewardType.Cash) {
					type = CurrencyType.CURRENCY_COIN.ToString();
				}
				
				if (!(type).Equals(string.Empty)) {
					var param = new CollectCurrencyViewModel.Params()
					{
						CurrencyType 	= type,
						Amount 			= amount
					};
					
					ShowViewModel<CollectCurrencyViewModel>(param, onClose: (temp) =>
					{
						// Closing the collect panel resets the offer and clears GettingAdsReward.
						// The menu then goes to the popup state if the controller allows it, or
						// else back to normal with the characters shown, instead of calling
						// DoPopup.
						GameController.Instance.AdsOfferService.ResetOffer();
						GameController.Instance.AdsOfferService.GettingAdsReward = false;

						if (GameController.Instance.CanGoPopupState()) {
							SellaZo.Services.StateService.Instance.GoToPopupState();
						} else {
							if (CurrentState != MainState.Normal) {
								SellaZo.Services.StateService.Instance.GoToNormalState();
							}
							GameController.Instance.CharacterService.ShowCharacters(true);
						}
					});
				}

				break;
			}
		}
	}
	
	/// <summary>
	/// Undoes the popup hiding done in DoPopup. The slot bar's visibility comes from
	/// _slotBarIsActive, which OnEnterContestState saves.
	/// </summary>
	private void OnLeavePopupState()
	{
		SlotPanel.CanHide = true;
		SlotPanel.IsShow = _slotBarIsActive;
		GameController.Instance.CharacterService.ShowCharacters(true);
	}

	private void OnEnterContestState(SellaZo.Services.ChangeStateBaseParameter param)
	{
		// The cast throws InvalidCastException unless the state change was made with a
		// ChangeToContestStateParameter.
		var contestParam = (SellaZo.Services.ChangeToContestStateParameter)param;

		// The slot bar's visibility is saved before hiding it. OnLeaveContestState and
		// OnLeavePopupState restore it from _slotBarIsActive.
		_slotBarIsActive = SlotPanel.IsShow;
		SlotPanel.IsShow = false;
		SlotPanel.CanHide = false;
		
		SelectedIndex = 3;

		GameController.Instance.CharacterService.HideCharacters();
		ContestViewModel.OnEnter(contestParam.ContestId, contestParam.IsSnapshot);

       
		// With CanClickToClose false, OnTapScreen cannot drop the contest state back to normal.
		// OnLeaveContestState sets it to true again.
		GameController.Instance.CanClickToClose = false;

        StatusBar.ContestIndicatorViewModel.OnCanShowChanged(false);
	}

	private void OnLeaveContestState()
	{
        SlotPanel.IsShow = _slotBarIsActive;
		SlotPanel.CanHide = true;

		ContestViewModel.OnLeave();
        GameController.Instance.CharacterService.ShowCharacters(true);

		GameController.Instance.CanClickToClose = true;
	}

	private void OnEnterMapState(SellaZo.Services.ChangeStateBaseParameter param)
	{
		// switchingMap stays true from here until OnLeaveMapState.
		GameController.Instance.switchingMap = true;
		
		// The furniture and character collection views are told to switch to normal mode before
		// the map tab is selected.
		Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
		Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
		SelectedIndex = 4;
	}
	
	private void OnLeaveMapState()
	{
		GameController.Instance.switchingMap = false;
		SelectedIndex = -1;
	}

	public void OnTapScreen()
	{
		// Status bar popups close on every tap, even when the state does not change.
		StatusBar.CloseStatusBarPopups();
		// The tap returns to the normal state only when click-to-close is allowed, the menu is
		// neither in the popup state nor already normal, the decorate view is not taking a
		// snapshot, and the multi-boutiques panel exists and is not loading.
		if(GameController.Instance.CanClickToClose && _state != MainState.Popup &&
           !GameController.Instance.MainMenuViewModel.DecorateViewModel.IsSnapShot && 
		   MultiBoutiquesPanelViewModel != null && !MultiBoutiquesPanelViewModel.IsLoading && 
		   _state != MainState.Normal)
		{
			SellaZo.Services.StateService.Instance.GoToNormalState();
		}

		// The boost toggle is switched off on every tap, whatever the state.
		EnableBoostToggle = false;
	}
	
	/// <summary>
	/// This panel gets no onClose handler. The caller's callback goes to it through the parameters
	/// instead.
	/// </summary>
	public void ShowFullScreenLoadingPanel(FullScreenLoadingPanelViewModel.LoadType loadType, int id, System.Action callBack)
	{
		var param = new FullScreenLoadingPanelViewModel.Parameters
		{
			LoadType = loadType,
			Id = id,
			Callback = callBack
		};
		
		this.ShowViewModel<FullScreenLoadingPanelViewModel>(param);
	}
	
	public void ShowMysteryPanel(int setId = 0, Action closeCallBack = null)
	{
		SlotPanel.IsShow = false;
		SlotPanel.CanHide = false;

		GameController.Instance.Log("Show Mystery: " + setId);
		// IsMysteryPanelShowing stays true until the close handler below runs past its pause and
		// controller checks.
		GameController.Instance.IsMysteryPanelShowing = true;

		OrderViewModel.HideCloseUpAsset();
		
		// The callback is copied into a local, so each mystery panel keeps its own callback even
		// if another panel opens before it closes.
		var tempCallBack = closeCallBack;
		
		var param = new MysteryPanelViewModel.Parameters()
		{
			SelectedSetId = setId
		};
		
		ShowViewModel<MysteryPanelViewModel>(param, onClose: (temp) =>
		{
			// The same pause and controller guards as DoPopup. Either one returns before the
			// close-up asset and the flag are restored.
			if (IsPaused) 
				return;
			
			if (!GameController.Instance)
				return;
			
			OrderViewModel.ShowCloseUpAsset();
			
			GameController.Instance.IsMysteryPanelShowing = false;
			
			// A caller's callback takes over the whole follow-up. Only without one does the panel
			// choose the popup state or the normal state with the characters shown.
			if (tempCallBack != null)
			{
				tempCallBack();
			}
			else if (GameController.Instance.CanGoPopupState())
			{
				SellaZo.Services.StateService.Instance.GoToPopupState();
			}
			else
			{
				if (CurrentState != MainState.Normal)
				{
					SellaZo.Services.StateService.Instance.GoToNormalState();
				}
				GameController.Instance.CharacterService.ShowCharacters(true);
			}
		});
	}

	public void ShowIapPanel(CurrencyType Currency, int requiredAmount = 0, System.Action callback = null)
	{
		GameController.Instance.IsIapPanelShowing = true;

		OrderViewModel.HideCloseUpAsset();
		
		// The callback is kept in a field and read only when the panel closes. If a second IAP
		// panel opens first, the first close runs the newer callback.
		_onIapPanelClosedCallback = callback;
		
		var param = new IapPanelViewModel.Parameters()
		{
			CurrencyType = Currency,
			RequiredAmount = requiredAmount
		};

		ShowViewModel<IapPanelViewModel>(param, onClose: (temp) =>
		{
			OrderViewModel.ShowCloseUpAsset();
			
			if (_onIapPanelClosedCallback != null)
			{
				_onIapPanelClosedCallback();
			}
			
			// The showing flag is cleared only after the callback has run, so the callback still
			// sees IsIapPanelShowing as true.
			GameController.Instance.IsIapPanelShowing = false;
		});
	}
	
	public void ShowUnlockPopup(string name, string thumbnail, string description, bool canOrder = false, bool canWear = false, Action cb = null)
	{
		// Captured as a local, so each unlock popup runs the callback it was opened with.
		System.Action _onUnlockPanelClosedCallback = cb;

		var param = new UnlockPopupViewModel.Parameters
		{
			Name = name,
			Thumbnail = thumbnail,
			Description = description,
			CanOrderItem = canOrder,
			CanWearItem = canWear
		};
		
		ShowViewModel<UnlockPopupViewModel>(param, onClose: (t) =>
		{
			if (_onUnlockPanelClosedCallback != null) 
			{
				_onUnlockPanelClosedCallback();
			}
		});
	}
	
	public void ShowRequirementNotMetPopup(System.Action cb = null)
	{
		// Kept in a field that is read only when the panel closes, so the latest call's callback
		// is the one that runs.
		_onRequirementNotMetPanelClosedCallback = cb;
		
		ShowViewModel<RequirementNotMetPanelViewModel>(onClose: (t) =>
		{
			if (_onRequirementNotMetPanelClosedCallback != null) 
			{
				_onRequirementNotMetPanelClosedCallback();
			}
		});
	}
	
	public void ShowContestIndicatorPopup(System.Action cb = null)
	{
		// The callback is only stored here. This method opens the contest details through the
		// status bar command and does not run the callback itself.
		_onContestIndicatorClosedCallback = cb;
        StatusBar.ContestIndicatorViewModel.ShowContestDetailsCommand.Execute(null);
	}
	
	public void ShowBuyCapacityPopup(int furnitureTypeId, System.Action cb = null)
	{
		// Kept in a field that is read only when the panel closes, so the most recent caller's
		// callback wins.
		_onCapacityPopupClosedCallback = cb;
		
		var param = new BuyCapacityPopupViewModel.Parameters
		{
			FurnitureTypeId = furnitureTypeId
		};

		ShowViewModel<BuyCapacityPopupViewModel>(param, onClose: (t) =>
		{
			if (_onCapacityPopupClosedCallback != null) 
			{
				_onCapacityPopupClosedCallback();
			}
		});
	}
	
	
	/// <summary>
	/// Resolved from the Mvx IoC container on first read and cached in _galleryService afterwards.
	/// </summary>
	public EvdaFen.Services.SaveToGallery.ISaveToGalleryService GalleryService
	{
		get 
		{
			if (_galleryService == null) 
			{
				_galleryService = Mvx.Resolve<EvdaFen.Services.SaveToGallery.ISaveToGalleryService>();
			}
			
			return _galleryService;
		}
	}
	
	public bool ShowTakeBoutiqueSnapShot
	{
		get
		{
			return _showTakeBoutiqueSnapShot;
		}
		set
		{
			_showTakeBoutiqueSnapShot = value;
			RaisePropertyChanged(() => ShowTakeBoutiqueSnapShot);
		}
	}
	
	/// <summary>
	/// The getter reads HasClub from the live profile each time. The setter ignores its value and
	/// only raises the change notification, so bindings read the getter again.
	/// </summary>
	public bool ShowShareBoutiqueSnapshotButton 
	{
		get
		{
			return DynamoDBService.MyUserProfile.HasClub;
		}
		set
		{
			RaisePropertyChanged(() => ShowShareBoutiqueSnapshotButton);
		}
	}
	
	public bool ShowBoutiqueSnapshotPreview
	{
		get
		{
			return _showBoutiqueSnapshotPreview;
		}
		set
		{
			_showBoutiqueSnapshotPreview = value;
			RaisePropertyChanged(() => ShowBoutiqueSnapshotPreview);
		}
	}
	
	/// <summary>
	/// Built again on each read from the current Screen size, so the rectangle follows resolution
	/// changes.
	/// </summary>
	public Rect BoutiqueSnapshotRect
	{
		get
		{
			return new Rect(0, 0, Screen.width, Screen.height);
		}
	}

	/// <summary>
	/// Forwards straight to ShowAlert with the alert and its confrim and cancell actions.
	/// </summary>
	public void HackShowAlert(Cirrious.MvvmCross.Plugins.UserInteraction.Alert alert, Action confrim = null, Action cancell = null)
	{
		ShowAlert(alert, confrim, cancell);
	}

	public void AndroidBack()
	{
		// Outside the normal state, back acts like a screen tap. The one exception is the decorate
		// state while the buy-capacity popup is showing, where back does nothing.
		if (_state != MainState.Normal)
		{
            if (_state == MainState.Decorate && BuyCapacityPopupViewModel.IsShowing)
            {

            }
            else
            {
                OnTapScreen();
            }
		}
        else 
        {
            // In the normal state, back closes one thing per press in this order: the boost
            // toggle, then the chat, then the slot bar. While the VIP level-up is showing, back
            // does nothing.
            if (EnableBoostToggle) 
            {
                EnableBoostToggle = false;   
            }
            else if (GameController.Instance.StatusBarViewModel.IsOpenChat) 
            {
                GameController.Instance.StatusBarViewModel.IsOpenChat = false;             
            } 
            else if (GameController.Instance.IsVipLevelupShowing)
            {
                
            }
            else
            {
                if (SlotPanel.IsShow) 
                {
                    SlotPanel.IsShow = false;
                }
            }

        }
	}

	/// <summary>
	/// Leaves only the ScreenCapturer's camera enabled and gives it a transparent solid-color
	/// clear. The returned action restores the saved enabled flags, clear flags and background
	/// color. Camera.allCameras lists only enabled cameras, so a disabled capturer camera is
	/// neither changed nor restored.
	/// </summary>
	System.Action HideAllOtherCameras()
	{
		var currentCamera = GameController.Instance.ScreenCapturer.GetComponent<Camera>();

		var enableStates = new Dictionary<Camera, bool>();

		// These defaults are kept only if the capturer's camera is not among the enabled cameras.
		// In that case the restore loop never writes them back.
		var clearFlags = CameraClearFlags.SolidColor;
		var backgroundColor = new Color(0, 0, 0, 1);

		foreach(var cam in Camera.allCameras)
		{
			if(cam != currentCamera )
			{
				enableStates[cam] = cam.enabled;
				cam.enabled = false;
			}
			else
			{
				enableStates[cam] = cam.enabled;
				clearFlags = cam.clearFlags;
				backgroundColor = cam.backgroundColor;
				cam.clearFlags = CameraClearFlags.SolidColor;
				cam.backgroundColor = new Color(0, 0, 0, 0);
			}
		}

		return () =>
		{
			foreach(var item in enableStates)
			{
				var cam = item.Key;
				if(cam != currentCamera )
				{
                	// Only the other cameras get their enabled flag back. The capturer's camera is
                	// never disabled, so only its clear settings are restored.
                	cam.enabled = item.Value;
				} 
				else 
				{
					cam.clearFlags = clearFlags;
					cam.backgroundColor = backgroundColor;
				}
			}
		};
	}

    /// <summary>
    /// The sender and event-args parameters let this method be subscribed as a PropertyChanged
    /// handler, and their defaults allow a direct call. Nothing is downloaded until the contest
    /// service reports ready.
    /// </summary>
    private void _triggerContestBundleDownload(object sender = null, PropertyChangedEventArgs e = null)
    {       
        if (GameController.Instance.ContestService.IsContestServiceReady)
        {
            // The download runs on a ThreadService worker at WorkItemPriority.Lowest. The user
            // level is read when the worker runs, not when it is queued.
            ThreadService.StartThread("ContestService", delegate
			{
                GameController.Instance.OmgBundleUpdateService.EnterGameDownloadContests(UserDataService.UserData.UserLevel);
            }, WorkItemPriority.Lowest);
        }
    }

    void _triggerSpecialDealBundleDownload()
    {
        // Only runs when ShowAllDealEarlyForReview is set. With no UnlockEarlyDealIds every deal
        // bundle is downloaded, and otherwise only the early-unlock deal bundle.
        if (GameController.Instance.ShowAllDealEarlyForReview) 
        {
            ThreadService.StartThread("SpecialDeal", delegate 
			{
                if (GameController.Instance.UnlockEarlyDealIds == null)
                {
                    GameController.Instance.OmgBundleUpdateService.DownloadwAllDealBundle();
                }
                else 
                {
                    GameController.Instance.OmgBundleUpdateService.DownloadwUnlockEarlyDealBundle();
                }
			}, WorkItemPriority.Lowest);
        }
    }

	private System.Collections.IEnumerator MarkInitialize()
	{
		// A coroutine that waits for the end of the current frame before IsInitialized turns true,
		// so anything that checks the flag sees it only after that frame has rendered.
		yield return new WaitForEndOfFrame();
		
		this.IsInitialized = true;
		
		GameController.Instance.Log("Init: " + EvdaFen.GameTime.Time);
	}
}
