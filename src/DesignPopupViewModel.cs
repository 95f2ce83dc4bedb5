/*
 * Holds the display values for a product design popup. Assigning Product copies the product's
 * costs, gains, time, quantity, thumbnail and name into separate notifying properties, so the view
 * rebinds once per field. A gem figure is used when it is above zero, otherwise the coin figure.
 * Order time and design cost are first adjusted through the user data service for the current VIP
 * level. DesignCommand moves State from None to FinishDesign.
 */
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using SellaZo.Models.DB;

public class DesignPopupViewModel : BaseViewModel
{
    public enum DesignPopupState
    {
        None,
        StartDesign,
        FinishDesign
    }

    DesignPopupState _state;
    public DesignPopupState State
    {
        get { return _state; }
        set { 
            _state = value;
            RaisePropertyChanged(() => State);
        }
    }


    SellaZo.Models.DB.Product _product;
    public SellaZo.Models.DB.Product Product
    {
        get { return _product; }
        set
        {
            _product = value;
            // A null product skips all copying, so the previously shown values stay in place
            // rather than being cleared.
            if(_product != null)
            {
                // A positive gem cost wins. For example, GemOrderCost 0 with OrderCost 50 gives 50
                // paired with "coin", while GemOrderCost 3 gives 3 paired with "gem".
                OrderCost = _product.GemOrderCost <= 0 ? _product.OrderCost : _product.GemOrderCost;
                CoinGain = _product.TotalCoinsGain;
                XpGain = _product.OrderXpGain;
                // This needs the UserDataService from the constructor and a non-null
                // CurrentVIPLevelConfig, so Product must not be assigned before both exist.
                OrderTime = this.UserDataService.getVipOrderTime(this.UserDataService.CurrentVIPLevelConfig.VipLevel, _product.OrderTime);
                // The same positive-gem rule as the order cost applies here, but whichever figure
                // is picked is passed through getDesignCost with the VIP level rather than shown
                // raw.
                DesignCost = (_product.GemDesignCost <= 0) ? this.UserDataService.getDesignCost(this.UserDataService.CurrentVIPLevelConfig.VipLevel, _product.DesignCost): this.UserDataService.getDesignCost(this.UserDataService.CurrentVIPLevelConfig.VipLevel, _product.GemDesignCost);
                // These currency strings follow the same tests as the cost choices above, which
                // keeps each amount and its currency label in agreement.
                OrderCostCurrency = _product.GemOrderCost <= 0 ? "coin" : "gem";
                DesignCostCurrency = _product.GemDesignCost <= 0 ? "coin" : "gem";
                Quantity = _product.Quantity;
                ProductThumbnail = _product.GetThumbnail();
                ProductName = _product.Name;
            }
        }
    }
    /// <summary>
    /// The service stored here is read by the Product setter, so it has to be supplied before a
    /// product is assigned.
    /// </summary>
    public DesignPopupViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
    }
    int _orderCost;
    public int OrderCost
    {
        get { return _orderCost; }
        set
        {
            _orderCost = value;
            RaisePropertyChanged(() => OrderCost);
        }
    }

    int _coinGain;
    public int CoinGain
    {
        get { return _coinGain; }
        set { _coinGain = value;
        RaisePropertyChanged(() => CoinGain);
        }
    }
    int _xpGain;
    public int XpGain
    {
        get { return _xpGain; }
        set { _xpGain = value; 
        RaisePropertyChanged(() => XpGain);
        }
    }

    float _orderTime;
    public float OrderTime
    {
        get { return _orderTime; }
        set { 
            _orderTime = value;
            RaisePropertyChanged(() => OrderTime);
        }
    }

    int _quantity;
    public int Quantity
    {
        get { return _quantity; }
        set
        {
            _quantity = value;
            RaisePropertyChanged(() => Quantity);
        }
    }
    
    int _designCost;
    public int DesignCost
    {
        get { return _designCost; }
        set
        {
            _designCost = value;
            RaisePropertyChanged(() => DesignCost);
        }
    }

    string _productThumbnail;
    public string ProductThumbnail
    {
        get { return _productThumbnail; }
        set
        {
            _productThumbnail = value;
            RaisePropertyChanged(() => ProductThumbnail);
        }
    }

    string _productName;
    public string ProductName
    {
        get { return _productName; }
        set {
            _productName = value;
            RaisePropertyChanged(() => ProductName);
        }
    }

    bool _isDesignGem;
    public bool IsDesignGem
    {
        get { return _isDesignGem; }
        set
        {
            _isDesignGem = value;
            RaisePropertyChanged(() => IsDesignGem);
        }
    }

    string _designCostCurrency;
    public string DesignCostCurrency
    {
        get { return _designCostCurrency; }
        set { 
            _designCostCurrency = value;
            RaisePropertyChanged(() => DesignCostCurrency);
        }
    }

    string _orderCostCurrency;
    public string OrderCostCurrency
    {
        get { return _orderCostCurrency; }
        set
        {
            _orderCostCurrency = value;
            RaisePropertyChanged(() => OrderCostCurrency);
        }
    }
    

    ICommand _designCommand;
    public ICommand DesignCommand
    {
        get
        {
            // The command is built on the first read and then cached, so every binding shares one
            // instance.
            return  _designCommand ?? (_designCommand = new MvxCommand(_design));
        }
    }

    void _design()
    {
        // Only the None state advances. Running the command in StartDesign or FinishDesign leaves
        // State unchanged and raises no notification.
        if(State == DesignPopupState.None)
        {
            State = DesignPopupState.FinishDesign;
        }
    }

    public void Init()
    {
        
    }

    #region Dispose
    protected override void Dispose(bool disposing)
    {
    }
    #endregion
}
