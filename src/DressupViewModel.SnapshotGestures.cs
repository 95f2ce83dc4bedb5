/*
 * Drives the dress-up screen's snapshot, contest-entry, save-to-device, locked-item and
 * zoom/pan/rotate gesture state for data-bound views through property-change notifications and
 * lazily created commands. A capture always runs PrepareSnapShot, then RemoveSnapshotTex, then an
 * asynchronous capture whose success and failure callbacks both call RestoreAfterSnapshot, so the
 * camera and contest indicator come back even when capture fails. The resulting SnapshotTex is the
 * shared state that submit and save commands read and that RemoveSnapshotTex destroys. Gesture
 * handlers change ZoomLevel and PanLevel, and UpdateCanSnapshot turns them into
 * CanContestSnapshot, which gates contest capture until the framing matches the contest's
 * OptionalZoomLevel.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using SellaZo.Services;
using System.Windows.Input;
using System.Linq;
using UnityEngine;
using System.IO;
using SellaZo.Repositories;
using DG.Tweening;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
	#region Contest submit
	/// <summary>
	/// Only stored and raised here; no command in this class reads it to charge keys, since
	/// ContestSubmitCommand checks _contest.ReqKey instead.
	/// </summary>
	public Texture2D SnapshotTex
	{
		get
		{
			return _snapshotTex;
		}

		set
		{
			_snapshotTex = value;
			RaisePropertyChanged(() => SnapshotTex);
		}
	}
	public bool ForShareClub
	{
		get
		{
			return _forShareClub;
		}
		set
		{
			_forShareClub = value;
			RaisePropertyChanged(() => ForShareClub);
		}
	}

	public int ContestSubmissionCost
	{
		get
		{
			return _contestSubmissionCost;
		}
		set
		{
			_contestSubmissionCost = value;
			RaisePropertyChanged(() => ContestSubmissionCost);
		}
	}

	public bool ShowLoading
	{
		get
		{
			return _showLoading;
		}
		set
		{
			_showLoading = value;
			RaisePropertyChanged(() => ShowLoading);
		}
	}

	/// <summary>
	/// Sends the PNG-encoded snapshot through CheatSubmitSnapshot. It goes straight to the service
	/// without the key and null checks of ContestSubmitCommand, and it neither destroys the
	/// snapshot nor closes the yes/no panel afterwards.
	/// </summary>
	public ICommand ContestCheatSubmitCommand
	{
		get
		{
			if(_contestCheatSubmitCommand == null)
			{
				_contestCheatSubmitCommand = new MvxCommand(()=>
				{
					ShowLoading = true;
					GameController.Instance.ContestService.CheatSubmitSnapshot(_contest, SnapshotTex.EncodeToPNG(), (bool success, int errorCode) =>
					{
						ShowLoading = false;
						if(success)
						{
							ShowAlert(AlertFactory.CreateContestSubmitedAlert(GameController.Instance.ContestService.GetContestEnterRemainingTime(_contest), GameController.Instance.ContestService.GetContestVotingHours(_contest)));
						}
						else
						{
							ShowAlert(AlertFactory.CreateNetworkProblemAlert(string.Empty), () =>
							{
							});	
						}
					});
				});
			}
			return _contestCheatSubmitCommand;
		}
	}
	/// <summary>
	/// Guards run in order: no contest does nothing silently, then too few keys and then a missing
	/// snapshot each show an alert and stop before any loading state or service call happens.
	/// </summary>
	public ICommand ContestSubmitCommand
	{
		get
		{
			if(_contestSubmitCommand == null)
			{
				_contestSubmitCommand = new MvxCommand(()=>
				{
					if (_contest == null) {
						return;
					}
					if(!this.UserDataService.CanSpendKey(_contest.ReqKey))
					{
						ShowAlert(AlertFactory.CreateContestKeyNotEnoughAlert());
						return;
					}
					if(SnapshotTex == null)
					{
						ShowAlert(AlertFactory.CreateContestNoSnapShotAlert());
						return;
					}

					ShowLoading = true;
					ShowSubmitYesNoPanel = false;
					// Quest credit for entering is recorded before the server answers, so it is
					// counted even if the submission later fails.
					GameController.Instance.QuestService.EnterContest(_contest);
					GameController.Instance.ContestService.SubmitSnapshot(_contest, SnapshotTex, true, (bool success, int errorCode) =>
                    {
						// Runs on every outcome, success or failure, and must come before
						// RemoveSnapshotTex because it encodes SnapshotTex, which is destroyed on
						// the next line.
						GameController.Instance.ContestService.SaveToGallery(_contest, SnapshotTex.EncodeToJPG());
						
                    	RemoveSnapshotTex();
						ShowLoading = false;
						if(success)
						{
							this.UserDataService.UserStatLogger.TotalShowsEntered += 1;
							// Start remaining is measured in game time, end remaining in
							// wall-clock seconds against UnbiasedTime in UTC, and the daily total
							// is the contest length; a contest from 00:00 to 24:00 gives 86400 for
							// the last value.
							int contestStartRemainingTime = _contest.FirstViewGameTime - (int)this.UserDataService.UserData.GameTime;
							int contestEndRemainingTime = (int)(_contest.EndTime - UnbiasedTime.Instance.Now(true).ToUniversalTime()).TotalSeconds;
							int contestDailyTotalRemainingTime = (int)(_contest.EndTime - _contest.StartTime).TotalSeconds;

							// DoneCommand runs only when the player dismisses the success alert,
							// so the screen closes after acknowledgement, not immediately.
							ShowAlert(AlertFactory.CreateContestSubmitedAlert(GameController.Instance.ContestService.GetContestEnterRemainingTime(_contest), GameController.Instance.ContestService.GetContestVotingHours(_contest)), () =>
							{
								this.DoneCommand.Execute(null);
							});
							this.UserDataService.UserData.UserContestCount = GameController.Instance.ContestService.GetCanEnterCount();

							StatisticsService.LogEnterShow(contestStartRemainingTime, contestEndRemainingTime, contestDailyTotalRemainingTime);

							if (_contest.ContestType == "sn_fashion")
							{
								// fashion only
								TenjinService.SendEvent("Submit_Fashion_Challenge", _contest.ContestId);
							}
							else if (_contest.ContestType == "sn_makeup")
							{
								// makeup only
								TenjinService.SendEvent("Submit_Makeup_Challenge", _contest.ContestId);
							}
							else if (_contest.IsDailyContest)
							{
								TenjinService.SendEvent("Submit_Daily_Challenge", _contest.ContestId);
							}
							SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Enter_Fashion_Challange", this.UserDataService.UserData.UserLevel);
							SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogRetentionModel("Entered_Fashion_Challange");

							SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogEventLevel("Entered_Fashion_Challange", "Challange_" + _contest.ContestId + "_" + _contest.Title);
							SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogEvent("Challenge", "Enter_Fashion", _contest.Title, 1);
						}
						else
						{
							if(errorCode == 0)
							{
								//time over
								ShowAlert(AlertFactory.CreateContestTimeoverAlert(), () =>
								{
								});
							}
							else if(errorCode == -1)
							{
								//no crown
								ShowAlert(AlertFactory.CreateContestKeyNotEnoughAlert(), () =>
								{
								});
							}
							else if(errorCode == -2)
							{
								//server exception
								ShowAlert(AlertFactory.CreateContestServerExpectionAlert(), () =>
								{
								});
							}
							else
							{
								// Any error code other than 0, -1 or -2 lands here and is the only
								// failure branch that is also logged to analytics with its code.
								ShowAlert(AlertFactory.CreateNetworkProblemAlert(string.Empty), () =>
								{
								});
								SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("SubmitionNetworkProblem", errorCode);
							}
						}
					});
				});
			}
			return _contestSubmitCommand;
		}
	}
	/// <summary>
	/// Only opens the confirmation panel; ContestSubmitCommand closes it again before submitting.
	/// </summary>
	public ICommand ShowSubmitPanelCommand
	{
		get
		{
			if(_showSubmitPanelCommand == null)
			{
				_showSubmitPanelCommand = new MvxCommand(()=>
				{
					ContestSubmitMessage = "Ready to submit your final entry";
					ShowSubmitYesNoPanel = true;
				});
			}
			return _showSubmitPanelCommand;
		}
	}
	/// <summary>
	/// Despite the name it only discards the captured textures; it does not hide the yes/no panel.
	/// </summary>
	public ICommand CancelSubmitPanelCommand
	{
		get
		{
			if(_cancelSubmitPanelCommand == null)
			{
				_cancelSubmitPanelCommand = new MvxCommand(()=>
				{
					RemoveSnapshotTex();
				});
			}
			return _cancelSubmitPanelCommand;
		}
	}
	public ICommand ContestCancelSubmitCommand
	{
		get
		{
			if(_contestCancelSubmitCommand == null)
			{
				_contestCancelSubmitCommand = new MvxCommand(()=>
				{
					ShowSubmitYesNoPanel = false;
				});
			}
			return _contestCancelSubmitCommand;
		}
	}

	public bool ShowSubmitYesNoPanel
	{
		get
		{
			return _showSubmitYesNoPanel;
		}
		set
		{
			_showSubmitYesNoPanel = value;
			RaisePropertyChanged(() => ShowSubmitYesNoPanel);
		}
	}

	public string ContestSubmitMessage
	{
		get
		{
			return _contestSubmitMessage;
		}
		set
		{
			_contestSubmitMessage = value;
			RaisePropertyChanged(() => ContestSubmitMessage);
		}
	}

	#endregion

	public ICommand CloseItemLockedPopupCommand
	{
		get
		{
			if(_closeItemLockedPopupCommand == null)
			{
				_closeItemLockedPopupCommand = new MvxCommand (() =>
				{
					ShowItemLockedPopup = false;
				});
			}
			return _closeItemLockedPopupCommand;
		}
	}

	/// <summary>
	/// Either opens design for an unlocked product or falls back to unlock-or-buy for anything
	/// still locked or not a product.
	/// </summary>
	public ICommand UnlockOrDesignCommand
	{
		get
		{
			if(_unlockOrDesignCommand == null)
			{
				_unlockOrDesignCommand = new MvxCommand (() =>
				{
					if(LockedItemDressupObject == null)
					{
						return;
					}

					Debug.LogError (" unlock or design?? ");

					Item item = this.UserDataService.GetItem(LockedItemDressupObject.GetItemId());
					Debug.Log("Product ID: " + LockedItemDressupObject.GetProductId());
					// A product whose unlock level is at or below the user level goes to Design;
					// the product passed is the matching entry from DressupObjectList, looked up
					// by product ID, not LockedItemDressupObject itself.
					if(LockedItemDressupObject.GetUnlockLevel() <= this.UserDataService.UserData.UserLevel && LockedItemDressupObject.IsProduct())
					{
						Design((Product)DressupObjectList.Where(x=>x.DressupObject.GetProductId() == LockedItemDressupObject.GetProductId()).FirstOrDefault().DressupObject, null, TransactionPlace.DRESSUP, 0);
					}
					else
					{
						UnlockOrBuy(LockedItemDressupObject, null, TransactionPlace.DRESSUP, 0);
					}
				});
			}
			return _unlockOrDesignCommand;
		}
	}

	public bool ShowDownloadPanel
	{
		get
		{
			return _showDownloadPanel;
		}
		set
		{
			_showDownloadPanel = value;
			RaisePropertyChanged(() => ShowDownloadPanel);
		}
	}

	public bool DownloadAsTransparent
	{
		get
		{
			return _downloadAsTransparent;
		}
		set
		{
			_downloadAsTransparent = value;
			RaisePropertyChanged(() => DownloadAsTransparent);
		}
	}

	public bool ShowSeparateLine
	{
		get
		{
			return _showSeparateLine;
		}
		set
		{
			_showSeparateLine = value;
			RaisePropertyChanged(() => ShowSeparateLine);
		}
	}

	/// <summary>
	/// Captures an image for saving rather than for a contest, so ForShareClub and
	/// IsSnapshotDownload are set first; PrepareSnapShot reads IsSnapshotDownload to choose the
	/// background.
	/// </summary>
	public ICommand DownloadPanelCommand
	{
		get
		{
			if(_downloadCommand == null)
			{
				_downloadCommand = new MvxCommand(()=> {					
					ForShareClub = false;
					IsSnapshotDownload = true;
					EnableSecondSnapshotCamera = true;
					PrepareSnapShot();
					RemoveSnapshotTex();
					float height = Screen.height;
					// Width keeps the FashionSnapshotSize aspect at full screen height: for a size
					// of 3 by 4 and a 1600-pixel-high screen, width is 1200, and the rect's x
					// offset (Screen.width - 1200)/2 centres it horizontally while y stays 0.
					float width = ContestService.FashionSnapshotSize.x * height / ContestService.FashionSnapshotSize.y;
					// In a contest a single framed capture is taken; otherwise two captures are
					// taken, one on a white background and one on a black one, and both are kept
					// for SaveImageCommand.
					if (IsContest)
					{
						GameController.Instance.OthographicScreenCapturer.CaptureScreen(new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height), tex =>
							{
								SnapshotTex = tex;
								RestoreAfterSnapshot();	
							},
							() => {
								RestoreAfterSnapshot();	
							});
					}
					else
					{
						GameController.Instance.OrthographicCameraSetup.TakeSnapShotWith2Textures((int)width, (int)height, (whiteBg, blackBg) => {
							SnapshotTex = whiteBg;
							SnapshotWithBlackBg = blackBg;
							RestoreAfterSnapshot();
						}, () => {
							RestoreAfterSnapshot();
						});
					}					
				});
			}
			return _downloadCommand;
		}
	}

	public ICommand SaveImageCommand
	{
		get
		{
			if(_saveImageCommand == null)
			{
				_saveImageCommand = new MvxCommand(()=> {
					// Passes both textures and the DownloadAsTransparent flag to the service,
					// which decides how they are combined.
					GameController.Instance.ContestService.SaveToGallery(SnapshotTex, SnapshotWithBlackBg, DownloadAsTransparent, success => {
						if (success)
						{
							ShowAlert (AlertFactory.CreateCustomAlert ("Saved to Device!", "Snapshot saved to your device.\nView in Photos or another app."), () => {
								CancelSubmitPanelCommand.Execute(null);	
								// The snapshot-staff quest is credited only when the dress-up
								// manager is a CharacterDressupManager, using that character's ID.
								if (_dressupManager is CharacterDressupManager) {
									int staffId = ((CharacterDressupManager)_dressupManager).Character.CharacterId;	
									GameController.Instance.QuestService.TakeSnapshotStaff(staffId);
								}
							});
						}
						else
						{
							ShowAlert (AlertFactory.CreateCustomAlert ("Image Not Saved", "Please check app permissions or available space (most common reasons)."), () => {
								CancelSubmitPanelCommand.Execute(null);
								// On failure the quest is still credited, but only when running in
								// the editor.
								if (Application.isEditor && _dressupManager is CharacterDressupManager) {
									int staffId = ((CharacterDressupManager)_dressupManager).Character.CharacterId;	
									GameController.Instance.QuestService.TakeSnapshotStaff(staffId);
								}
							});
						}
					});
				});
			}
			return _saveImageCommand;
		}
	}

	/// <summary>
	/// Each tap runs at most one corrective step and returns, so a player may need several taps:
	/// first the requirements check, then the locked-item popup, then a zoom or pan reset, and only
	/// when all pass does the capture happen.
	/// </summary>
	public ICommand ContestSnapshotCommand
	{
		get
		{
			if(_contestSnapshotCommand == null)
			{
				_contestSnapshotCommand = new MvxCommand(()=> {
					if (!GameController.Instance.ContestRequirementService.CanSubmit())
					{
						ContestIndicatorViewModel.ShowContestDetailsCommand.Execute(null);
						return;
					}
					if(LockedItemDressupObject != null)
					{
						LockedItemThumbnail = UserDataService.GetDressupObjectThumbnail(LockedItemDressupObject, true);
						ShowItemLockedPopup = true;
						return;
					}

					if (_contest == null) {
						return;
					}
					// With a contest zoom level of 0 any zoom is reset along with pan; with a
					// non-zero level the zoom is left alone and only pan is reset.
					if (_contest.OptionalZoomLevel == 0)
					{
						if(ZoomLevel != 0)
						{
							ResetZoom();
							return;
						}
					}
					else {
						if(PanLevel != 0)
						{
							ResetPan();
							return;
						}
					}
					// CanContestSnapshot is false during swipe animations and whenever ZoomLevel
					// differs from the contest's OptionalZoomLevel, as set by UpdateCanSnapshot.
					if(!CanContestSnapshot)
					{
						return;
					}
					if (_contest == null) {
						return;
					}
					// The requirements service tracks one active contest; submitting against a
					// different contest ID is refused here.
					if(_contest.ContestId != GameController.Instance.ContestRequirementService.ActiveContestID)
					{
						ShowAlert(AlertFactory.Create("Error", "Contest requirements don't belong to this contest", false, "Okay"));
						return;
					}

					ForShareClub = false;
					IsSnapshotDownload = false;
					PrepareSnapShot();
					RemoveSnapshotTex();
					float height = Screen.height;
					float width = ContestService.FashionSnapshotSize.x * height / ContestService.FashionSnapshotSize.y;
					GameController.Instance.OthographicScreenCapturer.CaptureScreen(new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height), tex =>
						{
							SnapshotTex = tex;
							RestoreAfterSnapshot();	
						},
						() => {
							RestoreAfterSnapshot();	
						});
                });
			}
			return _contestSnapshotCommand;
		}
	}

	/// <summary>
	/// The bound properties are cleared before the textures are destroyed, so views drop their
	/// references first. Unity's object truthiness skips null and already-destroyed textures, so
	/// calling this twice is harmless.
	/// </summary>
	private void RemoveSnapshotTex()
	{
		Texture2D texTmp = SnapshotTex;
		SnapshotTex = null;
		if(texTmp)
		{
			Texture2D.DestroyImmediate(texTmp);
		}

		texTmp = SnapshotWithBlackBg;
		SnapshotWithBlackBg = null;
		if (texTmp) {
			Texture2D.DestroyImmediate (texTmp);
		}	
	}

	/// <summary>
	/// Contest captures and downloads during a contest use the contest background, while a plain
	/// download uses an empty background name.
	/// </summary>
	private void PrepareSnapShot()
	{
		if(!IsSnapshotDownload)
		{
			SnapshotBgTexture = ContestBgTexture;
		}
		else if(IsContest)
		{
			SnapshotBgTexture = ContestBgTexture;	
		}
		else
		{
			SnapshotBgTexture = string.Empty;
		}

		// Assumes the manager is a CharacterDressupManager; the direct cast throws
		// InvalidCastException for any other manager type.
		var characterDressupManager = (CharacterDressupManager)_dressupManager;

		characterDressupManager.DressupCameraImpl.PrepareSnapshot();
		// Hides the contest indicator so it does not appear in the capture; RestoreAfterSnapshot
		// shows it again.
		ContestIndicatorViewModel.OnCanShowChanged(false);
	}

	private void RestoreAfterSnapshot()
	{
		var characterDressupManager = (CharacterDressupManager)_dressupManager;

		characterDressupManager.DressupCameraImpl.RestoreAfterSnapshot();
		SnapshotBgTexture = null;
		ContestIndicatorViewModel.OnCanShowChanged(true);		
	}

	#region Preview
	public bool TriggerContentChanged{ get; set;}
	public bool TriggerAutoClose{ get; set;}

	/// <summary>
	/// Returns false when either side is null. When both items are the same kind of pose,
	/// expression or product they are compared by that kind's own ID; any other pairing, including
	/// mixed kinds, falls back to comparing GetItemId.
	/// </summary>
	public bool IsPreviewing(IDressupObject dressupObject)
	{
		if (_currentPreviewItem == null) {
			return false;
		}

		if (dressupObject == null) {
			return false;
		}

		if (dressupObject is Pose && _currentPreviewItem is Pose) {
			return ((Pose)_currentPreviewItem).PoseId == ((Pose)dressupObject).PoseId;
		}
		if (dressupObject is Expression && _currentPreviewItem is Expression) {
			return ((Expression)_currentPreviewItem).ExpressionId == ((Expression)dressupObject).ExpressionId;
		}
		if (dressupObject is Product && _currentPreviewItem is Product) {
			return ((Product)_currentPreviewItem).ProductId == ((Product)dressupObject).ProductId;
		}
		return _currentPreviewItem.GetItemId() == dressupObject.GetItemId ();
	}
	#endregion
	#region zoom pan gesture
	public int ZoomLevel { get; protected set; }
	public int PanLevel { get; protected set; }

	/// <summary>
	/// Returns 0 without a contest, which matches UpdateCanSnapshot's rule that only zoom level 0
	/// allows a snapshot when there is no contest.
	/// </summary>
	public int OptionalZoomLevel {
		get 
		{
			if (_contest != null) {
				return _contest.OptionalZoomLevel;
			}
			return 0;
		}
	}

	public void OnSocialPanelOpenned()
	{
		if (_dressupManager is CharacterDressupManager) {
			_dressupManager.ResetPose ();
		}
	}

	/// <summary>
	/// Blocks contest capture for the length of a swipe animation; _onSwipeComplete lifts the block
	/// through UpdateCanSnapshot.
	/// </summary>
	void _onSwipeStart(){
		CanContestSnapshot = false;
		_isPlayingSwipeAnimation = true;
	}
	/// <summary>
	/// The flag is cleared only when a manager exists; with a null manager CanContestSnapshot stays
	/// false until the next completed swipe.
	/// </summary>
	void _onSwipeComplete(){
		if (_dressupManager != null) {
			var dialogCharacter = _dressupManager.DressupCameraImpl.GetDialogCharacter ();
			if (dialogCharacter != null) {
				_dressupManager.ResetPose ();
			}

			_isPlayingSwipeAnimation = false;
			UpdateCanSnapshot ();
		}
	}
	/// <summary>
	/// PlaySwipeRotation and PlaySwipeLerpRotation hand the raw swipe distance and width straight
	/// to the manager; mannequin mode ignores all gestures.
	/// </summary>
	public void PlaySwipeRotation(float distance, float sizeX){
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}

		if (_dressupManager != null) {
			_dressupManager.rotateCharacterBySwipe (distance, sizeX);
		}

	}
	public void PlaySwipeLerpRotation(float distance, float sizeX){
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}
		if (_dressupManager != null) {
			_dressupManager.lerpRotateCharacter (distance, sizeX);
		}
	}
	public void PlaySwipeRightAnimation()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}
		if (_dressupManager != null) {
			var dialogCharacter = _dressupManager.DressupCameraImpl.GetDialogCharacter ();
			if (dialogCharacter != null) {
				// Face zoom (level 2) uses its own swipe action.
				var actionId = ZoomLevel != 2 ? DressupPlaySwipeRightAnimationId : DressupPlayZoomSwipeRightAnimationId;
				_dressupManager.DoAction (actionId);
				// A previous sequence is killed first, so rapid swipes leave only one pending
				// completion callback instead of an early one re-enabling snapshots mid-animation.
				if(_swipeSeq!=null){
					_swipeSeq.Kill();
				}
				_swipeSeq = DOTween.Sequence();
				// The wait is SwipeAnimationLength normally and a fixed 3 seconds at face zoom
				// before _onSwipeComplete runs.
				_swipeSeq.AppendInterval(ZoomLevel != 2 ? SwipeAnimationLength : 3f ).AppendCallback(_onSwipeComplete);
				_swipeSeq.Play();
				_onSwipeStart();
			}
		}

	}
	public void PlaySwipeLeftAnimation()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}
		if (_dressupManager != null) {
			var dialogCharacter = _dressupManager.DressupCameraImpl.GetDialogCharacter ();
			if (dialogCharacter != null) {				
				var actionId = ZoomLevel != 2 ? 9 : DressupPlayZoomSwipeLeftAnimationId;
				_dressupManager.DoAction (actionId);
				if(_swipeSeq!=null){
					_swipeSeq.Kill();
				}
				_swipeSeq = DOTween.Sequence();				
				_swipeSeq.AppendInterval(ZoomLevel != 2 ? SwipeAnimationLength : 3f ).AppendCallback(_onSwipeComplete);
				_swipeSeq.Play();	
				_onSwipeStart();
			}
		}
	}
	public void OnDragUp()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}

		// At body zoom (1) vertical drags pan within 0 to 2 unless the contest pins level 1, where
		// pan is locked; at face zoom (2) any vertical drag steps back to 1 unless the contest
		// pins level 2.
		if (ZoomLevel == 1) {
			if (_contest == null || _contest.OptionalZoomLevel != 1) {
				// Dragging up lowers PanLevel, clamped at 0; from 0 it stays 0 but still raises a
				// change notification.
				PanLevel -= 1;
				if (PanLevel < 0) {
					PanLevel = 0;
				}
				RaisePropertyChanged (() => PanLevel);
			}
		} else if (ZoomLevel == 2) {
			if (_contest == null || _contest.OptionalZoomLevel != 2) {
				ZoomLevel = 1;
				RaisePropertyChanged (() => ZoomLevel);
			}
		}
	}

	public void OnDragDown()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}

		if (ZoomLevel == 1) {
			if (_contest == null || _contest.OptionalZoomLevel != 1) {
				// Dragging down raises PanLevel, clamped at 2, so three drags from 0 end at 2.
				PanLevel += 1;
				if (PanLevel > 2) {
					PanLevel = 2;
				}
				RaisePropertyChanged (() => PanLevel);
			}
		} else if (ZoomLevel == 2) {
			if (_contest == null || _contest.OptionalZoomLevel != 2) {
				ZoomLevel = 1;
				RaisePropertyChanged (() => ZoomLevel);
			}
		}
	}

	public void OnDragLeft()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}

		PlaySwipeLeftAnimation ();
	}

	public void OnDragRight()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}
		PlaySwipeRightAnimation ();
	}

	/// <summary>
	/// Cycles 0 to 1 to 2 and back to 0; PanLevel is not touched here.
	/// </summary>
	public void OnZoom()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}

		ZoomLevel += 1;
		if (ZoomLevel > 2) {
			ZoomLevel = 0;
		}
		RaisePropertyChanged (() => ZoomLevel);
	}

	public void ZoomToFace()
	{
		if (DressupMode == DressupModeEnum.Mannequin) {
			return;
		}

		ZoomLevel = 2;
		RaisePropertyChanged (() => ZoomLevel);
	}

	/// <summary>
	/// Zoom and pan are both reset, and the view learns of each through a separate notification.
	/// </summary>
	public void ResetZoom()
	{
		ZoomLevel = 0;
		RaisePropertyChanged (() => ZoomLevel);

		PanLevel = 0;
		RaisePropertyChanged (() => PanLevel);
	}

	public void ResetPan()
	{
		PanLevel = 0;
		RaisePropertyChanged (() => PanLevel);
	}

	/// <summary>
	/// Called once the view finishes animating to the new zoom or pan, so the snapshot permission
	/// is recomputed only after the framing has settled.
	/// </summary>
	public void OnZoomPanAnimationFinished()
	{
		UpdateCanSnapshot ();
	}

	public void UpdateCanSnapshot()
	{
		// While a swipe animation plays the current value, already false from _onSwipeStart, is
		// kept.
		if (!_isPlayingSwipeAnimation) {
			if (_contest != null) {
				CanContestSnapshot = ZoomLevel == _contest.OptionalZoomLevel;
			} else {
				CanContestSnapshot = ZoomLevel == 0;
			}
		}
	}
	#endregion	
}
