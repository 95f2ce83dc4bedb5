/*
 * Builds the display and purchase state for one item in a contest winner item list, working out
 * thumbnail, cost, currency, discount, lock state and lock label once in the constructor from the
 * dressup object and user data. The constructor ranks lock reasons in one fixed order, and the buy
 * command checks a similar order to pick the locked alert to show before it reaches the purchase
 * step. Purchases go through the main menu's dressup view model, which either designs a product
 * not yet designed or unlocks or buys the object. On success the command sends an analytics event
 * and refreshes IsSold through Update. All three commands first report the element to the parent
 * through OnSelectElement.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using Cirrious.MvvmCross.ExtensionMethods;

public class WinnerItemsElementViewModel : DressupElementViewModel
{
	private CurrencyType _CurrencyType;
    /// <summary>
    /// Invoked directly, with no null check, at the start of the buy, show-info and select-asset
    /// commands, so it needs a value before any of them runs; the constructor assigns it.
    /// </summary>
    public System.Action<WinnerItemsElementViewModel> OnSelectElement;
    public CurrencyType CurrencyType {
        get {
            return this._CurrencyType;
        }
        set {
           this._CurrencyType = value;
            RaisePropertyChanged(() => CurrencyType);
        }
    }
    private bool _IsTodayOnly;
    public bool IsTodayOnly {
        get {
            return this._IsTodayOnly;
        }
        set {
            this._IsTodayOnly = value;
            RaisePropertyChanged(() => IsTodayOnly);
        }
    }

    private int _Discount;
    public int Discount {
        get {
            return this._Discount;
        }
        set {
            this._Discount = value;
            RaisePropertyChanged(() => Discount);
        }
    }

    private int _Cost;
    public int Cost {
        get {
            return this._Cost;
        }
        set {
            this._Cost = value;
            RaisePropertyChanged(() => Cost);
        }
    }

    private int _DiscountCost;
    public int DiscountCost {
        get {
            return this._DiscountCost;
        }
        set {
            this._DiscountCost = value;
            RaisePropertyChanged(() => DiscountCost);
        }
    }

    /// <summary>
    /// Starts empty and is filled only when the user data has IsCheating set, as a debug label with
    /// level, name and asset ids.
    /// </summary>
    private string _CheatItemInfo = string.Empty;
    public string CheatItemInfo {
        get {
            return this._CheatItemInfo;
        }
        set {
            this._CheatItemInfo = value;
            RaisePropertyChanged(() => CheatItemInfo);
        }
    }

    private bool _IsSold;
    public bool IsSold {
        get {
            return this._IsSold;
        }
        set {
            this._IsSold = value;
            RaisePropertyChanged(() => IsSold);
        }
    }

    private bool _IsShowInfo;
    public bool IsShowInfo {
        get {
            return this._IsShowInfo;
        }
        set {
            this._IsShowInfo = value;
            RaisePropertyChanged(() => IsShowInfo);
        }
    }

    private string _ItemThumbnail;
    public string ItemThumbnail {
        get {
            return this._ItemThumbnail;
        }
        set {
            this._ItemThumbnail = value;
            RaisePropertyChanged(() => ItemThumbnail);
        }
    }

    /// <summary>
    /// True when the item is neither free nor locked, and it gates the purchase step in _OnBuyItem;
    /// _OnBuyItem also sets it for level-locked items after the first tap.
    /// </summary>
    private bool _IsCost;
    public bool IsCost {
        get {
            return this._IsCost;
        }
        set {
            this._IsCost = value;
            RaisePropertyChanged(() => IsCost);
        }
    }

    
    /// <summary>
    /// Set only when Cost is 0 and the item is one of today's daily specials.
    /// </summary>
    private bool _IsFree;
    public bool IsFree {
        get {
            return this._IsFree;
        }
        set {
            this._IsFree = value;
            RaisePropertyChanged(() => IsFree);
        }
    }

    /// <summary>
    /// Computed on each read from getDressupViewModel, so no change notification is raised for it.
    /// </summary>
    public bool IsInDressupView {
        get {
            return getDressupViewModel() != null;
        }
    }

    private string _lockMessage;
    public string lockMessage {
        get {
            return _lockMessage;
        }
        set {
            _lockMessage = value;
            RaisePropertyChanged(() => lockMessage);
        }
    }

    /// <summary>
    /// True when the unlock level is more than 15 above the user level: at user level 10, unlock
    /// level 26 gives true and 25 gives false.
    /// </summary>
    private bool _isHighLevelItem;
    public bool IsHighLevelItem {
        get {
            return this._isHighLevelItem;
        }
        set {
            this._isHighLevelItem = value;
            RaisePropertyChanged(() => IsHighLevelItem);
        }
    }

    private string _rank;
    public string Rank {
        get {
            return this._rank;
        }
        set {
            this._rank = value;
            RaisePropertyChanged(() => Rank);
        }
    }

    /// <summary>
    /// These flags are set once in the constructor and drive lockMessage, Locked and the choice of
    /// alert in _OnBuyItem.
    /// </summary>
    private bool isMysteryItem = false;
    private bool isMysteryRewardItem = false;
    private bool isQuestRewardItem = false;
    private bool isQuestEventItem = false;
    private bool isDailySpecialItem = false;
    private bool isDailySpecialItemToday = false;
    private bool isDailySpecialItemBefore = false;
    private bool isSpecialDealItem = false;
    private bool hasUserUnlockItem = false;
    private bool isVipShopItem = false;
    private bool isVipItem = false;
    private bool isRewardDealItem = false;
    private bool isPreviousLimitedBrandItem = false;
    private bool isHiddenItem = false;
    /// <summary>
    /// vipLevel comes from ContentDealId of the first matching special deal content that is not of
    /// the SPECIAL_DEAL type; vipBundleName comes from that level's VIP config, if one exists.
    /// </summary>
    private int vipLevel = 0;
    private string vipBundleName = string.Empty;

    /// <summary>
    /// The last two base constructor arguments are passed as null.
    /// </summary>
    public WinnerItemsElementViewModel(int index, UserDataService userDataService, IDressupViewModel parent, IDressupObject dressupObject, bool isTodayOnly, System.Action<WinnerItemsElementViewModel> onSelectElement, string rank) : base(index, userDataService, parent, dressupObject, null, null) {
        Rank = rank;
        IsShowInfo = false;
        OnSelectElement = onSelectElement;
        DressupObject = dressupObject;
        IsTodayOnly = isTodayOnly;
        // Uses the thumbnail when the object is downloaded, or when its thumbnail file is already
        // on disk; otherwise it requests that file and leaves ItemThumbnail empty.
        if (DressupObject.IsObjectDownloaded) {
            ItemThumbnail = DressupObject.GetThumbnail();
        } else {
            ItemThumbnail = string.Empty;
            if (!GameController.Instance.ZenriliaBundleUpdateService.IsFileDownloaded(DressupObject.GetThumbnail())) {
                GameController.Instance.ZenriliaBundleUpdateService.DownloadMissingFile(DressupObject.GetThumbnail());
            } else {
                ItemThumbnail = DressupObject.GetThumbnail();
            }
        }
        Name = dressupObject.GetName();
        Item item = this.UserDataService.GetItem(DressupObject.GetItemId());
        // Set only here, from the thumbnail result; _ShowInfo and _SelectAsset read it to show the
        // downloading alert.
        isDownloading = string.IsNullOrEmpty(ItemThumbnail);
        // This local value, not the field of the same name, is what the Locked decision below
        // reads.
        bool hasUserUnlockItem = this.UserDataService.HasUserUnlockItem(dressupObject);
        isHiddenItem = dressupObject.IsHidden;
        IsHighLevelItem = dressupObject.GetUnlockLevel() > (this.UserDataService.UserData.UserLevel + 15);
        UnlockLevel = dressupObject.GetUnlockLevel();
        // Update re-reads ownership this same way after a successful purchase.
        IsSold = GameController.Instance.UserDataService.HasUserUnlockItem(DressupObject);
        isMysteryItem = GameController.Instance.MysteryService.IsMysteryContentItem(dressupObject.GetItemId());
        isMysteryRewardItem = GameController.Instance.MysteryService.IsRewardItem(UnlockTypeEnum.Item, dressupObject.GetItemId());
        isQuestRewardItem = dressupObject.GetUnlockQuestId() > 0;
        // An item counts as a daily special when it has any limited date other than
        // DateTime.MinValue.
        isDailySpecialItem = dressupObject.GetDailyLimitedDate() != System.DateTime.MinValue;
        // It is today's special when the object is among the values of
        // UserDataService.DailySpecialItems.
        isDailySpecialItemToday = this.UserDataService.DailySpecialItems.Select(x => x.Value).Contains(dressupObject);
        // A daily special that is not today's is treated as an earlier one, which both locks it
        // and picks its label and alert.
        isDailySpecialItemBefore = isDailySpecialItem && !isDailySpecialItemToday;
        isVipShopItem = dressupObject.GetMinVipLevel() > 0;
        isSpecialDealItem = false;
        isVipItem = false;
        isRewardDealItem = this.UserDataService.GetRewardDealSet(UnlockTypeEnum.Item, dressupObject.GetItemId()) != null;
        vipLevel = 0;
        if (item != null) {
            // Stays false when no Item record is found for the id.
            isPreviousLimitedBrandItem = item.IsLimitedBrandItem && dressupObject.IsHidden;
        }
        // The quest event id is read only for these four object types; for any other type
        // isQuestEventItem stays false.
        if (DressupObject is Product || DressupObject is Pose || DressupObject is YouCustomization || DressupObject is Expression) {
            isQuestEventItem = DressupObject.GetQuestEventId() > 0;
        }
        // Only the first content whose unlock type and id match is used, because of the break. The
        // SPECIAL_DEAL type marks a special deal, and any other type marks a VIP item.
        foreach (SpecialDealContent specialDealContent in this.UserDataService.SpecialDealContentList) {
            if ((UserUnlockItem.GetUnlockTypeEnum(specialDealContent.UnlockType) == dressupObject.UnlockType) && (specialDealContent.UnlockId == dressupObject.UnlockId)) {
                if (specialDealContent.DealContentType.Equals(SpecialDealContent.ContentType.SPECIAL_DEAL)) {
                    isSpecialDealItem = true;
                } else {
                    isVipItem = true;
                    vipLevel = specialDealContent.ContentDealId;
                    VIPLevelConfig vipLevelConfig = this.UserDataService.GetVIPLevelConfig(vipLevel);
                    if (vipLevelConfig != null) {
                        vipBundleName = vipLevelConfig.BundleName;
                    }
                }
                break;
            }
        }
        {
            // The current VIP level is passed to getDesignCost, so the design price depends on the
            // user's VIP level.
            int currentVipLevel = this.UserDataService.CurrentVIPLevelConfig.VipLevel;
            // A product at or below the user's level is priced by its design cost, and a positive
            // gem cost takes precedence. GemDesignCost 5 gives Gem and getDesignCost(vip, 5);
            // GemDesignCost 0 with DesignCost 200 gives Coin and getDesignCost(vip, 200). Products
            // above the user's level fall to GetUnlockItemCost.
            if (DressupObject is Product product && DressupObject.GetUnlockLevel() <= this.UserDataService.UserData.UserLevel) {
                Cost = product.GemDesignCost <= 0 ? this.UserDataService.getDesignCost(currentVipLevel, product.DesignCost) : this.UserDataService.getDesignCost(currentVipLevel, product.GemDesignCost);
                CurrencyType = product.GemDesignCost <= 0 ? CurrencyType.Coin : CurrencyType.Gem;
            } else if(DressupObject is DressupViewModel.CurrentlyWornItem currentlyWornItem) {
                // A worn item with no Product leaves Cost at 0 and CurrencyType at its default.
                if (currentlyWornItem.Product != null) {
                    Cost = currentlyWornItem.Product.GemDesignCost <= 0 ? this.UserDataService.getDesignCost(currentVipLevel, currentlyWornItem.Product.DesignCost) : this.UserDataService.getDesignCost(currentVipLevel, currentlyWornItem.Product.GemDesignCost);
                    CurrencyType = currentlyWornItem.Product.GemDesignCost <= 0 ? CurrencyType.Coin : CurrencyType.Gem;
                }
            } else {
                bool isGem;
                Cost = this.UserDataService.GetUnlockItemCost(DressupObject, out isGem);
                CurrencyType = isGem ? CurrencyType.Gem : CurrencyType.Coin;
            }
            // DiscountCost matches Cost unless the item is today's special and also on daily sale.
            DiscountCost = Cost;
            if (isDailySpecialItemToday && this.UserDataService.IsDailyOnSaleItem(DressupObject)) {
                DiscountCost = this.UserDataService.GetDailySpecialCost(DressupObject, Cost);
            }
            // GetDiscountPercent returns a fraction that is scaled and rounded: 0.25 gives 25 and
            // 0.333 gives 33.
            Discount = (int)UnityEngine.Mathf.RoundToInt(this.UserDataService.GetDiscountPercent(DressupObject) * 100);
            if (this.UserDataService.UserData.IsCheating) {
                int itemID = 0;
                if (DressupObject != null) {
                    itemID = DressupObject.GetItemId();
                }
                // Later branches replace this text. Pose and Expression show their animation asset
                // id, and any item with an Item record ends with its Efa or Json asset id.
                CheatItemInfo = "Lv: " + UnlockLevel + " " + Name + " Item ID:" + itemID;
                if (DressupObject.UnlockType == UnlockTypeEnum.Pose) {
                    itemID = (DressupObject as Pose).BodyAnimationAssetId;
                    CheatItemInfo = "Lv: " + UnlockLevel + " " + Name + " Ani:" + itemID;
                }
                if (DressupObject.UnlockType == UnlockTypeEnum.Expression) {
                    itemID = (DressupObject as Expression).FaceAnimationAssetId;
                    CheatItemInfo = "Lv: " + UnlockLevel + " " + Name + " Ani:" + itemID;
                }
                if (DressupObject.UnlockType == UnlockTypeEnum.Item && DressupObject.GetItemId() == 0) {
                    // An item whose id is 0 reports its JSON asset id in place of the item id.
                    itemID = (DressupObject as Item).AppLibraryJsonAssetId;
                }
                if (item != null) {
                    if (item.IsEfaAsset) {
                        CheatItemInfo = "Lv: " + UnlockLevel + " " + Name + " Item ID:" + itemID + " Efa:" + item.AppLibrary3DAssetId;
                    } else {
                        CheatItemInfo = "Lv: " + UnlockLevel + " " + Name + " Item ID:" + itemID + " Json:" + item.AppLibraryJsonAssetId;
                    }
                }
            }
            // The first reason that matches sets the label, so a hidden item above the user's
            // level reads "Locked" and not "Lv.". If none matches, lockMessage keeps its previous
            // value, null for a new instance.
            if (isQuestEventItem) {
                lockMessage = "Locked";
            } else if (isMysteryItem || isMysteryRewardItem) {
                lockMessage = "Collection";
            } else if (dressupObject.GetUnlockQuestId() > 0) { 
                lockMessage = "Quest";
            }  else if (isDailySpecialItemBefore) {
                lockMessage = "Daily Specials";
            } else if (isSpecialDealItem) {
                lockMessage = "Deals";
            } else if (isPreviousLimitedBrandItem) {
                lockMessage = "Limited Brand";
            } else if (isRewardDealItem) {
                lockMessage = "Reward Deal";
            } else if (isHiddenItem) {
                lockMessage = "Locked";
            } else if (dressupObject.GetUnlockLevel() > this.UserDataService.UserData.UserLevel) {
                lockMessage = "Lv." + UnlockLevel;
            } 
            // These VIP checks run after the chain, so "VIP" replaces any label set above.
            if (isVipShopItem && dressupObject.GetMinVipLevel() > this.UserDataService.UserData.UserVIP_Level) {
                lockMessage = "VIP";
            }
            if (isVipItem) {
                lockMessage = "VIP";
            }
            // Locked follows its own order. Worn and owned items are unlocked first, then
            // special-source and high-level items are locked whatever the user's level. VIP items
            // compare levels, hidden items are locked, and the rest defer to
            // UserDataService.IsLocked. An owned item can therefore still carry a lockMessage.
            if (dressupObject is DressupViewModel.CurrentlyWornItem) {
                Locked = false;
            } else if (hasUserUnlockItem) {
                Locked = false;
            } else if ((isMysteryItem || isMysteryRewardItem || (isDailySpecialItemBefore || isSpecialDealItem) || IsHighLevelItem || isPreviousLimitedBrandItem || isRewardDealItem)) {
                Locked = true;
            } else if (isVipItem) {
                // With vipLevel 3, a user at VIP 2 is locked and a user at VIP 3 is not.
                if (vipLevel > this.UserDataService.UserData.UserVIP_Level) {
                    Locked = true;
                } else {
                    Locked = false;
                }
            } else if (isHiddenItem) {
                Locked = true;
            } else {
                Locked = this.UserDataService.IsLocked(dressupObject);
            }
            IsFree = Cost == 0 && isDailySpecialItemToday;
            // IsCost is derived last because it needs both IsFree and the final Locked value.
            IsCost = !IsFree && !Locked;
        }
    }

    /// <summary>
    /// Called from the purchase callbacks so the sold state reflects the new unlock.
    /// </summary>
    public void Update() {
        this.IsSold = GameController.Instance.UserDataService.HasUserUnlockItem(this.DressupObject);
    }

	/// <summary>
	/// Each command is created on first access and then reused.
	/// </summary>
	private ICommand _BuyCommand;
	public ICommand BuyCommand {
		get {
			return this._BuyCommand ?? (this._BuyCommand = new MvxCommand(_OnBuyItem)); }
	}

    /// <summary>
    /// For users without IsCheating, the lock reasons are checked in order and the matching alert
    /// is shown. Branches that end in return stop there. The collection, special deal, reward deal,
    /// VIP and hidden branches continue to the IsCost check, so a purchase can still follow their
    /// alert.
    /// </summary>
    private void _OnBuyItem() {
		OnSelectElement(this);
        if (!this.UserDataService.UserData.IsCheating) {
            Item item = this.UserDataService.GetItem(DressupObject.GetItemId());
            if (isQuestEventItem) {
                ShowAlert(AlertFactory.CreateQuestEventItemLockedPopup());
                return;
            }
            if (isMysteryItem || isMysteryRewardItem) {
                if (item != null) {
                    if (isMysteryItem) {
                        MysterySet mysterySet = GameController.Instance.MysteryService.GetMysterySetById(item.CollectionId);
                        if (mysterySet != null) {
                            ShowAlert(AlertFactory.CreateCollectionItemLockedPopup(DressupObject.GetName(), mysterySet.DisplayName));
                        }
                    } else {
                        // For a reward item, this finds the first mystery set whose reward is this
                        // item id with content type "item" and names that set in the alert.
                        foreach(var kvp in GameController.Instance.MysteryService.FullMysterySetDict) {
                            if (kvp.Key.RewardContentId == item.ItemId && kvp.Key.RewardContentTypeName.Equals("item")) {
                                ShowAlert(AlertFactory.CreateCollectionItemLockedPopup(DressupObject.GetName(), kvp.Key.DisplayName));
                                break;
                            }
                        }
                    }
                }
            } else if (isQuestRewardItem) {
                if (DressupObject.GetUnlockQuestId() > 0) { 
                    ShowAlert(AlertFactory.CreateQuestItemLockedPopup(DressupObject.GetName(), GameController.Instance.QuestService.GetQuestTitle(DressupObject.GetUnlockQuestId()), GameController.Instance.QuestService.GetQuestRequiredLevel(DressupObject.GetUnlockQuestId())));
                    return;
                }
            } else if (isDailySpecialItemBefore) {
                ShowAlert(AlertFactory.CreateDailyLimitedItemLockedAlert(DressupObject.GetName()));
                return;
            } else if (isSpecialDealItem) {
                if (item != null) {
                    var specialDeal = this.UserDataService.GetSpecialDeal(item.DealId);
                    if (specialDeal != null) {
                        ShowAlert(AlertFactory.CreateBundleDealItemLockedPopup(DressupObject.GetName(), specialDeal.DealName));
                    }
                }
            } else if (isPreviousLimitedBrandItem) {
                if (DressupObject.IsProduct()) {
                    SellaZo.Models.DB.Brand brand = this.UserDataService.GetBrand(item.BrandId);
                    ShowAlert(AlertFactory.CreateLimitedEditionItemLockedPopup(DressupObject.GetName(), brand.DisplayName));
                } else {
                    ShowAlert(AlertFactory.CreateLimitedEditionLookItemLockedPopup(DressupObject.GetName()));
                }
                return;
            } else if (isRewardDealItem) {
                RewardDealSet rewardDealSet = this.UserDataService.GetRewardDealSet(UnlockTypeEnum.Item, DressupObject.GetItemId());
                ShowAlert(AlertFactory.CreateRewardDealItemLockedAlert(DressupObject.GetName(), rewardDealSet.DisplayName));
            } else if (isVipShopItem && DressupObject.GetMinVipLevel() > this.UserDataService.UserData.UserVIP_Level) {
                ShowAlert(AlertFactory.CreateLockedVipItem(DressupObject.GetName(), DressupObject.GetMinVipLevel()));
            } else if (isVipItem) {
                ShowAlert(AlertFactory.CreateVIPItemLockedAlert(DressupObject.GetName(), vipBundleName, vipLevel));
            } else if (isHiddenItem) {
                ShowAlert(AlertFactory.CreateSpecialItemLockedAlert(DressupObject.GetName()));
            } else if (IsHighLevelItem) {
                ShowAlert(AlertFactory.CreateHighLevelItemLocked(DressupObject.GetName()));
                return;
            } else if (DressupObject.GetUnlockLevel() > this.UserDataService.UserData.UserLevel && Locked) {
                IsCost = true;
                Locked = false;
                return;
            }
        }

        if (IsCost) {
            // All purchases from here are recorded as CONTEST_WINNER_ITEM transactions.
            TransactionPlace transactionPlace = TransactionPlace.CONTEST_WINNER_ITEM;

            // A product the user has not designed yet, and whose level the user meets, goes
            // through Design; everything else goes through UnlockOrBuy.
            if (DressupObject.IsProduct() && !this.UserDataService.HasUserDesignedProduct(DressupObject.GetProductId()) && this.UserDataService.UserData.UserLevel >= DressupObject.GetUnlockLevel()) {
                GameController.Instance.MainMenuViewModel.DressupViewModel.Design((Product)DressupObject, delegate (bool success) {
                    if (success) {
                        // The event name is the lowercased Rank with spaces removed plus the user
                        // level: Rank "Top 10" at level 12 gives
                        // buy_contest_winner_items_top10_lv12.
                        TenjinService.SendEvent("buy_contest_winner_items_" + Rank.ToLower().Replace(" ", string.Empty) + "_lv" + this.UserDataService.UserData.UserLevel, 1);
                        Update();
                    }
                }, transactionPlace);
            } else {
                GameController.Instance.MainMenuViewModel.DressupViewModel.UnlockOrBuy(DressupObject, delegate (bool success) {
                    if (success) {
                        TenjinService.SendEvent("buy_contest_winner_items_" + Rank.ToLower().Replace(" ", string.Empty) + "_lv" + this.UserDataService.UserData.UserLevel, 1);
                        Update();
                    }
                }, transactionPlace);
            }
        }
    }

    private ICommand _ShowInfoCommand;
    public ICommand ShowInfoCommand {
        get {
            return this._ShowInfoCommand ?? (this._ShowInfoCommand = new MvxCommand(_ShowInfo));
        }
    }

    private ICommand _HideInfoCommand;
    public ICommand HideInfoCommand {
        get {
            return this._HideInfoCommand ?? (this._HideInfoCommand = new MvxCommand(_HideInfo));
        }
    }

    /// <summary>
    /// Ignored for high-level items, and the parent is not notified. While the thumbnail is
    /// downloading it shows the alert instead of opening the info panel.
    /// </summary>
    private void _ShowInfo() {
		if (IsHighLevelItem)
			return;
		OnSelectElement (this);
		if (isDownloading) {			
			GameController.Instance.ShowBundleDownloadingAlert ();
		} else {
			IsShowInfo = true;
		}
    }

    private void _HideInfo() {
        IsShowInfo = false;
    }

	private ICommand _SelectAssetCommand;
	public ICommand SelectAssetCommand {
		get {
			return this._SelectAssetCommand ?? (this._SelectAssetCommand = new MvxCommand(_SelectAsset)); }
	}

    /// <summary>
    /// Unlike _ShowInfo, the downloading alert does not stop this method, and it closes the info
    /// panel if it is open.
    /// </summary>
    private void _SelectAsset()
    {
        if (IsHighLevelItem)
            return;
        OnSelectElement(this);
        if (isDownloading) {		
			GameController.Instance.ShowBundleDownloadingAlert ();
		} 
        if (IsShowInfo) {
            // IsShowInfo is true here, so this toggle always sets it to false.
            IsShowInfo = !IsShowInfo;
        }
	}
}
