/*
 * Drives the top status bar and the slide-out club chat panel. Awake waits until the view model
 * exists before doing any setup. It then binds three copies of the coin, gem, XP and VIP widgets
 * to the same user data and subscribes handlers to view-model and service properties. Finally it
 * calls each handler once, so the widgets match the current state before any change arrives.
 * SetStatus picks which of three status layouts is visible. The chat, outfit and boutique handlers
 * animate or fill their panels, and the texture helpers destroy the previous texture before
 * loading a new one.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Security;
using System.Linq;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Models.DB;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore;
using DG.Tweening;
using EvdaFen.IO;
using EvdaFen;
using Cirrious.MvvmCross.Plugins.Visibility;
using EvdaFen.Imaging;
using UIKit;

/// <summary>
/// The handlers below read ViewModel and are wired up inside Awake's deferred block, which is where
/// they first run.
/// </summary>
[MvxUnityView("Views/UI/StatusBarView")]
public class StatusBarView : BaseViewController<StatusBarViewModel>
{
    /// <summary>
    /// After SetStatus, at most one of these three roots is active. NormalStatus goes with
    /// CurrentStatusBarType Normal, DressupStatus with Half and ChallengeStatus with White; any
    /// other value leaves all three off.
    /// </summary>
    public GameObject NormalStatus;
    public GameObject DressupStatus;
    public GameObject ChallengeStatus;

    public void SetStatus()
    {
        NormalStatus.SetActive(this.ViewModel.CurrentStatusBarType == StatusBarViewModel.StatusBarType.Normal);
        DressupStatus.SetActive(this.ViewModel.CurrentStatusBarType == StatusBarViewModel.StatusBarType.Half);
        ChallengeStatus.SetActive(this.ViewModel.CurrentStatusBarType == StatusBarViewModel.StatusBarType.White);
        // The background sprite is fully opaque only for the White layout and fully transparent
        // otherwise.
        background.alpha = this.ViewModel.CurrentStatusBarType == StatusBarViewModel.StatusBarType.White ? 1 : 0;
    }

    public UICollectionView ChatList;
    public AnimatedCoinContainer CoinContainer;
    public AnimatedCoinContainer CoinContainer2;
    public AnimatedCoinContainer CoinContainer3;
    public AnimatedGemContainer GemContainer;
    public AnimatedGemContainer GemContainer2;
    public AnimatedGemContainer GemContainer3;
	public AnimatedXPContainer XPContainer;
    public AnimatedXPContainer XPContainer2;
    public AnimatedXPContainer XPContainer3;
    public AnimatedVIPPointsContainer VIPContainer;
    public AnimatedVIPPointsContainer VIPContainer2;
    public AnimatedVIPPointsContainer VIPContainer3;
    public UIButton VipBtn;
    public UIButton VipBtn2;
    public UIButton VipBtn3;
    public UIButton SocialBtn;
    public UIButton SocialBtn2;
    public UIButton SocialBtn3;
    public UIButton DealCollectorBtn;
    public UITable TopRightTable;
    public GameObject SocialNotify;
    public GameObject SocialNotify2;
    public GameObject SocialNotify3;
    public UISprite ChatContainer;
    public UISprite ClubContainerContainer;
    public UIButton MysteryBtn;
    public UISprite MysteryIndicator;

    public UIGrid LeftTopGrid;

    public ContestIndicatorView ContestIndicatorView;
    public ContestIndicatorView ContestIndicatorView2;

    public GameObject OutfitContainer;
    public GameObject OutfitInfomationContainer;
    public UILabel OutfitName;
    public UILabel OutfitLevel;
    public GameObject BoutiqueContainer;
    public GameObject BoutiqueInfomationContainer;
    public UILabel BoutiqueName;
    public UILabel BoutiqueLevel;
    public UITexture BoutiqueTexture;
    public GameObject BoutiqueLoading;

    public UIInput Input;
    public UILabel NewsLabel;
    public UIButton UserMessageEditButton;
    public UIButton UserMessageSendButton;
    public UIButton InfoButton;
    public UIButton ClubContainerButton;
    public UITable ChatTable;
    public UIGrid ChatGrid;

    [SpaceAttribute(10)]
    public UILabel ClubName;
    [SpaceAttribute(10)]
    public UILabel ClubDescription;
    public UITexture ClubIcon;
    [SpaceAttribute(10)]
    public UIButton ChatCloseButton;

    public UISprite background;

    public UITexture TextureContestBg;
    public UITexture TextureDressingRoomBg;

    public GameObject StatusBarContainer;
    public DownloadProgressView DownloadProgress;
    public GameObject DownloadProgressPosition;

    /// <summary>
    /// Kept as a field so StartEdit can test the same instance with Contains and add it to onSubmit
    /// only once.
    /// </summary>
    private EventDelegate OnEditFinishedDelegate;
    public UIWrapContent WrapContent;
    /// <summary>
    /// Base X position for the chat slide. OnOpenChatChanged moves the container to this value plus
    /// or minus the container width.
    /// </summary>
    private float ChatContainerPosX;

    public UIPanel RootPanel;
    public UIPanel ChatListPanel;

    public UIButton CloseOutfit;
    public UIButton BtnProfile;
    public UIButton CloseBoutique;

    public UITable NewRequestTable;
    public GameObject NewRequestContainer;
    public UIButton NewRequestCloseBtn;
    public UIButton NewRequestGoBtn;
    public UILabel NewRequestText;
    public UIButton ShareBoutiqueBtn;

    public UIPanel ChatTopLayerPanel;

    private bool _SendTenjinMysteryBox;

    private int _LastTryConnectTime = 1;
    private int _LastGCTime = 0;

    string ProfilerPath = string.Empty;

    int coinEarn = 1;

    public int time = -20;

    /// <summary>
    /// All binding work sits inside DelayBind because it reads ViewModel and its services, which
    /// are not available when Awake itself runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<StatusBarView, StatusBarViewModel>();
            // The chat list gets its collection source before the binding set is applied, so
            // ViewModel.ChatList fills the UICollectionView through that source.
            var chatSource = new MvxCollectionViewSource(ChatList);
            ChatList.Source = chatSource;
            set.Bind(chatSource).To(vm => vm.ChatList);

            // Creates the download progress view from a Resources prefab, binds its DataContext to
            // ProgressViewModel and parents it under DownloadProgressPosition, which it also
            // receives as its target.
            DownloadProgress = ((GameObject)GameObject.Instantiate(Resources.Load("Views/UI/DownloadProgressView"))).GetComponent<DownloadProgressView>();
            set.Bind(DownloadProgress).For(s => s.DataContext).To(vm => vm.ProgressViewModel);
            this.DownloadProgress.transform.SetParent(this.DownloadProgressPosition.transform);
            this.DownloadProgress.TargetGO = this.DownloadProgressPosition;

            // Raw image bytes are not bound directly. Each change reloads TextureContestBg through
            // TestUpdateBg, which decodes the bytes into a new texture.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ResultImageRawData, (s, e) => TestUpdateBg()));
            set.Bind(TextureContestBg).To(vm => vm.ContestBgTexture);
            // The contest background object is active only while ContestBgTexture is not null.
            set.Bind(TextureContestBg.gameObject).For("active").To(v => v.ContestBgTexture).WithConversion(Converters.NotNull);

            set.Bind(this.CoinContainer.CoinLabel).To(vm => vm.UserDataService.UserData.UserCoin);
            set.Bind(this.CoinContainer2.CoinLabel).To(vm => vm.UserDataService.UserData.UserCoin);
            set.Bind(this.CoinContainer3.CoinLabel).To(vm => vm.UserDataService.UserData.UserCoin);

            set.Bind(this.GemContainer.GemLabel).To(vm => vm.UserDataService.UserData.UserGem);
            set.Bind(this.GemContainer2.GemLabel).To(vm => vm.UserDataService.UserData.UserGem);
            set.Bind(this.GemContainer3.GemLabel).To(vm => vm.UserDataService.UserData.UserGem);

            // The level is formatted for display: for example, UserLevel 12 shows as "Lv12" on all
            // three XP containers.
            set.Bind(this.XPContainer.LevelLabel).To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.StringFormat, "Lv{0}");
            set.Bind(this.XPContainer2.LevelLabel).To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.StringFormat, "Lv{0}");
            set.Bind(this.XPContainer3.LevelLabel).To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.StringFormat, "Lv{0}");

            set.Bind(this.XPContainer.XpLabel).To(vm => vm.XpBarLabelText);
            set.Bind(this.XPContainer2.XpLabel).To(vm => vm.XpBarLabelText);
            set.Bind(this.XPContainer3.XpLabel).To(vm => vm.XpBarLabelText);
            // OneWay means the fill amount only follows XpBarProgress; moving the bar never writes
            // back to the view model.
            set.Bind(this.XPContainer.XpProgressBar).For(r => r.fillAmount).To(vm => vm.XpBarProgress).OneWay();
            set.Bind(this.XPContainer2.XpProgressBar).For(r => r.fillAmount).To(vm => vm.XpBarProgress).OneWay();
            set.Bind(this.XPContainer3.XpProgressBar).For(r => r.fillAmount).To(vm => vm.XpBarProgress).OneWay();

            set.Bind(XPContainer.XpDetailsBox.gameObject).To(vm => vm.MainMenuViewModel.ShowXpDetailsBox);
            set.Bind(XPContainer2.XpDetailsBox.gameObject).To(vm => vm.MainMenuViewModel.ShowXpDetailsBox);
            set.Bind(XPContainer3.XpDetailsBox.gameObject).To(vm => vm.MainMenuViewModel.ShowXpDetailsBox);

            set.Bind(VipBtn).To(vm => vm.ShowVIPCommand);
            // The same formatting for VIP: level 3 shows as "VIP 3".
            set.Bind(this.VIPContainer.VIP_LevelLabel).To(vm => vm.UserDataService.UserData.UserVIP_Level).WithConversion(Converters.StringFormat, "VIP {0}");
            set.Bind(VIPContainer.gameObject).For("active").To(v => v.ShowVipContainer);
            // The VIP slider values are not bound. OnVIPPointChanged copies VipPtBarProgress into
            // all three sliders on each change.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.VipPtBarProgress, (s, e) => OnVIPPointChanged()));

            set.Bind(VipBtn2).To(vm => vm.ShowVIPCommand);
            set.Bind(VipBtn3).To(vm => vm.ShowVIPCommand);
            set.Bind(this.VIPContainer2.VIP_LevelLabel).To(vm => vm.UserDataService.UserData.UserVIP_Level).WithConversion(Converters.StringFormat, "VIP {0}");
            set.Bind(VIPContainer2.gameObject).For("active").To(v => v.ShowVipContainer);
            set.Bind(this.VIPContainer3.VIP_LevelLabel).To(vm => vm.UserDataService.UserData.UserVIP_Level).WithConversion(Converters.StringFormat, "VIP {0}");
            set.Bind(VIPContainer3.gameObject).For("active").To(v => v.ShowVipContainer);

            set.Bind(this.XPContainer.Button.gameObject).For("active").To(v => v.MainMenuViewModel.ShowXpContainer);
            set.Bind(this.XPContainer2.Button.gameObject).For("active").To(v => v.MainMenuViewModel.ShowXpContainer);
            set.Bind(this.XPContainer3.Button.gameObject).For("active").To(v => v.MainMenuViewModel.ShowXpContainer);

            set.Bind(this.CoinContainer.Button.gameObject).For("active").To(s => s.MainMenuViewModel.ShowCoinGemContainer);
            set.Bind(this.CoinContainer2.Button.gameObject).For("active").To(s => s.MainMenuViewModel.ShowCoinGemContainer);
            set.Bind(this.CoinContainer3.Button.gameObject).For("active").To(s => s.MainMenuViewModel.ShowCoinGemContainer);
            set.Bind(this.GemContainer.Button.gameObject).For("active").To(s => s.MainMenuViewModel.ShowCoinGemContainer);
            set.Bind(this.GemContainer2.Button.gameObject).For("active").To(s => s.MainMenuViewModel.ShowCoinGemContainer);
            set.Bind(this.GemContainer3.Button.gameObject).For("active").To(s => s.MainMenuViewModel.ShowCoinGemContainer);

            // Each social notification badge is active whenever SocialNotifyCount is not 0, so a
            // count of 1 or more shows all three badges.
            set.Bind(SocialNotify).For("active").To(s => s.SocialNotifyCount).WithConversion(Converters.NotEqualTo, 0);
            set.Bind(SocialNotify2).For("active").To(s => s.SocialNotifyCount).WithConversion(Converters.NotEqualTo, 0);
            set.Bind(SocialNotify3).For("active").To(s => s.SocialNotifyCount).WithConversion(Converters.NotEqualTo, 0);

            set.Bind(this.DealCollectorBtn.gameObject).For("active").To(v => v.MainMenuViewModel.ShowDealCollectorBtn);
            set.Bind(this.DealCollectorBtn).To(s => s.MainMenuViewModel.ShowDealCollectorPanelCommand);
            set.Bind(this.XPContainer.Button).To(s => s.MainMenuViewModel.GainXpCommand);
            set.Bind(this.XPContainer2.Button).To(s => s.MainMenuViewModel.GainXpCommand);
            set.Bind(this.XPContainer3.Button).To(s => s.MainMenuViewModel.GainXpCommand);
            set.Bind(this.CoinContainer.Button).To(s => s.MainMenuViewModel.GainCoinsCommand);
            set.Bind(this.CoinContainer2.Button).To(s => s.MainMenuViewModel.GainCoinsCommand);
            set.Bind(this.CoinContainer3.Button).To(s => s.MainMenuViewModel.GainCoinsCommand);
            set.Bind(this.GemContainer.Button).To(s => s.MainMenuViewModel.GainGemsCommand);
            set.Bind(this.GemContainer2.Button).To(s => s.MainMenuViewModel.GainGemsCommand);
            set.Bind(this.GemContainer3.Button).To(s => s.MainMenuViewModel.GainGemsCommand);

            // InfoButton passes false to InfoClickedCommand, while the new-request Go button runs
            // the same command with true.
            set.Bind(InfoButton).To(s => s.InfoClickedCommand).CommandParameter(false);
            set.Bind(SocialBtn).To(s => s.SocialCommand);
            set.Bind(SocialBtn2).To(s => s.SocialCommand);
            set.Bind(SocialBtn3).To(s => s.SocialCommand);
            set.Bind(MysteryBtn).To(s => s.MysteryCommand);
            AddDisposable(ViewModel.MainMenuViewModel.SlotPanel.WeakSubscribe(() => ViewModel.MainMenuViewModel.SlotPanel.IsShow, (s, e) => OnSlotPanelShowChanged()));
			// When mystery content is locked, the button is hidden here. OnSlotPanelShowChanged
			// and OnNewMysterySetCountChanged return early in that case, so it stays hidden.
			if (GameController.Instance.IsMysteryLocked)
			{
				MysteryBtn.gameObject.SetActive(false);
			}
			
            set.Bind(this.ClubContainerButton).To(s => s.ClubContainerButtonCommand);
            set.Bind(ChatCloseButton).To(s => s.ChatCloseCommand).CommandParameter(false);
            set.Bind(CloseOutfit).To(s => s.ChatCloseCommand).CommandParameter(false);
            set.Bind(CloseBoutique).To(s => s.ChatCloseCommand).CommandParameter(false);
            set.Bind(BtnProfile).To(s => s.ProfileCommand);
            set.Bind(ShareBoutiqueBtn).To(s => s.SnapBoutiqueCommand);

            set.Bind(ContestIndicatorView).For(s=>s.DataContext).To(s => s.ContestIndicatorViewModel);
            set.Bind(ContestIndicatorView2).For(s=>s.DataContext).To(s => s.ContestIndicatorViewModel);

            // The dress-up layout starts hidden; SetStatus later decides its real state.
            DressupStatus.SetActive(false);
            // Apply activates every binding declared on the set above. The handler subscriptions
            // are created only after that.
            set.Apply();

            // Weak subscriptions fire only on later changes, which is why the matching handlers
            // are also called once near the end of this block. Each subscription is registered
            // with AddDisposable.
            AddDisposable(ViewModel.ClubService.WeakSubscribe(() => ViewModel.ClubService.MyClubRequestList, (s, e) => OnRequestUpdate()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.CurrentStatusBarType, (s, e) => SetStatus()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsOpenChat, (s, e) => OnOpenChatChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsShowOutfit, (s, e) => OnShowOutfitChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsShowBoutique, (s, e) => OnShowBoutiqueChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ChatList, (s, e) => OnChatListChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ClubContainer, (s, e) => OnClubContainerChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.PanelDepth, (s, e) => OnPanelDepthChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsShowStatusBar, (s, e) => OnIsShowStatusBarChanged()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsResetChatList, (s, e) => ScrollChatToTop()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShareBoutiqueEnabled, (s, e) => ShareBoutiqueEnabledChanged()));
            AddDisposable(ViewModel.ClubService.WeakSubscribe(() => ViewModel.ClubService.MyClubInfo, (s, e) => OnClubInfoChanged()));
            AddDisposable(ViewModel.UserDataService.UserData.WeakSubscribe(() => ViewModel.UserDataService.UserData.UserLevel, (s, e) => OnLevelChanged()));
            // MysteryBoxPick on the user data and NewMysterySetCount on the mystery service both
            // route to the same handler, because the indicator depends on both values.
            AddDisposable(ViewModel.UserDataService.UserData.WeakSubscribe(() => ViewModel.UserDataService.UserData.MysteryBoxPick, (s, e) => OnNewMysterySetCountChanged()));
			
			AddDisposable(GameController.Instance.MysteryService.WeakSubscribe(() => GameController.Instance.MysteryService.NewMysterySetCount, (s, e) => OnNewMysterySetCountChanged()));


            // Showing the deal collector button, the contest indicator, or an
            // UpdateIndicatorPosition change can alter the top-right table's contents, so each one
            // triggers a reposition.
            AddDisposable(ViewModel.MainMenuViewModel.WeakSubscribe(() => ViewModel.MainMenuViewModel.ShowDealCollectorBtn, (s, e) => TopRightTableReposition()));
            AddDisposable(ViewModel.ContestIndicatorViewModel.WeakSubscribe(() => ViewModel.ContestIndicatorViewModel.IsShow, (s, e) => TopRightTableReposition()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateIndicatorPosition, (s, e) => TopRightTableReposition()));


            // These buttons use plain NGUI click listeners rather than command bindings, because
            // their handlers also write preferences or touch the input field.
            UIEventListener.Get(this.NewRequestGoBtn.gameObject).onClick += OnNewRequestGoBtnClicked;
            UIEventListener.Get(this.NewRequestCloseBtn.gameObject).onClick += OnNewRequestCloseBtnClicked;

            UIEventListener.Get(this.UserMessageEditButton.gameObject).onClick += OnMessageEditButtonClicked;
            UIEventListener.Get(this.UserMessageSendButton.gameObject).onClick += OnMessageSendButtonClicked;

            OnEditFinishedDelegate = new EventDelegate(() => OnEditFinished());

            // Club name and description are filled now only when the player already has a club.
            // Later updates arrive through the MyClubInfo subscription.
            if (ViewModel.ClubService.ClubStatus == HiSocialService.MyClubStatus.HasClub) this.OnClubInfoChanged();

            // Sorts chat rows by GameObject name in descending order, so a row named "b" is placed
            // before one named "a".
            this.ChatTable.onCustomSort = (a, b) => string.Compare(b.name, a.name);
            // Sets the starting layout: chat container active, outfit and boutique overlays
            // hidden, close button hidden.
            this.ChatContainer.gameObject.SetActive(true);
            this.OutfitContainer.gameObject.SetActive(false);
            this.BoutiqueContainer.gameObject.SetActive(false);
            this.ChatCloseButton.gameObject.SetActive(false);
            // Brings the widgets in line with the current state, because the subscriptions above
            // only react to later changes.
            OnLevelChanged();
            SetStatus();
            OnRequestUpdate();
            // The chat list panel stays disabled while the chat is closed. OnOpenChatChanged turns
            // it on when the chat opens and off again after the closing slide finishes.
            this.ChatListPanel.enabled = false;

            // EventDelegate.Set replaces any existing onSubmit handlers with OnSubmitInput, so
            // StartEdit's Contains check runs against this new list.
            EventDelegate.Set(this.Input.onSubmit, new EventDelegate.Callback(OnSubmitInput));
            UIEventListener.Get(this.Input.gameObject).onSelect += OnInputSelect;

            ShareBoutiqueEnabledChanged();
            OnOpenChatChanged();
            OnVIPPointChanged();

            OnNewMysterySetCountChanged();
            OnSlotPanelShowChanged();
            ViewModel.ContestIndicatorViewModel.Refresh();
            TopRightTableReposition();
        });
    }

    /// <summary>
    /// Destroys the current texture and clears the slot, except when the texture is named
    /// "whiteSquare"; that one is left in place. Nothing happens when there is no texture.
    /// </summary>
    private void RemoveTexture(UITexture uiTexture)
    {
        var oldTex = uiTexture.mainTexture;
        if (oldTex && oldTex.name != "whiteSquare")
        {
            DestroyImmediate(oldTex);
            uiTexture.mainTexture = null;
        }

    }

    /// <summary>
    /// Always destroys the previous texture first. If decoding fails, the slot therefore ends up
    /// empty rather than keeping the old image.
    /// </summary>
    private void LoadTexture(UITexture uiTexture, byte[] rawData)
    {
        RemoveTexture(uiTexture);

        try
        {
            // The decoder is created from the stream and then decodes that same stream before
            // building the texture, all while the MemoryStream is still open.
            using (var imgDataStream = new MemoryStream(rawData))
            {
                var decoder = EvdaFen.Imaging.TextureDecoder.Create(imgDataStream);
                decoder.Decode(imgDataStream);
                var newTex = decoder.CreateTexture();
                uiTexture.mainTexture = newTex;
            }
        }
        catch (System.Exception)
        {
            uiTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Runs on every ResultImageRawData change and decodes those bytes into the contest background.
    /// </summary>
    public void TestUpdateBg()
    {
        LoadTexture(TextureContestBg, ViewModel.ResultImageRawData);
    }

    /// <summary>
    /// On screens classed as IPAD, and only while the first social button is active, the mystery
    /// button is hidden whenever the slot panel is showing. In every other case the button is
    /// shown. The left grid is repositioned afterwards so the remaining buttons close the gap.
    /// </summary>
    void OnSlotPanelShowChanged()
    {
		if (GameController.Instance.IsMysteryLocked)
		{
			return;
		}
        if (GameController.Instance.ScreenRatioType == GameController.ScreenRatioEnum.IPAD && SocialBtn.gameObject.activeSelf)
        {
            MysteryBtn.gameObject.SetActive(!ViewModel.MainMenuViewModel.SlotPanel.IsShow);
        }
        else
        {
            MysteryBtn.gameObject.SetActive(true);
        }
        // repositionNow asks the NGUI grid to lay out its children again.
        LeftTopGrid.repositionNow = true;
    }
    /// <summary>
    /// Picks one of three indicator states. If MysteryBoxPick is above 0, the indicator shows and
    /// the button wobbles in a loop. Otherwise, if the service reports new sets, the indicator
    /// shows without the loop. If neither holds, the indicator is hidden and any wobble is rewound.
    /// </summary>
    void OnNewMysterySetCountChanged()
    {
		if (GameController.Instance.IsMysteryLocked)
		{
			return;
		}
		if (GameController.Instance.MysteryService == null) 
		{
			return;
		}
		
        if (ViewModel.UserDataService.UserData.MysteryBoxPick > 0)
        {
            DOTween.IsTweening(MysteryBtn);
            // Any previous wobble with this button as its id is rewound and killed first, so
            // repeated calls never stack several looping sequences.
            DOTween.Rewind(MysteryBtn);
            DOTween.Kill(MysteryBtn);
            MysteryIndicator.gameObject.SetActive(true);

            // Each cycle resets the rotation, waits 1 s, starts a 1 s punch of 20 degrees on Z,
            // waits 1.3 s and resets again. The callback returns at once, so the punch plays
            // during the 1.3 s wait and each cycle lasts about 2.3 s.
            Sequence s = DOTween.Sequence();
            s.AppendCallback(() =>
            {
                MysteryBtn.transform.rotation = Quaternion.identity;
            });
            s.AppendInterval(1f);
            s.AppendCallback(() =>
            {
                MysteryBtn.transform.DOPunchRotation(new Vector3(0, 0, 20), 1).SetEase(Ease.OutSine);
            });
            s.AppendInterval(1.3f);
            s.AppendCallback(() =>
            {
                MysteryBtn.transform.rotation = Quaternion.identity;
            });
            // Tagging the sequence with MysteryBtn as its id lets later Rewind and Kill calls find
            // it by the button.
            s.SetId(MysteryBtn);
            // A loop count of -1 repeats the sequence until it is killed.
            s.SetLoops(-1);
            s.Play();            

            try
            {
                if (!_SendTenjinMysteryBox)
                {
                    _SendTenjinMysteryBox = true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        else if (GameController.Instance.MysteryService.NewMysterySetCount.Count > 0)
        {
            MysteryIndicator.gameObject.SetActive(true);
            DOTween.IsTweening(MysteryBtn);
            DOTween.Rewind(MysteryBtn);

            try
            {
                if (!_SendTenjinMysteryBox)
                {
                    _SendTenjinMysteryBox = true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        else
        {
            MysteryIndicator.gameObject.SetActive(false);
            DOTween.Rewind(MysteryBtn);
        }
    }

    void OnVIPPointChanged()
    {
        // The same progress value goes into all three VIP sliders, so the three copies always
        // agree.
        VIPContainer.Slider.value = ViewModel.VipPtBarProgress;
        VIPContainer2.Slider.value = ViewModel.VipPtBarProgress;
        VIPContainer3.Slider.value = ViewModel.VipPtBarProgress;
    }

    void OnSubmitInput()
    {
        Debug.LogWarning("OnSubmitInput");
    }

    void OnInputSelect(GameObject go, bool state)
    {
        Debug.LogWarning("OnInputSelect: " + state);
    }

    /// <summary>
    /// The share button is hidden on each call, whatever the value of ShareBoutiqueEnabled.
    /// </summary>
    void ShareBoutiqueEnabledChanged()
    {
        ShareBoutiqueBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Springs the chat list panel back to local position zero with strength 8, then repositions
    /// the chat table once the spring settles.
    /// </summary>
    public void ScrollChatToTop()
    {
        SpringPanel.Begin(ChatListPanel.gameObject, Vector3.zero, 8).onFinished = () =>
            {
                this.ChatTable.repositionNow = true;
            };
    }

    /// <summary>
    /// Does nothing when the panel's local Y is below 20. Otherwise it springs the panel down by y
    /// from its current position and invokes the optional callback when the spring finishes.
    /// </summary>
    public void ScrollChat(float y, Action callBack = null)
    {
        if (this.ChatListPanel.transform.localPosition.y < 20)
        {
            return;
        }
        var newPos = this.ChatListPanel.transform.localPosition + new Vector3((0), (y), 0);

        SpringPanel.Begin(ChatListPanel.gameObject, newPos, 8).onFinished = () =>
        {
            if (callBack != null)
            {
                callBack();
            }
            
        };
    }

    /// <summary>
    /// Saves the user ids of all current join requests under the new-request preference key.
    /// OnRequestUpdate then treats those requests as seen and will not show the banner again until
    /// a new id appears.
    /// </summary>
    void OnNewRequestCloseBtnClicked(GameObject go)
    {
        var IdentifyName = ClubService.NEW_REQUEST_PREF_KEY;
        var data = ViewModel.ClubService.MyClubRequestList.Select(x => x.user_id).ToList();
        Preferences.Instance.SetArrayList(IdentifyName, new ArrayList(data));

        SetNewRequestObject(false);
    }

    /// <summary>
    /// Hides the banner and saves the same seen list as the close button, then opens info through
    /// InfoClickedCommand with true.
    /// </summary>
    void OnNewRequestGoBtnClicked(GameObject go)
    {
        SetNewRequestObject(false);
        var IdentifyName = ClubService.NEW_REQUEST_PREF_KEY;
        var data = ViewModel.ClubService.MyClubRequestList.Select(x => x.user_id).ToList();
        Preferences.Instance.SetArrayList(IdentifyName, new ArrayList(data));

        ViewModel.InfoClickedCommand.Execute(true);
    }

    /// <summary>
    /// Recomputes the join-request banner. It shows only when the current user is a club leader
    /// with a club and at least one request is unseen. The banner text is refreshed in every case.
    /// </summary>
    void OnRequestUpdate()
    {
        var IdentifyName = ClubService.NEW_REQUEST_PREF_KEY;
        // The plural s is added only for counts above 1. For example, 0 gives "You have 0
        // Request", 1 gives "You have 1 Request" and 3 gives "You have 3 Requests".
        string text = string.Format("You have {0} Request{1}", ViewModel.ClubService.MyClubRequestList.Count, ViewModel.ClubService.MyClubRequestList.Count <= 1 ? string.Empty : "s");
        bool enable = false;

        if (DynamoDBService.MyUserProfile.IsLeader && ViewModel.ClubService.ClubStatus == HiSocialService.MyClubStatus.HasClub)
        {
            var data = ViewModel.ClubService.MyClubRequestList.Select(x => x.user_id).ToList();

            // With a saved list, a single request id missing from it is enough to enable the
            // banner. Example: saved ids {a, b} and current {a, c} enable it because c is new.
            if (Preferences.Instance.HasKey(IdentifyName))
            {
                var currentList = Preferences.Instance.GetArrayList(IdentifyName, new ArrayList()).ToList<string>();

                foreach (var i in data)
                {
                    if (!currentList.Contains(i))
                    {
                        enable = true;
                    }
                }
            }
            else
            {
                // With no saved list yet, any pending request counts as new.
                enable = ViewModel.ClubService.MyClubRequestList.Count > 0;
            }

            // Each call that finds unseen requests while the chat is closed adds 1 to
            // SocialNotifyCount. Repeated updates therefore keep raising it until the seen list is
            // saved.
            if (enable && !ViewModel.IsOpenChat)
            {
                ViewModel.SocialNotifyCount += 1;
            }
        }
        SetNewRequestObject(enable);
        SetNewRequestText(text);
    }

    public void SetNewRequestObject(bool enable)
    {
        // The request table is repositioned right after the container toggles, so the surrounding
        // rows shift to fill or open the space.
        this.NewRequestContainer.SetActive(enable);
        this.NewRequestTable.Reposition();
    }

    public void SetNewRequestText(string text)
    {
        this.NewRequestText.text = text;
    }

    void OnIsShowStatusBarChanged()
    {
        this.StatusBarContainer.SetActive(ViewModel.IsShowStatusBar);
    }

    /// <summary>
    /// Gives the root panel the view model's depth, then places every other UIPanel below it,
    /// inactive ones included, at root depth plus its array index plus 1. The root usually comes
    /// first in the array, so with PanelDepth 10 the panel at index 1 gets 12 and the one at index
    /// 2 gets 13.
    /// </summary>
    void OnPanelDepthChanged()
    {
        RootPanel.depth = ViewModel.PanelDepth;

        UIPanel[] childPanels = RootPanel.gameObject.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < childPanels.Length; i++)
        {
            if (childPanels[i] == RootPanel)
            {
                continue;
            }
            if (childPanels[i].gameObject.name.Equals("OutfitPanel"))
            {
                // For the panel named OutfitPanel the sum is made non-negative: root depth -5 at
                // index 1 gives -3, which becomes 3.
                childPanels[i].depth = Mathf.Abs(RootPanel.depth+(i+1)); 
            }
            else
            {
                childPanels[i].depth = RootPanel.depth + (i + 1);  
            }
        }
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
    }

    /// <summary>
    /// Shows the club name and description, then shortens the description when the label cannot
    /// display all of it.
    /// </summary>
    void OnClubInfoChanged()
    {
        this.ClubName.text = ViewModel.ClubService.MyClubInfo.ClubDisplayName;
        ClubDescription.text = ViewModel.ClubService.MyClubInfo.ClubDescription;
        // processedText holds what the label actually fits. For example, a 120-character
        // description with 80 characters fitted gives cut 40. The label then shows the first 76
        // fitted characters followed by "...".
        var cut = ViewModel.ClubService.MyClubInfo.ClubDescription.Length - ClubDescription.processedText.Length;
        if (cut > 0)
        {
            this.ClubDescription.text = ClubDescription.processedText.Substring(0, ClubDescription.processedText.Length - 4) + "...";
        }
    }

    /// <summary>
    /// Repositions the chat table 0.1 s after the list changes, using a DOTween sequence as the
    /// delay, rather than immediately.
    /// </summary>
    void OnChatListChanged()
    {
        Sequence Seq = DOTween.Sequence();
        Seq.AppendInterval(0.1f);
        Seq.AppendCallback(() => {

            this.ChatTable.Reposition();
        });
        Seq.Play();
    }

    void OnMessageEditButtonClicked(GameObject go)
    {
        // Applies the chat message length limit before selecting the input, so the limit is
        // already in force when typing starts.
        Input.characterLimit = ChatService.MSG_LIMIT;
        Input.isSelected = true;
    }

    void TopRightTableReposition()
    {
        TopRightTable.Reposition();
    }

    /// <summary>
    /// The first two social buttons follow CanEnableSocial. The player's level is also copied as a
    /// string into the stored user profile.
    /// </summary>
    void OnLevelChanged()
    {
        this.SocialBtn.gameObject.SetActive(ViewModel.CanEnableSocial);
        this.SocialBtn2.gameObject.SetActive(ViewModel.CanEnableSocial);
        LeftTopGrid.repositionNow = true;
        DynamoDBService.MyUserProfile.user_level = ViewModel.UserDataService.UserData.UserLevel.ToString();
    }

    void OnClubContainerChanged()
    {
        // The club container is shown only when the player has no club, and the profile button is
        // then scaled to 1.5 times its size.
        ClubContainerContainer.gameObject.SetActive(!ViewModel.ClubContainer.HasClub);
        BtnProfile.transform.localScale = ViewModel.ClubContainer.HasClub ? Vector3.one : Vector3.one * 1.5f;
        this.NewsLabel.text = ViewModel.ClubContainer.Text;
    }

    /// <summary>
    /// Puts the caret at the end of the text and hooks the edit-finished delegate to submit at most
    /// once. It then selects the input, strips emoji through onValidate and applies the message
    /// length limit.
    /// </summary>
    void StartEdit()
    {
        this.Input.selectionEnd = this.Input.value.Length;

        if (!Input.onSubmit.Contains(this.OnEditFinishedDelegate))
            Input.onSubmit.Add(this.OnEditFinishedDelegate);

        this.Input.isSelected = true;
        this.Input.onValidate = FilterService.RemoveEmoji;
        Input.characterLimit = ChatService.MSG_LIMIT;
    }

    void OnMessageSendButtonClicked(GameObject go)
    {
        // Sends whatever text is in the input, empty text included, and then clears the field.
        ViewModel.SendMessageCommand.Execute(this.Input.value);
        this.Input.value = "";
    }

    void OnEditFinished()
    {
    }

    /// <summary>
    /// Hides the chat top layer while the outfit overlay is open.
    /// </summary>
    void OnShowOutfitChanged()
    {
        ChatTopLayerPanel.gameObject.SetActive(!ViewModel.IsShowOutfit);
        OutfitContainer.SetActive(ViewModel.IsShowOutfit);

        // The name and level row is hidden when either value still equals the ChatInfo default, so
        // placeholder values are never shown.
        if (ViewModel.ShowOutfitName.Equals(ChatInfo.DefalutName) || ViewModel.ShowOutfitLevel.Equals(ChatInfo.DefalutUserLevel))
        {
            OutfitInfomationContainer.SetActive(false);
        }
        else
        {
            OutfitInfomationContainer.SetActive(true);
            OutfitName.text = ViewModel.ShowOutfitName;
            OutfitLevel.text = ViewModel.ShowOutfitLevel;
        }
    }

    void OnShowBoutiqueChanged()
    {
        ChatTopLayerPanel.gameObject.SetActive(!ViewModel.IsShowBoutique);
        BoutiqueContainer.SetActive(ViewModel.IsShowBoutique);

        // The same placeholder check as the outfit overlay, applied to the shared boutique's name
        // and level.
        if (ViewModel.ShareBoutiqueInfo.Name.Equals(ChatInfo.DefalutName) || ViewModel.ShareBoutiqueInfo.UserLevel.Equals(ChatInfo.DefalutUserLevel))
        {
            BoutiqueInfomationContainer.SetActive(false);
        }
        else
        {
            BoutiqueInfomationContainer.SetActive(true);
            BoutiqueName.text = ViewModel.ShareBoutiqueInfo.Name;
            BoutiqueLevel.text = ViewModel.ShareBoutiqueInfo.UserLevel;
        }

        if (ViewModel.IsShowBoutique)
        {
            // The image loads asynchronously. The callback checks IsShowBoutique again, so a
            // texture that arrives after the overlay has closed is not applied.
            WWWTextureLoader.Instance.Load(ViewModel.ShareBoutiqueInfo.BoutiqueImage, (tex) =>
            {
                if (ViewModel.IsShowBoutique)
                {
                    BoutiqueTexture.mainTexture = tex;
                }
            });
        }
        else
        {
            // Closing the overlay drops the reference to the boutique image.
            BoutiqueTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Slides the chat container in or out. While social features are enabled, the social buttons
    /// are hidden while the chat is open.
    /// </summary>
    void OnOpenChatChanged()
    {
        if (ViewModel.CanEnableSocial)
        {
            this.SocialBtn.gameObject.SetActive(!ViewModel.IsOpenChat);
            this.SocialBtn2.gameObject.SetActive(!ViewModel.IsOpenChat);
            LeftTopGrid.repositionNow = true;
        }

        // A slide still running from an earlier toggle is killed first, so quick open and close
        // toggles do not fight over the container's position.
        if (DOTween.IsTweening(ChatContainer))
        {
            DOTween.Kill(ChatContainer);
        }

        // The closed position defaults to minus the container width, which moves it to the left of
        // the base X. For example, with width 400 it goes to ChatContainerPosX - 400 when closed
        // and ChatContainerPosX + 400 when open.
        var currentX = -this.ChatContainer.width;

        if (ViewModel.IsOpenChat)
        {
            if (ViewModel.ShowPanelMask)
            {
                this.ChatCloseButton.gameObject.SetActive(true);
            }
            this.ChatListPanel.enabled = true;
            ScrollChatToTop();
            this.NewRequestTable.Reposition();

            // OnOpenedChatWindow is a one-shot callback: it runs on the next open only and is then
            // cleared.
            if (ViewModel.OnOpenedChatWindow != null)
            {
                ViewModel.OnOpenedChatWindow();
                ViewModel.OnOpenedChatWindow = null;
            }

            currentX = Mathf.Abs(this.ChatContainer.width);
        }

        // Waits 0.1 s, moves the container over 0.2 s, then waits 0.1 s more before the closing
        // cleanup.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.1f);
        s.Append(this.ChatContainer.transform.DOLocalMoveX(ChatContainerPosX + currentX, 0.2f, false));
        s.AppendInterval(0.1f);
        // IsOpenChat is read again when the sequence ends. If the chat was reopened during the
        // slide, the close button and list panel are left enabled.
        s.AppendCallback(() => { 
            if (!ViewModel.IsOpenChat) 
            { 
                this.ChatCloseButton.gameObject.SetActive(false);
                this.ChatListPanel.enabled = false;
            }
        });
        // The sequence is tagged with the chat container as its id, which is what the IsTweening
        // and Kill checks at the start of this method look up.
        s.SetId(this.ChatContainer);
        s.Play();
    }

    public void Update()
    {
        // _LastGCTime follows the whole-second part of GameTime.Time and changes once per second.
        if (this._LastGCTime != (int)GameTime.Time)
        {
            _LastGCTime = (int)GameTime.Time;
        }

        // Everything after this point runs only inside the Unity editor.
        if (!Application.isEditor)
            return;
        
        // Releasing Escape flips the DevManager singleton's visible flag.
        if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
        {
			DevSingleTon<DevManager>.Instance.visible = !DevSingleTon<DevManager>.Instance.visible;
  
        }
    }
}
