/*
 * Backs the screen where products are browsed, designed and ordered into shop slots, as an
 * MvvmCross view model bound to a Unity view. Init must run first. It builds the design popup and
 * the asset panel, hooks the panel's category, brand, product, sort and filter events, and
 * subscribes to user level changes so lock states refresh. Tapping a product either stages it for
 * design through ProductToDesign or shows it through DisplayedAsset; the order, design and stock
 * commands then spend currency or place it. Deep links (ChooseProduct, ChooseBrand,
 * ChooseCategory, contest shortcuts) open a tab and scroll the recycled item list through
 * SetContentIndex, and OnFinishScrollToIndex completes the selection afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using UnityEngine;

using Cirrious.CrossCore;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;

using EvdaFen.Services.Chartboost;
using EvdaFen.Services.Polljoy;
using SellaZo.Models.DB;
using SellaZo.Services;

/// <summary>
/// Most screen state lives here and in AssetPanel. SlotPanel is assigned from outside and is read
/// when ordering and closing, so it has to be set before those run.
/// </summary>
public class OrderViewModel : BaseViewModel
{ 
    #region services

    /// <summary>
    /// Only stores the service. The popup and the panels stay null until Init builds them.
    /// </summary>
    public OrderViewModel(UserDataService userDataService)
    {
        this.UserDataService = userDataService;
    }

    #endregion

    #region notifyable

    /// <summary>
    /// Holds the design popup. The ProductToDesign setter writes into it, so it must exist before
    /// any product is staged.
    /// </summary>
    private DesignPopupViewModel _designPopupViewModel = null;
    public DesignPopupViewModel DesignPopupViewModel
    {
        get
        {
            return _designPopupViewModel;
        }
        // Raises the change even when the same instance is assigned again, so bound views refresh
        // on every set.
        set
        {
            if (_designPopupViewModel != value)
            {
                _designPopupViewModel = value;
            }

            RaisePropertyChanged(() => DesignPopupViewModel);
        }
    }

    private Product _ProductToDesign = null;
    public Product ProductToDesign
    {
        get { return _ProductToDesign; }
        // Passes the product to the popup before raising the change, so the popup already holds it
        // when the view reacts. This throws if Init has not yet created DesignPopupViewModel.
        set
        {
            _ProductToDesign = value;

            DesignPopupViewModel.Product = value;

            RaisePropertyChanged(() => ProductToDesign);
        }
    }

    /// <summary>
    /// True while the sort panel is open. Opening the filter, choosing a product and closing the
    /// screen all set it back to false.
    /// </summary>
    private bool _isShowSortFilter = false;
    public bool IsShowSort
    {
        get { return _isShowSortFilter; }
        set
        {
            _isShowSortFilter = value;
            RaisePropertyChanged(() => IsShowSort);
        }
    }

    /// <summary>
    /// Mirrors the panel's filter state, which arrives through OnAssetsFiltered, so the view can
    /// show that a filter is active.
    /// </summary>
    private bool _filterEnabled = false;
    public bool FilterEnabled
    {
        get { return _filterEnabled; }
        set
        {
            _filterEnabled = value;
            RaisePropertyChanged(() => FilterEnabled);
        }
    }

    #endregion

    #region panels

    /// <summary>
    /// Tab group last passed to InitCategoryType. _openFilter and the contest shortcut compare
    /// against it.
    /// </summary>
    private CategoryUITabGroupEnum _CategoryUITabGroup;

    /// <summary>
    /// Set by InitCategoryType and never reset in this class.
    /// </summary>
    public bool Inited = false;

    /// <summary>
    /// Maps a category id to the minimum user level it needs. It is loaded once from the service,
    /// and UpdateLockedState overwrites entries with each category's current UnlockLevel.
    /// </summary>
    private Dictionary<int, int> minLevelRequirementDict;

    /// <summary>
    /// Kept so that repeated Init calls subscribe to user level changes only once.
    /// </summary>
    private IDisposable _userLevelSubscription;

    /// <summary>
    /// Can run more than once. Each call builds a fresh popup and asset panel and attaches the
    /// handlers to that new panel, while the level table and the subscription are created only on
    /// the first call.
    /// </summary>
    public void Init()
    {
        if (minLevelRequirementDict == null)
        {
            minLevelRequirementDict = UserDataService.GetProductCategoryMinLevelRequirementDict();
        }

        // Must be created before the ProductToDesign reset below, because that setter writes into
        // the popup.
        DesignPopupViewModel = new DesignPopupViewModel(UserDataService);

        State = UIState.AssetGroups;

        // The panel calls back OnNotEnoughGem or OnNotEnoughCoin when a purchase it handles cannot
        // be paid.
        AssetPanel = new AssetPanelViewModel(UserDataService, this,
                                             OnNotEnoughGem, OnNotEnoughCoin);

        AssetPanel.OnCategorySelected += OnCategorySelected;
        AssetPanel.OnBrandSelected += OnBrandSelected;
        AssetPanel.OnProductSelected += OnAssetSelected;
        AssetPanel.OnAssetsSorted += OnAssetsSorted;
        AssetPanel.OnAssetsFiltered += OnAssetsFiltered;
        AssetPanel.ContainerMaxSize = 12;

        DisplayedAsset = null;
        ProductToDesign = null;
        IsShowSort = false;

        if (_userLevelSubscription == null)
        {
            // UpdateLockedState runs with the sender and event args whenever UserData raises a
            // change for UserLevel. Because the subscription is weak, it does not keep this view
            // model alive.
            _userLevelSubscription = UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserLevel, UpdateLockedState);
            AddDisposable(_userLevelSubscription);
        }
    }

    // For outfit category change
    public void InitCategoryType(CategoryUITabGroupEnum uiTabGroup = CategoryUITabGroupEnum.FASHION)
    {
        // Marks the view model ready, reloads the panel for the tab group, then recomputes locks
        // over the new category list. The group is stored last, so _CategoryUITabGroup still holds
        // the previous group while UpdateLockedState runs.
        Inited = true;
        AssetPanel.Init(uiTabGroup);
        UpdateLockedState();
        _CategoryUITabGroup = uiTabGroup;
    }

    /// <summary>
    /// Detaches the handlers that Init attached to the current AssetPanel, so Init must have run
    /// before disposal. The sort panel is closed before the base disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        AssetPanel.OnCategorySelected -= OnCategorySelected;
        AssetPanel.OnBrandSelected -= OnBrandSelected;
        AssetPanel.OnProductSelected -= OnAssetSelected;
        AssetPanel.OnAssetsSorted -= OnAssetsSorted;
        AssetPanel.OnAssetsFiltered -= OnAssetsFiltered;

        if (IsShowSort)
        {
            IsShowSort = false;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// AssetGroups shows the list of categories and brands. Asset shows the products of the
    /// selected category or brand.
    /// </summary>
    private UIState _state = UIState.AssetGroups;

    public UIState State
    {
        get
        {
            return _state;
        }
        // Like DesignPopupViewModel, this raises the change even when the value is unchanged.
        set
        {
            if (_state != value)
            {
                _state = value;
            }

            RaisePropertyChanged(() => State);
        }
    }

    /// <summary>
    /// Replaced on each Init; the handlers are hooked only to the instance built there.
    /// </summary>
    public AssetPanelViewModel AssetPanel { get; private set; }

    /// <summary>
    /// Not created here. _orderAsset, QrderFinish and DoClose all read it.
    /// </summary>
    public SlotPanelViewModel SlotPanel { get; set; }

    #endregion

    #region notifyable for ui control

    /// <summary>
    /// Total number of products in the scroll list, taken from DisplayProductList in
    /// ReInitAllItems.
    /// </summary>
    private int _ContentLength = 0;
    public int ContentLength
    {
        get
        {
            return _ContentLength;
        }
        set
        {
            _ContentLength = value;
            RaisePropertyChanged(() => ContentLength);
        }
    }

    /// <summary>
    /// Index the view scrolls to, where -1 means none. ChooseProduct sets it to a product's
    /// position, ReInitAllItems resets it to the start index, and OnFinishScrollToIndex reads it
    /// once scrolling ends.
    /// </summary>
    private int _SetContentIndex = -1;
    public int SetContentIndex
    {
        get
        {
            return _SetContentIndex;
        }
        set
        {
            _SetContentIndex = value;
            RaisePropertyChanged(() => SetContentIndex);
        }
    }

    /// <summary>
    /// Only ever set to true, by _expandAssetGroups. Each set raises the change so the view can
    /// rebuild its category list.
    /// </summary>
    private bool _UpdateCategory = false;
    public bool UpdateCategory
    {
        get
        {
            return _UpdateCategory;
        }
        set
        {
            _UpdateCategory = value;
            RaisePropertyChanged(() => UpdateCategory);
        }
    }

    #endregion

    #region expandAssetGroups

    private ICommand _expandAssetGroupsCommand;

    public ICommand ExpandAssetGroupsCommand
    {
        get
        {
            // The command is created on first access and reused after that; the other commands
            // follow the same pattern.
            return _expandAssetGroupsCommand ?? (_expandAssetGroupsCommand = new MvxCommand(_expandAssetGroups));
        }
    }

    /// <summary>
    /// Leaves the product list. It hides all close-up models, clears both the displayed and the
    /// staged product, lets the panel step back, and signals the view to refresh categories.
    /// </summary>
    private void _expandAssetGroups()
    {
        GameController.Instance.CloseUpCameraService.HideAll();

        State = UIState.AssetGroups;
        DisplayedAsset = null;
        ProductToDesign = null;
        AssetPanel.OnBack();
        UpdateCategory = true;
    }

    #endregion

    #region expandSort

    private ICommand _expandSortCommand;

    public ICommand ExpandSortCommand
    {
        get
        {
            return _expandSortCommand ?? (_expandSortCommand = new MvxCommand(_expandSort));
        }
    }

    private void _expandSort()
    {
        // don't show 'sort' until display panel is hide completely.
        if (!IsShowSort)
        {
            HideDisplayPanel();
        }

        // Toggles the panel, so a second press closes it without touching the display panel.
        IsShowSort = !IsShowSort;
    }

    #endregion

    #region openFilter

    private ICommand _openFilterCommand;

    public ICommand OpenFilterCommand
    {
        get
        {
            return _openFilterCommand ?? (_openFilterCommand = new MvxCommand(_openFilter));
        }
    }

    /// <summary>
    /// Chooses the filter list type. Brand is used when a brand is selected. AllFashion is used
    /// only when the FASHION tab is active and the first category is selected. Other is used in
    /// every remaining case, including an empty category list. Every branch opens the filter at
    /// FilterPosition.OrderView.
    /// </summary>
    private void _openFilter()
    {
        HideDisplayPanel();
        IsShowSort = false;

        FilterViewModel.Parameters param; 

        if (AssetPanel.IsBrandSelected)
        {
            param = new FilterViewModel.Parameters();
            param.PositionType = FilterPosition.OrderView;
            param.ListType = FilterListType.Brand;
            ShowViewModel<FilterViewModel>(param);
        }
        else
        {
            // Guards the First() call below, which would throw on an empty list.
            if (AssetPanel.CategoryList.Count > 0)
            {
                if (_CategoryUITabGroup == CategoryUITabGroupEnum.FASHION)
                {
                    // All category index == 0
                    if (AssetPanel.CategoryList.First().IsSelected) // this is the case All Fashion is not handled at backend
                    {
                        param = new FilterViewModel.Parameters();
                        param.PositionType = FilterPosition.OrderView;
                        param.ListType = FilterListType.AllFashion;
                        ShowViewModel<FilterViewModel>(param);
                    }
                    else
                    {
                        param = new FilterViewModel.Parameters();
                        param.PositionType = FilterPosition.OrderView;
                        param.ListType = FilterListType.Other;
                        ShowViewModel<FilterViewModel>(param);
                    }
                }
                else
                {
                    param = new FilterViewModel.Parameters();
                    param.PositionType = FilterPosition.OrderView;
                    param.ListType = FilterListType.Other;
                    ShowViewModel<FilterViewModel>(param);
                }
            }
            else
            {
                param = new FilterViewModel.Parameters();
                param.PositionType = FilterPosition.OrderView;
                param.ListType = FilterListType.Other;
                ShowViewModel<FilterViewModel>(param);
            }
        }
    }

    #endregion

    #region closeSortFilter

    private ICommand _closeSortFilterCommand;

    public ICommand CloseSortFilterCommand
    {
        get
        {
            return _closeSortFilterCommand ?? (_closeSortFilterCommand = new MvxCommand(_closeSortFilter));
        }
    }

    /// <summary>
    /// Only closes the sort panel and has no other effect.
    /// </summary>
    private void _closeSortFilter()
    {
        if (IsShowSort)
        {
            IsShowSort = false;
        }
    }

    #endregion

    #region AssetPanelView

    /// <summary>
    /// Selecting a category or a brand switches to the product list and redraws the recycled items
    /// from index 0.
    /// </summary>
    private void OnCategorySelected(int categoryId)
    {
        State = UIState.Asset;

        ReInitAllItems();
    }

    private void OnBrandSelected(int brandId)
    {
        State = UIState.Asset;

        ReInitAllItems();
    }

    /// <summary>
    /// Product taps from the panel follow the same path as ChooseProduct(Product).
    /// </summary>
    private void OnAssetSelected(Product asset)
    {
        ChooseProduct(asset);
    }

    #endregion

    #region doneControl

    private ICommand _doneCommand;

    public ICommand DoneCommand
    {
        get
        {
            // Leaves the screen through the state service rather than closing this view model
            // directly.
            return _doneCommand ?? (_doneCommand = new MvxCommand(delegate { Mvx.Resolve<StateService>().GoToNormalState(); }));
        }
    }

    public void OnLeave()
    {
        // Closes through the base CloseCommand rather than calling DoClose directly.
        CloseCommand.Execute(null);
    }

    /// <summary>
    /// Resets the screen before the base close runs. It returns to the group view when products are
    /// shown, closes sort and turns off SlotPanel.ShortenList. SlotPanel must be assigned by this
    /// point.
    /// </summary>
    protected override bool DoClose()
    {
        GameController.Instance.CloseUpCameraService.HideAll();
        if (State == UIState.Asset) _expandAssetGroups();
        AssetPanel.OnBack();
        IsShowSort = false;
        SlotPanel.ShortenList = false;
        return base.DoClose();
    }

    #endregion

    #region product

    /// <summary>
    /// A null product is ignored. Any open display or staged product is cleared first. A product
    /// the user has not designed is staged in ProductToDesign for the design popup, while a
    /// designed one becomes DisplayedAsset. For a displayed product, an ItemId or PropsId above 0
    /// gives a 3D close-up with IsDisplayAssetDesigned false; any other product sets the flag to
    /// true.
    /// </summary>
    private void ChooseProduct(Product asset)
    {
        if (asset != null)
        {
            HideDisplayPanel();
            IsShowSort = false;

            if (!UserDataService.HasUserDesignedProduct(asset.ProductId))
            {
                ProductToDesign = (ProductToDesign != asset) ? asset : null;

                if (ProductToDesign == null)
                {
                    AssetPanel.DeselectProduct(asset);
                }
            }
            else
            {
                DisplayedAsset = asset;
                if (asset.ItemId > 0 || asset.PropsId > 0)
                {
                    IsDisplayAssetDesigned = false;
                    GameController.Instance.CloseUpCameraService.ShowAsset(asset);
                }
                else
                {
                    IsDisplayAssetDesigned = true;
                }
                // Raised again here because the DisplayedAsset setter ran before
                // IsDisplayAssetDesigned and the close-up were set.
                RaisePropertyChanged(() => DisplayedAsset);
                RaisePropertyChanged(() => DisplayedAssetThumbnail);
            }
        }
    }

    /// <summary>
    /// Reverses ChooseProduct. For items or props it removes the close-up model; for other products
    /// it drops the designed flag. It then deselects the product in the panel and clears it, and
    /// clears a staged product the same way. It does nothing when neither product is set.
    /// </summary>
    public void HideDisplayPanel()
    {
        if (DisplayedAsset != null)
        {
            if (DisplayedAsset.ItemId > 0 || DisplayedAsset.PropsId > 0)
            {
                GameController.Instance.CloseUpCameraService.HideAsset(DisplayedAsset.ProductId);
            }
            else
            {
                IsDisplayAssetDesigned = false;
            }

            AssetPanel.DeselectProduct(DisplayedAsset);
            DisplayedAsset = null;
        }

        if (ProductToDesign != null)
        {
            AssetPanel.DeselectProduct(ProductToDesign);
            ProductToDesign = null;
        }
    }

    /// <summary>
    /// Only a positive quest id shows the locked-by-quest alert, which is titled with that quest's
    /// name.
    /// </summary>
    private void _checkDisplayQuestLockedPopup(int questId)
    {
        if (questId > 0)
        {
            QuestService qs = GameController.Instance.QuestService;

            Alert alert = AlertFactory.CreateLockedByQuestPopup(qs.GetQuestTitle(questId));
            ShowAlert(alert);
        }
    }

    /// <summary>
    /// Deep-link entry point. It resets the order filter, opens either the brand (for tab Brand) or
    /// the product's category tab, then scrolls to the product. Selection is deferred:
    /// SetContentIndex and _selectProductOnFinishScroll are set, and OnFinishScrollToIndex selects
    /// the product once the view finishes scrolling. An unknown product id does nothing. The
    /// StartProfile and EndProfile pairs only time each step.
    /// </summary>
    public void ChooseProduct(int productId, OrderTab tab = OrderTab.None)
    {
        GameController.Instance.StartProfile("ChooseProduct1");

        Product p = UserDataService.GetProduct(productId);

        GameController.Instance.EndProfile("ChooseProduct1");

        if (p != null)
        {
            Boolean catIsSelected = false;

            GameController.Instance.StartProfile("ChooseProduct2");

            // Replaces any earlier order filter before the content list is selected and searched.
            UserDataService.OrderFilterParm = new FilterParm(FilterParm.FilterTypeEnum.ORDER);

            GameController.Instance.EndProfile("ChooseProduct2");

            // Brand
            if (tab == OrderTab.Brand)
            {
                AssetPanel.SelectBrand(UserDataService.GetBrand (p.BrandId));
            }
            else
            {
                catIsSelected = true;

                GameController.Instance.StartProfile("ChooseProduct3");

                // A product with CategoryId 0 or below opens the FASHION tab group; any other
                // product uses its category's group.
                CategoryUITabGroupEnum tabGroup = (p.CategoryId <= 0) ? CategoryUITabGroupEnum.FASHION : UserDataService.GetCategory(p.CategoryId).UITabGroupEnum;

                GameController.Instance.EndProfile("ChooseProduct3");

                GameController.Instance.StartProfile("ChooseProduct4");

                InitCategoryType(tabGroup);

                GameController.Instance.EndProfile("ChooseProduct4");
            }

            if (catIsSelected)
            {
                GameController.Instance.StartProfile("ChooseProduct5");

                AssetPanel.SelectCategory(UserDataService.GetCategory(p.CategoryId));

                GameController.Instance.EndProfile("ChooseProduct5");
            }

            GameController.Instance.StartProfile("ChooseProduct6");

            int index = AssetPanel.GetIndexInContent(p.ProductId);

            GameController.Instance.EndProfile("ChooseProduct6");

            // A negative index means the product is not in the current display list, and that case
            // is only logged.
            if (index >= 0)
            {
                SetContentIndex = index;
                _selectProductOnFinishScroll = true;
                // Navigation to a locked item still happens; the quest popup then explains the
                // lock when a quest gates it.
                if (!GameController.Instance.UserDataService.HasUserUnlockItem(p))
                {
                    _checkDisplayQuestLockedPopup(p.GetUnlockQuestId());
                }
            }
            else
            {
                Debug.Log("Selected item is hidden or not exist");
            }
        }
    }

    /// <summary>
    /// Unknown ids are ignored. Unlike ChooseCategory, this does not change the tab group.
    /// </summary>
    public void ChooseBrand(int brandId)
    {
        Brand b = UserDataService.GetBrand(brandId);
        if (b != null)
        {
            AssetPanel.SelectBrand(b);
        }
    }

    /// <summary>
    /// Switches the tab group first so the category is in the panel's list before it is selected.
    /// Unknown ids are ignored.
    /// </summary>
    public void ChooseCategory(int catId)
    {
        Category c = UserDataService.GetCategory(catId);
        if (c != null)
        {
            InitCategoryType(c.UITabGroupEnum);
            AssetPanel.SelectCategory(c);
        }
    }

    public void OnOpen()
    {
    }

    #endregion

    #region displayAsset

    /// <summary>
    /// Product shown in the details panel; null hides the panel.
    /// </summary>
    private Product _dislayedAsset = null;

    public Product DisplayedAsset
    {
        get { return _dislayedAsset; }
        // Raises all derived properties (thumbnail, brand and both tags) and sets
        // IsShowAssetDetails, so callers only need to set this property.
        set
        {
            _dislayedAsset = value;

            RaisePropertyChanged(() => DisplayedAsset);
            RaisePropertyChanged(() => DisplayedAssetThumbnail);
            RaisePropertyChanged(() => BrandName);
            RaisePropertyChanged(() => StyleTag1);
            RaisePropertyChanged(() => StyleTag2);

            IsShowAssetDetails = (_dislayedAsset != null);
        }
    }

    private bool _IsDisplayAssetDesigned = false;
    public bool IsDisplayAssetDesigned
    {
        get
        {
            return _IsDisplayAssetDesigned;
        }
        set
        {
            _IsDisplayAssetDesigned = value;

            RaisePropertyChanged(() => IsDisplayAssetDesigned);
        }
    }

    public string DisplayedAssetThumbnail
    {
        get
        {
            // Returns an empty string when no product is shown.
            if (_dislayedAsset == null)
            {
                return string.Empty;
            }
            return UserDataService.GetDressupObjectThumbnail(_dislayedAsset, true);
        }
    }

    /// <summary>
    /// Upper-cased brand display name. It is empty when no product is shown or the brand is
    /// unknown.
    /// </summary>
    public string BrandName
    {
        get
        {
            if (_dislayedAsset == null)
            {
                return string.Empty;
            }
            Brand materialBrand = UserDataService.GetBrand(_dislayedAsset.BrandId);
            return (materialBrand != null) ? materialBrand.DisplayName.ToUpper() : string.Empty;
        }
    }

    /// <summary>
    /// Highest-scoring tag of the displayed product, or null when it has none; StyleTag2 gives the
    /// second. Each getter reads and sorts the tag list again.
    /// </summary>
    public SellaZo.Models.DB.StyleTag StyleTag1
    {
        get
        {
            if (_dislayedAsset == null)
            {
                return null;
            }
            var tagList = GetSortedAssetTagList(_dislayedAsset.ProductId);
            if (tagList.Count < 1)
            {
                return null;
            }
            return tagList[0];
        }
    }

    public SellaZo.Models.DB.StyleTag StyleTag2
    {
        get
        {
            if (_dislayedAsset == null)
            {
                return null;
            }
            var tagList = GetSortedAssetTagList(_dislayedAsset.ProductId);
            if (tagList.Count < 2)
            {
                return null;
            }
            return tagList[1];
        }
    }

    /// <summary>
    /// Sorts a list copy by Score in descending order, because y is compared to x. For example,
    /// scores 3, 9, 5 become 9, 5, 3.
    /// </summary>
    private List<StyleTag> GetSortedAssetTagList(int productId)
    {
        var list = UserDataService.GetAssetTagList(StyleTag.ObjectTypeEnum.Product, productId).ToList();
        list.Sort((StyleTag x, StyleTag y) => y.Score.CompareTo(x.Score));

        return list;
    }


    /// <summary>
    /// Tracks whether DisplayedAsset is non-null.
    /// </summary>
    private bool _IsShowAssetDetails = false;

    public bool IsShowAssetDetails
    {
        get
        {
            return _IsShowAssetDetails;
        }
        set
        {
            _IsShowAssetDetails = value;

            RaisePropertyChanged(() => IsShowAssetDetails);
        }
    }

    #endregion

    #region orderNDesign

    private ICommand _orderAssetCommand;

    public ICommand OrderAssetCommand
    {
        get
        {
            return _orderAssetCommand ?? (_orderAssetCommand = new MvxCommand(_orderAsset));
        }
    }

    /// <summary>
    /// Once a poll has been requested, QrderFinish does not request another for as long as this
    /// view model lives.
    /// </summary>
    private bool _RequestedPolljoy;

    /// <summary>
    /// Orders DisplayedAsset into the first slot whose state is Empty. The checks run in this
    /// order: a free slot; then furniture for selling and trying, when NoFurnitureToSellNotify is
    /// on; then funds. A furniture problem shows an alert whose action opens decorate mode for the
    /// missing type, and a funds problem opens the shop. Payment completes through a callback that
    /// reads DisplayedAsset, so the product must still be set when the purchase reports back.
    /// </summary>
    private void _orderAsset()
    {
        var emptySlot = SlotPanel.SlotList.FirstOrDefault(delegate(SlotElementViewModel slot)
        {
            return slot.UserSlot.SlotState == SlotState.Empty;
        });

        if (emptySlot == null)
        {
            ShowAlert(AlertFactory.CreateNoFreeSlotsAlert());
            return;
        }

        var productBehaviour = UserDataService.GetProductBehaviour(DisplayedAsset);
        var soldFurnitures = GameController.Instance.FurnitureService.GetFurnituresByType(
            productBehaviour.SoldFurnitureTypeId1, productBehaviour.SoldFurnitureTypeId2);
        var tryFurnitures = GameController.Instance.FurnitureService.GetFurnituresByType(
            productBehaviour.TryFurnitureTypeId, 0);

        // The furniture alert applies only when at least one list is empty and the notify flag is
        // on. With the flag off, ordering goes on to the funds check.
        if (!(soldFurnitures.Any() && tryFurnitures.Any()) && GameController.Instance.NoFurnitureToSellNotify)
        {
            int diao1 = productBehaviour.SoldFurnitureTypeId1;
            int diao3 = productBehaviour.SoldFurnitureTypeId2;
            int diao2 = productBehaviour.TryFurnitureTypeId;

            // If both lists are empty, the alert names both sold types and the try type and its
            // action opens the first sold type. If only the try list is empty, it names the try
            // type. Otherwise only sold furniture is missing.
            if (!soldFurnitures.Any() && !tryFurnitures.Any())
            {
                ShowAlert(AlertFactory.CreateNoFurnitureAlert(diao1, diao3, diao2), delegate()
                    {
                        Mvx.Resolve<StateService>().GoToDecorateState(0, diao1);
                    });
            }
            else if (!tryFurnitures.Any())
            {
                ShowAlert(AlertFactory.CreateNoFurnitureAlert(0, 0, diao2), delegate()
                    {
                        Mvx.Resolve<StateService>().GoToDecorateState(0, diao2);
                    });
            }
            else
            {
                ShowAlert(AlertFactory.CreateNoFurnitureAlert(diao1, diao3, 0), delegate()
                    {
                        Mvx.Resolve<StateService>().GoToDecorateState(0, diao1);
                    });
            }
        }
        else if (DisplayedAsset.GemOrderCost > 0 &&
                 UserDataService.CanSpendGem(DisplayedAsset.GemOrderCost) ||
                 DisplayedAsset.GemOrderCost == 0 && UserDataService.CanSpendCoin(DisplayedAsset.OrderCost))
        {
            // This branch runs when (gem cost is positive and affordable) or (gem cost is 0 and
            // OrderCost coins are affordable), because && binds before ||. For example,
            // GemOrderCost 5 pays 5 gems, while GemOrderCost 0 with OrderCost 200 pays 200 coins.
            if (DisplayedAsset.GemOrderCost > 0)
            {
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, DisplayedAsset.GemOrderCost,
                                                      delegate(bool success)
                                                      {
                                                          if (success)
                                                          {
                                                              // Logging needs the item, but the order still
                                                              // completes when no item is found.
                                                              var item = UserDataService.GetItem(DisplayedAsset.GetItemId());
                                                              if (item != null)
                                                              {
                                                                  string productLabel = StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId);
                                                                  string attribution = this.UserDataService.GetCategory(item.CategoryId).DisplayName;

                                                                  attribution = attribution.Trim();
                                                                  attribution = attribution.RemoveWhitespace();

                                                                  StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out,
                                                                                                   StatisticsService.TransactionSubType.order,
                                                                                                   productLabel, DisplayedAsset.GemOrderCost,
                                                                                                   DisplayedAsset.ProductId,
                                                                                                   DisplayedAsset.Name, 0,
                                                                                                   DisplayedAsset.UnlockLevel.ToString());

                                                                  OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("Order", UserDataService.UserData.UserLevel, DisplayedAsset.GemOrderCost);
                                                              }

                                                              // Only gem orders may show the gem reward ticket.
                                                              GameController.Instance.MainMenuViewModel.TryShowSpendGemRewardTicketViewModel();

                                                              // start the order process
                                                              QrderFinish(emptySlot);
                                                          }
                                                      }, TransactionPlace.ORDER);
            }
            else
            {
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, DisplayedAsset.OrderCost,
                                                      delegate(bool success)
                                                      {
                                                          if (success)
                                                          {
                                                              var item = UserDataService.GetItem(DisplayedAsset.GetItemId());
                                                              if (item != null)
                                                              {
                                                                  string productLabel = StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId);
                                                                  string attribution = this.UserDataService.GetCategory(item.CategoryId).DisplayName;

                                                                  attribution = attribution.Trim();
                                                                  attribution = attribution.RemoveWhitespace();

                                                                  StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_out,
                                                                                                   StatisticsService.TransactionSubType.order,
                                                                                                   productLabel,
                                                                                                   DisplayedAsset.OrderCost,
                                                                                                   DisplayedAsset.ProductId,
                                                                                                   DisplayedAsset.Name, 0,
                                                                                                   DisplayedAsset.UnlockLevel.ToString());

                                                                  OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent("Order", UserDataService.UserData.UserLevel, DisplayedAsset.OrderCost);
                                                              }

                                                              // Logged for every paid coin order, even when no
                                                              // item was found.
                                                              OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Order", UserDataService.UserData.UserLevel);

                                                              // start the order process
                                                              QrderFinish(emptySlot);
                                                          }
                                                      }, TransactionPlace.ORDER);
            }
        }
        else
        {
            // When funds are short, gem products ask for gems and all others ask for coins; both
            // paths hide the close-up while the shop is open.
            if (DisplayedAsset.GemOrderCost > 0)
                OnNotEnoughGem(DisplayedAsset.GemOrderCost);
            else
                OnNotEnoughCoin(DisplayedAsset.OrderCost);
        }
    }

    /// <summary>
    /// Runs after payment has succeeded. It puts DisplayedAsset into the slot, plays the order
    /// sound, may ask about notifications, shows at most one ad or poll, then clears DisplayedAsset
    /// and scrolls the slot panel to the filled slot. AddAsset must use DisplayedAsset before the
    /// clear further down.
    /// </summary>
    private void QrderFinish(SlotElementViewModel slotElement)
    {
        UserDataService.AddAsset(slotElement.UserSlot, DisplayedAsset);

        GameController.Instance.SoundService.PlaySoundEffect(SoundName.Order.ToString(), false);

        // Notifications are asked about only when the slot's remaining time is 3600 or more, and
        // only if the user was never asked and has not already allowed them. IsAskedNotification
        // is set before the alert so the question is not repeated.
        if (UserDataService.GetSlotRemainingTime(slotElement.UserSlot) >= 3600f)
        {
            if (!NotificationController.IsAskedNotification &&
                !NotificationController.IsAllowNotification)
            {
                NotificationController.IsAskedNotification = true;

                ShowAlert(
                    AlertFactory.
                        CreateAskNotificationAlert(), delegate
                            {
                                NotificationController.IsAllowNotification = true;
                            }, delegate
                                   {
                                       NotificationController.IsAllowNotification = false;
                                   });
            }
        }

        IChartboostService chartService = null;
        Mvx.TryResolve<IChartboostService>(out chartService);
        // Shows the interstitial once, guarded by ChartboostAdsShown, at NUXLevel or above, and
        // only when the service resolves and has one cached. Otherwise a poll is requested at
        // PolljoyLevel or above. A single order never triggers both.
        if (UserDataService.UserData.UserLevel >= UserDataService.NUXLevel && 
            !UserDataService.ChartboostAdsShown && 
            chartService != null && 
            chartService.HasCachedInterstitial("None"))
        {
            chartService.ShowInterstitial("None");

            UserDataService.ChartboostAdsShown = true;
        }
        else if (UserDataService.UserData.UserLevel >= UserDataService.PolljoyLevel && 
                 !_RequestedPolljoy)
        {
            var polljoyService = Mvx.Resolve<IPolljoyService>();

            // The user type is PJPayUser when HasUserPay is true and PJNonPayUser otherwise.
            polljoyService.GetPoll(EvdaFenApplicationDetails.CurrentDetails.ApplicationVersion, UserDataService.UserData.UserLevel, Polljoy.Session, PolljoyCore.getTimeSinceInstall(), !EvdaFen.CustomerService.CustomerService.Instance.HasUserPay()? PJUserType.PJNonPayUser: PJUserType.PJPayUser, string.Empty, (PolljoyDelegate)polljoyService);

            _RequestedPolljoy = true;
        }

        // clear for design
        DisplayedAsset = null;

        GameController.Instance.CloseUpCameraService.HideAll();
        AssetPanel.OnBack();
        // Scrolls the slot panel to the slot that was just filled.
        SlotPanel.ScrollToSlotNumber = SlotPanel.SlotList.IndexOf(slotElement);
        OmgGoogleAnalyticsService.Instance.LogRetentionModel("Ordered_Fashion");

        // Reads the slot's product after AddAsset to update the order time of its unlock item;
        // this is skipped when there is no unlock item.
        var unlockItem = this.UserDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(slotElement.Product.UnlockType), slotElement.Product.UnlockId);

        if (unlockItem != null)
        {
            unlockItem.UpdateOrderDecorateLastUpdateGameTime();
        }
    }

    private ICommand _designCommand;

    public ICommand DesignCommand
    {
        get
        {
            return _designCommand ?? (_designCommand = new MvxCommand(_designAsset));
        }
    }

    /// <summary>
    /// Spends gems when GemDesignCost is above 0 and coins otherwise, with the price adjusted for
    /// the current VIP level by getDesignCost. The item is looked up before paying; it feeds the
    /// logs and the brand label, which is "brand_" plus the BrandId, or "brand_0" when there is no
    /// item.
    /// </summary>
    private void _designAsset()
    {
        bool isGemCost = ProductToDesign.GemDesignCost > 0;
        int cost = isGemCost ? UserDataService.getDesignCost(UserDataService.CurrentVIPLevelConfig.VipLevel, ProductToDesign.GemDesignCost) : UserDataService.getDesignCost(UserDataService.CurrentVIPLevelConfig.VipLevel, ProductToDesign.DesignCost);
        Item item = UserDataService.GetItem(ProductToDesign.GetItemId());


        if (isGemCost)
        {
            GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, cost, delegate(bool success)
            {
                if (success)
                {
                    if (item != null)
                    {
                        string productLabel = StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId);
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out,
                    StatisticsService.TransactionSubType.design,
                    productLabel, cost, ProductToDesign.ProductId, ProductToDesign.Name,
                    0, "order");

                        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("Design", UserDataService.UserData.UserLevel, cost);
                        OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "DesignProduct", ProductToDesign.Name, 1L);

                        var category = this.UserDataService.GetCategory(item.CategoryId).DisplayName;

                        category = category.Trim();
                        category = category.RemoveWhitespace();

                        GameController.Instance.SendUIUnlockStatistics(TransactionPlace.ORDER, category, true);

                        GameController.Instance.MainMenuViewModel.TryShowSpendGemRewardTicketViewModel();
                    }

                    // The design completes even when the item is missing; only the logging is
                    // skipped.
                    _DesignFinish();
                }
            }, TransactionPlace.DESIGN, false, "brand_" + (item == null ? "0" : item.BrandId.ToString()));
        }
        else
        {
            GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, cost, delegate(bool success)
            {
                if (success)
                {
                    if (item != null)
                    {
                        string productLabel = StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId);
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_out,
                    StatisticsService.TransactionSubType.design,
                    productLabel, cost, ProductToDesign.ProductId, ProductToDesign.Name,
                    0, "order");
                        OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent("Design", UserDataService.UserData.UserLevel, cost);
                        OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "DesignProduct", ProductToDesign.Name, 1L);

                        var category = this.UserDataService.GetCategory(item.CategoryId).DisplayName;

                        category = category.Trim();
                        category = category.RemoveWhitespace();

                        GameController.Instance.SendUIUnlockStatistics(TransactionPlace.ORDER, category, false);
                    }
                    _DesignFinish();
                }
            }, TransactionPlace.DESIGN, false, "brand_" + (item == null ? "0" : item.BrandId.ToString()));
        }
    }

    /// <summary>
    /// The steps run in order: record the design, notify quests, refresh the panel tile, show the
    /// unlock popup, then clear ProductToDesign. Clearing it earlier would pass null to those
    /// calls. When the popup closes, the panel returns to groups, and popup state opens if a quest
    /// has finished.
    /// </summary>
    private void _DesignFinish()
    {
        UserDataService.DesignProduct(ProductToDesign);
        GameController.Instance.QuestService.DesignProduct(ProductToDesign, false);
        AssetPanel.Refresh(ProductToDesign);
        GameController.Instance.ShowUnlockDressupItemPopup(ProductToDesign, delegate
                                                                            {
                                                                                AssetPanel.OnBack();

                                                                                if (GameController.Instance.QuestService.HaveFinishedQuest)
                                                                                    StateService.Instance.GoToPopupState();
                                                                            });
        ProductToDesign = null;

        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Design", UserDataService.UserData.UserLevel);
    }

    private ICommand _StockDirectlyCommand;

    public ICommand StockDirectlyCommand
    {
        get
        {
            return _StockDirectlyCommand ?? (_StockDirectlyCommand = new MvxCommand(StockDirectly));
        }
    }

    /// <summary>
    /// Places DisplayedAsset on the first empty furniture of its sold types, and does nothing when
    /// none is empty.
    /// </summary>
    private void StockDirectly()
    {
        var productBehaviour = UserDataService.GetProductBehaviour(DisplayedAsset);
        var furnitures = GameController.Instance.FurnitureService.GetEmptyFurnituresByType(productBehaviour.SoldFurnitureTypeId1, productBehaviour.SoldFurnitureTypeId2);
        var firstOne = furnitures.FirstOrDefault();

        if (firstOne != null)
        {
            GameController.Instance.FurnitureService.AddProduct(firstOne, DisplayedAsset);
        }
    }

    #endregion

    #region locked

    /// <summary>
    /// The optional parameters let this serve both as the PropertyChanged handler and as a direct
    /// call. Brands are always unlocked, and category index 0 (All) is always open. Other
    /// categories take their level from the category's UnlockLevel, falling back to the stored
    /// table and then to 80. A category unlocks when the user reaches that level or already owns an
    /// unlocked item in it; otherwise it is locked with "Lv. N". For example, user level 12 against
    /// UnlockLevel 15 with no unlocked item gives "Lv. 15".
    /// </summary>
    public void UpdateLockedState(object sender = null, PropertyChangedEventArgs args = null)
    {
        foreach (ElementViewModel e in AssetPanel.BrandList)
        {
            e.IsLocked = false;
        }

        foreach (ElementViewModel e in AssetPanel.CategoryList)
        {
            // The element's Index is used as the category id.
            int index = e.Index;
            if (index == 0)   // All
                e.IsLocked = false;
            else
            {
                var category = UserDataService.GetCategory(index);
                if (category != null)
                {
                    minLevelRequirementDict[index] = category.UnlockLevel;
                }
                // Fallback level, used when neither the service nor the table knows the category.
                int level = 80;
                if (minLevelRequirementDict.ContainsKey(index))
                {
                    level = minLevelRequirementDict[index];
                }

                if (UserDataService.UserData.UserLevel >= level)
                {
                    e.IsLocked = false;
                }
                else
                {
                    if (UserDataService.HasUnlockedItemInCategory(e.Index, true))
                    {
                        e.IsLocked = false;
                    }
                    else
                    {
                        e.IsLocked = true;
                        e.LockText = string.Format("Lv. {0}", level);
                    }
                }
            }
        }
    }

    #endregion

    #region filterAndSort

    /// <summary>
    /// Sorting and filtering both redraw the list from index 0.
    /// </summary>
    public void OnAssetsSorted()
    {
        ReInitAllItems();
    }

    public void OnAssetsFiltered(bool filterEnabled)
    {
        FilterEnabled = filterEnabled;

        ReInitAllItems();
    }

    #endregion


    #region itemsviewcontrol

    /// <summary>
    /// wrapIndex picks one of the recycled element view models, and realIndex picks the product in
    /// DisplayProductList. The element is marked selected when its product is
    /// AssetPanel.SelectedProduct. Nothing happens while the list is null.
    /// </summary>
    public void OnInitItem(int wrapIndex, int realIndex)
    {
        if (AssetPanel.DisplayProductList != null)
        {
            var element = AssetPanel.ProductElementViewModelList[wrapIndex];
            var product = AssetPanel.DisplayProductList[realIndex];

            element.UpdateAsset(product.ProductId, AssetPanel.SelectedProduct == product);        
        }
    }

    /// <summary>
    /// Fills element i with product i, up to the smaller of the two lists. For example, 12 elements
    /// and 30 products fill indexes 0 to 11, while ContentLength becomes 30 for the scroll range.
    /// startIndex, which defaults to 0, sets the scroll position.
    /// </summary>
    public void ReInitAllItems(int startIndex = 0)
    {
        for (int i = 0; i < AssetPanel.ProductElementViewModelList.Count && i < AssetPanel.DisplayProductList.Count; i++)
        {
            OnInitItem(i, i);
        }

        ContentLength = AssetPanel.DisplayProductList.Count;
        SetContentIndex = startIndex;
    }

    #endregion

    #region help

    /// <summary>
    /// Hides the close-up of DisplayedAsset while the shop panel is open; ShowCloseUpAsset is
    /// passed as the panel's callback to bring it back.
    /// </summary>
    public void HideCloseUpAsset()
    {
        if (DisplayedAsset != null)
        {
            GameController.Instance.CloseUpCameraService.HideAsset(DisplayedAsset.ProductId);
        }
    }

    public void ShowCloseUpAsset()
    {
        if (DisplayedAsset != null)
        {
            GameController.Instance.CloseUpCameraService.ShowAsset(DisplayedAsset);
        }
    }

    /// <summary>
    /// Both handlers are also given to AssetPanelViewModel, so they cover purchases made inside the
    /// panel.
    /// </summary>
    protected void OnNotEnoughGem(int requiredAmount)
    {
        HideCloseUpAsset();
        // Show IAP panel when the system insufficiency of gem
        GameController.Instance.ShowIapPanel(CurrencyType.CURRENCY_GEM, requiredAmount, ShowCloseUpAsset);
    }

    protected void OnNotEnoughCoin(int requiredAmount)
    {
        HideCloseUpAsset();

        GameController.Instance.ShowIapPanel(CurrencyType.CURRENCY_COIN, requiredAmount, ShowCloseUpAsset);
    }

    #endregion


    #region check scroll

    /// <summary>
    /// Set by ChooseProduct(int, OrderTab) and consumed once by OnFinishScrollToIndex, so ordinary
    /// scrolls do not select anything.
    /// </summary>
    private bool _selectProductOnFinishScroll = false;

    /// <summary>
    /// Index -1 and out-of-range values are ignored; for example, with 10 products an index of 10
    /// returns early. The flag is cleared whether or not the selection succeeded.
    /// </summary>
    public void OnFinishScrollToIndex()
    {
        if (AssetPanel.DisplayProductList.Count <= SetContentIndex || SetContentIndex == -1)
        {
            return;
        }

        var product = AssetPanel.DisplayProductList[SetContentIndex];

        if (_selectProductOnFinishScroll) // when switch category and click to different one
        {
            if (AssetPanel.SelectProduct(product))
            {
                // to refresh selected thumbnail
                AssetPanel.RefreshThumbnail(product);
            }
            _selectProductOnFinishScroll = false;
        }
    }

    #endregion

    /// <summary>
    /// Locks are recomputed every time the screen is entered.
    /// </summary>
    public void OnEnter()
    {
        UpdateLockedState();
    }

    #region brand mission

    /// <summary>
    /// Acts only on BoutiqueStockItem requirements that carry a shortcut condition. It opens the
    /// order state when the tab is closed, or otherwise collapses the product list back to groups.
    /// The shortcut itself is queued for the main thread so it runs after those changes.
    /// </summary>
    public void OnContestRequirementGoCallback(object obj)
    {
        ContestRequirementGoParameter param = (ContestRequirementGoParameter)obj;
        if (param != null && param.ShortcutCondition != null && param.Requirement.RequirementType == "BoutiqueStockItem")
        {
            // order is not opened case
            if (!GameController.Instance.IsOrderTabOpen)
            {
                StateService.Instance.GoToOrderState(0, 0, 0);
            }
            else
            {
                if (_state != UIState.AssetGroups && State == UIState.Asset)
                {
                    GameController.Instance.CloseUpCameraService.HideAll();
                    _expandAssetGroups();
                    AssetPanel.OnBack();
                }
            }

            EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() => _contestRequirementGoHandling(param));
        }
    }

    /// <summary>
    /// Only Brand changes the path in ChooseProduct; None and Catogory both take the category path.
    /// </summary>
    public enum OrderTab
    {
        None = 0,
        Brand,
        Catogory
    }

    /// <summary>
    /// Panel type exposed to the view, set from a category's tab group by the contest shortcut.
    /// </summary>
    public enum PanelTypeEnum
    {
        FASHION,
        ACCESSORIES,
        SPECIAL,
        BEAUTY,
        BRANDS,
    }

    public enum UIState
    {
        AssetGroups = 0,
        Asset = 1,
    }

    private PanelTypeEnum _panelType = PanelTypeEnum.FASHION;
    public PanelTypeEnum PanelType
    {
        get { return _panelType; }
        set
        {
            _panelType = value;
            RaisePropertyChanged(() => PanelType);
        }
    }


    /// <summary>
    /// Uses IntValue when it is positive and IntValueOr otherwise; for example, IntValue 0 with
    /// IntValueOr 42 gives 42. The label picks the action. SpecificItem finds the product by item
    /// id and opens it on the Brand tab. Brand selects the brand. Type opens the category,
    /// switching tab group when it differs. Color, feature and unknown labels do nothing.
    /// </summary>
    private void _contestRequirementGoHandling(object obj)
    {
        ContestRequirementGoParameter param = (ContestRequirementGoParameter)obj;
        if (param != null && param.ShortcutCondition != null)
        {
            int labelValue = param.ShortcutCondition.IntValue <= 0 ? param.ShortcutCondition.IntValueOr : param.ShortcutCondition.IntValue;
            string goLabel = param.ShortcutCondition.Label;
            switch (goLabel)
            {
                case "SpecificItem":
                    var product = UserDataService.GetProductByItemId(labelValue);
                    if(product != null)
                        ChooseProduct(product.ProductId, OrderTab.Brand);
                    break;
                case "Brand":
                    AssetPanel.SelectBrand(UserDataService.GetBrand(labelValue));
                    break;
                case "Color":
                case "feature":
                    break;
                case "Type":
                    int catId = labelValue;
                    var cat = UserDataService.GetCategory(catId);
                    if (cat != null)
                    {
                        CategoryUITabGroupEnum tabGroup = cat.UITabGroupEnum;
                        if (_CategoryUITabGroup != tabGroup)
                        {
                            // Maps the tab group to a panel type, with unmatched groups falling
                            // back to FASHION.
                            switch (tabGroup)
                            {
                                case CategoryUITabGroupEnum.FASHION:
                                    PanelType = PanelTypeEnum.FASHION;
                                    break;
                                case CategoryUITabGroupEnum.ACCESSORY:
                                    PanelType = PanelTypeEnum.ACCESSORIES;
                                    break;
                                case CategoryUITabGroupEnum.SPECIAL:
                                    PanelType = PanelTypeEnum.SPECIAL;
                                    break;
                                case CategoryUITabGroupEnum.BEAUTY:
                                    PanelType = PanelTypeEnum.BEAUTY;
                                    break;
                                default:
                                    PanelType = PanelTypeEnum.FASHION;
                                    break;
                            }
                            // Reloads the panel for the new group before the category is selected
                            // in it.
                            InitCategoryType(tabGroup);
                            UpdateLockedState();
                        }
                        AssetPanel.SelectCategory(cat);
                    }
                    break;
            }
        }
    }

    #endregion
}
