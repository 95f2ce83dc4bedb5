/*
 * Keeps one decorate-panel hint in step with the game's data by re-reading everything in
 * RefreshOccupied, which the constructor, every command that changes the offer and the boutique's
 * capacity notification all call. ShowConfirmCancel marks the open offer and gates the prices:
 * RefreshOccupied and RefreshExpand fill CoinPrice and GemPrice only while it is true, so each
 * command sets or clears it before refreshing. Purchases go through GameController.SpendCurrency,
 * whose callback changes the data, closes the offer and refreshes. A completed refresh ends by
 * flipping UpdateGrid so the bound grid redraws.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

/// <summary>
/// The capacity hint of one furniture type in the decorate panel: places used and places owned
/// (type 1 racks, 2 tables). Selecting it offers one more place for coins; confirming buys it,
/// cancelling hides the offer. Type -1 stands for expanding the boutique: it shows the boutique's
/// level and its highest, offers the next level for that expansion's coins or gems, and on
/// confirming levels the boutique up, reloads the shop and shows a congratulation banner.
/// </summary>
public class FurnitureCapacityElementViewModel : BaseViewModel
{
    /// <summary>
    /// Positive ids are furniture types. Zero or below selects the boutique expansion path
    /// throughout.
    /// </summary>
    private readonly int _furnitureTypeId;

    public FurnitureCapacityElementViewModel(int furnitureTypeId)
    {
        _furnitureTypeId = furnitureTypeId;
        // Only positive ids are looked up, so the expansion hint and an unknown type both get a
        // null icon.
        var furnitureType = furnitureTypeId > 0 ? UserDataService.GetFurnitureType(furnitureTypeId) : null;
        FurnitureTypeIcon = furnitureType != null ? furnitureType.SpriteName : null;
        ExpandBoutiqueCongratsIcon = "icon_expand";
        // Called last, so the id and icons are set before the first read. If GameController is not
        // ready yet, the values stay null and 0 until a later refresh.
        RefreshOccupied();
    }

    private bool _active;
    public bool Active
    {
        get { return _active; }
        set { _active = value; RaisePropertyChanged(() => Active); }
    }

    private UserBoutique _userBoutique;
    private IDisposable _capacityChanged;

    /// <summary>
    /// Re-reads the places used and owned; also the handler of the furniture service's counts and
    /// of the current boutique's capacity (bought here or in the capacity pop-up).
    /// </summary>
    public void RefreshOccupied(object sender = null, PropertyChangedEventArgs e = null)
    {
        // Without the controller or its furniture service nothing is read, and the previous values
        // stay as they are, UpdateGrid included.
        if (GameController.Instance == null || GameController.Instance.FurnitureService == null)
        {
            return;
        }
        if (_furnitureTypeId <= 0)
        {
            RefreshExpand();
            return;
        }
        var service = GameController.Instance.FurnitureService;
        int boutiqueId = GameController.Instance.CurrentBoutiqueId;
        // Only the rack id reads the rack count. Any other positive id is counted as tables.
        CurrentOccupiedCapacity = (_furnitureTypeId == UserDataService.RackFurnitureTypeId
            ? service.CurrentRacksOnBoutique : service.CurrentTablesOnBoutique).ToString();
        CurrentMaxCapacity = UserDataService.GetFurnitureCapacity(boutiqueId, _furnitureTypeId).ToString();
        var userBoutique = UserDataService.GetUserBoutiqueByBoutiqueId(boutiqueId);
        // Subscribes again only when the boutique object changes, for example after switching
        // boutique. The old subscription is disposed first so the previous boutique no longer
        // refreshes this hint. A null lookup keeps the old subscription.
        if (userBoutique != null && userBoutique != _userBoutique)
        {
            if (_capacityChanged != null)
            {
                _capacityChanged.Dispose();
            }
            _userBoutique = userBoutique;
            _capacityChanged = userBoutique.WeakSubscribe(_furnitureTypeId == UserDataService.RackFurnitureTypeId ? "RackCapacity" : "TableCapacity", RefreshOccupied);
            AddDisposable(_capacityChanged);
        }
        // The price is read only while the offer is open. Closing the offer and refreshing resets
        // it to 0.
        CoinPrice = ShowConfirmCancel ? UserDataService.GetCapacityUpgradeCost(boutiqueId, _furnitureTypeId) : 0;
        // The value itself means nothing. Flipping it raises a change every time, so the bound
        // grid redraws.
        UpdateGrid = !UpdateGrid;
    }

    private string _currentOccupiedCapacity;
    public string CurrentOccupiedCapacity
    {
        get { return _currentOccupiedCapacity; }
        set { _currentOccupiedCapacity = value; RaisePropertyChanged(() => CurrentOccupiedCapacity); }
    }

    private string _currentMaxCapacity;
    public string CurrentMaxCapacity
    {
        get { return _currentMaxCapacity; }
        set { _currentMaxCapacity = value; RaisePropertyChanged(() => CurrentMaxCapacity); }
    }

    public string FurnitureTypeIcon { get; private set; }

    private int _coinPrice;
    public int CoinPrice
    {
        get { return _coinPrice; }
        set { _coinPrice = value; RaisePropertyChanged(() => CoinPrice); }
    }

    /// <summary>
    /// Capacity is sold for coins only, so this stays 0 for it and the gem button stays hidden.
    /// </summary>
    private int _gemPrice;
    public int GemPrice
    {
        get { return _gemPrice; }
        set { _gemPrice = value; RaisePropertyChanged(() => GemPrice); }
    }

    /// <summary>The boutique's level and highest level; while offered, the next expansion's price.</summary>
    private void RefreshExpand()
    {
        int boutiqueId = GameController.Instance.CurrentBoutiqueId;
        var userBoutique = UserDataService.GetUserBoutiqueByBoutiqueId(boutiqueId);
        var max = UserDataService.GetMaxLevelBoutiqueByBoutiqueId(boutiqueId);
        var next = UserDataService.GetNextLevelBoutiqueByBoutiqueId(boutiqueId);
        CurrentOccupiedCapacity = userBoutique != null ? userBoutique.BoutiqueLevel.ToString() : null;
        CurrentMaxCapacity = max != null ? max.BoutiqueLevel.ToString() : null;
        // Coins are offered only when the next level costs no gems. A next level with GemCost 50
        // and CoinCost 1000 gives CoinPrice 0 and GemPrice 50. With GemCost 0 it gives CoinPrice
        // 1000 and GemPrice 0. At the highest level next is null and both prices are 0.
        CoinPrice = ShowConfirmCancel && next != null && next.GemCost <= 0 ? next.CoinCost : 0;
        GemPrice = ShowConfirmCancel && next != null ? next.GemCost : 0;
        UpdateGrid = !UpdateGrid;
    }

    /// <summary>
    /// Pays for the boutique's next level, raises the boutique to it, tells the quests, reloads the
    /// shop at its new level and congratulates.
    /// </summary>
    private void ExpandBoutique(CurrencyType currency, int price)
    {
        int boutiqueId = GameController.Instance.CurrentBoutiqueId;
        // The next level is looked up again before paying. With none left, the call returns
        // without charging.
        var next = UserDataService.GetNextLevelBoutiqueByBoutiqueId(boutiqueId);
        if (next == null)
        {
            return;
        }
        GameController.Instance.SpendCurrency(currency, price, success =>
        {
            // Cleared before RefreshOccupied below, so that refresh zeroes the prices whether or
            // not the payment went through.
            ShowConfirmCancel = false;
            if (success)
            {
                // The order is: raise the level, tell the quests the level reached, set the
                // current boutique id again, reload the shop so it is built at the new level, then
                // set the banner text with that level, for example "Your boutique grew to level
                // 3!".
                UserDataService.BoutiqueLevelUp(boutiqueId);
                GameController.Instance.QuestService.ExpandBoutique(next.BoutiqueLevel);
                GameController.Instance.SetCurrentBoutiqueId(boutiqueId);
                GameController.Instance.ReloadWholeShop();
                ExpandBoutiqueCongratsMessage = string.Format("Your boutique grew to level {0}!", next.BoutiqueLevel);
                ShowExpandBoutiqueCongrats = true;
            }
            RefreshOccupied();
        }, TransactionPlace.BOUTIQUE);
    }

    private bool _showConfirmCancel;
    public bool ShowConfirmCancel
    {
        get { return _showConfirmCancel; }
        set { _showConfirmCancel = value; RaisePropertyChanged(() => ShowConfirmCancel); }
    }

    private bool _updateGrid;
    public bool UpdateGrid
    {
        get { return _updateGrid; }
        set { _updateGrid = value; RaisePropertyChanged(() => UpdateGrid); }
    }

    private bool _showExpandBoutiqueCongrats;
    public bool ShowExpandBoutiqueCongrats
    {
        get { return _showExpandBoutiqueCongrats; }
        set { _showExpandBoutiqueCongrats = value; RaisePropertyChanged(() => ShowExpandBoutiqueCongrats); }
    }

    public string ExpandBoutiqueCongratsIcon { get; private set; }

    private string _expandBoutiqueCongratsMessage;
    public string ExpandBoutiqueCongratsMessage
    {
        get { return _expandBoutiqueCongratsMessage; }
        set { _expandBoutiqueCongratsMessage = value; RaisePropertyChanged(() => ExpandBoutiqueCongratsMessage); }
    }

    public ICommand OnSelectCommand
    {
        get
        {
            // Each read of a command property builds a new MvxCommand. None of them holds state.
            return new MvxCommand(() =>
            {
                // At the highest level there is no next expansion, so selecting the expansion hint
                // does nothing.
                if (_furnitureTypeId <= 0 && UserDataService.GetNextLevelBoutiqueByBoutiqueId(GameController.Instance.CurrentBoutiqueId) == null)
                {
                    return;
                }
                // Set before the refresh so the refresh fills in the offered price.
                ShowConfirmCancel = true;
                RefreshOccupied();
            });
        }
    }

    public ICommand OnConfirmCoinCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                if (_furnitureTypeId <= 0)
                {
                    // The expansion pays the CoinPrice shown, which is 0 unless the next level has
                    // no gem cost.
                    ExpandBoutique(CurrencyType.CURRENCY_COIN, CoinPrice);
                    return;
                }
                int boutiqueId = GameController.Instance.CurrentBoutiqueId;
                // The capacity cost is read again here rather than taken from CoinPrice. The place
                // is added only when payment succeeds, and the offer closes either way.
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, UserDataService.GetCapacityUpgradeCost(boutiqueId, _furnitureTypeId), success =>
                {
                    if (success)
                    {
                        UserDataService.UpgradeFurnitureCapacity(boutiqueId, _furnitureTypeId);
                    }
                    ShowConfirmCancel = false;
                    RefreshOccupied();
                }, TransactionPlace.BOUTIQUE);
            });
        }
    }

    public ICommand OnConfirmGemCommand
    {
        // Pays GemPrice as last set by a refresh, through ExpandBoutique.
        get { return new MvxCommand(() => ExpandBoutique(CurrencyType.CURRENCY_GEM, GemPrice)); }
    }

    public ICommand OnCancelCommand
    {
        get
        {
            // Closing the offer before refreshing zeroes the prices shown.
            return new MvxCommand(() =>
            {
                ShowConfirmCancel = false;
                RefreshOccupied();
            });
        }
    }

    public ICommand OnCongratsFinishCommand
    {
        // Hides the banner only. The level change was already made in ExpandBoutique.
        get { return new MvxCommand(() => ShowExpandBoutiqueCongrats = false); }
    }
}
