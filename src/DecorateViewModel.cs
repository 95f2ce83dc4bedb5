/*
 * A view model for the decorate screen. It tracks which subview is showing (by type, by brand,
 * wallpaper, floor tile, expand or all furniture), builds the furniture-type and manufacturer tab
 * lists, and turns each selection, search or filter request into a BuildViewModel.OnShow call or a
 * FilterViewModel with the matching subview and index. Init must run first, since it creates
 * BuildViewModel, both tab collections and the capacity view model that nearly every other member
 * uses. Tab lock flags are recomputed whenever the user's level changes. Snapshot commands capture
 * a screen rect into a texture that the shared advice panel uploads and shares, and contest
 * shortcuts are replayed as the same selection calls.
 */
using System;
using System.Linq;
using System.Timers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;

using SellaZo.Models.DB;

using EvdaFen.Threading;
using Cirrious.CrossCore;

using SellaZo.Services;

using UnityEngine;

/// <summary>
/// Bound views follow CurrentSubview, State, the tab collections and the flags through the change
/// notifications their setters raise. Fields written directly, as Init and OnManufacturerSelected
/// do, raise no notification.
/// </summary>
public class DecorateViewModel : BaseNetworkViewModel
{
    /// <summary>
    /// Reset to true whenever furniture is hidden, on back and on close. OnFurnitureTypeSelected
    /// sets it to the inverse of the flag the capacity view model reports.
    /// </summary>
    private bool _CanRemoveButtonMoveDown = true;
    private bool _RemoveAllBtnEnabled = true;
    private  DecorateSubviewEnum  _currentSubview;

    private FurnitureCapacityViewModel _furnitureCapacityViewModel;

    private UIState _state;
    private bool _filterEnabled;
    private bool _IsSnapShot;
    private bool _isShowSortFilter;
    private ICommand _expandSortFilterCommand;
    private ICommand _openFilterCommand;
    private ICommand _closeSortFilterCommand;
    private ObservableCollection<ElementViewModel> _manufacturers;
    private ObservableCollection<ElementViewModel> _furnitureTypes;
    private ICommand _hideFurnitureCommand;
    /// <summary>
    /// Holds a manufacturer id rather than a list position: 0 is the "all" tab, and Init sets -1
    /// before any choice is made. SelectedManufacturerId reads and writes this same field.
    /// </summary>
    private int _selectedManufacturerIndex;
    private ICommand _backCommand;
    private ICommand _doneCommand;
    private Texture2D _boutiqueSnapshotTexture;

    /// <summary>
    /// The current value picks which FilterListType _openFilter uses and which index OnSearch and
    /// ResetSearch pass to BuildViewModel.OnShow.
    /// </summary>
    public enum DecorateSubviewEnum
    {
        None,
        BuildFurnitureByType,
        BuildFurnitureByManufacturer,
        BuildWallpaper,
        BuildFloorTile,
        BuildExpand,
        BuildAllFurniture
    }

    public DecorateViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
    }

    public DecorateSubviewEnum CurrentSubview
    {
        get { return _currentSubview; }
        set
        {
            _currentSubview = value;
            RaisePropertyChanged(() => CurrentSubview);
        }
    }

    public FurnitureCapacityViewModel FurnitureCapacityViewModel
    {

        get
        {
            return _furnitureCapacityViewModel;
        }
        set
        {
            _furnitureCapacityViewModel = value;

            RaisePropertyChanged(() => FurnitureCapacityViewModel);
        }
    }

    public BuildViewModel BuildViewModel
    {
        get;
        protected set;
    }

    /// <summary>
    /// FurnitureGroups shows the tab lists; Furniture shows the items of one chosen group.
    /// </summary>
    public enum UIState
    {
        FurnitureGroups = 0,
        Furniture,
    }
    public UIState State
    {
        get
        {
            return _state;
        }
        set
        {
            // The notification is raised even when the value is unchanged, so assigning the
            // current state still refreshes bound views.
            if (_state != value)
            {
                _state = value;
            }
            RaisePropertyChanged(() => State);
        }
    }

    public AskForAdviceViewModel AskForAdvice { get; set; }

    public bool CanRemoveButtonMoveDown
    {
        get
        {
            return _CanRemoveButtonMoveDown;
        }
        set
        {
            _CanRemoveButtonMoveDown = value;
            RaisePropertyChanged(() => CanRemoveButtonMoveDown);
        }
    }

    public bool FilterEnabled
    {
        get
        {
            return _filterEnabled;
        }
        set
        {
            _filterEnabled = value;
            RaisePropertyChanged(() => FilterEnabled);
        }
    }

    public bool IsSnapShot
    {
        get
        {
            return _IsSnapShot;
        }
        set 
        { 
            _IsSnapShot = value; 
            RaisePropertyChanged(() => IsSnapShot); 
        }
    }

    public bool RemoveAllBtnEnabled
    {
        get
        {
            return _RemoveAllBtnEnabled;
        }
        set
        {
            _RemoveAllBtnEnabled = value; 
            RaisePropertyChanged(() => RemoveAllBtnEnabled); 
        }
    }

    public bool IsShowSortFilter
    {
        get { return _isShowSortFilter; }
        set
        {
            _isShowSortFilter = value;
            RaisePropertyChanged(() => IsShowSortFilter);
        }
    }

    public ICommand ExpandSortFilterCommand
    {
        // Each command is built once on first access and then cached in its field.
        get { return _expandSortFilterCommand ?? (_expandSortFilterCommand = new MvxCommand(_expandSortFilter)); }
    }
    private void _expandSortFilter()
    {
        IsShowSortFilter = !IsShowSortFilter;
    }
    public ICommand OpenFilterCommand
    {
        get { return _openFilterCommand ?? (_openFilterCommand = new MvxCommand(_openFilter)); }
    }
    /// <summary>
    /// Closes the sort panel before opening the filter. Manufacturer maps to Brand, wallpaper and
    /// floor tile to WallandTile, all furniture to AllFurniture. Every other subview, including
    /// BuildFurnitureByType, BuildExpand and None, maps to Other.
    /// </summary>
    private void _openFilter()
    {
        CloseSortFilter();
        FilterViewModel.Parameters param;
        if (CurrentSubview == DecorateSubviewEnum.BuildFurnitureByManufacturer)
        {
            param = new FilterViewModel.Parameters();
            param.PositionType = FilterPosition.DecorateView;
            param.ListType = FilterListType.Brand;
            ShowViewModel<FilterViewModel>(param);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildWallpaper || CurrentSubview == DecorateSubviewEnum.BuildFloorTile)
        {
            param = new FilterViewModel.Parameters();
            param.PositionType = FilterPosition.DecorateView;
            param.ListType = FilterListType.WallandTile;
            ShowViewModel<FilterViewModel>(param);
        }
        else if(CurrentSubview == DecorateSubviewEnum.BuildAllFurniture)
        {
            param = new FilterViewModel.Parameters();
            param.PositionType = FilterPosition.DecorateView;
            param.ListType = FilterListType.AllFurniture;
            ShowViewModel<FilterViewModel>(param);
        }
        else
        {
            param = new FilterViewModel.Parameters();
            param.PositionType = FilterPosition.DecorateView;
            param.ListType = FilterListType.Other;
            ShowViewModel<FilterViewModel>(param);
        }
    }
    public ICommand CloseSortFilterCommand
    {
        get { return _closeSortFilterCommand ?? (_closeSortFilterCommand = new MvxCommand(CloseSortFilter)); }
    }
    public void CloseSortFilter()
    {
        if (IsShowSortFilter) { IsShowSortFilter = false; }
    }

    /// <summary>
    /// The height is a fixed share of the screen height and the width follows the snapshot aspect.
    /// The rect is centred horizontally and offset from the top. Example: a 1280x720 screen with a
    /// 4:3 snapshot size gives height 720*700/800 = 630, width 630*4/3 = 840, x = (1280-840)/2 =
    /// 220 and y = 720*89/800 = 80.1.
    /// </summary>
    public Rect BoutiqueSnapshotRect
    {
        get
        {
            float width = ContestService.BoutiqueSnapshotSize.x;
            float height = ContestService.BoutiqueSnapshotSize.y;
            // Used only as a ratio against 800, so the result scales with Screen.height and is
            // never a fixed width.
            var standardRectWidth = 700f;
            var standardRectAspect = width / height;
            var standardRectHeight = Screen.height * (standardRectWidth / 800f);
            var realHeight = standardRectHeight;
            var realWidth = realHeight * standardRectAspect;

            var diff = (Screen.width - realWidth) / 2;
            var yOffset = Screen.height * 89f / 800f;
            var rect = new Rect(diff, yOffset, realWidth, realHeight);
            return rect;
        }
    }

    /// <summary>
    /// Modes 0, 1 and 2 select UITabGroup 1, 2 and 3; any other mode selects top-level types
    /// (ParentFurnitureTypeId 0). Each result is sorted by Order. A new collection replaces the old
    /// one, so the lock flags UpdateLockedGroupStates set on the old items are gone until it runs
    /// again.
    /// </summary>
    public void InitFurnitureType(int mode = 0)
    {
        FurnitureTypes = new ObservableCollection<ElementViewModel>();

        List<FurnitureType> types;
        if (mode == 0)
        {
            types = UserDataService.FurnitureTypeList.Where(x => x.UITabGroup == 1).OrderBy(x => x.Order).ToList();
        }
        else if (mode == 1)
        {
            types = UserDataService.FurnitureTypeList.Where(x => x.UITabGroup == 2).OrderBy(x => x.Order).ToList();
        }
        else if (mode == 2)
        {
            types = UserDataService.FurnitureTypeList.Where(x => x.UITabGroup == 3).OrderBy(x => x.Order).ToList();
        }
        else
        {
            types = UserDataService.FurnitureTypeList.Where(x => x.ParentFurnitureTypeId == 0).OrderBy(x => x.Order).ToList();
        }
        // Only mode 0 gets the "all" entry with index 0, which OnFurnitureTypeSelected treats as
        // BuildAllFurniture.
        if (mode == 0)
        {
            FurnitureTypes.Add(new ElementViewModel(0, OnFurnitureTypeSelected, "category_all", null));
        }

        if (mode == 0)
        {
            // The expand entry uses index -1, the value OnFurnitureTypeSelected maps to
            // BuildExpand. Its DisplayText is the expand boutique name, which
            // UpdateLockedGroupStates matches on.
            if (!GameController.Instance.IsExpandBoutiqueLocked && UserDataService.HasNextExpandBoutiqueLevel(GameController.Instance.CurrentBoutiqueId))
            {
                FurnitureTypes.Add(new ElementViewModel(-1, OnFurnitureTypeSelected, FurnitureType.ExpandImagePath, GameController.Instance.ExpandBoutiqueName));
            }
        }

        foreach (FurnitureType type in types)
        {
            // Types with Order 0 are left out of the tab list.
            if (type.Order == 0)
            {
                continue;
            }
            ElementViewModel temp = new ElementViewModel(type.FurnitureTypeId, OnFurnitureTypeSelected, type.FurnitureImagePath, type.DisplayName);
            FurnitureTypes.Add(temp);
        }
    }

    /// <summary>
    /// _hideFurniture also sets FurnitureGroups, tells BuildViewModel to hide, clears the subview
    /// and hides the capacity panel.
    /// </summary>
    public void ResetUIState()
    {
        State = UIState.FurnitureGroups;
        HideFurnitureCommand.Execute(null);
    }

    /// <summary>
    /// Order matters. BuildViewModel is subscribed to before its Init, so filter events raised
    /// during that Init already reach FilterEnabled. UpdateLockedGroupStates runs only after both
    /// tab collections are filled, because it iterates them.
    /// </summary>
    public void Init()
    {
        System.Diagnostics.Stopwatch wt = new System.Diagnostics.Stopwatch();
        wt.Start();


        BuildViewModel = new BuildViewModel(UserDataService, this);

        BuildViewModel.OnAssetsFiltered += OnAssetsFiltered;

        BuildViewModel.Init();

        InitFurnitureType();

        Manufacturers = new ObservableCollection<ElementViewModel>();
        Manufacturers.Add(new ElementViewModel(0, OnManufacturerSelected, "category_all", null));
        // The "all" manufacturer tab has id 0; OnManufacturerSelected treats that id as
        // BuildAllFurniture.
        Manufacturers.ElementAt(0).ChangeColor(Color.black);

        foreach (Manufacturer temp in UserDataService.ManufacturerList)
        {
            // Manufacturers with id 5 or 6 are skipped, and so is any with an Order of 0 or less.
            if (temp.ManufacturerId == 5 || temp.ManufacturerId == 6)
            {
                continue;
            }
            if (temp.Order > 0)
            {
                Manufacturers.Add(new ElementViewModel(temp.ManufacturerId, OnManufacturerSelected, temp.ManufacturerImagePath, null));
            }
        }

        UpdateLockedGroupStates();

        State = UIState.FurnitureGroups;
        // Starting at -1 means the first selection of any id, including 0, differs from the stored
        // value and is taken.
        SelectedManufacturerId = -1;

        // A weak subscription to UserLevel re-runs the lock computation on every level change.
        // AddDisposable ties its lifetime to this view model.
        AddDisposable(UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserLevel, _updateManufacturerLockedState));

        // Assigned through the field, so no change notification is raised for
        // FurnitureCapacityViewModel here.
        _furnitureCapacityViewModel = new FurnitureCapacityViewModel(UserDataService);
        CanRemoveButtonMoveDown = true;

        // The main menu's AskForAdvice instance is shared, not a separate copy; OnEnter points its
        // send callback at this view model.
        AskForAdvice = GameController.Instance.MainMenuViewModel.AskForAdvice;

        IsShowSortFilter = false;

        wt.Stop();
    }

    /// <summary>
    /// Disables the advice panel, then uploads the current snapshot texture stamped with
    /// UnbiasedTime. On success the returned URL becomes the original path and the thumbnail path
    /// is empty. On failure only a network alert with a no-op callback is shown and
    /// OnSendAdviceFinish is not called, so LoadStatus stays as it was and the panel stays
    /// disabled.
    /// </summary>
    private void OnSendAdvice(string content)
    {
        AskForAdvice.Enabled = false;
        string uploadDate = UnbiasedTime.Instance.Now().ToString();
        GameController.Instance.ContestService.UploadImage(BoutiqueSnapshotTexture, uploadDate, false, (success, url) =>
        {
            if (success)
            {
                OnSendAdviceFinish(LoadingStatus.SUCCESS, url, string.Empty);
            }
            else
            {
                ShowAlert(AlertFactory.CreateNetworkProblemAlert(), () => { });
            }
        });
    }

    /// <summary>
    /// Resets LoadStatus to IDLE before reporting. On success the share command gets one string
    /// joined with ";;": final text "Nice" and URL "u" give "Nice;;u;;" when the thumbnail path is
    /// empty.
    /// </summary>
    private void OnSendAdviceFinish(LoadingStatus status, string orgPath, string thumbPath)
    {
        LoadStatus = LoadingStatus.IDLE;
        if (status == LoadingStatus.SUCCESS)
        {
            GameController.Instance.StatusBarViewModel.ShareBoutiqueCommand.Execute(AskForAdvice.FinalText + ";;" + orgPath + ";;" + thumbPath);
            ShowAlert(AlertFactory.CreateCustomAlert("SUBMITTED", string.Empty));
        }
        else
        {
            ShowAlert(AlertFactory.CreateCustomAlert("Upload failed", "Pleade try again later..."));
        }
    }

    public ObservableCollection<ElementViewModel> Manufacturers
    {
        get { return _manufacturers; }
        set
        {
            _manufacturers = value;
            RaisePropertyChanged(() => Manufacturers);
        }
    }
    public ObservableCollection<ElementViewModel> FurnitureTypes
    {
        get
        {
            return _furnitureTypes;
        }
        set
        {
            _furnitureTypes = value;
            RaisePropertyChanged(() => FurnitureTypes);
        }
    }

    public ICommand HideFurnitureCommand
    {
        get
        {
            return _hideFurnitureCommand ?? (_hideFurnitureCommand = new MvxCommand(_hideFurniture));
        }
    }

    /// <summary>
    /// Relies on Init having created BuildViewModel and the capacity view model. DoClose,
    /// ResetUIState and HideFurnitureCommand all go through here.
    /// </summary>
    private void _hideFurniture()
    {
        State = UIState.FurnitureGroups;
        BuildViewModel.OnHide();

        CurrentSubview = DecorateSubviewEnum.None;

        CanRemoveButtonMoveDown = true;

        _furnitureCapacityViewModel.Hide();
    }

    /// <summary>
    /// Handler for BuildViewModel.OnAssetsFiltered; it mirrors the filter state into a bindable
    /// flag.
    /// </summary>
    public void OnAssetsFiltered(bool filterEnabled)
    {
        FilterEnabled = filterEnabled;
    }

    /// <summary>
    /// Passes true as the fourth argument to mark a search. The index comes from the subview: the
    /// stored manufacturer id, 0 for wallpaper and floor tile, or
    /// BuildViewModel.SelectedFurnitureTypeIndex for by-type. BuildAllFurniture, BuildExpand and
    /// None make no call.
    /// </summary>
    public void OnSearch(string searchStr)
    {
        if (CurrentSubview == DecorateSubviewEnum.BuildFurnitureByManufacturer)
        {
            BuildViewModel.OnShow(CurrentSubview, _selectedManufacturerIndex, 0, true, searchStr);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildWallpaper)
        {
            BuildViewModel.OnShow(CurrentSubview, 0, 0, true, searchStr);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildFloorTile)
        {
            BuildViewModel.OnShow(CurrentSubview, 0, 0, true, searchStr);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildFurnitureByType)
        {
            BuildViewModel.OnShow(CurrentSubview, BuildViewModel.SelectedFurnitureTypeIndex, 0, true, searchStr);
        }
    }

    /// <summary>
    /// Uses the same subview-to-index mapping as OnSearch, but passes false and an empty string to
    /// reload the list without a search term.
    /// </summary>
    public void ResetSearch()
    {
        if (CurrentSubview == DecorateSubviewEnum.BuildFurnitureByManufacturer)
        {
            BuildViewModel.OnShow(CurrentSubview, _selectedManufacturerIndex, 0, false, string.Empty);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildWallpaper)
        {
            BuildViewModel.OnShow(CurrentSubview, 0, 0, false, string.Empty);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildFloorTile)
        {
            BuildViewModel.OnShow(CurrentSubview, 0, 0, false, string.Empty);
        }
        else if (CurrentSubview == DecorateSubviewEnum.BuildFurnitureByType)
        {
            BuildViewModel.OnShow(CurrentSubview, BuildViewModel.SelectedFurnitureTypeIndex, 0, false, string.Empty);
        }
    }

	/// <summary>
	/// The getter of SelectedManufacturerId reads the same field, so the id is stored only when it
	/// changes. It is written straight to the field, so no notification is raised. Example: id 3
	/// shows manufacturer 3 by brand; id 0 switches the subview to BuildAllFurniture and shows
	/// everything.
	/// </summary>
	public void OnManufacturerSelected(int manufacturerId)
	{
        if (manufacturerId != SelectedManufacturerId)
        {
            _selectedManufacturerIndex = manufacturerId;
        }
        State = UIState.Furniture;
        CurrentSubview = DecorateSubviewEnum.BuildFurnitureByManufacturer;

        if (_selectedManufacturerIndex != 0)
        {
            BuildViewModel.OnShow(CurrentSubview, _selectedManufacturerIndex, 0, false, string.Empty);
        }
        else
        {
            CurrentSubview = DecorateSubviewEnum.BuildAllFurniture;
            BuildViewModel.OnShow(DecorateSubviewEnum.BuildAllFurniture, 0, 0, false, string.Empty);
        }
	}

    /// <summary>
    /// The ids of the types named "wallpaper" and "floor_tile" are looked up on every call. First
    /// throws InvalidOperationException if either name is absent. -1 opens the expand view; any
    /// other negative id changes no subview and makes no OnShow call, but still sets State and
    /// shows the capacity panel; 0 shows all furniture; a positive id shows that type.
    /// </summary>
    public void OnFurnitureTypeSelected(int type)
    {
        if (type == UserDataService.FurnitureTypeList.Where(x => x.Name == "wallpaper").First().FurnitureTypeId)
        {
            CurrentSubview = DecorateSubviewEnum.BuildWallpaper;
            BuildViewModel.OnShow(CurrentSubview, 0, 0, false, string.Empty);
        }
        else if (type == UserDataService.FurnitureTypeList.Where( x => x.Name == "floor_tile").First().FurnitureTypeId)
        {
            CurrentSubview = DecorateSubviewEnum.BuildFloorTile;
            BuildViewModel.OnShow(CurrentSubview, 0, 0, false, string.Empty);
        }
        else if (type < 0)
        {
            if(type == -1)
            {
                CurrentSubview = DecorateSubviewEnum.BuildExpand;
                BuildViewModel.OnShow(CurrentSubview, 0, 0, false, string.Empty);
            }
        }
        else
        {
            if (type == 0)
            {
                CurrentSubview = DecorateSubviewEnum.BuildAllFurniture;
                BuildViewModel.OnShow(CurrentSubview, 0, 0, false, string.Empty);
            }
            else
            {
                CurrentSubview = DecorateSubviewEnum.BuildFurnitureByType;
                BuildViewModel.OnShow(CurrentSubview, type, 0, false, string.Empty);
            }
        }

        State = UIState.Furniture;

        // The capacity panel is shown for the same id. When its callback reports true, the remove
        // button is kept from moving down.
        _furnitureCapacityViewModel.Show(type, (enabled) =>
        {
            CanRemoveButtonMoveDown = !enabled;
        });
    }

    public int SelectedManufacturerId
    {
        get
        {
            return _selectedManufacturerIndex;
        }
        set
        {
            _selectedManufacturerIndex = value;
            RaisePropertyChanged(() => SelectedManufacturerId);
        }
    }

    /// <summary>
    /// Clears the remove-button flag and hides the capacity panel before calling CancelBuild.
    /// </summary>
    public ICommand BackCommand
    {
        get
        {
            return _backCommand ?? (_backCommand = new MvxCommand(() =>
            {
                CanRemoveButtonMoveDown = true;
                _furnitureCapacityViewModel.Hide();
                CancelBuild();
            }));
        }
    }

    public void CancelBuild()
    {
    }

    public void UpdateFurnitureStates()
    {
    }

    /// <summary>
    /// Furniture is hidden only when in Furniture state, but the capacity panel, remove flag and
    /// sort panel are reset in every case before base.DoClose decides the result.
    /// </summary>
    protected override bool DoClose()
    {
        if (State == UIState.Furniture)
        {
            _hideFurniture();
        }
        CanRemoveButtonMoveDown = true;
        _furnitureCapacityViewModel.Hide();
        

        if (IsShowSortFilter)
        {
            IsShowSortFilter = false;
        }

        return base.DoClose();
    }

    /// <summary>
    /// Turns off the status bar's share button before closing.
    /// </summary>
    public void OnLeave()
    {
        GameController.Instance.StatusBarViewModel.SetShareBoutiqueBtn(false);
        CloseCommand.Execute(null);
    }

    /// <summary>
    /// Must run before the advice panel is used from this screen, because it routes the panel's
    /// send action to OnSendAdvice. The button text is built from the club display name, and lock
    /// flags are refreshed on entry.
    /// </summary>
    public void OnEnter(){
        AskForAdvice.OnSendAdvice = this.OnSendAdvice;
        AskForAdvice.DefaultText = "Like this boutique?";
        AskForAdvice.DefaultBtnText = string.Format("Share to {0}", ClubService.MyClubInfo.ClubDisplayName);

        _updateManufacturerLockedState();
    }

    public ICommand DoneCommand
    {
        get
        {
            // StateService is resolved from the Mvx container each time the command runs.
            return _doneCommand ?? (_doneCommand = new MvxCommand(() =>
            {
                Mvx.Resolve<StateService>().GoToNormalState();
            }));
        }
    }

    /// <summary>
    /// Only a positive quest id shows the locked popup; 0 or a negative id means no quest gates the
    /// item.
    /// </summary>
    private void _checkDisplayQuestLockedPopup(int questId)
    {
        if (questId > 0)
        {
            ShowAlert(AlertFactory.CreateLockedByQuestPopup(GameController.Instance.QuestService.GetQuestTitle(questId)));
        }
    }

    /// <summary>
    /// Looks the id up in the wallpaper, floor tile or furniture store according to typeId, and
    /// shows the quest popup if the user has not unlocked the item. It then sets the target element
    /// and opens the type whether the item is locked or not. An id with no match gives null and no
    /// popup.
    /// </summary>
    public void ChooseFurnitureType(int typeId, int id)
    {
        Furniture targetItem = null;
        Wallpaper targetWallpaper = null;
        FloorTile targetFloorTile = null;
        if (typeId == UserDataService.FurnitureTypeList.Where(x => x.Name == "wallpaper").First().FurnitureTypeId)
        {
            targetWallpaper = UserDataService.GetWallpaper(id);
            if (targetWallpaper !=null && !GameController.Instance.UserDataService.HasUserUnlockItem(targetWallpaper))
            {
                _checkDisplayQuestLockedPopup(targetWallpaper.UnlockQuestId);
            }
        }
        else if (typeId == UserDataService.FurnitureTypeList.Where(x => x.Name == "floor_tile").First().FurnitureTypeId)
        {
            targetFloorTile = UserDataService.GetFloorTile(id);
            if (targetFloorTile != null && !GameController.Instance.UserDataService.HasUserUnlockItem(targetFloorTile))
            {
                _checkDisplayQuestLockedPopup(targetFloorTile.UnlockQuestId);
            }
        }
        else
         {
            targetItem = UserDataService.GetFurniture(id);
            if (targetItem != null && !GameController.Instance.UserDataService.HasUserUnlockItem(targetItem))
            {
                _checkDisplayQuestLockedPopup(targetItem.UnlockQuestId);
            }
        }

        BuildViewModel.TargetDecorateElementId = id;
        OnFurnitureTypeSelected(typeId);
    }

    /// <summary>
    /// Sets the target element before selecting, so BuildViewModel has it when OnShow runs.
    /// </summary>
    public void ChooseManufacturer(int manuId, int id)
    {
        BuildViewModel.TargetDecorateElementId = id;
        OnManufacturerSelected(manuId);
    }

    /// <summary>
    /// Has the PropertyChanged handler shape so it works as the WeakSubscribe callback, and with
    /// its defaults it can also be called directly.
    /// </summary>
    private void _updateManufacturerLockedState(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        UpdateLockedGroupStates();
    }

    /// <summary>
    /// 根據 user level 判斷是否鎖住
    /// </summary>
    public void UpdateLockedGroupStates()
    {
        // Every manufacturer tab is unlocked unconditionally; only furniture-type tabs are gated
        // below.
        var boutiqueId = GameController.Instance.CurrentBoutiqueId;
        foreach (var manu in Manufacturers)
        {
            manu.IsLocked = false;
        }

        // Furniture Type
        {
            // Maps a furniture type id to its minimum level. Types missing from it fall back to a
            // requirement of 80.
            var dict = UserDataService.GetFurnitureTypeMinLevelRequirementDict();

            foreach (var furType in FurnitureTypes)
            {
                int furnitureTypeId = furType.Index;
                int unlockLevel = 80; 
                if (dict.ContainsKey(furnitureTypeId))
                {
                    unlockLevel = dict[furnitureTypeId];
                }

                // Negative indexes skip the level rule. Only the entry whose text contains the
                // expand boutique name is changed: it is unlocked when the next boutique level is
                // unlocked, locked with that level's "Lv." text otherwise, and locked as "MAX
                // LEVEL." when there is no next level.
                if (furType.Index < 0)
                {
                    if(furType.DisplayText.Contains(GameController.Instance.ExpandBoutiqueName))
                    {
                        ExpandBoutique nextLevelBoutique = UserDataService.GetNextLevelBoutiqueByBoutiqueId(GameController.Instance.CurrentBoutiqueId);
                        if (nextLevelBoutique != null)
                        {
                            if (UserDataService.HasExpandBoutiqueUnlocked(nextLevelBoutique))
                            {
                                furType.IsLocked = false;
                            }
                            else
                            {
                                furType.IsLocked = true;
                                furType.LockText = string.Format("Lv. {0}", nextLevelBoutique.UnlockLevel);
                            }
                        }
                        else
                        {
                            furType.IsLocked =true;
                            furType.LockText = string.Format("MAX LEVEL.");
                        }
                    }
                    continue;
                }

                // Either the level requirement or any unlocked furniture in the category unlocks a
                // tab. Example: level 12, requirement 15 and nothing unlocked gives locked with
                // "Lv. 15".
                if (UserDataService.UserData.UserLevel >= unlockLevel)
                {
                    furType.IsLocked = false;
                }
                else if (UserDataService.HasUnlockedFurnitureInCategory(furType.Index))
                {
                    furType.IsLocked = false;
                }
                else
                {
                    furType.IsLocked = true;
                    furType.LockText = string.Format("Lv. {0}", unlockLevel);
                }

                // "ALL" category
                if (furType.Index == 0)
                {
                    // The "all" tab is forced unlocked after the checks above, whatever the level
                    // rule decided.
                    furType.IsLocked = false;
                }
            }
        }
    }

    public Texture2D BoutiqueSnapshotTexture
    {
        get {
            return _boutiqueSnapshotTexture; 
        }
        set {
            _boutiqueSnapshotTexture = value;
            RaisePropertyChanged(() => BoutiqueSnapshotTexture);
        }
    }

    public ICommand SnapshotBackCommand
    {
        get
        {
            // A new command is built on every access instead of being cached.
            return new MvxCommand(() =>
            {
                IsSnapShot = false;
            });
        }
    }

    public ICommand SnapshotSnapCommand
    {
        get
        {
            // Other cameras are hidden before the capture, and both the success and failure
            // callbacks restore them first. On success the texture goes to this view model and the
            // advice panel, and the panel is enabled.
            return new MvxCommand(() =>
            {
                System.Action restoreCameras = HideAllOtherCameras();
                GameController.Instance.ScreenCapturer.CaptureScreen(BoutiqueSnapshotRect,
                (tex) =>
                {
                    restoreCameras();
                    BoutiqueSnapshotTexture = tex;
                    AskForAdvice.Texture = tex;
                    AskForAdvice.Enabled = true;
                },
                () =>
                {
                    restoreCameras();
                    ShowAlert(AlertFactory.Create("Snapshot fail", "Snapshot fail"));
                }
                );
            });
        }
    }

    public ICommand RemoveAllCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                // Asks for confirmation showing the idle furniture count. On confirm, both
                // collection views are switched to normal mode before all furniture is removed.
                ShowAlert(AlertFactory.CreateRemoveAllFurnitureAlert(GameController.Instance.FurnitureService.getIdleFurnitureNumber()),
                () => {
                    Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
                    Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
                    GameController.Instance.FurnitureService.RemoveAllFurniture();
                }, null);
            });
        }
    }

    /// <summary>
    /// Disables every camera except the capture camera, recording each one's enabled state. The
    /// capture camera keeps its enabled state but is set to clear to transparent black, and its old
    /// clear flags and background are saved. The returned action restores those saved values and
    /// should be called once after the capture.
    /// </summary>
    private System.Action HideAllOtherCameras()
    {
        Camera currentCamera = GameController.Instance.ScreenCapturer.GetComponent<Camera>();
        Dictionary<Camera, bool> enableStates = new Dictionary<Camera, bool>();
        CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        Color backgroundColor = new Color(0, 0, 0, 1);

        foreach (var c in Camera.allCameras)
        {
            if (c != currentCamera)
            {
                enableStates[c] = c.enabled;
                c.enabled = false;
            }
            else
            {
                enableStates[c] = c.enabled;
                clearFlags = c.clearFlags;
                backgroundColor = c.backgroundColor;
                c.clearFlags = CameraClearFlags.SolidColor;
                c.backgroundColor = new Color(0, 0, 0, 0);
            }
        }


        return () =>
        {
            foreach (var kv in enableStates)
            {
                var c = kv.Key;
                if (c != currentCamera)
                {
                    c.enabled = kv.Value;
                }
                else
                {
                    c.clearFlags = clearFlags;
                    c.backgroundColor = backgroundColor;
                }
            }
        };
    }

    /// <summary>
    /// The direct cast throws for an object of another type; null passes the cast and is ignored.
    /// When a shortcut is present, it opens the decorate state if the tab is closed, or backs out
    /// of Furniture state if it is open.
    /// </summary>
    public void OnContestRequirementGoCallback(object obj)
    {
        ContestRequirementGoParameter param = (ContestRequirementGoParameter)obj;
        if (param != null)
        {
            if (param.ShortcutCondition != null)
            {
                if (!GameController.Instance.IsDecorateTabOpen)
                {
                    StateService.Instance.GoToDecorateState();
                }
                else
                {
                    if (State != UIState.FurnitureGroups)
                    {
                        BuildViewModel.BackCommand.Execute(null);
                    }
                }
                // The selection is queued on the main-thread dispatcher rather than run inline,
                // after the state change above has been requested.
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(()=>{
                    _contestRequirementGoHandling(param.ShortcutCondition);
                });
            }
        }
    }
    private void _contestRequirementGoHandling(ContestRequirementContent condition)
    {
        // A positive IntValue wins; otherwise IntValueOr is used. Example: IntValue 0 and
        // IntValueOr 42 give 42.
        int val = condition.IntValue <= 0 ? condition.IntValueOr : condition.IntValue;
        switch (condition.Label)
        {
            case "Furniture":
                Furniture furniture = UserDataService.GetFurniture(val);
                if (furniture != null)
                {
                    ChooseFurnitureType(furniture.FurnitureTypeId, furniture.FurnitureId);
                }
                break;
            case "Wallpaper":
                Wallpaper wallpaper = UserDataService.GetWallpaper(val);
                if (wallpaper != null)
                {
                    // The literals 10 and 9 are compared against the ids looked up by name in
                    // ChooseFurnitureType, so they reach the wallpaper or floor tile branch only
                    // when they equal those ids.
                    ChooseFurnitureType(10, wallpaper.WallpaperId);
                }
                break;
            case "FloorTile":
                FloorTile floorTile = UserDataService.GetFloorTile(val);
                if (floorTile != null)
                {
                    ChooseFurnitureType(9, floorTile.FloorTileId);
                }
                break;
            case "Brand":

                Manufacturer man = UserDataService.GetManufacturer(val);
                if (man != null)
                {
                    // Element id 0 is set as the target, and the brand's id is passed on.
                    ChooseManufacturer(man.ManufacturerId, 0);
                }
                break;
            case "Collection":
                MysterySet set = GameController.Instance.MysteryService.GetMysterySetById(val);
                if (set != null)
                {
                    // A set the user has not unlocked opens the mystery panel; an unlocked set
                    // opens all furniture.
                    if (!GameController.Instance.MysteryService.UnlockedMysterySet.ContainsKey(set))
                    {
                        GameController.Instance.MainMenuViewModel.ShowMysteryPanel(set.MysterySetId);
                    }
                    else
                    {
                        ChooseFurnitureType(0, 0);
                    }
                }
                break;
            case "Deal":
                // A user deal that is active leaves decorate, queues the special deal popup and
                // enters popup state. A user deal that is inactive does nothing. Any other value
                // opens all furniture.
                if (UserDataService.IsUserSpecialDeal(val))
                {
                    if(GameController.Instance.SpecialDealService.IsActiveDeal(val))
                    {
                        // change state to queueing mode
                        StateService.Instance.GoToNormalState();

                        GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
                        StateService.Instance.GoToPopupState();
                    }
                }
                else
                {
                    ChooseFurnitureType(0, 0);
                }
                break;
            case "Type":
                // An unknown type id gives null and nothing is opened.
                FurnitureType furtype = UserDataService.GetFurnitureType(val);
                if (furtype != null)
                {
                    ChooseFurnitureType(furtype.FurnitureTypeId, 0);
                }
                break;
            // The Color, feature and any unlisted labels take no action.
            case "Color":
                break;
            case "feature":
                break;
            default:
                break;
        }
    }
}
