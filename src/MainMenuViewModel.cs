using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Plugins.Messenger;
using EvdaFen;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;
using Debug = UnityEngine.Debug;
using EvdaFen.IO;
using EvdaFen.Services;
using EvdaFen.Services.SaveToGallery;
using DG.Tweening;

public partial class MainMenuViewModel : BaseViewModel
{
    public string Platform
    {
        get
        {
            string platform = "android";
#if UNITY_IPHONE			
		platform = "ios";
#endif
            return platform;
        }
    }

    public LevelConfig CurrentLevelConfig
    {
        get;
        private set;
    }

    public VIPLevelConfig CurrentVIP_LevelConfig
    {
        get;
        private set;
    }

    private int _SelectedIndex = -1;

    public int SelectedIndex
    {
        get { return _SelectedIndex; }
        set
        {
            _SelectedIndex = value;
            RaisePropertyChanged(() => SelectedIndex);
        }
    }

    private OrderViewModel _OrderViewModel;

    public OrderViewModel OrderViewModel
    {
        get
        {
            return _OrderViewModel;
        }
        set
        {
            _OrderViewModel = value;
            RaisePropertyChanged(() => OrderViewModel);
        }
    }

    private DecorateViewModel _DecoratePanelViewModel;
    public DecorateViewModel DecorateViewModel
    {
        get
        {
            if (_DecoratePanelViewModel == null)
            {
                GameController.Instance.Log("Load decroate needed");
                DecorateViewModel = new DecorateViewModel(UserDataService);
                DecorateViewModel.Init();
            }
            return _DecoratePanelViewModel;
        }
        set
        {
            _DecoratePanelViewModel = value;
            RaisePropertyChanged(() => DecorateViewModel);
        }
    }

    private DressupViewModel _dressupViewModel;
    public DressupViewModel DressupViewModel
    {
        get
        {
            return _dressupViewModel;
        }
        set
        {
            _dressupViewModel = value;
            RaisePropertyChanged(() => DressupViewModel);
        }
    }

    private bool _ShowWhiteDressupBg;
    public bool CheatShowWhiteDressupBg
    {
        get { return _ShowWhiteDressupBg; }
        set
        {
            _ShowWhiteDressupBg = value;
            RaisePropertyChanged(() => CheatShowWhiteDressupBg);
        }
    }

    private ContestViewModel _contestViewModel;
    public ContestViewModel ContestViewModel
    {
        get
        {
            return _contestViewModel;
        }
        set
        {
            _contestViewModel = value;
            RaisePropertyChanged(() => ContestViewModel);
        }
    }

    private AdsOfferPanelViewModel _AdsOfferPanelViewModel;
    public AdsOfferPanelViewModel AdsOfferPanelViewModel
    {
        get
        {
            return _AdsOfferPanelViewModel;
        }
        set
        {
            _AdsOfferPanelViewModel = value;
            RaisePropertyChanged(() => AdsOfferPanelViewModel);
        }
    }

    public AskForAdviceViewModel AskForAdvice { get; set; }

    private BoostUpPanelViewModel _boostUpPanelViewModel;

    public BoostUpPanelViewModel BoostUpPanelViewModel
    {
        get
        {
            return _boostUpPanelViewModel;
        }
        set
        {
            _boostUpPanelViewModel = value;
            RaisePropertyChanged(() => BoostUpPanelViewModel);
        }
    }

    public MultiBoutiquesPanelViewModel _multiBoutiquesPanelViewModel;

    public MultiBoutiquesPanelViewModel MultiBoutiquesPanelViewModel
    {
        get
        {
            return _multiBoutiquesPanelViewModel;
        }
        set
        {
            _multiBoutiquesPanelViewModel = value;
            RaisePropertyChanged(() => MultiBoutiquesPanelViewModel);
        }
    }

    public ProfilePanelViewModel ProfilePanelViewModel { get; set; }

    public SlotPanelViewModel SlotPanel { get; private set; }

    public StatusBarViewModel StatusBar { get; private set; }

    public SpecialDealIndicatorViewModel SpecialDealIndicatorViewModel { get; private set; }

    private MvxSubscriptionToken _headerUIMessageToken;

    private bool _ShowMainMenuBar;

    private bool _showVipBtn;
    private bool _showXpContainer;
    private bool _showCoinGemContainer;
    private bool _showNagButton;
    private bool _showXpDetailsBox;
    private int _readyCountestCount;
    private bool _EnableBoostToggle;

    public bool isFirstLaunch;
    public bool IsInitialized;

    private string _StartMessage = string.Empty;


    private ICommand _ToggleCheatCommand;

    private int ToggleTime;

    private bool _ShowDealCollectorBtn;

    private ICommand _ShowDealCollectorPanelCommand;

    private ICommand _GainXpCommand;

    private ICommand _GainCoinsCommand;

    private ICommand _GainGemsCommand;

    private ICommand _ResetGameCommand;

    public bool IsPaused;

    private ICommand _ShowNagAdsCommand;

    private ICommand _GainKeysCommand;

    private ICommand _ContestCommand;

    private bool _isBannerHidden;

    bool rewardBasedEventHandlersSet;

    Action<string> showAlertPromptCb;

    bool IsOpenedWeb;

    private string brandId = string.Empty;
    private string cheatId = string.Empty;
    private string occasionId = string.Empty;
    private string level = string.Empty;
    private string refId = string.Empty;
    private string searchStr = string.Empty;
    private string contestIdStr = string.Empty;
    private string contestRanking = string.Empty;
    private string contestTotalUsers = string.Empty;
    private string _NextBoxTime = string.Empty;
    private string targetBoutiqueLevelStr = string.Empty;
    private string notificationNextSec = string.Empty;
    private string productId = string.Empty;
    private string fakeServerTime = string.Empty;
    private string _ContestId = "23846";
    private string _Score = string.Empty;
    private string _Rank = "50";
    private string _TotalPlayers = "100";
    private string _clearBoutiqueId = "7";
    private string _ContestMeta = "{\"json\":[Face Shapes_263,Eyes_34,Skin Tone_1758],\"efa\":[Head Skin_15457,Tattoos_25924,Eyebrows_13509,Eyelashes_14389,Earrings_11610,Hairstyles_4888,Lips_19490,Eyeshadow_21496,Blush_16759,Hand accessories_2543,Hand accessories_12930,Panties_24090,Shoes_6420,Gloves_30242,Tops_7851,Tops_18216,Shorts_6630],\"pose\":697,\"user_id\":1000000001,\"gem\":444,\"coin\":22051}";
    private List<Contest> _contestList;
    private string cheatingContestList = string.Empty;
    private string CheatContestIds = string.Empty;
    private float adjustValue = 0.01f;
    private List<Character> characterList;
    private List<Character> staffList;
    private DialogCharacter c;
    private int faceAnimationId = 633;
    private int bodyAnimationId = 689;

    public MainMenuViewModel(UserDataService userDataService)
    {
        message = "MainMenuLog:begin";
        try
        {
            GameController.Instance.MainMenuViewModel = this;

            UserDataService = userDataService;

            message = "MainMenuLog:GetLevelConfig start";
            CurrentLevelConfig = UserDataService.GetLevelConfig(UserDataService.UserData.UserLevel);
            CurrentVIP_LevelConfig = UserDataService.GetVIPLevelConfig(UserDataService.UserData.UserVIP_Level);
            AddDisposable(UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserXp, UpdateXp));
            AddDisposable(UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserKey, UpdateKey));
            AddDisposable(UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserContestCount, RefreshReadyContestCount));
            AskForAdvice = new AskForAdviceViewModel();

            message = "MainMenuLog:SlotPanel init start";
            using (new UnityAutoProfiler(message, true))
            {
                SlotPanel = new SlotPanelViewModel(UserDataService);
                SlotPanel.Init();
            }

            message = "MainMenuLog:OrderViewModel init start";
            using (new UnityAutoProfiler(message, true))
            {
                OrderViewModel = new OrderViewModel(userDataService);
                OrderViewModel.Init();
                OrderViewModel.SlotPanel = SlotPanel;


                GameController.Instance.SlotPanel = SlotPanel;
            }

            message = "MainMenuLog:DecorateViewModel init start";
            using (new UnityAutoProfiler(message, true))
            {
                DecorateViewModel = new DecorateViewModel(userDataService);
                DecorateViewModel.Init();
            }



            message = "MainMenuLog:StatusBar init start";
            using (new UnityAutoProfiler(message, true))
            {
                StatusBar = new StatusBarViewModel(this);
                message = "MainMenuLog:StatusBar init start 1";
                StatusBar.Init();
                message = "MainMenuLog:StatusBar init start 2";
                StatusBar.ContestIndicatorViewModel.Callback = OnContestRequirementGoCallback;

                message = "MainMenuLog:DressupViewModel init start";
                DressupViewModel = new DressupViewModel(userDataService);
                DressupViewModel.Init();

                message = "MainMenuLog:ContestViewModel init start";
                ContestViewModel = new ContestViewModel(userDataService);
                ContestViewModel.Init();

                message = "MainMenuLog:SpecialDealIndicatorViewModel init start";
                SpecialDealIndicatorViewModel = new SpecialDealIndicatorViewModel(userDataService);
                SpecialDealIndicatorViewModel.Init();

                message = "MainMenuLog:MultiBoutiquesPanelViewModel init start";
                MultiBoutiquesPanelViewModel = new MultiBoutiquesPanelViewModel(userDataService);
                MultiBoutiquesPanelViewModel.Init();

                message = "MainMenuLog:BoostUpPanelViewModel init start";
                BoostUpPanelViewModel = new BoostUpPanelViewModel(userDataService);
                BoostUpPanelViewModel.Init();

                NextAdsOfferRemainingGameTime = 0;
                message = "MainMenuLog:isFirstLaunch handling start";
                isFirstLaunch = UserDataService.UserData.IsFirstLaunch;
            }
            UserDataService.TimeDependentFirstLaunchSetup();

            message = "MainMenuLog:Stats LogLevelUp start";
            Mvx.Resolve<StatisticsService>().LogLevelUp();

            if (isFirstLaunch)
            {
                UIThreadDispatcher.Instance.EnqueueOnMainThread(SendLevel1Statistic(UserDataService.UserData.UserLevel.ToString()));
            }

            message = "MainMenuLog:Stats other logging";
            // Record and Post the Google Analytics events for session
            OmgGoogleAnalyticsService.Instance.StartTimingInterval(string.Format("Level_{0}", 1), UserDataService.GameTime, false);
            // Record and Post the Google Analytics events for LevelUp
            OmgGoogleAnalyticsService.Instance.LogScreen("LevelUp");

            _headerUIMessageToken = Subscribe<HeaderUIMessage>(UpdateHeaderUI);

            message = "MainMenuLog:PrepareForIap start";
            Mvx.Resolve<OmgIapService>().PrepareForIap(userDataService);

            message = "MainMenuLog:PrepareForPollJoyReward start";
            PrepareForPollJoyReward();

            message = "MainMenuLog:PrepareForAdmobReward start";
            PrepareForAdmobReward();

            const bool show = true;
            ShowXpContainer = show;
            ShowCoinGemContainer = show;

            message = "MainMenuLog:DevManager start";
            DevManager.Instance.Register(this);

            RegChangeStateMessage();

            UpdateNagButtonState();

            message = "MainMenuLog:ReloadBoutique start";
            OmgGoogleAnalyticsService.Instance.LogEvent("Loading", "Load Boutique Start", "1", 1);
            GameController.Instance.CharacterService.CreateStaff(1);
			
            if (!isFirstLaunch)
            {
                message = "MainMenuLog:Not-isFirstLaunch handling start";
                UserDataService.OfflineGameCalculations(GameTime.CurrentGameTime, GameTime.ElapsedOfflineGameTime);

                GameController.Instance.QuestService.OnUpgrade();
                GameController.Instance.FurnitureService.OnUpgrade();
                GameController.Instance.WallpaperService.OnUpgrade();
                GameController.Instance.FloorTileService.OnUpgrade();
				GameController.Instance.OnUpgrade();
			}
			else
			{
				UserConfigService.Instance.SetInt(UserConfigKey.unlock_owned_wallpaper_2_32, 1);
				UserConfigService.Instance.SetInt(UserConfigKey.unlock_owned_floortile_2_32, 1);
				UserConfigService.Instance.SetInt(UserConfigKey.makeup_upgrade_2_46, 1);
            }

            message = "MainMenuLog:LoadWholeShop SetBoutique";
            GameController.Instance.SetCurrentBoutiqueId(1);
            message = "MainMenuLog:LoadWholeShop StartBoutiqueLoad";
            GameController.Instance.LoadWholeShop();

            message = "MainMenuLog:OfflineRemoveAsset start";
            int attractiveFurniture, timeProFurniture;
            GameController.Instance.FurnitureService.OfflineRemoveAsset(out attractiveFurniture, out timeProFurniture);
            if(GameController.Instance.Is2018XmasClearBoutiqueEnabled)
            {
                GameController.Instance.ClearBoutique(GameController.Instance.Boutique2018XmasId);
            }
            message = "MainMenuLog:SaveGameTime start";
			UserDataService.SaveGameTime();
            message = "MainMenuLog:SaveGameTime end";
            // Cheat fix
            if (userDataService.UserData.UserGem > GameController.Instance.MaxGemAmount)
            {
                int count = UserConfigService.Instance.GetInt(UserConfigKey.CheatGemSessionCount);
                UserConfigService.Instance.SetInt(UserConfigKey.CheatGemSessionCount, ++count);
                GameController.Instance.Log(UserConfigService.Instance.GetInt(UserConfigKey.CheatGemSessionCount).ToString());
            }

            UIThreadDispatcher.Instance.EnqueueOnMainThread(MarkInitialize());

            if (!isFirstLaunch)
            {
                if (!GameController.Instance.QuestService.AvailQuestIdList.Contains(4001))
                {
                    try
                    {
                        UIThreadDispatcher.Instance.EnqueueOnMainThread(CheckAndShowMysteryPanel(true));

                        message = "MainMenuLog:Enqueue ShowReturnPopups start";
                        UIThreadDispatcher.Instance.EnqueueOnMainThread(ShowReturnPopups(attractiveFurniture, timeProFurniture, true));

                        message = "MainMenuLog:Enqueue ShowReutrnGameAds start";

                        message = "MainMenuLog:Checking User Quest have finished and no reward";

                        message = "MainMenuLog:Checking ContestFinishNotReward";
                        GameController.Instance.ContestService.CheckContestFinishedAndNotRewardYet();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                    }
                }
            }

            try
            {
                AppDelegate.TimeLog.LogToTransactionFile(string.Join(",", new string[]{                   
					"log_in",
					System.DateTime.Now.ToString(),
					UnbiasedTime.Instance.Now(false).ToString(),
					UnbiasedTime.Instance.timeOffset.ToString(),
					GameTime.Time.ToString(),
					GameTime.ElapsedOfflineGameTime.ToString(),
					GameTime.CurrentGameTime.ToString(),                 
					GameTime.StartGameServerTime.AddSeconds(GameTime.TimeSinceReturn).ToString(),					
					GameTime.Calculated.ToString()
                    }), true);

            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            UserDataService.UserStatLogger.LoadingTime.Stop();

            int seconds = (int)UserDataService.UserStatLogger.SessionTime.Elapsed.TotalSeconds;

            message = "MainMenuLog:_triggerSpecialDealBundleDownload start";
            _triggerSpecialDealBundleDownload();
            GameController.Instance.OmgBundleUpdateService.PreCheckBundleDownloaded();

            message = "MainMenuLog:Stats LogLoadingFinished start";
            Mvx.Resolve<StatisticsService>().LogLoadingFinished(seconds);
            message = "MainMenuLog:Check facebook it is login";
            if (FacebookService.Inited && Prime31.FacebookCombo.isSessionValid())
            {
                if (Preferences.Instance.GetString(UserConfigKey.facebookId) == "none"
                    || Preferences.Instance.GetString(UserConfigKey.facebookId) == string.Empty)
                {
                    StatisticsService.LogFacebookIssue();
                }
            }
            UIThreadDispatcher.Instance.EnqueueOnMainThread(AutoSignInGooglePlay());
            message = "MainMenuLog:success";

            Subscribe<ResumeGameMessage>(ResumeGame);
            Subscribe<PauseGameMessage>(PauseGame);



            GameController.Instance.QuestService.CheckExistingQuestComplete();

            this.UserDataService.CreateUserSlotsByLevel(this.UserDataService.UserData.UserLevel);

            //Tenjin SDK log for DAU and ARPU in AdWords
            TenjinService.SendEvent("current_gem_lv" + UserDataService.UserData.UserLevel,(int)UserDataService.UserData.UserGem);
            TenjinService.SendEvent("current_cash_lv" + UserDataService.UserData.UserLevel,(int)UserDataService.UserData.UserCoin);
        }
        catch (Exception ex)
        {
            Debug.LogException(new Exception(string.Format("MainMenuViewModel constructor init failed: {0}", message)));
            Debug.LogException(ex);
            if (ex.InnerException != null)
            {
                Debug.LogException(ex.InnerException);
            }
            throw ex;
        }
    }

    #region CrossPromo
    private ICommand _ShowProfileCommand;

    private ICommand _showSettingsCommand;

    private ICommand _showHireStaffCommand;

    private ICommand _resetCrossPromoCommand;

    private ICommand _showQuestCommand;

    private ICommand _showDressupViewCommand;

    private ICommand _showAdsOfferPanelCommand;

    private ICommand _showGoogleCommand;
    #endregion

    #region TabCommand
    private ICommand _tabCommand;
    #endregion

    #region TransitionTap
    MainState _state;
    MainState _preState;
    MvxSubscriptionToken _changeStateToken;
    #endregion

    #region setContestInfo

    bool ContestWinnerShown, ContestStartedShown, ContestResultShown;

    #endregion

    #region Quest

    private string _textureQuestCharacterIconName;

    #endregion



    OmgCrossPromoService _crossPromoService;
    bool _checkedCrossPromo = false;

    bool _slotBarIsActive = true;


    ChangeToDecorateStateParameter _decorateStateParam;

    #region cheat

    bool ShowAdsAfterGoNormalState = false;

    #endregion

    int lastLevelUp;

    Action _onIapPanelClosedCallback;
    Action _onRequirementNotMetPanelClosedCallback;
    Action _onContestIndicatorClosedCallback;
    Action _onCapacityPopupClosedCallback;

    EvdaFen.Services.SaveToGallery.ISaveToGalleryService _galleryService;

    //UI used to prompt user to take boutique snapshot.
    bool _showTakeBoutiqueSnapShot = false;

    //Panel to save snapshot on device, and share out via Facebook/ Whatsapp.
    bool _showBoutiqueSnapshotPreview = false;

    bool beforeEnterSnapshotBoutiqueWorldOverlayCamera = false;

    StatusBarViewModel.StatusBarType prevBarType;

    ICommand _firstOpenTakeBoutiqueSnapshotPanelAndHideUICommand = null;

    ICommand _openTakeBoutiqueSnapshotPanelCommand;

    ICommand _openBoutiqueSnapshotPreviewCommand;

    ICommand _cancelTakeBoutiqueSnapshotPanelCommand;

    Texture2D _boutiqueSnapshotTexture;

    ICommand _boutiqueSnapshotCommand;

    ICommand _shareBoutiqueSnapshotCommand;

    ICommand _saveBoutiqueSnapshotCommand;

    private BoutiqueSnapshotMode _currentBoutiqueSnapshotMode;

    Action<Texture2D> _currentBoutiqueSnapshotCallback;

    ICommand _okBoutiqueSnapshotCommand;

    string _adsOfferIconTexture;

    int _AdsOfferRemainingTime;

    int _NextAdsOfferRemainingTime;

    bool _ShowNextOfferRemainingTime;

    bool _AdsOfferIconReady;
}
