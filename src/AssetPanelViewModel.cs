/*
 * The product browser of the order screen: category tiles of one tab group (plus "All"), brand
 * tiles, and the product list of the chosen category or brand, sorted by the saved order-view
 * sort order and narrowed by the order filter. The list view recycles ContainerMaxSize elements;
 * the owner fills them from DisplayProductList. The owner hears about choices through the
 * On* events, and a shortage when unlocking with gems or coins through the two callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

public class AssetPanelViewModel : BaseViewModel
{
    public enum UIState
    {
        AssetGroups,
        Asset,
    }

    public event Action<int> OnCategorySelected;
    public event Action<int> OnBrandSelected;
    public event Action<Product> OnProductSelected;
    public event Action OnAssetsSorted;
    public event Action<bool> OnAssetsFiltered;

    /// <summary>
    /// Called with the full unlock cost when the player cannot pay it; either may be null, and then
    /// the shortage is simply ignored.
    /// </summary>
    private readonly Action<int> _onNotEnoughGem;
    private readonly Action<int> _onNotEnoughCoin;
    /// <summary>
    /// FASHION until Init sets the tab group; the "All" category uses it to narrow the whole
    /// product table.
    /// </summary>
    private CategoryUITabGroupEnum _tabGroup = CategoryUITabGroupEnum.FASHION;
    /// <summary>
    /// -1 means nothing chosen, and category 0 is "All". Choosing a category resets the brand to -1
    /// and the reverse, so at most one of the two is set; IsBrandSelected relies on this.
    /// </summary>
    private int _selectedCategoryId = -1;
    private int _selectedBrandId = -1;
    /// <summary>
    /// The current category's or brand's products before filtering and sorting; _updateDisplayList
    /// rebuilds DisplayProductList from it each time.
    /// </summary>
    private List<Product> _unfilteredList = new List<Product>();
    /// <summary>
    /// Null until Filter is called, which means no filtering at all.
    /// </summary>
    private FilterParm _filterParm;
    private UIState _state = UIState.AssetGroups;
    private bool _isInitAssetSortOrderSet;
    private ICommand _sortAssetsCommand;
    private ICommand _hideProductsCommand;

    public AssetPanelViewModel(UserDataService userDataService, BaseViewModel parent, Action<int> onNotEnoughGem, Action<int> onNotEnoughCoin)
    {
        UserDataService = userDataService;
        Parent = parent;
        _onNotEnoughGem = onNotEnoughGem;
        _onNotEnoughCoin = onNotEnoughCoin;
        ContainerMaxSize = 12;
        CategoryList = new ObservableCollection<CategoryElementViewModel>();
        BrandList = new ObservableCollection<ElementViewModel>();
        ProductElementViewModelList = new ObservableCollection<ProductElementViewModel>();
        DisplayProductList = new List<Product>();
    }

    /// <summary>How many product elements the list view recycles.</summary>
    public int ContainerMaxSize { get; set; }

    public UIState State
    {
        get { return _state; }
        set { _state = value; RaisePropertyChanged(() => State); }
    }

    public ObservableCollection<CategoryElementViewModel> CategoryList { get; private set; }
    public ObservableCollection<ElementViewModel> BrandList { get; private set; }
    public ObservableCollection<ProductElementViewModel> ProductElementViewModelList { get; private set; }
    public List<Product> DisplayProductList { get; private set; }
    /// <summary>
    /// Set only by SelectProduct; DeselectProduct, _setProducts and Init clear it.
    /// </summary>
    public Product SelectedProduct { get; private set; }

    public bool IsBrandSelected
    {
        get { return _selectedBrandId >= 0; }
    }

    /// <summary>Raised once Init has applied the saved sort order, so the view can light its toggle.</summary>
    public bool IsInitAssetSortOrderSet
    {
        get { return _isInitAssetSortOrderSet; }
        set { _isInitAssetSortOrderSet = value; RaisePropertyChanged(() => IsInitAssetSortOrderSet); }
    }

    /// <summary>Takes an AssetSortOrder; saves it as the order-view sort order and re-sorts the list.</summary>
    public ICommand SortAssetsCommand
    {
        get
        {
            // The command is made on first use and then reused.
            return _sortAssetsCommand ?? (_sortAssetsCommand = new MvxCommand<AssetSortOrder>(order =>
            {
                // The order is saved in UserDataService.SortingParm, and every later rebuild of
                // the list reads it from there, so it still applies after choosing another
                // category or brand.
                UserDataService.SortingParm.OrderViewSortOrder = order;
                _updateDisplayList();
                if (OnAssetsSorted != null) OnAssetsSorted();
            }));
        }
    }

    public ICommand HideProductsCommand
    {
        get { return _hideProductsCommand ?? (_hideProductsCommand = new MvxCommand(OnBack)); }
    }

    /// <summary>
    /// Lists the categories of the tab group ("All" first) and every brand, and goes back to the
    /// groups.
    /// </summary>
    public void Init(CategoryUITabGroupEnum tabGroup)
    {
        _tabGroup = tabGroup;
        var categories = new ObservableCollection<CategoryElementViewModel>();
        // Id 0 stands for "All"; selecting it lists every product whose category belongs to the
        // current tab group.
        categories.Add(new CategoryElementViewModel(0, _onCategoryElementSelected, "category_all"));
        foreach (var category in UserDataService.CategoryList.Values)
        {
            if (category.UITabGroupEnum == tabGroup)
            {
                categories.Add(new CategoryElementViewModel(category.CategoryId, _onCategoryElementSelected, category.CategoryImagePath));
            }
        }
        // A new collection replaces the old one, and the property change is raised so bindings
        // pick up the new instance.
        CategoryList = categories;
        RaisePropertyChanged(() => CategoryList);

        var brands = new ObservableCollection<ElementViewModel>();
        foreach (var brand in UserDataService.BrandList)
        {
            brands.Add(new ElementViewModel(brand.BrandId, _onBrandElementSelected, brand.BrandImagePath));
        }
        BrandList = brands;
        RaisePropertyChanged(() => BrandList);

        // The selections are dropped, but _unfilteredList, DisplayProductList and the filter keep
        // their last values until a category or brand is chosen.
        _selectedCategoryId = -1;
        _selectedBrandId = -1;
        SelectedProduct = null;
        State = UIState.AssetGroups;
        IsInitAssetSortOrderSet = true;
    }

    public void SelectCategory(Category category)
    {
        if (category != null)
        {
            _onCategoryElementSelected(category.CategoryId);
        }
    }

    public void SelectBrand(Brand brand)
    {
        if (brand != null)
        {
            _onBrandElementSelected(brand.BrandId);
        }
    }

    /// <summary>Drops the product selection and shows the groups again.</summary>
    public void OnBack()
    {
        if (SelectedProduct != null)
        {
            DeselectProduct(SelectedProduct);
        }
        State = UIState.AssetGroups;
    }

    /// <summary>Selects the product when it is in the display list; false otherwise.</summary>
    public bool SelectProduct(Product product)
    {
        // A product that is not in the current display list, for example because the filter
        // removed it, returns false and leaves the selection unchanged.
        if (product == null || !DisplayProductList.Contains(product))
        {
            return false;
        }
        SelectedProduct = product;
        foreach (var element in ProductElementViewModelList)
        {
            // Only the element holding this product ends up highlighted; every other element is
            // cleared.
            element.IsSelected = element.Product == product;
        }
        return true;
    }

    public void DeselectProduct(Product product)
    {
        if (SelectedProduct == product)
        {
            SelectedProduct = null;
        }
        // The highlight of matching elements is cleared even when another product is the current
        // selection.
        foreach (var element in ProductElementViewModelList.Where(x => x.Product == product))
        {
            element.IsSelected = false;
        }
    }

    /// <summary>Re-reads the product's element (after designing or unlocking it).</summary>
    public void Refresh(Product product)
    {
        if (product == null) return;
        // Elements are matched by ProductId, so a fresh copy of the product still finds its
        // element. The selected flag, however, compares with ==.
        foreach (var element in ProductElementViewModelList.Where(x => x.Product != null && x.Product.ProductId == product.ProductId))
        {
            element.UpdateAsset(product.ProductId, SelectedProduct == product);
        }
    }

    public void RefreshThumbnail(Product product)
    {
        foreach (var element in ProductElementViewModelList.Where(x => x.Product == product))
        {
            element.RefreshThumbnail();
        }
    }

    /// <summary>Position of the product in the display list; -1 when it is not listed.</summary>
    public int GetIndexInContent(int productId)
    {
        // Searches by id, not by instance.
        return DisplayProductList.FindIndex(x => x.ProductId == productId);
    }

    /// <summary>Applies the filter to the current list and tells the owner whether it restricts anything.</summary>
    public void Filter(FilterParm filterParm)
    {
        _filterParm = filterParm;
        _updateDisplayList();
        // The event carries whether the filter restricts anything, not whether any products were
        // removed.
        if (OnAssetsFiltered != null) OnAssetsFiltered(_isFiltering(filterParm));
    }

    private void _onCategoryElementSelected(int categoryId)
    {
        _selectedCategoryId = categoryId;
        _selectedBrandId = -1;
        foreach (var element in CategoryList) element.IsSelected = element.Index == categoryId;
        foreach (var element in BrandList) element.IsSelected = false;

        // For "All" (0), the whole product table is narrowed to categories in the tab group,
        // looking up each product's category. Other ids use the per-category lookup.
        IEnumerable<Product> products = categoryId == 0
            ? UserDataService.GetProductTable().ToList().Where(p => _isInTabGroup(p.CategoryId))
            : UserDataService.GetProductListByCategory(categoryId);
        _setProducts(products);
        State = UIState.Asset;
        if (OnCategorySelected != null) OnCategorySelected(categoryId);
    }

    private void _onBrandElementSelected(int brandId)
    {
        _selectedBrandId = brandId;
        _selectedCategoryId = -1;
        foreach (var element in BrandList) element.IsSelected = element.Index == brandId;
        foreach (var element in CategoryList) element.IsSelected = false;

        _setProducts(UserDataService.GetProductListByBrand(brandId));
        State = UIState.Asset;
        if (OnBrandSelected != null) OnBrandSelected(brandId);
    }

    private bool _isInTabGroup(int categoryId)
    {
        var category = UserDataService.GetCategory(categoryId);
        return category != null && category.UITabGroupEnum == _tabGroup;
    }

    /// <summary>Hidden products are listed only once the player has unlocked them.</summary>
    private void _setProducts(IEnumerable<Product> products)
    {
        // Products that are not hidden are always kept; hidden ones are kept only once unlocked.
        _unfilteredList = products.Where(p => !p.IsHidden || UserDataService.HasUserUnlockItem(p)).ToList();
        SelectedProduct = null;
        _updateDisplayList();
    }

    private void _updateDisplayList()
    {
        // The filter runs before the sort, so only the products that pass are ordered.
        IEnumerable<Product> list = _unfilteredList;
        if (_filterParm != null)
        {
            list = list.Where(_passesFilter);
        }
        DisplayProductList = _sort(list, UserDataService.SortingParm.OrderViewSortOrder).ToList();

        // With 30 products there are 12 elements, with 5 there are 5, and with none the collection
        // is empty. The elements are rebuilt only when this count changes; at the same count the
        // existing ones are reused, and the owner refills them from DisplayProductList.
        int count = Math.Min(ContainerMaxSize, DisplayProductList.Count);
        if (ProductElementViewModelList.Count != count)
        {
            var elements = new ObservableCollection<ProductElementViewModel>();
            for (int i = 0; i < count; i++)
            {
                // Each new element starts with asset id 0 and gets the select and unlock
                // callbacks.
                elements.Add(new ProductElementViewModel(this, 0, _onProductElementSelected, _onUnlockWithGemsClicked));
            }
            ProductElementViewModelList = elements;
            RaisePropertyChanged(() => ProductElementViewModelList);
        }
    }

    /// <summary>
    /// OrderBy is stable, so equal keys keep their incoming order. An order not listed here returns
    /// the list unsorted.
    /// </summary>
    private static IEnumerable<Product> _sort(IEnumerable<Product> list, AssetSortOrder order)
    {
        switch (order)
        {
            case AssetSortOrder.LevelAscending: return list.OrderBy(p => p.UnlockLevel);
            case AssetSortOrder.LevelDescending: return list.OrderByDescending(p => p.UnlockLevel);
            case AssetSortOrder.VipLevelAscending: return list.OrderBy(p => p.MinVipLevel);
            case AssetSortOrder.VipLevelDescending: return list.OrderByDescending(p => p.MinVipLevel);
            case AssetSortOrder.CostAscending: return list.OrderBy(p => p.OrderCost);
            case AssetSortOrder.CostDescending: return list.OrderByDescending(p => p.OrderCost);
            case AssetSortOrder.TimeAscending: return list.OrderBy(p => p.OrderTime);
            case AssetSortOrder.TimeDescending: return list.OrderByDescending(p => p.OrderTime);
            // The highest ProductId comes first.
            case AssetSortOrder.RecentDescending: return list.OrderByDescending(p => p.ProductId);
            default: return list;
        }
    }

    /// <summary>
    /// Null is treated as no filtering. Otherwise the filter counts as restricting when name
    /// filtering is on, when either id list is non-empty, or when either show flag is off.
    /// </summary>
    private static bool _isFiltering(FilterParm f)
    {
        return f != null && (f.IsFilteringName || f.brandIdList.Count > 0 || f.categoryIdList.Count > 0
            || !f.showOwned || !f.showNotOwn);
    }

    /// <summary>Name, brand and category restrictions, and owned (designed) or not.</summary>
    private bool _passesFilter(Product p)
    {
        var f = _filterParm;
        // The name check is a case-insensitive substring match, so "bag" matches "Tote Bag". It is
        // skipped when the name is empty, and a product with a null Name fails it.
        if (f.IsFilteringName && !string.IsNullOrEmpty(f.FilteringName)
            && (p.Name == null || p.Name.IndexOf(f.FilteringName, StringComparison.OrdinalIgnoreCase) < 0))
            return false;
        // An empty brand or category list puts no restriction on that field.
        if (f.brandIdList.Count > 0 && !f.brandIdList.Contains(p.BrandId))
            return false;
        if (f.categoryIdList.Count > 0 && !f.categoryIdList.Contains(p.CategoryId))
            return false;
        // Owned means the player has designed the product. When both show flags are false, every
        // product fails.
        bool owned = UserDataService.HasUserDesignedProduct(p.ProductId);
        return owned ? f.showOwned : f.showNotOwn;
    }

    private void _onProductElementSelected(Product product)
    {
        if (product == null) return;
        SelectProduct(product);
        if (OnProductSelected != null) OnProductSelected(product);
    }

    /// <summary>
    /// Pays the product's unlock cost (gems or coins) and unlocks it; a shortage goes to the
    /// owner's not-enough callback instead.
    /// </summary>
    private void _onUnlockWithGemsClicked(Product product)
    {
        if (product == null) return;
        bool isGemItem;
        // isGemItem tells which currency the cost is in.
        int cost = UserDataService.GetUnlockItemCost(product, out isGemItem);
        // The check happens before spending, so a shortage reaches the owner's callback with the
        // full cost and nothing is spent.
        bool canPay = isGemItem ? UserDataService.CanSpendGem(cost) : UserDataService.CanSpendCoin(cost);
        if (!canPay)
        {
            var shortage = isGemItem ? _onNotEnoughGem : _onNotEnoughCoin;
            if (shortage != null) shortage(cost);
            return;
        }
        // The unlock is recorded and the element refreshed only when the callback reports success;
        // a failed spend leaves the product locked and says nothing to the owner.
        GameController.Instance.SpendCurrency(isGemItem ? CurrencyType.CURRENCY_GEM : CurrencyType.CURRENCY_COIN, cost, success =>
        {
            if (success)
            {
                UserDataService.AddUserUnlockItem(product);
                Refresh(product);
            }
        }, TransactionPlace.ORDER);
    }
}
