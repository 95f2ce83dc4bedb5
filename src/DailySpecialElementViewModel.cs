/*
 * View model for one item card in the daily special list. The constructor reads brand, price and
 * currency from the wrapped dressup object. It applies the daily special discount unless the item
 * is today-only, and sets the sold, free and video-ad flags. For the configured special brand, it
 * also loads a border image and formats the limited date. BuyCommand sends video-ad items to their
 * callback and everything else to OnBuyItem, which designs or unlocks the item through the main
 * menu's dressup view model. After a successful purchase, Update refreshes the card and
 * OnBuyItemCb tells the owner.
 */
using System;
using SellaZo.Models.DB;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models;
using System.IO;
using EvdaFen.Threading;
using System.Globalization;

using UnityEngine;

public class DailySpecialElementViewModel : DressupElementViewModel
{
    private string _ItemCollectionThumbnail = string.Empty;
    public string SpecialBoardImage = string.Empty;
    private CurrencyType _CurrencyType;
    /// <summary>
    /// Every bindable property follows this pattern: store the value, then raise a change
    /// notification for binding.
    /// </summary>
    public CurrencyType CurrencyType
    {
        get { return _CurrencyType; }
        set
        {
            _CurrencyType = value;
            this.RaisePropertyChanged(() => CurrencyType);
        }
    }

    private bool _IsTodayOnly;
    public bool IsTodayOnly
    {
        get { return _IsTodayOnly; }
        set
        {
            _IsTodayOnly = value;
            this.RaisePropertyChanged(() => IsTodayOnly);
        }
    }

    private int _Discount;
    public int Discount
    {
        get { return _Discount; }
        set
        {
            _Discount = value;
            this.RaisePropertyChanged(() => Discount);
        }
    }

    private int _Cost;
    public int Cost
    {
        get { return _Cost; }
        set
        {
            _Cost = value;
            this.RaisePropertyChanged(() => Cost);
        }
    }

    private int _DiscountCost;
    public int DiscountCost
    {
        get { return _DiscountCost; }
        set
        {
            _DiscountCost = value;
            this.RaisePropertyChanged(() => DiscountCost);
        }
    }

    private bool _IsSold;
    public bool IsSold
    {
        get { return _IsSold; }
        set
        {
            _IsSold = value;
            this.RaisePropertyChanged(() => IsSold);
        }
    }

    private string _ItemThumbnail;
    public string ItemThumbnail
    {
        get { return _ItemThumbnail; }
        set
        {
            _ItemThumbnail = value;
            this.RaisePropertyChanged(() => ItemThumbnail);
        }
    }

    public string ItemCollectionThumbnail
    {
        get { return _ItemCollectionThumbnail; }
        set
        {
            _ItemCollectionThumbnail = value;
            this.RaisePropertyChanged(() => ItemCollectionThumbnail);
        }
    }

    private string _Title;
    public string Title
    {
        get { return _Title; }
        set
        {
            _Title = value;
            this.RaisePropertyChanged(() => Title);
        }
    }

    private string _SpecialBoarderThumbnail;
    public string SpecialBoarderThumbnail
    {
        get { return _SpecialBoarderThumbnail; }
        set
        {
            _SpecialBoarderThumbnail = value;
            this.RaisePropertyChanged(() => SpecialBoarderThumbnail);
        }
    }
    

    private bool _IsFree;
    public bool IsFree
    {
        get { return _IsFree; }
        set
        {
            _IsFree = value;
            this.RaisePropertyChanged(() => IsFree);
        }
    }

    private bool _IsVideoAdsItem;
    public bool IsVideoAdsItem
    {
        get { return _IsVideoAdsItem; }
        set
        {
            _IsVideoAdsItem = value;
            this.RaisePropertyChanged(() => IsVideoAdsItem);
        }
    }

    /// <summary>
    /// Video-ad items count as neither free nor cost items. For example, Cost 0 with IsVideoAdsItem
    /// true makes IsFree true but both of these false.
    /// </summary>
    public bool IsFreeItem { get { return IsFree && !IsVideoAdsItem; } }
    public bool IsCostItem { get { return !IsFree && !IsVideoAdsItem; } }

    /// <summary>
    /// Chooses the transaction place in OnBuyItem and decides whether Update and
    /// CheckWearingAfterBuy touch wearing state.
    /// </summary>
    public bool IsInDressupView { get { return getDressupViewModel() != null; } }

    public bool IsSpecialBrand = false;
    private string _SpecialTitle;
    public string SpecialTitle
    {
        get { return _SpecialTitle; }
        set
        {
            _SpecialTitle = value;
            this.RaisePropertyChanged(() => SpecialTitle);
        }
    }

    /// <summary>
    /// OnBuyItemCb gets the dressup object after a successful purchase. OnWatchVideoAdsItemCb gets
    /// this element in place of a purchase when IsVideoAdsItem is set.
    /// </summary>
    public Action<IDressupObject> OnBuyItemCb = null;
    public Action<DailySpecialElementViewModel> OnWatchVideoAdsItemCb = null;

    private IDressupViewModel _parent;
    /// <summary>
    /// The base constructor receives null for its last two arguments.
    /// </summary>
    public DailySpecialElementViewModel(int index
        , UserDataService userDataService
        , IDressupViewModel parent
        , IDressupObject dressupObject
        , bool isTodayOnly
        , Action<IDressupObject> onBuyItem
        , Action<DailySpecialElementViewModel> onWatchVideoAdsItem
        )
        : base(index, userDataService, parent, dressupObject, null,null)
    {
        OnBuyItemCb = onBuyItem;
        OnWatchVideoAdsItemCb = onWatchVideoAdsItem;
        DressupObject = dressupObject;
        ItemThumbnail = DressupObject.GetThumbnail();
        Name = dressupObject.GetName();
        _parent = parent;

        // If no item is found, brand stays null, so no collection thumbnail is set and the card is
        // never a special brand.
        Item item = this.UserDataService.GetItem(DressupObject.GetItemId());
        Brand brand = null;
        if (item != null)
        {
            brand = this.UserDataService.GetBrand(item.BrandId);
        }

        // A brand whose BrandImagePath contains "main", in any case, keeps the empty collection
        // thumbnail.
        if (brand != null && !brand.BrandImagePath.ToLower().Contains("main"))
        {
            ItemCollectionThumbnail = String.Format("{0}", brand.BrandSmallImagePath);
        }

        // A brand is special only while the daily item UI is enabled and its id matches the
        // configured daily brand id.
        if (brand !=null && GameController.Instance.DailyItemUIEnable && brand.BrandId == GameController.Instance.DailyItemUIBrandId)
        {
            IsSpecialBrand = true;
        }

        int vipLevel = this.UserDataService.CurrentVIPLevelConfig.VipLevel;
        if (DressupObject is Product)
        {
            var product = ((Product)DressupObject);
            // A product with GemDesignCost above 0 is priced in gems from that value, otherwise in
            // coins from DesignCost. Both go through getDesignCost with the VIP level, so
            // GemDesignCost 0 and DesignCost 500 give a coin cost of getDesignCost(vip, 500).
            Cost = product.GemDesignCost <= 0 ? UserDataService.getDesignCost(vipLevel, product.DesignCost) : UserDataService.getDesignCost(vipLevel, product.GemDesignCost);
            CurrencyType = product.GemDesignCost <= 0 ? CurrencyType.Coin : CurrencyType.Gem;

        }
        else if (DressupObject is DressupViewModel.CurrentlyWornItem)
        {
            var wornItem = ((DressupViewModel.CurrentlyWornItem)DressupObject);
            // A worn item without a product leaves Cost at 0, which makes IsFree true further
            // down.
            if (wornItem.Product != null)
            {
                Cost = wornItem.Product.GemDesignCost <= 0 ? UserDataService.getDesignCost(vipLevel, wornItem.Product.DesignCost) : UserDataService.getDesignCost(vipLevel, wornItem.Product.GemDesignCost);
                CurrencyType = wornItem.Product.GemDesignCost <= 0 ? CurrencyType.Coin : CurrencyType.Gem;
            }
        }
        else
        {
            bool isGemItem;

            // Any other object type gets its price from the user data service, and the out flag
            // picks gem or coin.
            Cost = UserDataService.GetUnlockItemCost(DressupObject, out isGemItem);
            CurrencyType = isGemItem ? CurrencyType.Gem : CurrencyType.Coin;
        }

        // Items that are not today-only show a discounted price. Today-only items show the full
        // cost.
        if (!isTodayOnly)
        {
            DiscountCost = UserDataService.GetDailySpecialCost(DressupObject, Cost);
        }
        else
        {
            DiscountCost = Cost;
        }
        // The value is treated as a fraction and turned into a whole percent, so 0.25 becomes 25.
        Discount = Mathf.RoundToInt(this.UserDataService.GetDiscountPercent(DressupObject) * 100);
        IsSold = GameController.Instance.UserDataService.HasUserUnlockItem(DressupObject);

        IsTodayOnly = isTodayOnly;

        // IsWearing is computed later on the main thread. The parent is checked again when the
        // queued action runs.
        UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
        {
            if (this != null && _parent != null)
                IsWearing = _parent.IsWearing(DressupItem, DressupObject.UnlockType, DressupObject.UnlockId);
        });

        isDownloading = !DressupObject.IsObjectDownloaded;
        // Free is decided from the undiscounted Cost, not from DiscountCost.
        IsFree = Cost == 0;

        if (GameController.Instance.DailyItemUIEnable && IsSpecialBrand)
        {
            // The first entry of the image list is always used. The border path is assigned only
            // once the load callback runs.
            var fileName = "daily_item_ui/" + GameController.Instance.DailyItemImageFilesList[0];
            ResourcesManager.Instance.Load(fileName, (Stream sm) =>
            {
                SpecialBoarderThumbnail = fileName;
            });

            if (dressupObject is Product)
            {
                // Formatted as day number and abbreviated month name in the invariant culture.
                SpecialTitle = ((dressupObject as Product).DailyLimitedDate).ToString("d MMM", CultureInfo.InvariantCulture);

            }
            else if (dressupObject is YouCustomization)
            {
                SpecialTitle = ((dressupObject as YouCustomization).DailyLimitedDate).ToString("d MMM", CultureInfo.InvariantCulture);
            }
        }

        // Only Product and YouCustomization can be video-ad items. Every other type is forced to
        // false.
        if (DressupObject is Product)
        {
            IsVideoAdsItem = ((dressupObject as Product).IsVideoAdsItem);
        }
        else if (DressupObject is YouCustomization)
        {
            IsVideoAdsItem = ((dressupObject as YouCustomization).IsVideoAdsItem);
        }
        else
        {
            IsVideoAdsItem = false;
        }
    }

    /// <summary>
    /// Called after a successful purchase. Sold state is always refreshed, but wearing state only
    /// when a dressup view exists, because it depends on the parent.
    /// </summary>
    public void Update()
    {
        IsSold = GameController.Instance.UserDataService.HasUserUnlockItem(DressupObject);
        if (IsInDressupView)
        {
            IsWearing = _parent.IsWearing(DressupItem, DressupObject.UnlockType, DressupObject.UnlockId);
        }
    }

    public void UpdateStatus()
    {
        // Does not recompute IsWearing. It only re-raises the notification five frames later.
        GameController.Instance.DelayFrame(5, () => this.RaisePropertyChanged(() => IsWearing));
    }

    private ICommand _BuyCommand;
    public ICommand BuyCommand
    {
        get
        {
            // Created lazily on first access and reused after that.
            return _BuyCommand ?? (_BuyCommand = new MvxCommand(_OnWatchAdsAndBuyItem));
        }
    }

    private void _OnWatchAdsAndBuyItem()
    {
        if (IsVideoAdsItem)
        {
            // Video-ad items return here and never reach OnBuyItem through this command.
            OnWatchVideoAdsItemCb(this);
            return;
        }

        OnBuyItem();
    }

    public override void OnBuyItem(int fixedGem = 0)
    {
        TransactionPlace place = TransactionPlace.NONE;
        if (getDressupViewModel() == null)
        {
            place = TransactionPlace.DAILY_POPUP;
        }
        else
        {
            place = TransactionPlace.DAILY_DRESSUP;
        }

      
        // Only logged. It does not affect the purchase path.
        bool lastPreviewing = IsPreviewing;

        Debug.Log("lastPreviewing: " + lastPreviewing);
        // Design is used only for a product the user has not designed yet and whose unlock level
        // they have reached. Every other case, including under-level products, goes through
        // UnlockOrBuy. fixedGem is passed through unchanged.
        if (DressupObject.IsProduct() && !UserDataService.HasUserDesignedProduct(DressupObject.GetProductId())
            && UserDataService.UserData.UserLevel >= DressupObject.GetUnlockLevel())
        {
            GameController.Instance.MainMenuViewModel.DressupViewModel.Design(DressupObject as Product, (success) =>
            {
                // On failure, neither Update nor the owner's callback runs.
                if (success)
                {
                    Update();
                    OnBuyItemCb(DressupObject);
                }

            }, place, fixedGem);

        }
        else
        {
            GameController.Instance.MainMenuViewModel.DressupViewModel.UnlockOrBuy(DressupObject, (success) =>
            {
                if (success)
                {
                    Update();
                    OnBuyItemCb(DressupObject);
                }

            }, place, fixedGem);
        }

    }

    public void CheckWearingAfterBuy()
    {
        Debug.Log("IsWearing: " + IsWearing);
        Debug.Log("IsInDressupView: " + IsInDressupView);
        // Runs SelectProductCommand only inside a dressup view and only when the item is not
        // already worn.
        if (!IsWearing && IsInDressupView)
        {
            SelectProductCommand.Execute(null);
        }
    }
}
