/*
 * Represents one product tile in a list and works out its display state from user data, quest and
 * mystery services. UpdateAsset loads the product and runs _checkLock to set Locked, LockMessage,
 * State and CostCurrency. It then forces State to Hidden for undownloaded objects, refreshes the
 * thumbnail and badge flags, and fills costs, time, unlock price and collection sprite. Setting
 * State also recomputes the quest-event flag, which RefreshThumbnail later reads. Taps go to the
 * two callbacks given to the constructor, and the VIP command shows an alert before opening the
 * VIP panel.
 */
using System;




using Cirrious.MvvmCross.Binding.ExtensionMethods;

using Cirrious.MvvmCross.ViewModels;

using Cirrious.MvvmCross.Widgets;

using SellaZo.Models.DB;

using System.Windows.Input;




public class ProductElementViewModel : BaseViewModel

{

    /// <summary>
    /// Locked and Hidden both mark unavailable items; _checkLock chooses between them, and
    /// RefreshThumbnail clears the picture and badges only for Hidden.
    /// </summary>
    public enum ProductState

    {

        Locked, //锁住

        NotDesigned,//未搭配

        Designed,//可穿

        Hidden,//隐藏

        None,

    }





    private ProductState _state;

    /// <summary>
    /// The setter updates IsQuestEventLimited before announcing the change, so bindings and
    /// RefreshThumbnail see a matching quest flag; it needs Product set first, otherwise the flag
    /// is just cleared.
    /// </summary>
    public ProductState State

    {

        get { return _state; }

        set {

            _state = value;

            UpdateQuestEventUI(value);

            RaisePropertyChanged(() => State);

        }

    }



    public Product Product { get; private set; }



    private System.Action<Product> OnSelectedCallback;

    private System.Action<Product> _onUnlockWithGemsClickedCallback;



    /// <summary>
    /// parent must not be null because its UserDataService is copied. An assetId of 0 leaves
    /// Product null until UpdateAsset is called; any other id is loaded at once.
    /// </summary>
    public ProductElementViewModel(BaseViewModel parent, int assetId, System.Action<Product> onSelectedCallback, System.Action<Product> onUnlockWithGemsClickedCallback)

    {

        OnSelectedCallback = onSelectedCallback;

        _onUnlockWithGemsClickedCallback= onUnlockWithGemsClickedCallback;

        Parent = parent;

        UserDataService = parent.UserDataService;

        if (assetId != 0)

        {

            UpdateAsset(assetId);

        }

    }



    private bool _isSelected;

    private bool _isDownloading;

    private bool _locked;

    private string _lockMessage;

    private string _uniqueboutiqueName;

    private bool _hasStockedBefore;

    private bool _isWearing;

    private bool _onSelected;

    private int _orderCost;

    private int _orderTime;

    private int _existingCount;



    public bool IsSelected

    {

        get { return _isSelected; }

        set {

            _isSelected = value;

            RaisePropertyChanged(() => IsSelected);

        }

    }



    public bool IsDownloading

    {

        get { return _isDownloading; }

        set {

            _isDownloading = value;

            RaisePropertyChanged(() => IsDownloading);

        }

    }



    public bool Locked

    {

        get { return _locked; }

        set {

            _locked = value;

            RaisePropertyChanged(() => Locked);

            RaisePropertyChanged(() => DisplayNeverOrdered);

        }

    }

    /// <summary>
    /// Raises the change even when the value is the same, so every _checkLock pass refreshes bound
    /// text.
    /// </summary>
    public string LockMessage

    {

        get { return _lockMessage; }

        set {

            if (value != _lockMessage)

            {

                _lockMessage = value;

            }

            RaisePropertyChanged(() => LockMessage);

        }

    }



    public string UniqueboutiqueName

    {

        get { return _uniqueboutiqueName; }

        set

        {

            _uniqueboutiqueName = value;

            RaisePropertyChanged(() => UniqueboutiqueName);

        }

    }

    public bool HasStockedBefore

    {

        get { return _hasStockedBefore; }

        set

        {

            _hasStockedBefore = value;

            RaisePropertyChanged(() => HasStockedBefore);

            RaisePropertyChanged(() => DisplayNeverOrdered);

        }

    }



    /// <summary>
    /// True only for an unlocked product never stocked; Locked and HasStockedBefore both raise it
    /// because it has no setter. Example: locked false and stocked false gives true, while locked
    /// true gives false.
    /// </summary>
    public bool DisplayNeverOrdered

    {

        get { return !_hasStockedBefore && !_locked; }

    }





    public bool IsWearing

    {

        get { return _isWearing; }

        set {

            _isWearing = value;

            RaisePropertyChanged(() => IsWearing);

        }

    }



    public bool OnSelected

    {

        get { return _onSelected; }

        set {

            _onSelected = value;

            RaisePropertyChanged(() => OnSelected);

        }

    }



    public int OrderCost

    {

        get { return _orderCost; }

        set

        {

            _orderCost = value;

            RaisePropertyChanged(() => OrderCost);

        }

    }



    public int OrderTime

    {

        get { return _orderTime; }

        set

        {

            _orderTime = value;

            RaisePropertyChanged(() => OrderTime);

        }

    }



    public int ExistingCount

    {

        get { return _existingCount; }

        set

        {

            _existingCount = value;

            RaisePropertyChanged(() => ExistingCount);

        }

    }





    #region Commands

    private ICommand _SelectAssetCommand;



    public ICommand SelectAssetCommand

    {

        get {

            return _SelectAssetCommand ?? (_SelectAssetCommand = new MvxCommand(SelectAsset));

        }

    }







    private bool _IsNewItem;

    public bool IsNewItem

    {

        get { return _IsNewItem; }

        set {

            _IsNewItem = value;

            RaisePropertyChanged(() => IsNewItem);

        }

    }



    private bool _IsDesignNewItem;

    public bool IsDesignNewItem

    {

        get { return _IsDesignNewItem; }

        set 

        {

            _IsDesignNewItem = value;

            RaisePropertyChanged(() => IsDesignNewItem);

        }

    }



    private bool _IsTimeLimited;

    public bool IsTimeLimited

    {

        get { return _IsTimeLimited; }

        set {

            _IsTimeLimited = value;

            RaisePropertyChanged(() => IsTimeLimited);

        }

    }

    private bool _IsDesignTimeLimited;

    public bool IsDesignTimeLimited

    {

        get { return _IsDesignTimeLimited; }

        set

        {

            _IsDesignTimeLimited = value;

            RaisePropertyChanged(() => IsDesignTimeLimited);

        }

    }





    private bool _IsQuestEventLimited;

    public bool IsQuestEventLimited

    {

        get { return _IsQuestEventLimited; }

        set {

            _IsQuestEventLimited = value;

            RaisePropertyChanged(() => IsQuestEventLimited);

        }

    }



    /// <summary>
    /// Plain field with no change notification, written by UpdateQuestEventUI only when the quest
    /// event has a user quest; otherwise it keeps an earlier value.
    /// </summary>
    public DateTime QuestEventEndTime;



    /// <summary>
    /// Passes the current Product, which is null if no asset was loaded.
    /// </summary>
    private void SelectAsset()

    {

        OnSelectedCallback(Product);

    }

    #endregion





    private string _thumbnail;

    public string Thumbnail

    {

        get { return _thumbnail; }

        set {

            _thumbnail = value;

            RaisePropertyChanged(() => Thumbnail);

        }

    }



    /// <summary>

    /// 更新Quest UI

    /// </summary>

    /// <param name="state"></param>

    private void UpdateQuestEventUI(ProductState state)

    {

        // Products without a quest event id never show the quest limit.
        if (Product == null || Product.GetQuestEventId() == 0)

        {

            IsQuestEventLimited = false;

        }

        else

        {

            if (!GameController.Instance.QuestService.IsQuestEventAvaliable(Product.GetQuestEventId()))

            {

            }

            // Once designed the quest limit is dropped; any other state shows it, taking the end
            // time from the active or outdated event quest when one exists.
            if (state == ProductState.Designed)

            {

                IsQuestEventLimited = false;

            }

            else

            {

                var quest = GameController.Instance.QuestService.GetOutdatedOrActiveQuestEventQuest(Product.GetQuestEventId());

                if (quest != null)

                {

                    var userQuest = quest.UserQuest;

                    if (userQuest != null)

                    {

                        QuestEventEndTime = userQuest.EndTime;

                    }

                }

                IsQuestEventLimited = true;

            }

        }

    }



    /// <summary>
    /// Without a product the tile is forced to look locked, which also makes DisplayNeverOrdered
    /// false; otherwise everything is rebuilt from the stored id while keeping the current
    /// selection.
    /// </summary>
    public void Refresh(){

        if (Product == null)

        {

            HasStockedBefore = false;

            Locked = true;

        }

        else {

            UpdateAsset(Product.ProductId, IsSelected);

        }

    }



    /// <summary>
    /// GetProduct must return a product, since Product is dereferenced after _checkLock.
    /// IsDownloading is cleared first so _checkLock picks its State from design and lock status
    /// rather than a previous download.
    /// </summary>
    public void UpdateAsset(int productId, bool isSelected = false)

    {

        IsDownloading = false;

        this.Product = UserDataService.GetProduct(productId);



        _checkLock();



        // An object not yet downloaded stays Hidden whatever _checkLock chose; IsDownloading is
        // raised only if the user could use it, by owning the unlock or reaching its level.
        if (!Product.IsObjectDownloaded)

        {

            if (UserDataService.HasUserUnlockItem(Product) ||

                Product.UnlockLevel <= UserDataService.UserData.UserLevel)

            {

                IsDownloading = true;

            }

            this.State = ProductState.Hidden;

        }



        //更新Cheat info

        if (UserDataService.UserData.IsCheating)

        {

            // Only in cheat mode, this builds a label such as "Lv: 12 Skirt" from unlock level and
            // name.
            string itemName = string.Empty;

            int itemLevel = 0;

            if (Product != null)

                itemName = Product.Name;



            if (Product != null)

                itemLevel = Product.UnlockLevel;



            CheatInfo = "Lv: " + itemLevel + " " + itemName;

        }

        // Runs after State is final so the thumbnail and badges match the Hidden override above.
        RefreshThumbnail();



        // For an undesigned product the cost is the design price adjusted for the current VIP
        // level, in gems when GemDesignCost is above zero. Otherwise the order price is shown, gem
        // price first: GemOrderCost 0 with OrderCost 50 gives 50.
        if (this.State == ProductState.NotDesigned)

        {

            //更新消耗

            bool isGemDesign = Product.GemDesignCost > 0;

            OrderCost = !isGemDesign ? UserDataService.getDesignCost(UserDataService.CurrentVIPLevelConfig.VipLevel, Product.DesignCost) : UserDataService.getDesignCost(UserDataService.CurrentVIPLevelConfig.VipLevel, Product.GemDesignCost);

            CostCurrency = !isGemDesign ? "coin" : "gem";

        }

        else

        {

            OrderCost = Product.GemOrderCost > 0 ? Product.GemOrderCost : Product.OrderCost;

        }

        // Order time is adjusted for the current VIP level in every state.
        OrderTime = UserDataService.getVipOrderTime(UserDataService.CurrentVIPLevelConfig.VipLevel, Product.OrderTime);



        IsSelected = isSelected;





        bool isGemItem;

        // GetUnlockItemCost returns the price and reports through isGemItem whether it is paid in
        // gems; both unlock buttons are then hidden.
        UnlockWithGemsCost = UserDataService.GetUnlockItemCost(Product, out isGemItem);

        IsGemItem = isGemItem;

        ShowVipUnlockButton = false;

        ShowUnlockWithGemsButton = false;



        RaisePropertyChanged(() => IsGemItem);



        // Cleared first so a product without a brand, or whose brand lookup fails, does not keep
        // the previous product's sprite; only brand ids above 1 are looked up.
        CollectionSpriteName = string.Empty;



        if (Product.BrandId > 1)

        {

            var brand = UserDataService.GetBrand(Product.BrandId);

            if (brand != null)

            {

                CollectionSpriteName = string.Format("{0}", brand.BrandSmallImagePath);

            }

        }



        #region test code

        // Boutique ids 0 to 5 map to fixed short labels; any other id leaves UniqueboutiqueName
        // unchanged.
        if (Product != null){

            switch (Product.BoutiqueId){

                case 0:

                    UniqueboutiqueName = string.Empty;

                    break;

                case 1:

                    UniqueboutiqueName = "SF";

                    break;

                case 2:

                    UniqueboutiqueName = "LV";

                    break;

                case 3:

                    UniqueboutiqueName = "MI";

                    break;

                case 4:

                    UniqueboutiqueName = "LA";

                    break;

                case 5:

                    UniqueboutiqueName = "NY";

                    break;

            }



        }

        #endregion

    }



    /// <summary>
    /// A null Product only sets Locked and returns, leaving State and LockMessage as they were.
    /// </summary>
    private void _checkLock()

    {

        if (Product == null)

        {

            Locked = true;

            return;

        }

        //确认Lock

        if (GameController.Instance.MysteryService.IsMysteryContentItem(Product.ItemId) ||

            GameController.Instance.MysteryService.IsRewardItem(UnlockTypeEnum.Item, Product.ItemId))

        {

            // Mystery content and reward items not yet owned stop here: the message shows
            // Collection once the user level reaches UnlockLevel, else the level, and the item is
            // Hidden unless cheat mode shows it as Locked. Locked and CostCurrency are not touched
            // on this path.
            if (!UserDataService.HasUserUnlockItem(Product))

            {

                if (UserDataService.UserData.UserLevel >= Product.UnlockLevel)

                {

                      LockMessage = string.Format("Collection");

                }

                else{

                      LockMessage = string.Format("Lv.{0}", Product.UnlockLevel);

                }



                if (UserDataService.UserData.IsCheating)

                {

                    State = ProductState.Locked;

                }

                else

                {

                    State = ProductState.Hidden;

                }

                return;

            }

        }



        // questUnlocked is true when the product has an unlock quest that is missing or neither
        // finished nor rewarded; cheat mode forces it false. It picks the Quest message over the
        // level message.
        bool questUnlocked = false;

        if (UserDataService.UserData.IsCheating)

        {

            questUnlocked = false;

        }

        else if (Product.UnlockQuestId > 0)

        {

            var quest = GameController.Instance.QuestService.GetQuest(Product.UnlockQuestId);

            questUnlocked = (quest == null || !(quest.IsFinished() || quest.IsRewarded()));

        }



        var questUnlockString = string.Format("Quest");



        if (questUnlocked)

        {

            LockMessage = questUnlockString;

        }

        else{

           LockMessage = string.Format("Lv.{0}", Product.UnlockLevel); 

        }



        // A VIP minimum above the user's VIP level overrides both messages, e.g. minimum 3 with
        // user VIP 1 gives VIP3.
        if (Product.GetMinVipLevel() > 0 && Product.GetMinVipLevel() > UserDataService.UserData.UserVIP_Level)

        {

            LockMessage = string.Format("VIP{0}", Product.GetMinVipLevel());

        }



        bool unlockedByLevel = UserDataService.HasUserUnlockItem(Product);

        bool reachVipLevel = UserDataService.UserData.UserLevel >= Product.UnlockLevel;

        bool hasAchieveQuest = !questUnlocked;



        var hasVipMinLevel = Product.GetMinVipLevel() > 0;

        var isVIPLocked = hasVipMinLevel && Product.GetMinVipLevel() > UserDataService.UserData.UserVIP_Level;



        // Owning the unlock always clears the lock. Otherwise a level below UnlockLevel, a pending
        // quest or a VIP shortfall locks it; e.g. level 10 against UnlockLevel 12 gives Locked
        // true.
        Locked = !unlockedByLevel && (!reachVipLevel || !hasAchieveQuest || isVIPLocked);

        // State priority is downloading, then designed, then locked, then NotDesigned. A locked
        // item is Hidden if its quest is pending or its unlock level is above GetFashionHideLevel,
        // otherwise it shows as Locked.
        if (IsDownloading) {

            State = ProductState.Hidden;

        }

        else if (UserDataService.HasUserDesignedProduct(Product.ProductId))

        {

            State = ProductState.Designed;

        }

        else if (Locked)

        {

            if((questUnlocked) || Product.UnlockLevel > UserDataService.GetFashionHideLevel())

                State = ProductState.Hidden;

            else

                State = ProductState.Locked;

        }

        else

        {

            State = ProductState.NotDesigned;

        }



        // 直接在这里判断设置消耗货币的类型

        if (State == ProductState.NotDesigned)

        {

            // Design costs decide the currency only for NotDesigned; every other state uses the
            // order cost.
            CostCurrency = Product.GemDesignCost > 0 ? "gem" : "coin";

        }

        else

        {

            CostCurrency = Product.GemOrderCost > 0 ? "gem" : "coin";

        }



    }



    private int _unlockWithGemsCost;

    public int UnlockWithGemsCost

    {

        get { return _unlockWithGemsCost; }

        set

        {

            _unlockWithGemsCost = value;

            RaisePropertyChanged(() => UnlockWithGemsCost);

        }

    }





    private bool _showUnlockWithGemsButton;

    /// <summary>
    /// Raises the change on every set, even when the value is unchanged; UpdateAsset resets it to
    /// false on each load.
    /// </summary>
    public bool ShowUnlockWithGemsButton

    {

        get { return _showUnlockWithGemsButton; }

        set

        {

            if (value != _showUnlockWithGemsButton)

            {

                _showUnlockWithGemsButton = value;

            }

            RaisePropertyChanged(() => ShowUnlockWithGemsButton);

        }

    }



    private bool _showVipUnlockButton;

    public bool ShowVipUnlockButton

    {

        get { return _showVipUnlockButton; }

        set

        {

            if (value != _showVipUnlockButton)

            {

                _showVipUnlockButton = value;

            }

            RaisePropertyChanged(() => ShowVipUnlockButton);

        }

    }



    private ICommand _showVipPanelCommand;

    public ICommand ShowVipPanelCommand

    {

        get

        {

            return _showVipPanelCommand ?? (_showVipPanelCommand = new MvxCommand(_onShowVipPanelClicked));

        }

    }



    private ICommand _unlockWithGemsCommand;

    public ICommand UnlockWithGemsCommand

    {

        get

        {

            return _unlockWithGemsCommand ?? (_unlockWithGemsCommand = new MvxCommand(_onUnlockWithGemsClicked));

        }

    }



    /// <summary>
    /// Hands the current Product to the owner's unlock callback; no cost check happens here.
    /// </summary>
    private void _onUnlockWithGemsClicked()

    {

        _onUnlockWithGemsClickedCallback(Product);

    }



    /// <summary>
    /// Needs a product for its VIP minimum; the alert's confirm action then opens the panel.
    /// </summary>
    private void _onShowVipPanelClicked()

    {

        if (Product != null)

        {

            ShowAlert(AlertFactory.CreateUnlockInVipAlert(Product.GetMinVipLevel()),

                () => _showVipPanel());

        }

    }



    /// <summary>
    /// The panel is preselected at the product's minimum VIP level, and the global
    /// IsVipPanelShowing flag stays true until the panel's close callback clears it.
    /// </summary>
    private void _showVipPanel()

    {

        if (Product != null)

        {

            var vipViewModel = new VIPPanelViewModel(UserDataService);

            vipViewModel.SelectedVIPLevelConfig = UserDataService.GetVIPLevelConfig(Product.GetMinVipLevel());

            vipViewModel.CanJump = true;



            GameController.Instance.IsVipPanelShowing = true;

            ShowViewModel<VIPPanelViewModel>(vipViewModel, null, temp =>{

                GameController.Instance.IsVipPanelShowing = false;

            });

        }

    }



    private bool _isGemItem;

    public bool IsGemItem

    {

        get { return _isGemItem; }

        set {

            _isGemItem = value;

            RaisePropertyChanged(() => IsGemItem);

        }

    }



    /// <summary>
    /// Holds "coin" or "gem"; set by _checkLock and again by UpdateAsset for undesigned products.
    /// </summary>
    private string _costCurrency;

    /// <summary>

    /// 物品购买或者制作消耗货币类型

    /// </summary>

    public string CostCurrency

    {

        get { return _costCurrency; }

        set {

            _costCurrency = value;

            RaisePropertyChanged(() => CostCurrency);

        }

    }





    private string _collectionSpriteName;

    public string CollectionSpriteName

    {

        get { return _collectionSpriteName; }

        set {

            _collectionSpriteName = value;

            RaisePropertyChanged(() => CollectionSpriteName);

        }

    }



    /// <summary>
    /// Starts empty and is written only in cheat mode, so it keeps an old label if cheat mode is
    /// turned off.
    /// </summary>
    private string _cheatInfo = string.Empty;

    public string CheatInfo

    {

        get { return _cheatInfo; }

        set {

            _cheatInfo = value;

            RaisePropertyChanged(() => CheatInfo);

        }

    }











    #region Methods

    /// <summary>
    /// Hidden products and a null Product get no thumbnail and no badges. Otherwise the display tag
    /// picks at most one of the four badge flags, split by whether the product is still
    /// NotDesigned.
    /// </summary>
    public void RefreshThumbnail() {

        if (Product != null && State != ProductState.Hidden)       

        {

            Thumbnail = UserDataService.GetDressupObjectThumbnail(Product);



            var questEventTag  = UserDataService.GetItemUiDisplayTag (Product);



            switch (questEventTag) {

                // An automatic unlock shows the design-new badge before design and the plain new
                // badge after.
                case GameConstants.PRODUCT_UI_DISPLAY_TAG.AutoMaticUnlock:

                    if (State == ProductState.NotDesigned)

                    {

                        IsDesignTimeLimited = false;

                        IsTimeLimited = false;

                        IsNewItem = false;

                        IsDesignNewItem = true;

                    }

                    else

                    {

                        IsDesignTimeLimited = false;

                        IsTimeLimited = false;

                        IsNewItem = true;

                        IsDesignNewItem = false;

                    }

                    break;

                case GameConstants.PRODUCT_UI_DISPLAY_TAG.ExcutiveBoutique:

                    if (State == ProductState.NotDesigned)

                    {

                        IsDesignTimeLimited = true;

                        IsTimeLimited = false;

                        IsNewItem = false;

                        IsDesignNewItem = false;

                    }

                    else

                    {

                        IsDesignTimeLimited = false;

                        // For an executive boutique item that is designed or locked, the
                        // time-limit badge yields to the quest-event limit set by the State
                        // setter.
                        IsTimeLimited = !IsQuestEventLimited;

                        IsNewItem = false;

                        IsDesignNewItem = false;

                    }

                    break;

                default:

                    IsDesignTimeLimited = false;

                    IsTimeLimited = false;

                    IsNewItem = false;

                    IsDesignNewItem = false;

                    break;

            }

        }

        else

        {

            Thumbnail = null;

            IsDesignTimeLimited = false;

            IsTimeLimited = false;

            IsNewItem = false;

            IsDesignNewItem = false;

        }



    }

    #endregion

}
