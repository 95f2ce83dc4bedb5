using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using SellaZo.Services;

/// <summary>
/// The list of decorations in the decorate panel for the chosen subview (furniture of all types,
/// of a type or of a manufacturer, wallpapers, floor tiles of the current boutique), one DecorateElementViewModel each, sorted by the decorate sort order
/// and narrowed by the name search. Selecting an element makes it SelectedElement (and builds a piece
/// of furniture); unlocking an element pays its unlock price. SetContentIndex points the list at the target element.
/// </summary>
public class BuildViewModel : BaseViewModel
{
    private readonly DecorateViewModel _decorateViewModel;
    private List<DecorateElementViewModel> _all = new List<DecorateElementViewModel>();
    private DecorateViewModel.DecorateSubviewEnum _subview;
    private string _searchStr = string.Empty;
    private int _manufacturerId;

    public event Action<bool> OnAssetsFiltered;

    public BuildViewModel(UserDataService userDataService, DecorateViewModel parent)
    {
        UserDataService = userDataService;
        _decorateViewModel = parent;
        Parent = parent;
        Elements = new ObservableCollection<DecorateElementViewModel>();
    }

    public void Init()
    {
        IsInitAssetSortOrderSet = true;
        if (OnAssetsFiltered != null)
        {
            OnAssetsFiltered(false);
        }
    }

    public ObservableCollection<DecorateElementViewModel> Elements { get; private set; }

    public IDecorationElement SelectedElement { get; private set; }

    public int SelectedFurnitureTypeIndex { get; private set; }

    public int TargetDecorateElementId { get; set; }

    private bool _active;
    public bool Active
    {
        get { return _active; }
        set { _active = value; RaisePropertyChanged(() => Active); }
    }

    private bool _triggerRefresh;
    public bool TriggerRefresh
    {
        get { return _triggerRefresh; }
        set { _triggerRefresh = value; RaisePropertyChanged(() => TriggerRefresh); }
    }

    private int _contentLength;
    public int ContentLength
    {
        get { return _contentLength; }
        set { _contentLength = value; RaisePropertyChanged(() => ContentLength); }
    }

    private int _setContentIndex;
    public int SetContentIndex
    {
        get { return _setContentIndex; }
        set { _setContentIndex = value; RaisePropertyChanged(() => SetContentIndex); }
    }

    private bool _isInitAssetSortOrderSet;
    public bool IsInitAssetSortOrderSet
    {
        get { return _isInitAssetSortOrderSet; }
        set { _isInitAssetSortOrderSet = value; RaisePropertyChanged(() => IsInitAssetSortOrderSet); }
    }

    /// <summary>
    /// Shows the list of a subview; index is the furniture type or manufacturer it is for. A
    /// search string narrows the list to names containing it.
    /// </summary>
    public void OnShow(DecorateViewModel.DecorateSubviewEnum subview, int index, int page, bool isSearch, string searchStr)
    {
        _subview = subview;
        if (subview == DecorateViewModel.DecorateSubviewEnum.BuildFurnitureByType)
        {
            SelectedFurnitureTypeIndex = index;
        }
        _manufacturerId = subview == DecorateViewModel.DecorateSubviewEnum.BuildFurnitureByManufacturer ? index : 0;
        _searchStr = isSearch ? (searchStr ?? string.Empty) : string.Empty;
        _all = BuildElements(subview).Select(MakeElement).ToList();
        Active = true;
        Refresh();
        TriggerRefresh = !TriggerRefresh;
    }

    public void OnHide()
    {
        Active = false;
        SelectedElement = null;
    }

    private IEnumerable<IDecorationElement> BuildElements(DecorateViewModel.DecorateSubviewEnum subview)
    {
        int boutiqueId = GameController.Instance.CurrentBoutiqueId;
        switch (subview)
        {
            case DecorateViewModel.DecorateSubviewEnum.BuildWallpaper:
                return UserDataService.WallpaperList.Where(x => x.BoutiqueId == 0 || x.BoutiqueId == boutiqueId)
                    .Select(x => (IDecorationElement)GameController.Instance.WallpaperService.GetOmgWallpaper(x.WallpaperId))
                    .Where(x => x != null).ToList();
            case DecorateViewModel.DecorateSubviewEnum.BuildFloorTile:
                return UserDataService.FloorTileList.Where(x => x.BoutiqueId == 0 || x.BoutiqueId == boutiqueId)
                    .Select(x => (IDecorationElement)GameController.Instance.FloorTileService.GetOmgFloorTile(x.FloorTileId))
                    .Where(x => x != null).ToList();
            case DecorateViewModel.DecorateSubviewEnum.BuildExpand:
            case DecorateViewModel.DecorateSubviewEnum.None:
                return new List<IDecorationElement>();
            default:
                var furniture = UserDataService.FurnitureList.Where(x => x.BoutiqueId == 0 || x.BoutiqueId == boutiqueId);
                if (subview == DecorateViewModel.DecorateSubviewEnum.BuildFurnitureByType)
                {
                    furniture = furniture.Where(x => x.FurnitureTypeId == SelectedFurnitureTypeIndex);
                }
                else if (subview == DecorateViewModel.DecorateSubviewEnum.BuildFurnitureByManufacturer && _manufacturerId > 0)
                {
                    furniture = furniture.Where(x => x.ManufacturerId == _manufacturerId);
                }
                return furniture.Select(x => (IDecorationElement)new SellaZo.Services.OmgDisplayFurniture(x)).ToList();
        }
    }

    private DecorateElementViewModel MakeElement(IDecorationElement element)
    {
        var vm = new DecorateElementViewModel(this, OnElementSelected, OnUnlockClicked);
        vm.displayObject = element;
        vm.UpdateElement();
        vm.RefreshThumbnail();
        return vm;
    }

    /// <summary>
    /// Rebuilds the shown list from the sorted and searched elements.
    /// </summary>
    private void Refresh()
    {
        IEnumerable<DecorateElementViewModel> list = _all;
        if (!string.IsNullOrEmpty(_searchStr))
        {
            list = list.Where(x => x.displayObject.Name != null
                && x.displayObject.Name.IndexOf(_searchStr, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        list = Sort(list, UserDataService.SortingParm.DecoViewSortOrder);
        Elements = new ObservableCollection<DecorateElementViewModel>(list);
        RaisePropertyChanged(() => Elements);
        ContentLength = Elements.Count;
        int target = TargetDecorateElementId > 0
            ? Elements.ToList().FindIndex(x => x.displayObject.UnlockId == TargetDecorateElementId) : -1;
        SetContentIndex = Math.Max(0, target);
    }

    private static IEnumerable<DecorateElementViewModel> Sort(IEnumerable<DecorateElementViewModel> list, AssetSortOrder order)
    {
        switch (order)
        {
            case AssetSortOrder.LevelAscending: return list.OrderBy(x => x.displayObject.UnlockLevel);
            case AssetSortOrder.LevelDescending: return list.OrderByDescending(x => x.displayObject.UnlockLevel);
            case AssetSortOrder.CostAscending: return list.OrderBy(x => x.displayObject.DisplayCost);
            case AssetSortOrder.CostDescending: return list.OrderByDescending(x => x.displayObject.DisplayCost);
            case AssetSortOrder.RecentDescending:
            case AssetSortOrder.TimeDescending: return list.OrderByDescending(x => x.displayObject.UnlockId);
            default: return list;
        }
    }

    public void SortFurniture(AssetSortOrder order)
    {
        UserDataService.SortingParm.DecoViewSortOrder = order;
        Refresh();
    }

    /// <summary>
    /// Narrows by the filter's name; tells listeners whether a filter is on.
    /// </summary>
    public void Filter(FilterParm filterParm)
    {
        bool enabled = filterParm != null && filterParm.IsFilteringName && !string.IsNullOrEmpty(filterParm.FilteringName);
        _searchStr = enabled ? filterParm.FilteringName : string.Empty;
        Refresh();
        if (OnAssetsFiltered != null)
        {
            OnAssetsFiltered(enabled);
        }
    }

    /// <summary>
    /// The wrap grid reuses item views: the element at realIndex is refreshed for its new view.
    /// </summary>
    public void OnInitItem(int wrapIndex, int realIndex)
    {
        if (realIndex >= 0 && realIndex < Elements.Count)
        {
            Elements[realIndex].UpdateElement();
        }
    }

    public void SelectDecorateElement(int id, bool toggle)
    {
        var element = Elements.FirstOrDefault(x => x.displayObject.UnlockId == id);
        if (element != null)
        {
            OnElementSelected(element);
        }
    }

    /// <summary>
    /// Picking a piece of furniture builds it: a placeholder in the shop, in build mode; a wallpaper
    /// or floor tile shows its tile applier; a locked element is refused.
    /// </summary>
    private void OnElementSelected(DecorateElementViewModel element)
    {
        // A locked element (or one hidden for its lock, not for its download) can't be picked: it
        // says what unlocks it.
        if (element.State == DecorateElementState.Locked || (element.State == DecorateElementState.Hidden && !element.IsDownloading))
        {
            ShowAlert(AlertFactory.CreateHighLevelItemLocked(element.displayObject.Name));
            return;
        }
        SelectedElement = element.displayObject;
        foreach (var e in Elements)
        {
            e.UpdateElement();
        }
        var furniture = element.displayObject as OmgDisplayFurniture;
        if (furniture != null)
        {
            var furnitureService = GameController.Instance.FurnitureService;
            furnitureService.RemoveAllPlaceHolder();
            Publish(FurnitureCollectionViewChangeModeMessage.ChangeToBuildMode(this, furnitureService.AddPlaceHolder(furniture.FurnitureInfo)));
        }
        // A wallpaper or floor tile shows its tile applier over the shop.
        TileApplierViewModel applier = null;
        Action close = () =>
        {
            Close(applier);
            SelectedElement = null;
            foreach (var e in Elements)
            {
                e.UpdateElement();
            }
        };
        var wallpaper = element.displayObject as OmgWallpaper;
        var floorTile = element.displayObject as OmgFloorTile;
        if (wallpaper != null)
        {
            applier = GameController.Instance.WallpaperService.CreateTileApplier(wallpaper, close);
        }
        else if (floorTile != null)
        {
            applier = GameController.Instance.FloorTileService.CreateTileApplier(floorTile, close);
        }
        if (applier != null)
        {
            ShowViewModel<TileApplierViewModel>(applier);
        }
    }

    /// <summary>
    /// Pays the element's unlock price (gems or coins) and unlocks it.
    /// </summary>
    private void OnUnlockClicked(IDecorationElement element)
    {
        bool isGem;
        int cost = UserDataService.GetUnlockItemCost(element, out isGem);
        GameController.Instance.SpendCurrency(isGem ? CurrencyType.CURRENCY_GEM : CurrencyType.CURRENCY_COIN, cost, success =>
        {
            if (!success)
            {
                return;
            }
            var unlockable = element as IUnlockableElement;
            if (unlockable != null)
            {
                UserDataService.AddUserUnlockItem(unlockable);
            }
            foreach (var e in Elements)
            {
                e.UpdateElement();
            }
        }, TransactionPlace.DESIGN);
    }

    private ICommand _backCommand;
    public ICommand BackCommand
    {
        get
        {
            return _backCommand ?? (_backCommand = new MvxCommand(() =>
            {
                OnHide();
                _decorateViewModel.BackCommand.Execute(null);
                _decorateViewModel.ResetUIState();
            }));
        }
    }
}
