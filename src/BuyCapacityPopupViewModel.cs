/*
 * Init reads the current boutique, the capacity, the upgrade price and the furniture type from
 * UserDataService into display strings. BuyCommand asks GameController to spend the coins, and
 * only a successful spend raises the capacity and closes the pop-up. The static IsShowing flag is
 * set in Init and cleared in Dispose, so other code can check whether the pop-up is up.
 */
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// Offers one more rack or table place in the current boutique for coins: the capacity now and
/// after, and the price. Buying spends the coins, raises the capacity and closes the pop-up.
/// </summary>
public class BuyCapacityPopupViewModel : BaseViewModel
{
    public class Parameters
    {
        public int FurnitureTypeId { get; set; }
    }

    public static bool IsShowing { get; private set; }

    private int _furnitureTypeId;

    public void Init(Parameters parameters)
    {
        IsShowing = true;
        // A null parameters object falls back to furniture type id 0.
        _furnitureTypeId = parameters == null ? 0 : parameters.FurnitureTypeId;
        int boutiqueId = GameController.Instance.CurrentBoutiqueId;
        int capacity = UserDataService.GetFurnitureCapacity(boutiqueId, _furnitureTypeId);
        CurrentCapacity = capacity.ToString();
        // The next capacity is simply one more than now: a capacity of 3 shows "3" and "4".
        NextCapacity = (capacity + 1).ToString();
        CoinUpgradeCost = UserDataService.GetCapacityUpgradeCost(boutiqueId, _furnitureTypeId).ToString();
        var furnitureType = UserDataService.GetFurnitureType(_furnitureTypeId);
        // When the type is not found, the text says "furniture" and the icon stays null.
        var name = furnitureType != null ? furnitureType.DisplayName : "furniture";
        FurnitureTypeIcon = furnitureType != null ? furnitureType.SpriteName : null;
        UnlockDescription = string.Format("Your boutique is full of {0}. Buy room for one more?", name);
    }

    public string UnlockDescription { get; private set; }
    public string CurrentCapacity { get; private set; }
    public string NextCapacity { get; private set; }
    public string CoinUpgradeCost { get; private set; }
    public string FurnitureTypeIcon { get; private set; }

    private ICommand _buyCommand;
    public ICommand BuyCommand
    {
        get
        {
            return _buyCommand ?? (_buyCommand = new MvxCommand(() =>
            {
                int boutiqueId = GameController.Instance.CurrentBoutiqueId;
                // The price is read again at tap time rather than taken from the CoinUpgradeCost
                // text shown in Init.
                int cost = UserDataService.GetCapacityUpgradeCost(boutiqueId, _furnitureTypeId);
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, cost, success =>
                {
                    // A failed spend leaves the capacity unchanged and the pop-up open.
                    if (!success)
                    {
                        return;
                    }
                    UserDataService.UpgradeFurnitureCapacity(boutiqueId, _furnitureTypeId);
                    DoClose();
                }, TransactionPlace.BOUTIQUE);
            }));
        }
    }

    protected override void Dispose(bool disposing)
    {
        IsShowing = false;
        if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
        {
            // The requester's callback gets null, and only on a disposing call.
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
