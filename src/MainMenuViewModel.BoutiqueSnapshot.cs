/*
 * Runs the boutique snapshot flow, plus the ads offer state, the normal-state popup handlers and
 * contest result popups. Entering snapshot mode saves the slot bar visibility, status bar type and
 * overlay camera state into fields, hides staff and menus, then opens the take panel. Leaving
 * restores those saved values and clears the mode and callback. A capture fills
 * BoutiqueSnapshotTexture and switches to the preview. From the preview the texture can be shared
 * through an upload, saved to the gallery, or confirmed to the caller's callback. Ads offer and
 * contest result code chain async downloads, then switch state or queue popups when the data is
 * ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.IO;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;
using Object = UnityEngine.Object;
using EvdaFen.Services.SaveToGallery;

public partial class MainMenuViewModel : BaseViewModel
{
	/// <summary>
	/// TAB_INDEX_MAX comes after the five real tabs, so its int value (5) equals the number of tabs
	/// before it.
	/// </summary>
	public enum TabIndex
	{
		TAB_INDEX_ORDER,
		TAB_INDEX_DECORATE,
		TAB_INDEX_DRESSUP,
		TAB_INDEX_CONTEST,
		TAB_INDEX_MAP,
		TAB_INDEX_MAX
	}

    #region Boutique Snapshot

    /// <summary>
    /// Must be paired with OnLeaveSnapshotBoutique. Entering twice without leaving would overwrite
    /// the saved values with states this method already hid, and leaving would then restore the
    /// hidden states.
    /// </summary>
    private void OnEnterSnapshotBoutique(BoutiqueSnapshotMode mode) {
        CurrentBoutiqueSnapshotMode = mode;

        //Hide Staffs
        GameController.Instance.CharacterService.ShowCharacters(false);
        GameController.Instance.FurnitureService.CanSelectFurniture = false;
        GameController.Instance.SetSnapCamera(true);

        // Visibility is saved before it is forced off, so leaving can put the slot bar back as it
        // was.
        _slotBarIsActive = SlotPanel.IsShow;
        SlotPanel.IsShow = false;
        SlotPanel.CanHide = false;
        ShowMainMenuBar = false;

        // Captured before SetStatus(None) below; otherwise leaving would restore None instead of
        // the bar shown before the snapshot.
        prevBarType = GameController.Instance.StatusBarViewModel.CurrentStatusBarType;

        GameController.Instance.StatusBarViewModel.SetStatus(StatusBarViewModel.StatusBarType.None);

        GameController.Instance.CanClickToClose = false;

        // FindGameObjectWithTag returns null when no active object has the tag, so GetComponent
        // would throw here. An object tagged WorldOverlayCamera must exist both on enter and on
        // leave.
        Camera worldOverlayCamera = GameObject.FindGameObjectWithTag("WorldOverlayCamera").GetComponent<Camera>();
        // The prior enabled state is kept so leaving restores it, rather than always turning the
        // camera on.
        beforeEnterSnapshotBoutiqueWorldOverlayCamera = worldOverlayCamera.enabled;
        worldOverlayCamera.enabled = false;

        // Opens the take panel with the preview hidden. The two Show flags are switched as a pair
        // by the open commands.
        OpenTakeBoutiqueSnapshotPanelCommand.Execute(null);
    }

    /// <summary>
    /// Undoes everything OnEnterSnapshotBoutique changed. Clearing the callback here keeps a later
    /// snapshot from handing its texture to an earlier caller.
    /// </summary>
    private void OnLeaveSnapshotBoutique() {
        CurrentBoutiqueSnapshotMode = BoutiqueSnapshotMode.Null;
        _currentBoutiqueSnapshotCallback = null;
        GameController.Instance.CharacterService.ShowCharacters(true);
        GameController.Instance.FurnitureService.CanSelectFurniture = true;
        GameController.Instance.SetSnapCamera(false);

        // Restores the visibility saved on enter; CanHide is set back to true without a saved
        // value.
        SlotPanel.IsShow = _slotBarIsActive;
        SlotPanel.CanHide = true;
        ShowMainMenuBar = true;

        GameController.Instance.StatusBarViewModel.SetStatus(prevBarType);

        GameController.Instance.CanClickToClose = true;

        Camera worldOverlayCamera = GameObject.FindGameObjectWithTag("WorldOverlayCamera").GetComponent<Camera>();
        worldOverlayCamera.enabled = beforeEnterSnapshotBoutiqueWorldOverlayCamera;
    }

    /// <summary>
    /// Takes a BoutiqueSnapshotMode parameter and is the route EnterBoutiqueSnapshot uses to start
    /// the flow. Like the other commands here, it is created on the first get and cached in its
    /// field.
    /// </summary>
    public ICommand FirstOpenTakeBoutiqueSnapshotPanelAndHideUICommand
    {
        get
        {
			return _firstOpenTakeBoutiqueSnapshotPanelAndHideUICommand ?? (_firstOpenTakeBoutiqueSnapshotPanelAndHideUICommand = new MvxCommand<BoutiqueSnapshotMode>((mode) =>
            {
                OnEnterSnapshotBoutique(mode);
            }));
        }
    }

    /// <summary>
    /// Shows the take panel and hides the preview.
    /// </summary>
    public ICommand OpenTakeBoutiqueSnapshotPanelCommand
    {
        get
        {
			return _openTakeBoutiqueSnapshotPanelCommand ?? (_openTakeBoutiqueSnapshotPanelCommand = new MvxCommand(() =>
            {
                ShowBoutiqueSnapshotPreview = false;
                ShowTakeBoutiqueSnapShot = true;
            }));
        }
    }

    /// <summary>
    /// The reverse of the take panel command: hides the take panel and shows the preview.
    /// </summary>
    public ICommand OpenBoutiqueSnapshotPreviewCommand
    {
        get
        {
			return _openBoutiqueSnapshotPreviewCommand ?? (_openBoutiqueSnapshotPreviewCommand = new MvxCommand(() =>
            {
                ShowTakeBoutiqueSnapShot = false;
                ShowBoutiqueSnapshotPreview = true;
            }));
        }
    }

    /// <summary>
    /// Hides both panels and leaves snapshot mode. Saving to the gallery also ends the flow through
    /// this command.
    /// </summary>
    public ICommand CancelTakeBoutiqueSnapshotPanelCommand
    {
        get
        {
			return _cancelTakeBoutiqueSnapshotPanelCommand ?? (_cancelTakeBoutiqueSnapshotPanelCommand = new MvxCommand(() =>
            {
                ShowBoutiqueSnapshotPreview = false;
                ShowTakeBoutiqueSnapShot = false;
                OnLeaveSnapshotBoutique();
            }));
        }
    }

    public Texture2D BoutiqueSnapshotTexture
    {
        get { return _boutiqueSnapshotTexture; }
        // Setting null clears the image; PropertyChanged lets bound views refresh.
        set
        {
            _boutiqueSnapshotTexture = value;
			this.RaisePropertyChanged(() => BoutiqueSnapshotTexture);
        }
    }

    /// <summary>
    /// Other cameras are hidden only for the capture. restoreCameras is called in both the success
    /// and the failure callback, so cameras come back whichever way the capture resolves.
    /// </summary>
    public ICommand BoutiqueSnapshotCommand
    {
        get
        {
			return _boutiqueSnapshotCommand ?? (_boutiqueSnapshotCommand = new MvxCommand(() =>
            {
                var restoreCameras = HideAllOtherCameras ();

                GameController.Instance.ScreenCapturer.CaptureScreen(BoutiqueSnapshotRect, (tex) =>
                    {
                        restoreCameras();

	                    // The texture is stored before the preview opens, so the preview binds to
	                    // the new capture.
	                    BoutiqueSnapshotTexture = tex;
                        OpenBoutiqueSnapshotPreviewCommand.Execute(null);
                    }, () =>
                    {
                        restoreCameras();
						ShowAlert(AlertFactory.Create("Snapshot fail", "Snapshot fail", false, "Okay"));
                    });
            }));
        }
    }

    /// <summary>
    /// Does nothing without a captured texture or an AskForAdvice dialog. Otherwise it fills the
    /// dialog's default texts, routes its send action to OnSendAdvice and shows it.
    /// </summary>
    public ICommand ShareBoutiqueSnapshotCommand
    {
        get
        {
			return _shareBoutiqueSnapshotCommand ?? (_shareBoutiqueSnapshotCommand = new MvxCommand(() =>
            {
                if (BoutiqueSnapshotTexture != null)
                {
                    if (AskForAdvice != null)
                    {
                        AskForAdvice.DefaultText = "Like this boutique?";
                        // An ActiveContestId of 0 skips the contest lookup. Only a non-null
                        // boutique contest adds its title to the prompt.
                        if (GameController.Instance.StatusBarViewModel.ContestIndicatorViewModel.ActiveContestId != 0)
                        {
                            Contest c = GameController.Instance.ContestService.GetContest(GameController.Instance.StatusBarViewModel.ContestIndicatorViewModel.ActiveContestId);
                            if (c != null && c.IsBoutiqueContest)
                            {
                                AskForAdvice.DefaultText = string.Format("Like this boutique for {0}?", c.Title);
                            }
                        }

                        AskForAdvice.DefaultBtnText = string.Format("Share to {0}", ClubService.MyClubInfo.ClubDisplayName);
                        
                        AskForAdvice.OnSendAdvice = OnSendAdvice;
                        AskForAdvice.Enabled = true;
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Hides the dialog first, then uploads the texture named by the current UnbiasedTime string.
    /// On success the returned url becomes the original path and the thumbnail path is empty; on
    /// failure a network alert is shown.
    /// </summary>
    void OnSendAdvice(string obj)
    {
        GameController.Instance.MainMenuViewModel.AskForAdvice.Enabled = false;

        string timestring = UnbiasedTime.Instance.Now().ToString();

        GameController.Instance.ContestService.UploadImage(BoutiqueSnapshotTexture, timestring, false, (success, url) =>
            {
                if (success)
                {
                    OnSendAdviceFinish(LoadingStatus.SUCCESS, url, string.Empty);
                }
                else
                {
                    ShowAlert(AlertFactory.CreateNetworkProblemAlert(string.Empty), () => { });
                }
            });
    }

    /// <summary>
    /// The share payload joins the final dialog text, original path and thumbnail path with ";;".
    /// For example, final text "Nice" with url U and an empty thumbnail gives "Nice;;U;;", whose
    /// last field is empty.
    /// </summary>
    void OnSendAdviceFinish(LoadingStatus status, string orgPath, string thumbPath)
    {
        if (status == LoadingStatus.SUCCESS)
        {
            ShowAlert(AlertFactory.CreateCustomAlert("SUBMITTED", 
                string.Empty));

            GameController.Instance.StatusBarViewModel.ShareBoutiqueCommand.Execute(
                GameController.Instance.MainMenuViewModel.AskForAdvice.FinalText + ";;" +
                orgPath + ";;" +
                thumbPath);
        }
        else
        {
            ShowAlert(AlertFactory.CreateCustomAlert("Upload failed",
                "Pleade try again later..."));
        }
    }

    /// <summary>
    /// Success shows the saved alert. Only when that alert closes are the texture cleared, the flow
    /// left and the quest trigger fired. On failure only the alert is shown and the preview stays
    /// open.
    /// </summary>
    public ICommand SaveBoutiqueSnapshotCommand
    {
        get
        {
			return _saveBoutiqueSnapshotCommand ?? (_saveBoutiqueSnapshotCommand = new MvxCommand(() =>
            {
                SaveToGallery(() =>
                    {
                        ShowAlert(AlertFactory.CreateBoutiqueSnapshotSavedAlert(), () =>
                                {
                                    BoutiqueSnapshotTexture = null;
                                    CancelTakeBoutiqueSnapshotPanelCommand.Execute(null);

                                    //Quest trigger point
                                    GameController.Instance.QuestService.TakeSnapshotBoutique(GameController.Instance.CurrentBoutiqueId);
                                });
                    }, 
                    () =>
                    {
						ShowAlert(AlertFactory.Create("Snapshot fail", "Snapshot fail", false, "Okay"));
                    }
                );
            }));
        }
    }

    /// <summary>
    /// Both callbacks are optional. A null texture goes straight to onCaptureFail. Any exception
    /// from PNG encoding, the file write or the gallery call also goes to onCaptureFail. Because
    /// onCaptured runs inside the try, an exception it throws also ends in onCaptureFail.
    /// </summary>
    void SaveToGallery(System.Action onCaptured = null, System.Action onCaptureFail = null)
    {
        if(BoutiqueSnapshotTexture != null)
        {
            try{
                byte[] bytes = BoutiqueSnapshotTexture.EncodeToPNG();

                //Android Safe
                string filename = StoragePath.Instance.GetTemporaryPath(string.Format("BoutiqueSnapshot_{0}.png", DateTime.UtcNow.Subtract(DateTime.MinValue).TotalMilliseconds));
                // The file name uses UTC milliseconds since DateTime.MinValue, formatted from a
                // double, so each save gets a time-based name under the temporary path.
                File.WriteAllBytes(filename, bytes);
                GalleryService.SaveImageToPhotoAlbum(filename);

                if(onCaptured != null)
                    onCaptured();
            }
            catch(Exception){
                if(onCaptureFail != null)
                    onCaptureFail();
            }
        }
        else
        {
            if (onCaptureFail != null)
                onCaptureFail();
        }
    }

    /// <summary>
    /// Null means no snapshot is in progress. OnLeaveSnapshotBoutique sets Null; entering sets the
    /// requested mode.
    /// </summary>
    public BoutiqueSnapshotMode CurrentBoutiqueSnapshotMode
    {
        get { return _currentBoutiqueSnapshotMode; }
        set { 
            _currentBoutiqueSnapshotMode = value;
			this.RaisePropertyChanged(() => CurrentBoutiqueSnapshotMode);
        }
    }

    public enum BoutiqueSnapshotMode
    {
        Null,
        Normal,
        Quest
    }

    /// <summary>
    /// Public entry point. The callback is stored before the enter command runs, and it receives
    /// the texture only if the shot is confirmed (OnBoutiqueSnapshotConfirmed). The default mode is
    /// Normal.
    /// </summary>
    public void EnterBoutiqueSnapshot(BoutiqueSnapshotMode mode = BoutiqueSnapshotMode.Normal, Action<Texture2D> callback = null)
    {
		_currentBoutiqueSnapshotCallback = callback;
		FirstOpenTakeBoutiqueSnapshotPanelAndHideUICommand.Execute(mode);
    }

    /// <summary>
    /// With a texture, it passes the texture to the callback (if any) and fires the quest trigger.
    /// Without one, it only leaves. Leaving comes last because it clears the callback.
    /// BoutiqueSnapshotTexture itself is not cleared here.
    /// </summary>
    public void OnBoutiqueSnapshotConfirmed()
    {
        ShowBoutiqueSnapshotPreview = false;
        ShowTakeBoutiqueSnapShot = false;
        if (BoutiqueSnapshotTexture != null)
        {
            if(_currentBoutiqueSnapshotCallback != null)
			    _currentBoutiqueSnapshotCallback(BoutiqueSnapshotTexture);
            
            //Quest trigger point
            GameController.Instance.QuestService.TakeSnapshotBoutique(GameController.Instance.CurrentBoutiqueId);
        }

        OnLeaveSnapshotBoutique();
    }

    /// <summary>
    /// Delegates to OnBoutiqueSnapshotConfirmed, so the command and direct calls behave the same.
    /// </summary>
    public ICommand OkBoutiqueSnapshotCommand
    {
        get
        {
			return _okBoutiqueSnapshotCommand ?? (_okBoutiqueSnapshotCommand = new MvxCommand(() =>
            {
                OnBoutiqueSnapshotConfirmed();
            }));
        }
    }

    #endregion

    /// <summary>
    /// Holds the icon path string that ShowAdsOfferIcon copies from the service.
    /// </summary>
    public string AdsOfferIconTexture
    {
        get { return _adsOfferIconTexture; }
        set
        {
            _adsOfferIconTexture = value;
            this.RaisePropertyChanged(() => AdsOfferIconTexture);
        }
    }

    /// <summary>
    /// Set by ShowAdsOfferIcon from the offer's show duration.
    /// </summary>
    public int AdsOfferRemainingGameTime
    {
        get { return _AdsOfferRemainingTime; }
        set
        {
            _AdsOfferRemainingTime = value;
            this.RaisePropertyChanged(() => AdsOfferRemainingGameTime);
        }
    }

    public int NextAdsOfferRemainingGameTime
    {
        get { return _NextAdsOfferRemainingTime; }
        set
        {
            _NextAdsOfferRemainingTime = value;
            this.RaisePropertyChanged(() => NextAdsOfferRemainingGameTime);
        }
    }

    public bool ShowNextAdsOfferRemainingTime
    {
        get { return _ShowNextOfferRemainingTime; }
        set
        {
            _ShowNextOfferRemainingTime = value;
            this.RaisePropertyChanged(() => ShowNextAdsOfferRemainingTime);
        }
    }

    /// <summary>
    /// Reading compares the cached flag with the service's download state and flips it through the
    /// setter when they differ. A read can therefore raise PropertyChanged.
    /// </summary>
    public bool AdsOfferIconReady
    {
        get
        {
            if (GameController.Instance.AdsOfferService.IsIconDownloaded() != _AdsOfferIconReady)
            {
                //sync status
                this.AdsOfferIconReady = !_AdsOfferIconReady;
            }
            return _AdsOfferIconReady; 
        }
        set
        {
            _AdsOfferIconReady = value;
            this.RaisePropertyChanged(() => AdsOfferIconReady);
        }
    }

    /// <summary>
    /// GeneratingAdsOffer blocks overlapping runs. It is set before any download and cleared only
    /// in ShowAdsOfferIcon, so it stays set until a download chain reaches that method.
    /// </summary>
    public void HasAdsOffer()
    {
        AdsOfferService adsOfferService = GameController.Instance.AdsOfferService;

        if (adsOfferService.GeneratingAdsOffer)
        {
            return;
        }
        adsOfferService.GeneratingAdsOffer = true;
        // With both images on disk the icon shows at once. Otherwise the icon is downloaded before
        // the reward image, and the icon is shown only after both exist.
        if (adsOfferService.IsIconDownloaded() && adsOfferService.IsRewardImageDownloaded())
        {
            ShowAdsOfferIcon();
        }
        else
        {
            // The inner check skips the reward image download when that file already exists.
            if (!adsOfferService.IsIconDownloaded())
            {
                //need to download icon
                adsOfferService.CheckAndDownloadImage(() =>
                {
                    //already download icon, need to download rewardImage
                    if (!adsOfferService.IsRewardImageDownloaded())
                    {
                        // The second download starts only from the first one's completion
                        // callback, which keeps the two downloads in order.
                        adsOfferService.CheckAndDownloadImage(() =>
                        {
                            //already download
                            ShowAdsOfferIcon();
                        }, AdsOfferService.ImageType.RewardImage);
                    }
                    else
                    {
                        //already download
                        ShowAdsOfferIcon();
                    }

                }, AdsOfferService.ImageType.Icon);
            }
            else
            {
                //already download icon, need to download rewardImage
                adsOfferService.CheckAndDownloadImage(() =>
                {
                    // Only the reward image was missing here, so its completion is enough to show
                    // the icon.
                    ShowAdsOfferIcon();
                }, AdsOfferService.ImageType.RewardImage);
            }
        }
    }

    /// <summary>
    /// Publishes the icon path, enables the offer, marks the icon ready and sets the countdown. It
    /// also clears the generating flag that HasAdsOffer set and hides the next-offer timer.
    /// </summary>
    public void ShowAdsOfferIcon()
    {
        //icon image
        AdsOfferService AS = GameController.Instance.AdsOfferService;

        AdsOfferIconTexture = AS.IconPath;
        AS.EnabledAdsOffer = true;

        AdsOfferIconReady = true;

        // The countdown is (show duration + 1) * 10; for example, a duration of 5 gives 60.
        AdsOfferRemainingGameTime = (GameController.Instance.AdsOfferService.AdsOfferShowDuration + 1) * 10;
        AS.GeneratingAdsOffer = false;
        ShowNextAdsOfferRemainingTime = false;
    }

    /// <summary>
    /// Does nothing until the reward image is downloaded. The new panel view model is stored on
    /// GameController before it is shown, and the event name uses that view model's type as an int.
    /// The close callback casts its argument to bool, so the panel must close with a bool.
    /// </summary>
    public void ShowAdsOfferPanel()
    {
        AdsOfferService AS = GameController.Instance.AdsOfferService;

        if (AS.IsRewardImageDownloaded())
        {
            GameController.Instance.CurrentAdsOfferPanelViewModel = new AdsOfferPanelViewModel();
            Debug.Log("show_offer_" + ((int)(AS.NextOfferType)));
            TenjinService.SendEvent("show_offer_" + (int)GameController.Instance.CurrentAdsOfferPanelViewModel.Type, 1);
            ShowViewModel<AdsOfferPanelViewModel>(GameController.Instance.CurrentAdsOfferPanelViewModel, null, (object CloseWithCurrencyCollectPopup) =>
                {
                    // Close handling is skipped while this view model is paused or when
                    // GameController.Instance evaluates false.
                    if (this.IsPaused)
                        return;
					if (!GameController.Instance)
						return;
                    OrderViewModel.ShowCloseUpAsset();
                    // Popup state takes priority. Only a close without the currency collect popup
                    // returns to normal state and shows the characters again.
                    if (GameController.Instance.CanGoPopupState())
                    {
                        StateService.Instance.GoToPopupState();
                    }
                    else if (!(bool)CloseWithCurrencyCollectPopup)
                    {
                        if (CurrentState != MainState.Normal)
                        {
                            StateService.Instance.GoToNormalState();
                        }
                        GameController.Instance.CharacterService.ShowCharacters(true);
                    }
                });
        }
    }

    /// <summary>
    /// Normal-state-ready handlers receive an object argument. Most ignore it and call DoPopup.
    /// This one also sets ShowAdsAfterGoNormalState and records the current user level in
    /// lastLevelUp before DoPopup runs.
    /// </summary>
    void OnNormalStateReady_PopupChecker(object t)
    {
        ShowAdsAfterGoNormalState = true;
        lastLevelUp = UserDataService.UserData.UserLevel;

        DoPopup();

    }

    /// <summary>
    /// Same as the checker above, but without recording the level.
    /// </summary>
    void OnNormalStateReady_AdsPopupChecker(object t)
    {
        ShowAdsAfterGoNormalState = true;
        DoPopup();
    }

    void OnNormalStateReady_ShowBoutiqueDescPopup(object t)
    {
        DoPopup();
    }

    /// <summary>
    /// Takes the staff with character id 1 into the dress-up state, then queues QuestAutoStart. Any
    /// exception is logged and swallowed, so the enqueue is skipped if an earlier step throws.
    /// </summary>
    static void OnNormalStateReady_PopupCheckerForQuest(object t)
    {
        try
        {
            StaffCharacter staffcharacter = GameController.Instance.CharacterService.GetStaffByCharacterId(1);
            StateService.Instance.GoToFashionDressUpStaffState(staffcharacter, 0, 0, 0);
            GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.QuestAutoStart);
        }
        catch (Exception)
        {
            Debug.Log("<color=red>Caught Exception</color>");
        }
    }

    private void TryShowContestSubmitPopup(object t)
    {
        DoPopup();
    }

    /// <summary>
    /// DoPopup waits until CrossPromoService reports through its callback.
    /// </summary>
    private void Try_ShowSellaZosCrossPromotionPopup(object t)
    {
        CrossPromoService.CheckHaveFinishData(() =>
            {
                DoPopup();
            });
    }

    private void TryShowContestRulePopup(object t)
    {
        DoPopup();
    }

    private void TryGoShowBoutiqueQuest(object t)
    {
        DoPopup();
    }

    private void TryShowClubava(object t)
    {
        DoPopup();
    }

    private void TryShowSendAdvice(object t)
    {
        DoPopup();
    }

    private void Try_ShowStockOutNoticePopup(object t)
    {
        DoPopup();
    }

    private void TryGoWorkingMode(object t)
    {
        DoPopup();
    }

    private void ShowContestResultPopupChecker(object t)
    {
        DoPopup();
    }

    private void ShowLockedContestRewardNotificationPopup(object t)
    {
        DoPopup();
    }

    private void TryShowQueuedPopup(object t)
    {
        DoPopup();
    }

    private void TryShowPendingPopup(object t)
    {
        DoPopup();
    }

    /// <summary>
    /// The argument must be a bool or the cast throws. The contest started popup is always tried,
    /// and DoPopup runs only when IsGoContest is false.
    /// </summary>
    private void TryCheckClubOnServer(object IsGoContest)
    {
        TryShowContestStartedPopup();
        if(!(bool)IsGoContest)
            DoPopup();
    }

    /// <summary>
    /// A non-null argument is passed to DoPopup as its ToString() text, and null uses the
    /// parameterless overload. The four handlers below follow the same pattern.
    /// </summary>
    private void TryJigsawPopup(object t)
    {
        if (t != null)
        {
            DoPopup(t.ToString());
        }
        else
        {
            DoPopup();
        }
    }

    void OnNormalStateReady_SocialMediaAuthorize(object t)
    {
        if (t != null)
        {
            DoPopup(t.ToString());
        }
        else
        {
            DoPopup();
        }
    }

    private void TryHolderMessagePopup(object t)
    {
        if (t != null)
        {
            DoPopup(t.ToString());
        }
        else
        {
            DoPopup();
        }
    }

    private void TryAutoPopupOurMallPlusAd(object t)
    {
        if (t != null)
        {
            DoPopup(t.ToString());
        }
        else
        {
            DoPopup();
        }
    }

    private void TryShowMotionBox(object t)
    {
        if (t != null)
        {
            DoPopup(t.ToString());
        }
        else
        {
            DoPopup();
        }
    }

    private void TryFreeInspectionPopup(object t)
    {
        DoPopup();
    }

    void OnNormalStateReady_WatchDailyComplete(object t)
    {
        DoPopup();
    }

    private void TryShowNextPopup(object t)
    {
        DoPopup();
    }

    /// <summary>
    /// Unlike the handlers above, it takes no argument.
    /// </summary>
    private void ShowEegLevelUpPopup()
    {
        DoPopup();
    }

    //new ads
    private void TryNewAdsPopup_RewardedVideo(object t)
    {
        // The open dialog id is reset to 0 only when a video action was set and run. DoPopup runs
        // either way.
        if (GameController.Instance.PlayVideoAdAction != null)
        {
            GameController.Instance.PlayVideoAdAction();
            GameController.Instance.VideoRequestOpenDialogId = 0;
        }
        DoPopup();
    }

    //new ads
    private void TryNewAdsPopup_RewardedVideo_AfterRefusePopup(object t)
    {
        // Same as the handler above, but for the after-video action, and it resets the close
        // dialog id.
        if (GameController.Instance.AfterPlayVideoAdAction != null)
        {
            GameController.Instance.AfterPlayVideoAdAction();
            GameController.Instance.VideoRequestCloseDialogId = 0;
        }
        DoPopup();
    }

    //get Ads reward
    private void AdsOfferGetAllReward(object temp)
    {
        // The offer is reset and GettingAdsReward cleared before any state change. The
        // popup-or-normal choice matches the ads panel close, without the paused check or the
        // currency flag.
        GameController.Instance.AdsOfferService.ResetOffer();
        GameController.Instance.AdsOfferService.GettingAdsReward = false;

        if (GameController.Instance.CanGoPopupState())
        {
            StateService.Instance.GoToPopupState();
        }
        else
        {
            if (CurrentState != MainState.Normal)
            {
                StateService.Instance.GoToNormalState();
            }
            GameController.Instance.CharacterService.ShowCharacters(true);
        }
    }

    /// <summary>
    /// Refreshes the club's contest data, then builds the result popup data. The popup is queued
    /// only after two image loads finish: the user's submission and the winner's image.
    /// </summary>
    public void ShowContestResultPopup(int contestId)
    {
        Contest contest = GameController.Instance.ContestService.GetContest(contestId);
        GameController.Instance.UserDataService.UpdateContestAndTopTen(GameController.Instance.ClubService.MyClubInfo.ClubId, contestId, 1, true, (success, userContest) =>
            {
                if (success)
                {
                    // Score comes from the user's ranking, the total user count and the contest's
                    // base percent.
                    int score = ContestService.GetScore((int)userContest.Ranking, userContest.TotalUser, contest.BasePercent);

                    List<ContestService.TopTenData> topTenData = GameController.Instance.ContestService.GetTopTenList(contest);
                    ContestService.TopTenData topFinalResult;
                    // Without any top-ten entry, a placeholder winner is used: rank 1, score 100,
                    // record id 1.
                    if (topTenData != null && topTenData.Count > 0)
                    {
                        topFinalResult = topTenData[0];
                    }
                    else
                    {
                        topFinalResult = new ContestService.TopTenData();
                        topFinalResult.Rank = 1;
                        topFinalResult.Score = 100;
                        topFinalResult.ImagePath = "http://images.example/icon/android.png";
                        topFinalResult.RecordId = 1;
                    }

                    ContestService.ResultPopupData resultPopupData = new ContestService.ResultPopupData();
                    resultPopupData.Contest = contest;
                    resultPopupData.UserContest = userContest;
                    resultPopupData.WinnerData = topFinalResult;
                    resultPopupData.Score = score;
                    resultPopupData.IsGemRewarded = GameController.Instance.ContestService.CanShowGoodGreatRewardInResult(contest, (int)ContestService.RewardType.Gem);
                    resultPopupData.IsCoinRewarded = GameController.Instance.ContestService.CanShowGoodGreatRewardInResult(contest, (int)ContestService.RewardType.Coin);
                    resultPopupData.IsItemRewarded = GameController.Instance.ContestService.CanShowGoodGreatRewardInResult(contest, (int)ContestService.RewardType.Item);
                    // The reward item is looked up by the contest's RewardGreatValue.
                    Item item = UserDataService.GetItem(contest.RewardGreatValue);
                    resultPopupData.RewardItem = item;
                    // Both load callbacks share this counter. Whichever success arrives second
                    // sees 2 and queues the popup once. If either load fails, the count never
                    // reaches 2 and nothing is queued.
                    int loadedCount = 0;
                    UIThreadDispatcher.Instance.EnqueueOnMainThread(ContestService.LoadImageAsyncEnumerator(userContest.ServerRecordId, userContest.SubmittedPath, (rid, load_success, rawData) =>
                        {
                            if (load_success)
                            {
                                loadedCount++;
                                resultPopupData.UserSubmittedImageRaw = rawData;
                                if (loadedCount == 2)
                                {
                                    GameController.Instance.ContestService.ContestResultPopupDataQueue.Add(resultPopupData);
                                    UnityEngine.Debug.Log("Result Popup Load Success");
                                    GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestResult);
                                    // When popup state is not allowed yet, the ContestResult entry
                                    // stays queued in QueuePopupService.
                                    if (GameController.Instance.CanGoPopupState())
                                    {
                                        StateService.Instance.GoToPopupState();
                                    }
                                }
                            }
                        }));

                    UIThreadDispatcher.Instance.EnqueueOnMainThread(ContestService.LoadImageAsyncEnumerator(topFinalResult.RecordId, topFinalResult.ImagePath, (rid, load_success, rawData) =>
                        {
                            if (load_success)
                            {
                                loadedCount++;
                                resultPopupData.WinnerImageRaw = rawData;
                                if (loadedCount == 2)
                                {
                                    GameController.Instance.ContestService.ContestResultPopupDataQueue.Add(resultPopupData);
                                    UnityEngine.Debug.Log("Result Popup Load Success");
                                    GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestResult);
                                    if (GameController.Instance.CanGoPopupState())
                                    {
                                        StateService.Instance.GoToPopupState();
                                    }
                                }
                            }
                        }));
                }
                else
                {
                    // On failure the result is only logged; no popup is queued.
                    UnityEngine.Debug.Log("Cannot load ContestResult, UpdateContestAndTopTen Fail");
                }
            });

    }
}
