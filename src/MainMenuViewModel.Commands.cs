/*
 * Holds the main menu view model's developer cheat panels, its bound UI commands and its
 * main-state switching. Most cheats and commands push a QueuePopupService state first and then ask
 * StateService to switch to the popup state, so the queued entry is already in place when that
 * switch happens. State changes arrive as ChangeStateMessage and run through ChangeState, which
 * calls the leave handler for the current _state and the enter handler for the new one, and keeps
 * _state and _preState up to date. ViewDidLoad starts session work: a delayed cross-promo check,
 * bundle downloads on one of two paths, load analytics, and the automatic first quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EvdaFen.Net;
using EvdaFen.Threading;
using EvdaFen.Services;
using EvdaFen.Services.Chartboost;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.CrossCore;

using System.Windows.Input;

using Amib.Threading;

using UnityEngine;
using SellaZo.Models;
using SellaZo.Services;
using SellaZo.Models.DB;

public partial class MainMenuViewModel : BaseViewModel
{
	/// <summary>
	/// Builds a result popup for each contest that has a submission but no reward yet, once both of
	/// its images have loaded.
	/// </summary>
	public void CheatShowContestResultPopup()
	{
		// A row counts as uncollected when SubmittedPath is set and Rewarded is 0; rows whose
		// contest cannot be found are then dropped.
		var contestList = UserDataService.GetUserContestTable().Where(x => x.SubmittedPath != null && x.Rewarded == 0).ToList();
		var resultContestList = new List<Contest>();
		foreach (var uc in contestList)
		{
			var contest = GameController.Instance.ContestService.GetContest(uc.ContestId);
			if (contest != null)
				resultContestList.Add(contest);
		}
		if (resultContestList.Count == 0)
			Debug.Log ("Cannot load ContestResult, No uncollected Contests");

		// Each contest gets its own refresh request, so several uncollected contests can each
		// queue a separate popup.
		if (resultContestList.Count > 0)
		{
			foreach(var contest in resultContestList)
			{
				var userContest = GameController.Instance.ContestService.GetUserContest(contest.ContestId);
				// A contest with no user record is skipped and gets no popup.
				if (userContest == null) continue;

				// The popup data is only built inside the success callback, because the score and
				// top-ten list come from the refreshed contest data.
				GameController.Instance.ContestService.UpdateContestAndTopTen(
					contest,
					(success, errorCode) => {
						if (success)
						{
							//try to load all images for showing result popup
							var score = ContestService.GetScore(userContest.Ranking, userContest.TotalUser, contest.BasePercent);
							List<ContestService.TopTenData> topTenList = GameController.Instance.ContestService.GetTopTenList(contest);
							ContestService.TopTenData winner;
							// With no top-ten data, a placeholder winner with rank 1 and score 100
							// is used, so the winner image load still has a record id and path.
							if (topTenList != null && topTenList.Count > 0)
								winner = topTenList[0];
							else
							{
								winner = new ContestService.TopTenData();
								winner.Rank = 1;
								winner.Score = 100;
								winner.ImagePath = "http://images.example/icon/android.png";
								winner.RecordId = 1;
							}

							ContestService.ResultPopupData result_data = new ContestService.ResultPopupData();
							result_data.Contest = contest;
							result_data.UserContest = userContest;
							result_data.WinnerData = winner;
							result_data.Score = score;
							// The three reward flags come from the same check called with 0, 2 and
							// 1.
							result_data.IsGemRewarded = GameController.Instance.ContestService.CanShowGoodGreatRewardInResult(contest, 0);
							result_data.IsCoinRewarded = GameController.Instance.ContestService.CanShowGoodGreatRewardInResult(contest, 2);
							result_data.IsItemRewarded = GameController.Instance.ContestService.CanShowGoodGreatRewardInResult(contest, 1);
							
							var rewardItem = UserDataService.GetItem(contest.RewardGreatValue);
							result_data.RewardItem = rewardItem;
							
							// Both image callbacks share this counter. The popup is queued only on
							// the second successful load, in whichever order they finish; if
							// either load fails, the count never reaches 2 and nothing is queued
							// for this contest.
							int loadedCount = 0;
							UIThreadDispatcher.Instance.EnqueueOnMainThread(
								ContestService.LoadImageAsyncEnumerator(
									userContest.ServerRecordId,
									userContest.SubmittedPath,
									(rid, load_success, rawData) =>
									{
										if (load_success)
										{
											loadedCount++;
											result_data.UserSubmittedImageRaw = rawData;
											// The counter reaches 2 only once per contest, so
											// result_data is added to the queue a single time.
											if (loadedCount == 2)
											{
												GameController.Instance.ContestService.ContestResultPopupDataQueue.Add(result_data);
												Debug.Log("Result Popup Load Success");
												GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.ContestResult );
												if (GameController.Instance.CanGoPopupState())
												{
													StateService.Instance.GoToPopupState();
												}
											}
										}
									})
							);
							
							// Same completion logic as the submitted-image load, but it stores the
							// winner's image.
							UIThreadDispatcher.Instance.EnqueueOnMainThread(
								ContestService.LoadImageAsyncEnumerator(
									winner.RecordId,
									winner.ImagePath,
									(rid, load_success, rawData) =>
									{
										if (load_success)
										{
											loadedCount++;
											result_data.WinnerImageRaw = rawData;
											
											if (loadedCount == 2)
											{
												GameController.Instance.ContestService.ContestResultPopupDataQueue.Add(result_data);
												Debug.Log("Result Popup Load Success");
												GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.ContestResult );
												if (GameController.Instance.CanGoPopupState())
												{
													StateService.Instance.GoToPopupState();
												}
											}
										}
									})
							);
						}
						else
							Debug.Log ("Cannot load ContestResult, UpdateContestAndTopTen Fail");
					}, false);
			}
		}
	}

	/// <summary>
	/// Queues the contest-started popup only when NewestEnterableContest is set; otherwise it just
	/// logs.
	/// </summary>
	public void CheatShowContestStartedPopup()
	{
		if(GameController.Instance.ContestService.NewestEnterableContest != null )
		{
			GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.ContestStarted );
			if (GameController.Instance.CanGoPopupState())
			{
				StateService.Instance.GoToPopupState();
			}
		} 
		else
		{
			Debug.Log ("No new enterable contests");
		}
	}

	/// <summary>
	/// Queues the sales report popup. The state switch is skipped when CanGoPopupState is false,
	/// and the queued entry stays in the queue.
	/// </summary>
	public void CheatShowSalesReportPopup()
	{
		GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.SalesReport );
		if (GameController.Instance.CanGoPopupState())
		{
			StateService.Instance.GoToPopupState();
		}
	}
	
	/// <summary>
	/// Immediate-mode GUI panel, so the whole body runs again on every GUI pass and a button's
	/// branch runs only in the pass where it was clicked.
	/// </summary>
	[DevGUICallBack("Contest Requirement\nTester", 500, 500)]
	public void ContestRequirementTester()
	{
		GUILayout.Label("Cheating Contest List: " + cheatingContestList);
		// The contest table is loaded and reversed once, then cached in _contestList for later
		// passes.
		if (_contestList == null) 
		{
			_contestList = UserDataService.Connection.Table<Contest>().ToList();
			_contestList.Reverse();
		}

		GUILayout.Label("CheatContestId");
		// The field is limited to 100 characters and holds comma-separated contest ids.
		CheatContestIds = GUILayout.TextField(CheatContestIds, 100);
		
		if (CreateGUIButton ("Cheat Add Contest Button") && CheatContestIds != string.Empty) 
		{
			// Each part is trimmed and parsed, and unparsable parts are skipped silently. For
			// example, "12, 15,x" tries ids 12 and 15 and ignores "x".
			var splitString = CheatContestIds.Split(',');
			foreach(var item in splitString)
			{
				int cid;
				var trimString = item.Trim();
				if(int.TryParse(trimString, out cid))
				{
					var contest = UserDataService.GetContest(cid);
					if( contest != null)
					{
						// The label string is appended on every click, so the same id can appear
						// in it more than once.
						cheatingContestList += cid + ",";
						GameController.Instance.ContestService.CheatContestIds.Add(cid);
						GameController.Instance.ContestService.CheatContestList.Add(contest);
						// Unlike the result button below, this one also records the id and starts
						// that contest's bundle download.
						GameController.Instance.OmgBundleUpdateService.CheatDownloadContest(cid);
					}
					else
					{
						Debug.Log ("no this contest : " + cid);
					}
				}
			}

		}
		
		if (CreateGUIButton ("Cheat Show Contest Result") && CheatContestIds != string.Empty)
		{
			
			// Uses the same parsing as above, but only adds to CheatContestList; it does not touch
			// CheatContestIds and starts no download.
			var splitString = CheatContestIds.Split(',');
			foreach(var item in splitString)
			{
				int cid;
				var trimString = item.Trim();
				if(int.TryParse(trimString, out cid))
				{
					var contest = UserDataService.GetContest(cid);
					if( contest != null)
					{
						cheatingContestList += cid + ",";
						GameController.Instance.ContestService.CheatContestList.Add(contest);
					}
					else
					{
						Debug.Log ("no this contest : " + cid);
					}
				}
				
			}


		}
		
		// Resets the label text and both cheat collections together.
		if (CreateGUIButton ("clear cheatingContestList"))
		{
			cheatingContestList = string.Empty;
			GameController.Instance.ContestService.CheatContestIds.Clear();
			GameController.Instance.ContestService.CheatContestList.Clear();
		}
	}

	[DevGUICallBack("Adjust\nAsset closeup", 300, 500)]
	public void AdjustAssetCloseup()
	{
		// The panel only does anything in play mode.
		if(!Application.isPlaying){
			return ;
		}
		if (this.OrderViewModel.DisplayedAsset != null)
			GUILayout.Label ("Asset id:" + this.OrderViewModel.DisplayedAsset.Item.AppLibrary3DAssetId);
		// Offsets are shown with two decimals, so 1.234 is displayed as 1.23.
		GUILayout.Label ("Offset x:" + GameController.Instance.currentProductCloseup.x.ToString ("F2"));
		GUILayout.Label ("Offset y:" + GameController.Instance.currentProductCloseup.y.ToString ("F2"));
		GUILayout.Label ("Offset z:" + GameController.Instance.currentProductCloseup.z.ToString ("F2"));
		// Each button moves one axis of the close-up offset by adjustValue and reapplies it at
		// once. Zoom in lowers z and zoom out raises it.
		if (CreateGUIButton("Zoom in")) {
			GameController.Instance.currentProductCloseup.z -= adjustValue;
			GameController.Instance.CloseUpCameraService.ApplyProductNewSetting(GameController.Instance.currentCloseupProduct, GameController.Instance.currentProductCloseup);
		}
		if (CreateGUIButton("Zoom out")) {
			GameController.Instance.currentProductCloseup.z += adjustValue;
			GameController.Instance.CloseUpCameraService.ApplyProductNewSetting(GameController.Instance.currentCloseupProduct, GameController.Instance.currentProductCloseup);
		}
		if (CreateGUIButton("Move left")) {
			GameController.Instance.currentProductCloseup.x -= adjustValue;
			GameController.Instance.CloseUpCameraService.ApplyProductNewSetting(GameController.Instance.currentCloseupProduct, GameController.Instance.currentProductCloseup);
		}
		if (CreateGUIButton("Move Right")) {
			GameController.Instance.currentProductCloseup.x += adjustValue;
			GameController.Instance.CloseUpCameraService.ApplyProductNewSetting(GameController.Instance.currentCloseupProduct, GameController.Instance.currentProductCloseup);
		}
		if (CreateGUIButton("Move Up")) {
			GameController.Instance.currentProductCloseup.y += adjustValue;
			GameController.Instance.CloseUpCameraService.ApplyProductNewSetting(GameController.Instance.currentCloseupProduct, GameController.Instance.currentProductCloseup);
		}
		if (CreateGUIButton("Move down")) {
			GameController.Instance.currentProductCloseup.y -= adjustValue;
			GameController.Instance.CloseUpCameraService.ApplyProductNewSetting(GameController.Instance.currentCloseupProduct, GameController.Instance.currentProductCloseup);
		}
	}

	#region Cheat tool for CoreCharacterHardCodes
	[DevGUICallBack("Customer\nTester", 500, 500)]
	public void CustomerTester()
	{
		if (!Application.isPlaying){
			return ;
		}
		// Built once and cached, so customers that become eligible after a later level-up do not
		// appear until characterList is reset.
		if (characterList == null)
		{
			// Keeps customers whose unlock level and spawn level are both at or below the current
			// user level. For example, at level 5 a customer with spawn level 6 is left out.
			characterList = UserDataService.CharacterList.
				Where(x => x.CharacterType == "customer" && 
				      		x.UnlockLevel <= this.UserDataService.UserData.UserLevel && 
				      		x.SpawnLevel <= this.UserDataService.UserData.UserLevel)
				.ToList();
		}
		foreach(var cha in characterList)
		{
			if(CreateGUIButton(string.Format("ID: {0}, {1} ( Spawn lv: {2})", cha.CharacterId, cha.DisplayName, cha.SpawnLevel)))
			{
				// The customer is only added once the download check passes for its UnlockLevel;
				// otherwise a warning is logged.
				if (GameController.Instance.OmgBundleUpdateService.IsItemDownloaded(cha.UnlockLevel))
				{
					GameController.Instance.CharacterService.AddCustomer(cha, false);
				}
				else
				{
					Debug.LogWarning("Item not Downloaded for character: " + cha.DisplayName);
				}
			}
		}
	}


	[DevGUICallBack("Staff\nTester", 500, 500)]
	public void StaffTester()
	{
		if (!Application.isPlaying){
			return ;
		}

		// Cached on first use, like the customer list, but it is filtered only by type.
		if (staffList == null)
		{
			staffList = UserDataService.CharacterList.
				Where(x => x.CharacterType == "staff").ToList();	
		}
		foreach(var cha in staffList)
		{
			if(CreateGUIButton(string.Format("ID: {0}, {1} ( Req lv: {2} in shop {3})", cha.CharacterId, cha.DisplayName, cha.UnlockLevel, cha.BoutiqueId)))
			{
				// Staff creation uses the same download check on UnlockLevel as the customer
				// tester.
				if (GameController.Instance.OmgBundleUpdateService.IsItemDownloaded(cha.UnlockLevel))
				{
					GameController.Instance.CharacterService.CreateStaff(cha.CharacterId);
				}
				else
				{
					Debug.LogWarning("Item not Downloaded for character: " + cha.DisplayName);
				}
			}
		}
	}

	[DevGUICallBack("Dialog\nTester", 500, 500)]
	public void DialogTester()
	{
		if(CreateGUIButton(string.Format("TurnOffOrthographicCamera")))
		{
			GameController.Instance.TurnOffOrthographicCamera();
		}


		GUILayout.Label ("Face Animation Id");
		// The text field shows the current id and accepts at most 3 characters. Input that does
		// not parse leaves the id as it was, so the next pass shows the last valid value again.
		var result = GUILayout.TextField(faceAnimationId.ToString(), 3);
		int value;
		if (int.TryParse(result, out value))
			faceAnimationId = value;

		GUILayout.Label ("Body Animation Id");
		result = GUILayout.TextField(bodyAnimationId.ToString(), 3);
		if (int.TryParse(result, out value))
			bodyAnimationId = value;

		// Reads the full character list on each GUI pass, with no caching.
		var characterList = UserDataService.CharacterList.ToList();
		System.Random rand = new System.Random();
		foreach(var cha in characterList)
		{
			if(CreateGUIButton(string.Format("ID: {0}, {1} ( Req lv: {2} in shop {3})", cha.CharacterId, cha.DisplayName, cha.UnlockLevel, cha.BoutiqueId)))
			{
				GameController.Instance.TurnOnOrthographicCamera();
				// The orthographic dialog character is created on the first click and reused after
				// that, with only its character swapped.
				if (c == null)
				{
					c = GameController.Instance.CharacterService.CreateOthographicCharacter(cha.CharacterId, DialogCharacter.DialogPosition.Left);
				}
				else
				{
					c.ChangeCharacter(cha.CharacterId, DialogCharacter.DialogPosition.Left);
				}
				GameController.Instance.OrthographicCameraSetup.ChangeToDialogMode();	
				// Plays the face and body idle animations selected in the two id fields above.
				c.PlayIdleAnimation(AssetEfaService.GetAnimationPath(faceAnimationId), AssetEfaService.GetAnimationPath(bodyAnimationId));
				
			}
		}
	}	



	#endregion

	#region Command

	/// <summary>
	/// Commands in this region are created lazily on first access and cached in their backing
	/// fields.
	/// </summary>
	public ICommand ShowProfileCommand { get { return _ShowProfileCommand ?? (_ShowProfileCommand = new MvxCommand(_DoShowProfile)); } }
	private void _DoShowProfile()
	{

		// The cheat check runs before the network check, so a flagged user sees only the cheat
		// alert.
		if(GameController.Instance.IsConfirmedCheat)
		{

			ShowAlert(
                AlertFactory.CreateCheatRestrictionAlert(),
				null,
				null);
			return;
		}
		if(!NetworkStatus.HaveNetwork)
		{
			
			ShowAlert(
                AlertFactory.CreateNetworkProblemAlert(string.Empty),
				null, 
				null);
			return;
		}
		else{
			// Queues the profile popup and closes chat before switching. Unlike the other popup
			// commands, this always calls GoToPopupState without checking _state.
			GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.Profile );
			
			GameController.Instance.StatusBarViewModel.ChatCloseCommand.Execute(true);
			StateService.Instance.GoToPopupState();
		}
	}

	public ICommand ShowSettingsCommand { get { return _showSettingsCommand ?? (_showSettingsCommand = new MvxCommand(_showSettings)); } }
	private void _showSettings()
	{
		// Hides the slot panel and characters and sets the settings flag before the settings view
		// is shown.
		SlotPanel.IsShow = false;
		GameController.Instance.IsSettingPanelShowing = true;
		GameController.Instance.CharacterService.HideCharacters ();

		ShowViewModel<SettingsViewModel> (null);

	}

	public ICommand ShowHireStaffCommand { get { return _showHireStaffCommand ?? (_showHireStaffCommand = new MvxCommand(_showHireStaff)); } }
	private void _showHireStaff()
	{
        ShowAlert(
            AlertFactory.CreateComingSoonAlert(),
            null,
            null);
	}

	public ICommand ResetCrossPromoCommand {
		get
		{
			// The reset finishes asynchronously; the confirmation alert is shown from its
			// callback.
			return _resetCrossPromoCommand ?? (_resetCrossPromoCommand = new MvxCommand(
				() =>
			{
				CrossPromoService.ResetCrossPromo(
					()=> 
					{
                        ShowAlert(AlertFactory.CreateCrossPromoteResetedAlert()
						,null
						,null);
					}
				);
			}));
		}
	}

	public ICommand ShowQuestCommand
	{
		get 
		{
			return _showQuestCommand ?? (_showQuestCommand = new MvxCommand(
				() =>
				{
					GameController.Instance.QuestService.ShowNewQuestIndicator = false;
					GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.QuestPanelShow);
					// The popup is always queued, but the state switch is skipped when already in
					// Popup.
					if(_state != MainState.Popup)
					{
						StateService.Instance.GoToPopupState();
					}
				}));
		}
	}

	public ICommand ShowDressupViewCommand
	{
		get 
		{
			return _showDressupViewCommand ?? (_showDressupViewCommand = new MvxCommand(
				() =>
				{
					// Goes to the daily-special dress-up when there are daily special items and
					// today's daily panel is still waiting to be shown; otherwise it goes to the
					// regular fashion dress-up. Both use the staff with character id 1.
					if(GameController.Instance.MainMenuViewModel.UserDataService.DailySpecialItems.Count>0 && GameController.Instance.MainMenuViewModel.UserDataService.IsWaitingToShowDailyDressupPanelForToday)
					{
						Cirrious.CrossCore.Mvx.Resolve<StateService>().GoToDailySpecialDressupStaffState(GameController.Instance.CharacterService.GetStaffByCharacterId(1));
					}
					else
					{
						Cirrious.CrossCore.Mvx.Resolve<StateService>().GoToFashionDressUpStaffState(GameController.Instance.CharacterService.GetStaffByCharacterId(1));	
					}
				}));
		}
	}


	public ICommand ShowAdsOfferPanelCommand
	{
		get 
		{
			return _showAdsOfferPanelCommand ?? (_showAdsOfferPanelCommand = new MvxCommand(
				() =>
				{
					ShowAdsOfferPanel();
				}));
		}
	}

	public ICommand ShowGoogleCommand
	{
		get
		{
			return _showGoogleCommand ?? (_showGoogleCommand = new MvxCommand(
				() =>
				{
					// Same pattern as the quest command: queue, then switch only if not already in
					// Popup.
					GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.GooglePanelShow );
					if (_state != MainState.Popup)
					{
						StateService.Instance.GoToPopupState();
					}
				}));
		}
	}

	public ICommand TabCommand
	{
		get 
		{
			// Each index moves to its state only when it is not already active. Any other index,
			// including 2, does nothing.
			return _tabCommand ?? (_tabCommand = new MvxCommand<int>(
				(int tabIndex) =>
				{
					if(tabIndex == 0)	// go to Order panel
					{
						if(_state != MainState.Order)
						{
							StateService.Instance.GoToOrderState();
						}
					}
					else if(tabIndex == 1) // go to Decorate panel
					{
						if(_state != MainState.Decorate)
						{
							StateService.Instance.GoToDecorateState();
						}
					}
					else if(tabIndex == 3) // go to Contest panel
					{
						if(_state != MainState.Contest)
						{
							StateService.Instance.GoToContestState();
						}
					}
					else if(tabIndex == 4) // go to Map panel
					{
						if(_state != MainState.Map)
						{
							StateService.Instance.GoToMapState();
						}
					}
				}));
		}
	}
	#endregion

	#region ChangeState

	public MainState CurrentState
	{
		get { return _state; }
	}
	
	private void RegChangeStateMessage()
	{
		// The returned token is kept in _changeStateToken.
		_changeStateToken = this.Subscribe<ChangeStateMessage>(OnChangeStateMessage, null);
	}
	
	private void OnChangeStateMessage(ChangeStateMessage message)
	{
		ChangeState(message.Param, message.CallBack);
	}
	
	/// <summary>
	/// Status bar popups are closed on every call, even when the state does not change.
	/// </summary>
	private void ChangeState(ChangeStateBaseParameter param, Action callBack)
	{
		StatusBar.CloseStatusBarPopups(true);
		// Asking for the current state skips both the leave and enter handlers, but the callback
		// still runs.
		if (param.State != _state) 
		{
            switch(_state)
            {
            	case MainState.Normal:
                	OnLeaveNormalState();
                	break;
				case MainState.Order:
					OnLeaveOrderState();
					break;
				case MainState.Decorate:
					OnLeaveDecorateState();
					break;
				case MainState.DressUpStaff:
					OnLeaveDressUpStaffState();
					break;	
				case MainState.Popup:
					OnLeavePopupState();
					break;
				case MainState.Contest:
					OnLeaveContestState();
					break;
				case MainState.Map:
					OnLeaveMapState();
					break;
				case MainState.Profile:
					OnLeaveMapState();
					break;
				default:
                	break;
            }
			// These checks run after the leave handler has already run. The contest network check
			// redirects to Normal through StateService and returns without calling callBack.
			if( param.State == MainState.Contest && !NetworkStatus.HaveNetwork)
			{
				ShowAlert(AlertFactory.CreateNetworkProblemAlert(string.Empty)
					,null 
					,null);
				StateService.Instance.GoToNormalState();
				return;
			}
            // For a confirmed cheater, entering Contest only shows an alert and returns; _state is
            // left unchanged and callBack is not called.
            if (GameController.Instance.IsConfirmedCheat)
            {
                switch (param.State)
                {
                    case MainState.Contest:
                        ShowAlert(AlertFactory.CreateCheatRestrictionAlert()
                            , null
                            , null);
                        return;
                }
            }
			// _preState is only updated once both guards above have passed.
			_preState = _state;
			_state = param.State;
			switch(_state)
			{
				case MainState.Normal:
					OnEnterNormalState(param);
					break;
				case MainState.Order:
					OnEnterOrderState(param);
					break;
				case MainState.Decorate:
					OnEnterDecorateState(param);
					break;
				case MainState.DressUpStaff:
					OnEnterDressUpStaffState(param);
					break;
				case MainState.Popup:
					OnEnterPopupState(param);
					break;
				case MainState.Contest:
					OnEnterContestState(param);
					break;
				case MainState.Map:
					OnEnterMapState(param);
					break;
				case MainState.Profile:
					OnEnterMapState(param);
					break;
				default:
					break;
			}
		}
		
		// The callback runs after the enter handler, or right away when the state was unchanged.
		if (callBack != null)
		{
			callBack();
		}

	}

	#endregion 

	private void UpdateNagButtonState()
	{
		var SharedChartboostService = Mvx.Resolve<IChartboostService>();
		// The nag button is shown only when the user is at or past the NUX level, the Chartboost
		// service resolves, and an interstitial is cached for the "None" location; in all other
		// cases it is hidden.
		if(UserDataService.UserData.UserLevel >= UserDataService.NUXLevel && SharedChartboostService != null  && SharedChartboostService.HasCachedInterstitial("None")){
			ShowNagButton = true;
		}else{
			ShowNagButton = false;
		}
	}


	/// <summary>
	/// Splits the bundle work into steps so that the thread loop in ViewDidLoad can check for
	/// cancellation between them; the yielded 0 and 1 only label the steps in the log.
	/// </summary>
	public IEnumerator DownloadBundleEnumerator()
	{
		GameController.Instance.OmgBundleUpdateService.ParallelBundleUpdateService.nbus.UpdateThreadPoolsSetting();
		yield return 0;
		GameController.Instance.OmgBundleUpdateService.DownloadBundlePriority_new(UserDataService.UserData.UserLevel);
		Debug.Log("DownloadBundlePriority_new done");
		yield return 1;
		GameController.Instance.OmgBundleUpdateService.CheckAndDownloadBundles(
			UserDataService.UserData.UserLevel, 
			()=>{});
		Debug.Log("CheckAndDownloadBundles done");
		yield break;
	}

	/// <summary>
	/// Runs session-start work each time it is called; only the cross-promo check is guarded so it
	/// happens once per instance.
	/// </summary>
	public void ViewDidLoad(){
		if(GameController.Instance.SpecialDealService != null){
			GameController.Instance.SpecialDealService.OnStartSession();
		}

		if (! _checkedCrossPromo)
		{
			_checkedCrossPromo = true;
			// CheckCrossPromo waits 5 seconds before it runs the target-quest check.
			UIThreadDispatcher.Instance.ExecuteOnMainThread(CheckCrossPromo());
		}

		// Levels above 1 use one of two download paths, chosen by UseNewBundleUpdateService; the
		// two conditions exclude each other, so at most one path runs.
		if (UserDataService.UserData.UserLevel > 1 && ! GameController.Instance.OmgBundleUpdateService.UseNewBundleUpdateService)
		{
			GameController.Instance.OmgBundleUpdateService.DownloadLevelBundleStartGame(UserDataService.UserData.UserLevel);
			GameController.Instance.OmgBundleUpdateService.DownloadBundlePriority(UserDataService.UserData.UserLevel);			
		}

		if (UserDataService.UserData.UserLevel > 1 && GameController.Instance.OmgBundleUpdateService.UseNewBundleUpdateService)
		{
			// The new path runs on a lowest-priority background thread that steps through
			// DownloadBundleEnumerator until it ends or the work item is canceled.
			ThreadService.StartThread("downloadBundle", 
				()=>
				{
					var enumerator = DownloadBundleEnumerator();
					while (enumerator.MoveNext())
					{
						if (SmartThreadPool.IsWorkItemCanceled)
						{
							Debug.Log("Cancelling download bundle enumer:" + enumerator.Current);
							break;
						}
						Debug.Log(" download bundle enumer:" + enumerator.Current);
					}
				},
				WorkItemPriority.Lowest);
		}

		
		OmgGoogleAnalyticsService.Instance.LogEvent("Loading", "Enter Game", "1", 1);
		
		// Stop the load timer here, because the loading screen only finishes when it is fully loaded
		OmgGoogleAnalyticsService.Instance.StopLoadTimer();
		
		// Log the load time for Google Analytics here
		OmgGoogleAnalyticsService.Instance.LogLoadTiming(isFirstLaunch);
		
		//first time download will cost a lot of time before StartView() is called
		GameController.Instance.IsEnteredGame = true;
		
		// The first quest is started automatically only when quest id 4001 is available.
		if (GameController.Instance.QuestService.AvailQuestIdList.Contains(4001))
			UIThreadDispatcher.Instance.EnqueueOnMainThread(AutoStartFirstQuest());
	}
	private IEnumerator CheckCrossPromo()
	{
		yield return new ContinueAfterSeconds(5.0f);

		CrossPromoService.CheckTargetQuestComeIn(GameController.Instance.QuestService);
	}

	/// <summary>
	/// Waits one frame, then sets the quest and queues its popup, unlocks the listed products and
	/// customizations, and switches to the popup state only after those unlocks.
	/// </summary>
	private IEnumerator AutoStartFirstQuest()
	{
		yield return new WaitForEndOfFrame();
		
		GameController.Instance.QuestService.SetNewQuestId(4001);
		GameController.Instance.QueuePopupService.EnqueuePopupState( QueuePopupService.QueuePopupState.QuestAutoStartBTest );

		int[] productIds = new int[] {13843, 13844, 13845, 13846, 13847, 13848	};

		foreach(int id in productIds)
		{
			var product = UserDataService.GetProduct(id);
			UserDataService.AddUserUnlockItem(product);
		}

		//Add YouCustomizations to user
		int[] ycs = new int[] {8305,8306,8307,8308,8309,8310,8311,8312,8313,8314,8315,8316,8317,8318,8319,8320,8321,8322,8323,8324,8325,8326,8327,8328,8329,8330,8331,8332,8333,8334,8335,8336,8337,8338}; //skin1 ~ 34
		foreach( int id in ycs)
		{
			var yc = UserDataService.GetYouCustomization(id);
			UserDataService.AddUserUnlockItem(yc);
		}

		StateService.Instance.GoToPopupState();
	}
	
}
