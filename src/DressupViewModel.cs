/*
 * Holds the bindable state behind the dress-up screen: element collections for categories, brands,
 * items, today's specials and sale items, plus flags and values for backgrounds, lighting,
 * sorting, contest mode, snapshot cameras and downloads. The constructor stores the
 * UserDataService and builds a contest indicator from it. Each public property setter stores its
 * value and then raises a property-changed notification through an expression lambda, which lets
 * bound UI refresh. Collection getters create an empty ObservableCollection on first read, so a
 * binding never receives null. Command, panel and tween fields declared here are shared state for
 * the rest of the partial class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using SellaZo.Models.DB;
using System.Windows.Input;

using DG.Tweening;
using Realtime;

using System.Linq.Expressions;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
	public const int DressupHackAnimationAssetId = 337;
	public const int DressupIdleFaceAnimationAssetId = 633;
	public const int DressupPlayZoomSwipeLeftAnimationId = 639;
	public const int DressupPlayZoomSwipeRightAnimationId = 640;
	public const int DressupPlaySwipeLeftAnimationId = 9;
	public const int DressupPlaySwipeRightAnimationId = 10;
	public const float ZoomSwipeAnimationLength = 3;
	public const float SwipeAnimationLength = 3.3333f;	

	private bool _updateSortButtons;
	private bool _changeIconsInVipShop;

	private bool _showVipShopDressupBg;
	
	private bool _ShowDailyDressupBg;

	private bool _ShowWhiteDressupBg;
 
	private string _titleBarText;
	
	/// <summary>
	/// Snapshots start in download mode until IsSnapshotDownload is set otherwise.
	/// </summary>
	private bool _isSnapshotDownload = true;

	/// <summary>
	/// Current and previous sort orders both start at LevelDescending, so they are equal until the
	/// current one is reassigned.
	/// </summary>
	private AssetSortOrder _assetSortOrder = AssetSortOrder.LevelDescending;
	private AssetSortOrder _lastAssetSortOrder = AssetSortOrder.LevelDescending;

	private ObservableCollection<ElementViewModel> _dressupSubcategoryList;
	
	private ObservableCollection<ElementViewModel> _brandList;
	
	private ObservableCollection<DressupElementViewModel> _dressupObjectList;

	private ObservableCollection<DailySpecialElementViewModel> _TodaySpecialDressupObjectList;
	
	private ObservableCollection<DailySpecialElementViewModel> _OnSaleDressupObjectList;

	/// <summary>
	/// Plain int with no range check; whatever the LightMode setter receives is stored as is.
	/// </summary>
	private int _LightMode = 0;
	
	public DressupViewModel.DressupManager _dressupManager;
	private bool _didChange;

	/// <summary>
	/// Starts at None, a value distinct from any real tab.
	/// </summary>
	private DressupViewModel.DressupTabEnum _LastSelectedCat = DressupViewModel.DressupTabEnum.None;
	private bool _isEntered;
	
	bool _isContest;
	
	private bool _transparentBackgroundVisible;
	

	private bool _enableSecondSnapshotCamera;
	/// <summary>
	/// Background name starts empty rather than null, so string operations on it need no null check
	/// before it is first set.
	/// </summary>
	private string _DressupBg = string.Empty;

	private string _ContestFullfillForQuestDisplay = string.Empty;
	private bool _scrollChange = false;
	private bool _ShowZoomButton = false;

	DressupViewModel.DressupModeEnum _dressupMode;

	public bool IsCalledCloseCommand {get; private set;}

	DressupViewModel.DressupTabTypeEnum _dressupTabType;

	public AskForAdviceViewModel AskForAdvice { get; set; }

	
	bool _filterEnabled;
	private bool _ShowFilter;
	private bool _ShowRemoveAll;
	
	
	private IList<IDressupObject> _dressupObjects;
	private DressupElementViewModel _selectedGemUnlock;
	private ElementViewModel _selectedElementViewModel;
	private DressupViewModel.DressupTabEnum _selectedTab;
 
	private bool _ShowShareButton = false;
    private string _VideoAdsItemGemAmountText;

	/// <summary>
	/// Public mutable field defaulting to 20; callers can change it freely, and a change raises no
	/// notification.
	/// </summary>
	public int ContainerMaxSize = 20;

	private bool _displayMannequin = false;	//assit showing/hiding of mannequin
	private bool _refreshMannequin = false;	//this is to support re-entering dressup without having to exit club

	/// <summary>
	/// Zero until a furniture id is assigned.
	/// </summary>
	private int _userFurnitureId = 0;

	private List<Category> _whiteList = null;

	private IDressupObject _currentPreviewItem = null;
	private string _lastPoseName = string.Empty;
	private string _lastExpressionName = string.Empty;

	private bool _showItemLockedPopup;

	private bool _canDressup;
	private bool _canContestSnapshot;
#pragma warning disable 649
	public string _contestIcon;
#pragma warning restore 649

	private string _DailySpecialBackgroundTextureName;
	private string _OnSaleBackgroundTextureName;
	private string _contestBgTexture = string.Empty;
	private string _snapshotBgTexture = string.Empty;

	private bool V4VCEventRegistered = false;
    private bool IsNUXItemSelected;
    private FilterParm LastFilterParm;
	private bool itemNotselectedAlertShown;

	public SellaZo.Models.DB.Contest _contest;
	
	private FurnitureView _FurnitureView = null;
	private IList<IDressupObject> _FashionCatAllList = null;

	bool isPreviewing;
	int _lastItemId;
	IDressupObject _lockedItemDressupObject;
	string _LockedItemThumbnail;

	private DressupElementViewModel _CurrentCountdownDressupElementViewModel;
	private Vector3 _dressupElementLocalPosition;
	private Vector3 _ForRightArrowGlobalPosition;
	private Vector3 _ForLeftArrowGlobalPosition;
	private string _remainingTimeText;
	private bool _showCountdownPanel;
	
	#region Commands
	
	private ICommand _BuyVideoAdsItemWithGemCommand;
	
	private ICommand _shareSnapshotCommand;

	private ICommand _onTabSelected;

	private ICommand _doneCommand;

    private ICommand _ChangeLightModeCommand;

    private ICommand _RefreshDressupTimerCommand;

	private ICommand _CloseCountdownPanelCommand;

	#endregion

	#region Bindables

	/// <summary>
	/// These bindables are public fields, not properties, so assigning any of them raises no
	/// property-changed notification; bound UI will not refresh from such an assignment alone.
	/// </summary>
	public IList<IDressupObject> defaultDressupObjects;
	
	public Dictionary<int, string> FilterColorDict;

	public Dictionary<int, string> FilterFeatureDict;

	public List<string> FilterTattooList;

	public List<int> FilterCategoryList;

	public List<int> FilterBrandList;

	#region Commands
	
	private ICommand _sortAssetsCommand;

	#endregion

	/// <summary>
	/// Public field, so setting it raises no notification.
	/// </summary>
	public bool ShowingUnlockDressupItemPopup = false;

	private int _SetContentIndex;
	private int _startIndex;
	private int _ContentLength;

	private Dictionary<int, int> _productCategoryLevelReqDict;

	private int _minSwipeValue;

	public DG.Tweening.Tweener rotateTween;
	#endregion
	
	#region Pin To Share
	private Texture2D _snapshotTex = null;
	private bool _forShareClub = false;
	private int _contestSubmissionCost;
	private bool _showLoading = false;
	
	private ICommand _contestCheatSubmitCommand;
	
	private ICommand _contestSubmitCommand;
	
	private ICommand _showSubmitPanelCommand;
	
	private ICommand _cancelSubmitPanelCommand;

	private ICommand _contestCancelSubmitCommand;
	
	private bool _showSubmitYesNoPanel = false;
	
	private string _contestSubmitMessage;
	#endregion
	
	#region Pin To Buy
	
	private ICommand _closeItemLockedPopupCommand;
	
	private ICommand _unlockOrDesignCommand;
	#endregion
	
	#region Pin To Download Snapshot
	
	private bool _showDownloadPanel;
	private bool _downloadAsTransparent;
	private bool _showSeparateLine;
	/// <summary>
	/// Public field holding a snapshot texture; replacing it raises no notification.
	/// </summary>
	public Texture2D SnapshotWithBlackBg;
	
	
	private ICommand _downloadCommand;
	
	private ICommand _saveImageCommand;
	#endregion

	#region Pin To Contest Snapshot

	private ICommand _contestSnapshotCommand;
	#endregion

	#region Public Properties

	// Used to trigger the screen to close
	private bool _triggerAutoClose = false;

	#endregion

	/// <summary>
	/// DOTween Sequence kept in a field so the running swipe sequence stays reachable after it
	/// starts.
	/// </summary>
	private DG.Tweening.Sequence _swipeSeq;
	private bool _isPlayingSwipeAnimation;

	/// <summary>
	/// The order matters: UserDataService is assigned first because the indicator is built from it,
	/// and Init runs before Callback is wired.
	/// </summary>
	public DressupViewModel(UserDataService userDataService)
	{
		UserDataService = userDataService;
		ContestIndicatorViewModel = new ContestIndicatorViewModel(UserDataService, ContestIndicatorPosition.Dressup);
		ContestIndicatorViewModel.Init();
		// Routes the indicator's callback into this view model, so its requirement "go" action is
		// handled by OnContestRequirementGoCallback.
		ContestIndicatorViewModel.Callback = OnContestRequirementGoCallback;
	}

	/// <summary>
	/// The setter raises a notification even when the text is unchanged.
	/// </summary>
	public string TitleBarText
	{
		get
		{
			return _titleBarText;
		}

		set
		{
			_titleBarText = value;
			RaisePropertyChanged(() => TitleBarText);
		}
	} 
	
	/// <summary>
	/// Reading the property lazily creates an empty collection without raising a notification;
	/// assigning a new collection replaces the instance and notifies, so bindings move to the new
	/// list. For example, the first read returns an empty list, and a later set to a filled list
	/// fires CategoryList once.
	/// </summary>
	public ObservableCollection<ElementViewModel> CategoryList 
	{
		get 
		{
			if (_dressupSubcategoryList == null)
            {
				_dressupSubcategoryList = new ObservableCollection<ElementViewModel>();
			}
			return _dressupSubcategoryList;
		}
		set
		{
			_dressupSubcategoryList = value;
			RaisePropertyChanged(() => CategoryList );
		}
	}
	
	/// <summary>
	/// Same lazy-create and notify-on-replace pattern as CategoryList.
	/// </summary>
	public ObservableCollection<ElementViewModel> BrandList 
	{
		get 
		{
			if (_brandList == null)
            {
				_brandList = new ObservableCollection<ElementViewModel>();
			}
			return _brandList;
		}
		set
		{
			_brandList = value;
			RaisePropertyChanged(() => BrandList );
		}
	}

	/// <summary>
	/// Same pattern: never returns null, and only replacing the collection raises
	/// DressupObjectList.
	/// </summary>
	public ObservableCollection<DressupElementViewModel> DressupObjectList 
	{
		get 
		{
			if (_dressupObjectList == null) 
            {
				_dressupObjectList = new ObservableCollection<DressupElementViewModel>();
			}
			return _dressupObjectList;
		}
		set
		{
			_dressupObjectList = value;
			RaisePropertyChanged(() => DressupObjectList);
		}
	}

	/// <summary>
	/// Lazily created like the other lists; item-level changes come from the ObservableCollection
	/// itself, while the property event fires only on replacement.
	/// </summary>
	public ObservableCollection<DailySpecialElementViewModel> TodaySpecialDressupObjectList
	{
		get 
		{
			if (_TodaySpecialDressupObjectList == null) 
            {
				_TodaySpecialDressupObjectList = new ObservableCollection<DailySpecialElementViewModel>();
			}
			return _TodaySpecialDressupObjectList;
		}
		set
		{
			_TodaySpecialDressupObjectList = value;
			RaisePropertyChanged(() => TodaySpecialDressupObjectList);
		}
	}

	public ObservableCollection<DailySpecialElementViewModel> OnSaleDressupObjectList
	{
		get 
		{
			if (_OnSaleDressupObjectList == null) 
            {
				_OnSaleDressupObjectList = new ObservableCollection<DailySpecialElementViewModel>();
			}
			return _OnSaleDressupObjectList;
		}
		set
		{
			_OnSaleDressupObjectList = value;
			RaisePropertyChanged(() => OnSaleDressupObjectList);
		}
	}
	
	/// <summary>
	/// The inequality check only gates the assignment, and the notification is raised on every set.
	/// Setting true when it is already true still fires UpdateSortButtons.
	/// </summary>
	public bool UpdateSortButtons
	{
		get { return _updateSortButtons; }
		set 
        {
			if (_updateSortButtons != value)
            {
				_updateSortButtons = value;
 			}
			RaisePropertyChanged(() => UpdateSortButtons);
		}
	}

	/// <summary>
	/// Notifies on every set, even when the value is unchanged, like UpdateSortButtons.
	/// </summary>
	public bool ChangeIconsInVipShop
	{
		get { return _changeIconsInVipShop; }
		set 
		{
			if (_changeIconsInVipShop != value)
			{
				_changeIconsInVipShop = value;
			}
			RaisePropertyChanged(() => ChangeIconsInVipShop);
		}
	}

	/// <summary>
	/// Notifies on every set, whether or not the value changed.
	/// </summary>
	public bool ShowVipShopDressupBg
	{
		get { return _showVipShopDressupBg; }
		set 
		{
			if (_showVipShopDressupBg != value)
			{
				_showVipShopDressupBg = value;
			}
			RaisePropertyChanged(() => ShowVipShopDressupBg);
		}
	}

	/// <summary>
	/// Notifies on every set, whether or not the value changed.
	/// </summary>
	public bool ShowDailyDressupBg
	{
		get { return _ShowDailyDressupBg; }
		set 
		{
			if (_ShowDailyDressupBg != value)
			{
				_ShowDailyDressupBg = value;
			}
			RaisePropertyChanged(() => ShowDailyDressupBg);
		}
	}

	public bool ShowWhiteDressupBg
	{
		get { return _ShowWhiteDressupBg; }
		set 
		{
			if (_ShowWhiteDressupBg != value)
			{
				_ShowWhiteDressupBg = value;
			}
			RaisePropertyChanged(() => ShowWhiteDressupBg);
		}
	}

	/// <summary>
	/// True when _dressupObjects is null or has zero items. With 3 objects it is false; with none,
	/// or before the list is assigned, it is true. Being read-only, it raises no notification of
	/// its own.
	/// </summary>
	public bool ShowNoExtraAssetWornLabel
	{
		get
		{
			return _dressupObjects != null ? _dressupObjects.Count == 0 : true;
		}
	}

	public string NoItemsOnScreenText
	{
		// Only the Worn tab gets the worn-specific message; every other tab, including None, gets
		// the generic one.
		get { return SelectedTab != DressupTabEnum.Worn ? "No items available" : "No extra items worn"; }
	}

	/// <summary>
	/// Assigns and notifies unconditionally, with no equality check.
	/// </summary>
	public bool IsSnapshotDownload {
		get {
			return this._isSnapshotDownload;
		}
		set {
			this._isSnapshotDownload = value;
			this.RaisePropertyChanged(() => this.IsSnapshotDownload);
		}
	}

	/// <summary>
	/// Stores any int and always notifies.
	/// </summary>
	public int LightMode
	{
		get 
		{
			return _LightMode;
		}
		set 
		{
			_LightMode = value;
			RaisePropertyChanged(() => LightMode);
		}
	}
	
	
	/// <summary>
	/// Setting this flag only stores it and notifies; it does not touch _contest.
	/// </summary>
	public bool IsContest
	{
		get
		{
			return _isContest;
		}
		set 
		{
			_isContest = value;
			RaisePropertyChanged(() => IsContest);
		}
	}
	
	/// <summary>
	/// Always raises TransparentBackgroundVisible, even when the value is the same.
	/// </summary>
	public bool TransparentBackgroundVisible
	{
		get
		{
			return this._transparentBackgroundVisible;
		}
		set
		{
			this._transparentBackgroundVisible = value;
			this.RaisePropertyChanged(() => TransparentBackgroundVisible);
		}
	}

    /// <summary>
    /// Always notifies, so a repeated assignment reaches bound listeners again.
    /// </summary>
    public bool EnableSecondSnapshotCamera
    {
        get
        {
            return _enableSecondSnapshotCamera;
        }
        set
        {
            _enableSecondSnapshotCamera = value;
            RaisePropertyChanged(() => EnableSecondSnapshotCamera);
        }
    }

	/// <summary>
	/// Notifies on every assignment, including a repeated one.
	/// </summary>
	public bool ScrollChange
	{
		get
		{
			return _scrollChange;
		}
		set
		{
			_scrollChange = value;
			RaisePropertyChanged(() => ScrollChange);
		}
	}
}
