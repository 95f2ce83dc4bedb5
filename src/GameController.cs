/*
 * Central MonoBehaviour that holds the game's tuning values, feature flags and service references,
 * and drives a repeating game tick. The first instance to wake becomes the shared Instance and
 * survives scene loads; any later one removes its own component. Start begins a connectivity check
 * and the tick coroutine. The tick waits until initialisation, game-time calculation and the
 * database connection are all ready. It then runs every 0.1 seconds: it advances user data,
 * refreshes furniture, character and deal state, calls the registered tick callbacks, and rewrites
 * the time strings shown in the inspector. Most properties derive unlock levels and groupings from
 * config, preferences or A/B test results.
 */
using AdvancedInspector;
using Cirrious.CrossCore;
using EvdaFen;
using EvdaFen.Dressup;
using EvdaFen.Interaction;
using EvdaFen.IO;
using EvdaFen.Loader;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
    public GameObject SnowEffect;
    public ParticleSystem FireEffect;

	/* 
	 * For any development or testing purpose, please 
	 * turn off (disable) Show Update Message (this variable)
	 */
	public bool ShowUpdateMessage = true;
    public bool TextureQualityControl = false;
    
    public EvdaFen.WebService.BundleUpdateService.VersionHashMode BundleVersionHashCode;

    /// <summary>
    /// Set by the first Awake. Members below, such as StartGameTimeInUTC, read settings through
    /// this static rather than through the current object.
    /// </summary>
    public static GameController Instance;
    public Coroutine GameCoroutine;
    public Coroutine SkipFrameCorutine;
    /// <summary>
    /// Hour offset used by AddTime. With the default of -20, the mystery box date is set 20 hours
    /// before the server start time, plus the time since return.
    /// </summary>
    public float _time = -20f;
    public float SpwanCustomerExtraTimer = 0;
    public MainMenuViewModel MainMenuViewModel;
    public StatusBarViewModel StatusBarViewModel;
    public UserDataService UserDataService;
    // Dictionary for all the action that should call when tick
    private Dictionary<string, Action<float>> OnGameTickAction = new Dictionary<string, Action<float>>();
    public ABTestService ABTestService = new ABTestService();

    [Header("Daily Item UI")]
    public bool DailyItemUIEnable = false;
    public int DailyItemUIBrandId;
    public List<string> DailyItemImageFilesList;

    [Header("Asset closeup")]
    private SellaZo.Models.DB.Product _currentCloseupProduct;
    public Vector3 currentProductCloseup = new Vector3();
    public bool EnableContestWinnerItem = false;
    public bool EnableContestWinnerName = false;
    [Header("Contest Winner Item")]
    public string FakeContestWinnerItemStringList = "{\"json\":[Skin Tone_4455,Face Shapes_5419,Eyes_951],\"efa\":[Gloves_18868,Pants_18851,Hand accessories_11020,Dresses_13367,Dresses_4412,Hand accessories_21017,Tops_22050,Lips_22338,Dresses_6302,Hairstyles_13300,Dresses_19708,Earrings_22368,Dresses_23190, Necklaces_23208,Dresses_20788,Gloves_19922,Glasses_15157,Pants_15159,Coats_15127,Tattoos_18693],\"pose\":517,\"expression\":675,\"gem\":22,\"coin\":44618}";

    [Header("Video Ad Request")]
    public bool EableVideoAdByRemote = false;
    public bool IsSpawningVideoAdCustomer = false;
    public bool CanSpawnVideoAdCustomer = false;
    public bool EnableVideoAdDialog = false;
    public int VideoRequestOpenDialogId = -1;
    public int VideoRequestCloseDialogId = -1;
    public int VideoRequestCountLimit;
    public int VideoAdRequestSecondCount;
    public int VideoRequestLevel;
    public int VideoRequestGemReward;
    public string VideoAdOpeningDialogKey = string.Empty;
    public string VideoAdClosingDialogKey = string.Empty;
    public Action PlayVideoAdAction = null;
    public Action AfterPlayVideoAdAction = null;
    public float LastSpawnVideoAdCustomerGameTime= 0;

    //Expand Boutique
    [Header("Expand Boutique")]
    public string ExpandBoutiqueName = "Expand";
    public int ExpandBoutiqueUnlockLevel = 1;

    //Avatar
    [Header("Avatar")]
    public int LowEndDeviceLimitedDifferentCharacter = 3;
    /// <summary>
    /// Starts empty and is not filled anywhere in this class.
    /// </summary>
    private List<int> SpawnedCharacterIdList = new List<int>();
    private bool _EnableVideoAdFeature;


    [Header("Daily Special")]
    public bool DailySpecialFeature = false;
    


    [Header("Mystery Box")]
    public int AutoShowMysteryPenalCount = 0;
    public bool CanAutoShowMysteryPenal = false;

    /// <summary>
    /// CurrentBoutiqueLevel is compared against 3 in IsExpandBoutiqueLevelMax.
    /// </summary>
    public int CurrentBoutiqueId;
    public int CurrentBoutiqueLevel;

    [Header("DeviceInfo")]
    public string DeviceId;
    public bool UsePhysics;
	public bool PreserveEfa;
    /// <summary>
    /// Zero means "not yet computed" to the DeviceIdNum getter, which also uses zero as its failure
    /// result.
    /// </summary>
    private int _DeviceIdNum = 0;
    private bool _EnableTenjin = true;

    [Header("Time")]

    public float GamePlayTime;
    public string GamePlayTimeString;
    public string UserDBGameTime;
    public string SignOutTime;

    [Header("Event")]
    public bool EnableOlympic = false;
    public string FurnitureDownloadPath = string.Empty;
    public bool UseCustomerSpawnLimit;
    public int CustomerSpawnLimit;
    public bool NotSpawnStaff = false;
    /// <summary>
    /// IsBoutiqueAvailable matches this id to gate that boutique behind Is2018XmasEnabled.
    /// </summary>
    public int Boutique2018XmasId = 7;


    [Space(10)]
    public Transform SpawnPoint;
    public Transform Entrance;
    public Transform Exit;

    public Camera DialogCamera;
    public Color AmbientLight;

    public int DialogLightMode;

    public Color[] DialogAmbientLights;
    public Camera MainCamera;
    public Camera DressupCamera;
    public Camera RenderTransparentCamera;

    public string FakeServerTime = string.Empty;
    /// <summary>
    /// The BundleDownloadLevel getter only runs its A/B test lookup while this holds -1. With the
    /// initial value of 5, the getter returns 5 directly.
    /// </summary>
    private int _BundleDownloadLevel = 5;

    public string UserBackupZipPath = string.Empty;
    public Vector3 LastCameraPosition = Vector3.zero;

    public string LabelText;
    private SkinQuality skinQuality;

    public OrthographicCameraSetup OrthographicCameraSetup;
    public System.Threading.ReaderWriterLock GridLock = new System.Threading.ReaderWriterLock();

    public bool SelectClubRequest;

    /// <summary>
    /// Created unsignalled, so any thread that waits on it blocks until something calls Set.
    /// </summary>
    private ManualResetEvent _questWait = new ManualResetEvent(false);

    private bool firstwait = true;

    private Dictionary<UnityEngine.Transform, PrefabLoader> _propsPrefabLoaders = new Dictionary<UnityEngine.Transform, PrefabLoader>();

    private bool _UsingLocalTime;
    public string PolljoyTag;

    private Vector3 _MaxMoveArea = Vector3.zero;

    private DateTime _LocalStartGameTime;

    private string _GCLoadMessage = string.Empty;
    /// <summary>
    /// IsVIPFeatureEnabled compares the user level against this value.
    /// </summary>
    public const int VIPMinimumLevel = 3;

    public CharacterInfoView CurrentCharacterInfoView = null;
    public bool IsBundleDownloadLevelABTest = false;
    public bool IsDailyQuestABTest = false;
    public bool Is2018XmasEnabled = false;
    public bool Is2018XmasClearBoutiqueEnabled = false;

    private Dictionary<int, int> _DailyQuestIds = null;

    public int BundleDownloadABTestLevel;

    public int InterstitalAdsShowLevel = 5;
    public int InterstitalAdsMaxPerSession = 100;
    public double InterstitalAdsIntervalMins = 4;

    public int RewardedAdsShowLevel = 5;
    public double RewardedAdsIntervalMins = 4;
    public double RewardedAdsIdleTimeout = 4000;
    int InterstitalAdsShownTime;
    int RewardedAdsMaxPerSession = 3;
    int RewardedAdsShownTime;
    DateTime InterstitalAdsLastShowDatTime;

    public bool UseSocialConfig = false;
    public bool IsSocialFeatureEnabled = false;
    public string SocialMsg = string.Empty;
    public bool IsMaintain = false;
    public bool IsChallengeMaintain = false;
    public bool IsChallengeLimitVote = false;
    public bool ShowAllDealEarlyForReview = false;
    public int[] UnlockEarlyDealIds;

    public int GoogleSignInPromptLevel;

    public string ChallengeMaintainMsg = string.Empty;
    public int ContestTopTenExpireMinutes = 10;
    
    public int CheatUnlockDealId = 0;
    public int CheatUnlockQuestId = 0;
    public int CheatOccasionId = 0;
    public int ProductId;
    public int ContestId;
    private bool SendTransactionStat = false;

    public bool EnableSpeedUpButton = true;
    public bool EnableBoostSoldOut = true;
    public bool EnableBoostTips = true;

    public int BoostSoldOutUnlockLevel = 5;
    public int BoostTipsUnlockLevel = 5;

    public float TipsMin = 0.1f;
    public float TipsMax = 0.3f;

    public int GlobalVideoLimitFreeMin = 20;
    public int GlobalVideoLimitFreeMax = 20;
    public int GlobalVideoLimitPayerMin = 5;
    public int GlobalVideoLimitPayerMax = 5;

    public float SellFasterSpeedupPercent = 1.25f;
    public float SpeedUpSlotsPercentReduced = 0.5f;

    public int SellFasterGems = 20;
    public int TipsGems = 20;
    public int SellFasterTimePeriodN = 7200;
    public int TipsTimePeriodN = 300;

    public bool UseNewConflictLayer = true;
    public bool HasUnlockedProfile = true;
    public int ProfileUnlockLevel = 6;

    public int ticketReplaceForUnlockingVideoAdsItem;
    public int GemsForUnlockingVideoAdsItem;
    public RewardAdsMode CurrentRewardAdsMode;

    /*Services*/
    public AssetEfaService AssetEfaService;
    public CharacterService CharacterService;
    public FurnitureService FurnitureService;
    private QuestService _questService;
    public AdsOfferPanelViewModel CurrentAdsOfferPanelViewModel;
    public AdsOfferService AdsOfferService;
    public WallpaperService WallpaperService;
    public FloorTileService FloorTileService;
    public SoundService SoundService;
    public QueuePopupService QueuePopupService;
    public CloseUpCameraService CloseUpCameraService;
    public ContestService ContestService;
    public ContestRequirementService ContestRequirementService;
    public SpecialDealService SpecialDealService;
    public ScreenCapturer ScreenCapturer;
    public ScreenCapturer DressupScreenCapturer;
    public ScreenCapturer OthographicScreenCapturer;
    public OmgBundleUpdateService OmgBundleUpdateService;
    public OmgGooglePlayGameServices OmgGooglePlayGameServices;
    public GoogleAnalyticsAndroidV4 GoogleAnalyticsAndroidV4;
    public MysteryService MysteryService;
    public SettingService SettingService;

    private SellaZo.Models.DB.Occasions _AssistMode;
    private bool _NeedAssist;
    private bool _AssistTask = false;

    public bool IsOrthographicCameraRunning = false;
    public bool IsDialogCameraRunning = false;

    private PrefabLoader ShopEnvironmentLoader;
	private GameObject ShopEnvironmentInstance;
    public GameObject EventEnvironment;
    private PrefabLoader ShopLoader;
    private GameObject ShopInstance;

    public ShopController ShopController;

    public UnityEngine.Events.UnityEvent CurrentBoutiqueChanged;

    public OccupiedBrushSettings OccupiedBrushSettings;

    private Vector3 _CameraInitialMoveArea;
    private Vector3 _CameraInitialCenter;
    private float _CameraInititalOffsetY;
    private float _CameraInititalOffsetX;
    private float _CameraInititalOffsetZ;
    private float _CameraInitialYaw;
    private float _CameraInitialPitch;

    public Boutique _currentBoutique;

    public long e1;
    public long e2;
    public long e3;
    public long e4;
    public long e5;
    public long e6;
    public long e7;
    public long e8;
    public long e9;
    public long e10;
    public long e11;
    public long e12;
    public long e13;

    public long staff;
    public long furn;
    public long yieldt;
    // Shop loading
    public bool ShopLoading;

    private bool IdleTimerStarted = false;
    private System.Timers.Timer idleTimer;

    private bool _IsLockedCamera = false;

    public bool IsAlertViewShowing = false;
    public bool IsIapPanelShowing = false;
    public bool IsMysteryPanelShowing = false;
    public bool IsVipPanelShowing = false;
    public bool IsVipLevelupShowing = false;
    public bool IsProfilePanelShowing = false;
    public bool IsSettingPanelShowing = false;
    public bool IsCollectCurrencyPanelShowing = false;
    public bool IsQuestPanelViewShowing = false;
    public bool IsDialogPlaying = false;
    public bool switchingMap;
    public bool IsTraveling = false;

    public bool ThrowException = false;
    public bool IsApplicationQuiting = false;
    public bool IsWebViewJustClosed = false;
    private ScreenBlocker ScreenBlocker;

    //AskForAdviceView
    AskForAdviceView _AskForAdviceViewObject;
    /// <summary>
    /// Lazily creates the view from the Resources prefab on first access. Unity's overloaded null
    /// check also reports a destroyed object as null, so a destroyed view is recreated on the next
    /// read.
    /// </summary>
    public AskForAdviceView AskForAdviceViewObject
    {
        get
        {
            if (_AskForAdviceViewObject == null)
            {
                return (_AskForAdviceViewObject = (((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Views/UI/AskForAdviceView")))).GetComponent<AskForAdviceView>()));
            }
            return (_AskForAdviceViewObject);
        }
    }

    #region ProfilePanelView
    ProfilePanelView _ProfilePanelViewObject;
    /// <summary>
    /// Same lazy pattern as AskForAdviceViewObject, but for the profile panel prefab.
    /// </summary>
    public ProfilePanelView ProfilePanelViewObject
    {
        get
        {
            if (_ProfilePanelViewObject == null)
            {
                return (_ProfilePanelViewObject = (((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Views/UI/ProfilePanelView")))).GetComponent<ProfilePanelView>()));
            }
            return (_ProfilePanelViewObject);
        }
    }
    #endregion

    private WebSearchView _TempWebView;

    private Action OnUpdate;

    private bool _ConfirmCoinSpend;
    private bool _ConfirmGemSpend;
    private bool _confirmQuickSell;
    private bool _confirmOrderUnlock;
    private bool _ConfirmExpandToggle;
    private bool _confirmGemSlotPurchase;
    private bool _confirmGemLookPurchases;
    private bool _NoFurnitureToSellNotify;
    private bool _RemoveFurnitureWithStock;
    private bool _ThisCityOnlyQuest;

    public bool IsInitialized = false;

    #region dev time test
    private long time;
    private long loadTime;
    private long createTime;
    private long attachTime;
    private long removeTime;
    private long createAITime;
    private int characterCount;

    private System.Diagnostics.Stopwatch sw;

    private int InitCount = 0;
    private int MaxInitCount = 0;

    private List<BaseViewModel> ClubPanels = new List<BaseViewModel>();
    #endregion

	/// <summary>
	/// Records the session start as UTC from UnbiasedTime and resets paused time before anything
	/// else reads them. On mobile, vSync is turned off so the 30 fps target frame rate takes
	/// effect. Destroy(this) on a duplicate removes only that component, not its GameObject.
	/// </summary>
	void Awake()
	{
        UnityEngine.Debug.Log("GameController awake");
		_LocalStartGameTime = UnbiasedTime.Instance.Now(true).ToUniversalTime();

		GameTime.TotalPausedGameTimeWithinSession = 0;

        #region minor performance setting
        if (Application.isMobilePlatform)
        {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
        }
        #endregion


		if (!Instance)
		{
			Instance = this;
			DontDestroyOnLoad (gameObject);
			// EnableNotification always returns true. The tag lookup ensures that only one
			// NotificationController object is created, even if several controllers wake.
			if(EnableNotification){
				var tag = "NotificationController";
				if (!GameObject.FindGameObjectWithTag(tag)) {
					var notificationController = new GameObject(tag, typeof(NotificationController));
					notificationController.tag = tag;
				}
			}
		} else {
			Destroy (this);
		}
    }

    void Start()
    {        
        // The tick itself does not depend on the connectivity check; it waits on its own readiness
        // flags.
        StartCoroutine(CheckInternetAvailable());
        EnableGameTick(true);
    }

    /// <summary>
    /// Keys make registration idempotent. Adding an existing key replaces its callback instead of
    /// adding a second one, so each key has at most one callback per tick.
    /// </summary>
    public void AddGameTickAction(string key, Action<float> value)
    {
        if (OnGameTickAction.ContainsKey(key))
        {
            OnGameTickAction[key] = value;
        }
        else
        {
            OnGameTickAction.Add(key, value);
        }
    }

    /// <summary>
    /// Removing an unknown key is a no-op.
    /// </summary>
    public void RemoveGameTickAction(string key)
    {
        if (!OnGameTickAction.ContainsKey(key))
            return;
        OnGameTickAction.Remove(key);
    }

    /// <summary>
    /// Both coroutines are always stopped first, so calling this with true any number of times
    /// leaves exactly one tick loop and one skip-frame loop running. Calling it with false just
    /// stops them.
    /// </summary>
    public void EnableGameTick(bool enable)
    {
        if (GameCoroutine != null)
            StopCoroutine(GameCoroutine);
        if(SkipFrameCorutine != null)
            StopCoroutine(SkipFrameCorutine);
        if (enable)
        {            
            GameCoroutine = StartCoroutine(GameTick());
            SkipFrameCorutine = StartCoroutine(SkipFrameIEnumerator());
        }
    }

    IEnumerator GameTick()
    {
        // The three waits run in order and poll every 0.1 seconds. The database manager is
        // resolved only after Inited and GameTime.Calculated are both true.
        while (!Inited)
            yield return new WaitForSeconds(0.1f);
        while (!GameTime.Calculated)
            yield return new WaitForSeconds(0.1f);
        
        DatabaseManager databaseManager;
        Mvx.TryResolve<DatabaseManager>(out databaseManager);
        while (!databaseManager.IsConnected)
            yield return new WaitForSeconds(0.1f);
        while (true)
        {
            // User data advances on GameTime.CurrentGameTime, while the registered callbacks below
            // receive GameTime.Time.
            UserDataService.GameTick(GameTime.CurrentGameTime);

            // Furniture and character view models are refreshed only after the player has entered
            // the game. Special deals are checked on every tick regardless.
            if (FurnitureService != null && IsEnteredGame)
            {
                FurnitureService.UpdateFurnitureViewModelState();
            }
            if (CharacterService != null && IsEnteredGame)
            {
                CharacterService.UpdateCharacterViewModelState();
            }
            if (SpecialDealService != null)
            {
                SpecialDealService.CheckDealStatus();
            }

            // New Game tick system
            foreach (var item in OnGameTickAction)
            {
                item.Value.Invoke(GameTime.Time);
            }

            GamePlayTime = UserDataService.GameTime;
            // The seconds count is turned into ticks after 0001-01-01, so it reads as a duration
            // rather than a calendar date. For example, 90061 seconds gives "0001-01-02 01:01:01",
            // which is 1 day, 1 h, 1 m and 1 s.
            GamePlayTimeString = new DateTime(TimeSpan.FromSeconds(Convert.ToDouble((GamePlayTime))).Ticks).ToString("yyyy-MM-dd HH:mm:ss");
            UserDBGameTime = new DateTime(TimeSpan.FromSeconds(Convert.ToDouble((UserDataService.UserData.GameTime))).Ticks).ToString("yyyy-MM-dd HH:mm:ss");
            SignOutTime = UserDataService.UserData.SignOutTime.ToString("yyyy-MM-dd HH:mm:ss");

            // The interval is scaled game time, so a zero time scale also pauses the loop.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public int MaxGemAmount
    {
        get { return 99998; }
    }

    public bool IsConfirmedCheat
    {
        get
        {
            // True only while the user is not yet flagged as cheating and the stored cheat-gem
            // session count has reached 10 or more.
            return (!UserDataService.UserData.IsCheating && UserConfigService.Instance.GetInt(UserConfigKey.CheatGemSessionCount) >= 10);
        }
    }

    public SellaZo.Models.DB.Product currentCloseupProduct
    {
        get { return _currentCloseupProduct; }
        set { _currentCloseupProduct = value; }
    }

    public bool EnableVideoAdFeature
    {

        // The getter reads only the stored config and never the backing field. An unset key
        // defaults to 1, so the feature counts as on. The setter writes both.
        get { return UserConfigService.Instance.GetInt(UserConfigKey.EnableVideoAdFeature, 1) != 0; }
        set
        {
            _EnableVideoAdFeature = value;
            UserConfigService.Instance.SetBool(UserConfigKey.EnableVideoAdFeature, value);
        }
    }

    public bool ShowSpecialDealInfo
    {
        get { return true; }
    }

    public int DailySpecialUnlockLevel
    {
        get
        {
            // Falls back to "4" when the config value is null or empty. Any other non-numeric
            // value makes int.Parse throw.
            return int.Parse(!(string.IsNullOrEmpty(UserDataService.GetGeneralConfigValue(GeneralConfigType.UnlockLevelDailySpecial))) ? UserDataService.GetGeneralConfigValue(GeneralConfigType.UnlockLevelDailySpecial) : "4") ;
        }
    }

    public bool IsDailySpecialLocked
    {
        get 
        {
            // Locked if the feature flag is off, or if the user is below the unlock level. With
            // the default of 4, a level-3 user is locked.
            return !DailySpecialFeature || UserDataService.UserData.UserLevel < DailySpecialUnlockLevel;
        }
    }

    public int MysteryUnlockLevel
    {
        get
        {
            // Default unlock level is "2" when config gives nothing.
            return int.Parse(!(string.IsNullOrEmpty(UserDataService.GetGeneralConfigValue(GeneralConfigType.MysteryBoxUnlockLevel))) ? UserDataService.GetGeneralConfigValue(GeneralConfigType.MysteryBoxUnlockLevel) : "2");
        }
    }

    public bool IsMysteryLocked
    {
        get
        {
            return UserDataService.UserData.UserLevel < MysteryUnlockLevel;
        }
    }

    public bool ExpandBoutiqueFeature
    {
        get
        {            
            return true; 
        }
    }    

    public bool IsExpandBoutiqueLevelMax
    {
        // Expansion stops at boutique level 3.
        get { return CurrentBoutiqueLevel >= 3;  }
    }

    public bool IsExpandBoutiqueLocked
    {
        get
        {            
            // This parse has no fallback, so a missing config value makes int.Parse throw instead
            // of using a default.
            return !ExpandBoutiqueFeature || UserDataService.UserData.UserLevel < int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.UnlockLevelExpandBoutique));
        }
    }

	public bool EnableNotification{
		get{ 
			return true;
		}
	}

    public bool UseMecanim
    {
        get { return true; }
    }

    public bool IsEnteredGame { get; set; }

    public DateTime StartGameTimeInUTC
    {
        get
        {
            // A non-empty FakeServerTime returns the server start time. In every other case the
            // locally recorded start is returned. If the server time is still unknown (MinValue)
            // on the first read, _UsingLocalTime latches true and skips the server check on later
            // reads.
            if (!string.IsNullOrEmpty(Instance.FakeServerTime))
            {
                return GameTime.StartGameServerTime;
            }
            if (!_UsingLocalTime && GameTime.StartGameServerTime != DateTime.MinValue)
            {
                return _LocalStartGameTime.ToUniversalTime();
            }
            _UsingLocalTime = true;
            return _LocalStartGameTime.ToUniversalTime();
        }
    }

    public bool IsVIPFeatureEnabled
    {
        get
        {
            // VIP becomes available either by holding any VIP points or by reaching
            // VIPMinimumLevel (3).
            return UserDataService.UserData.UserVIP_Pt > 0 || UserDataService.UserData.UserLevel >= VIPMinimumLevel;
        }
    }

    public bool IsVIPLevelUp
    {
        // Compares the status bar's cached user level with the VIP level as stored in user data.
        get { return (StatusBarViewModel.CachedUserLevel < UserDataService.UserData.UserVIP_Level); }
    }

    public bool EnableTenjin
    {
        get
        {
            return _EnableTenjin;
        }
        // Assignments are discarded, so the getter keeps returning _EnableTenjin, which is
        // initialised to true.
        set
        {
        }
    }

    /// <summary>
    /// The checks run in order and a later one overrides an earlier one. For a boutique with id 7
    /// that is also time-limited, the time-limit readiness decides, not Is2018XmasEnabled. An
    /// unready, outdated time-limited boutique is cleared as a side effect, so calling this method
    /// can change game state.
    /// </summary>
    public bool IsBoutiqueAvailable(Boutique boutique)
    {
        bool availibility = true;
        if (boutique.BoutiqueId == Boutique2018XmasId)
        {
            availibility = Is2018XmasEnabled;
        }
        if (boutique.IsTimeLimitBoutique)
        {
            availibility = boutique.IsTimeLimitBoutiqueReady;

            if (!availibility && boutique.IsTimeLimitBoutiqueOutdated)
            {
                ClearBoutique(boutique.BoutiqueId);
            }
        }
        return availibility;
    }
    public Dictionary<int, int> DailyQuestIds
    {
        get
        {
            // Parsed once from the stored comma list and then cached, so later preference changes
            // are not seen. For example, "3,8" becomes {3:3, 8:8}. A repeated id makes
            // ToDictionary throw, and a non-numeric entry makes int.Parse throw.
            if (_DailyQuestIds == null)
            {
                string ids = Preferences.Instance.GetString(UserConfigKey.DailyQuestIds);
                if (String.IsNullOrEmpty(ids))
                {
                    _DailyQuestIds = new Dictionary<int, int>();
                }
                else
                {
                    _DailyQuestIds = ids.Split(',').ToDictionary(item => int.Parse(item), item => int.Parse(item));
                }
            }
            return _DailyQuestIds;
        }
    }

    public int BundleDownloadLevel {
        get
        {
            if (_BundleDownloadLevel == -1)
            {
                // Enablement comes from the BundleLevel test, but the group letter comes from the
                // NUXInitCoin test. Group "B" gets level 5; any other group, or a disabled test,
                // gets 15.
                bool isEnable = ABTestService.IsABTestEnable(ABTestGroup.BundleLevel);
                string testGroup = ABTestService.GetUserTestGroup(ABTestGroup.NUXInitCoin);
                Debug.Log("test group : " + testGroup);
                if (isEnable)
                {
                    if (testGroup == "B")
                    {
                        _BundleDownloadLevel = 5;
                    }
                    else
                    {
                        _BundleDownloadLevel = 15;
                    }
                }
                else
                {
                    _BundleDownloadLevel = 15;
                }
            }
            return _BundleDownloadLevel;
        }
    }

    public int DeviceIdNum
    {
        get
        {
            if (_DeviceIdNum == 0)
            {
                // Collects the first two digit characters of the device identifier. For example,
                // "a7f3c9" gives "73", so the result is 73. Without any digits the string stays
                // empty, TryParse fails, and the result is 0. Because 0 also means "not computed",
                // that device re-scans on every read.
                string deviceId = EvdaFen.SystemInfo.DeviceUniqueIdentifier;
                var num = "";
                var i = 0;
                foreach (var c in deviceId)
                {
                    // The check runs before each character. Once two digits are taken, the loop
                    // ends, which keeps the result between 0 and 99.
                    if (i > 1)
                    {
                        break;
                    }
                    if (char.IsDigit(c))
                    {
                        num += c;
                        i++;
                    }
                }
                if (!int.TryParse(num, out _DeviceIdNum))
                {
                    _DeviceIdNum = 0;
                }
            }
            return _DeviceIdNum;
        }
    }

    public string DeviceGroup
    {
        get
        {
            // Splits devices into two groups: 0 to 50 is "B", and 51 to 99 is "A". Device 73 falls
            // in "A", and a device with no digits (0) falls in "B".
            return DeviceIdNum <= 50 ? "B" : "A";
        }
    }

	public bool IsOldUser
	{
		get
		{
            // True when the version recorded at first install has a lower version code than the
            // running app, meaning the user installed an earlier release.
            return VersionController.GetVersionCode(UserConfigService.Instance.GetString(UserConfigKey.first_install_version)) < VersionController.GetVersionCode(ApplicationDetails.CurrentDetails.ApplicationVersion);
		}
	}

    [ContextMenu("Add Time")]
    [Inspect]
    public void AddTime()
    {
        // Editor helper that moves the next mystery box date relative to the server start plus the
        // time since return, shifted by _time hours.
        UserDataService.UserData.NextMysteryBoxDate = GameTime.StartGameServerTime.AddHours(_time).AddSeconds(GameTime.TimeSinceReturn);
    }

    [ContextMenu("Unlock Quest")]
    [Inspect]
    public void UnlockQuest()
    {
        // Zero is the "nothing selected" value, so no quest is added until an id is entered in the
        // inspector.
        if (CheatUnlockQuestId != 0)
        {
            QuestService.AddQuest(CheatUnlockQuestId, false, true);
        }
    }

    void DisplayInfo()
    {
        LabelText = String.Format("load time={0}ms\ncreate time={1}ms (@{2}ms)\nattach time={3}ms (@{4}ms)\ncreate ai time={5}ms (@{6}ms)",
            loadTime, createTime, (long)((float)createTime/Math.Max(1, characterCount)), attachTime, (long)((float)attachTime/Math.Max(1, characterCount)),
            createAITime, (long)((float)createAITime/Math.Max(1, characterCount)));
    }
    public int maxDepth = 500;

    /// <summary>
    /// Named stopwatches keyed by label. Entries are not created or removed in this class.
    /// </summary>
    public Dictionary<string, System.Diagnostics.Stopwatch> sws = new Dictionary<string, System.Diagnostics.Stopwatch>();

    List<SkipFrameValues> SkipFrameAction = new List<SkipFrameValues>();
}
