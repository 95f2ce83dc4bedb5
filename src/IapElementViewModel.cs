/*
 * Turns one IapPackage into the strings an in-app purchase row displays. The constructor maps the
 * package type to a package name and currency word. It fills KeyGain with the raw gain for keys
 * and tickets, or Gain with the VIP-adjusted gain for other types, and copies price and
 * description. It then runs CheckAndEnableVIP, which may trim the description. Selecting the row
 * passes the package SKU to the purchase callback supplied by the caller.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using UnityEngine;
using SellaZo.Services;

public class IapElementViewModel : BaseViewModel
{
    public IapElementViewModel(BaseViewModel parent, IapPackage IapPackage, Action<string> cb)
    {
        _buyCallback = cb;
        Parent = parent;
        // The parent's UserDataService must already be set, because the gain for cash and gems is
        // computed from it later in this constructor.
        UserDataService = parent.UserDataService;
        this.IapPackage = IapPackage;
		string currencyText = string.Empty;

        // Types 1 to 4 select cash, gems, keys and tickets; for example Type 2 with id 5 gives
        // "gem_5" and "Gems". Any other type keeps the default "coins_1" and an empty currency
        // word.
        if (IapPackage.Type == 1)
        {
            PackageName = "coin_" + IapPackage.IapPackageId;
			currencyText = "Cash";
        }
        else if (IapPackage.Type == 2)
        {
            PackageName = "gem_" + IapPackage.IapPackageId;
			currencyText = "Gems";
        }
        else if (IapPackage.Type == 3)
        {
            ShowKeysContainer = true;
            PackageName = "keys_" + IapPackage.IapPackageId;
            currencyText = "Keys";
        }
        else if (IapPackage.Type == 4)
        {
            ShowKeysContainer = true;
            PackageName = "tickets_" + IapPackage.IapPackageId;
            currencyText = "Tickets";
        }


        // For example a Type 3 package with Gain 10 yields KeyGain "10 Keys" and leaves Gain
        // empty. Every other type, unknown ones included, goes through getVipIapBonus with the
        // current VIP level.
        if (IapPackage.Type == 3
            || IapPackage.Type == 4)
        {
            KeyGain = IapPackage.Gain + " " + currencyText;
        }
        else
        {
            Gain = UserDataService.getVipIapBonus( UserDataService.CurrentVIPLevelConfig.VipLevel, IapPackage.Gain) + " " + currencyText;
        }

        Price = IapPackage.Cost;
        Description = IapPackage.Description;
        // Must come after Description is assigned, since it may trim that text.
        CheckAndEnableVIP();
    }
    

    string _Gain = string.Empty;

    public string Gain
    {
        get
        {
            return _Gain;
        }
        set
        {
            _Gain = value;
            RaisePropertyChanged(() => Gain);
        }
    }

    string _KeyGain = string.Empty;
    public string KeyGain
    {
        get
        {
            return _KeyGain;
        }
        set
        {
            _KeyGain = value;
            RaisePropertyChanged(() => KeyGain);
        }
    }

    string _Price = "0";
    public string Price
    {
        get
        {
            return _Price;
        }
        set
        {
            _Price = value;
            RaisePropertyChanged(() => Price);
        }
    }


    string _Description = string.Empty;

    public string Description
    {
        get
        {
            return _Description;
        }
        set
        {
            _Description = value;
            RaisePropertyChanged(() => Description);
        }
    }

    string _VipDescription = string.Empty;

    public string VipDescription
    {
        get
        {
            return _VipDescription;
        }
        set
        {
            _VipDescription = value;
            RaisePropertyChanged(() => VipDescription);
        }
    }

    string _packageVipPts = string.Empty;
    public string PackageVipPts
    {
        get
        {
            return _packageVipPts;
        }
        set
        {
            _packageVipPts = value;
            RaisePropertyChanged(() => PackageVipPts);
        }
    }

    string _PackageName = "coins_1";
    public string PackageName
    {
        get
        {
            return _PackageName;
        }

        set
        {
            _PackageName = value;
            RaisePropertyChanged(() => PackageName);
        }
    }

    bool _isHighlight = false;
    public bool IsHighlight
    {
        get
        {
            return _isHighlight;
        }
        set
        {
            _isHighlight = value;
            RaisePropertyChanged(() => IsHighlight);
        }
    }

    bool _showKeysContainer = false;
    public bool ShowKeysContainer
    {
        get
        {
            return _showKeysContainer;
        }
        set
        {
            _showKeysContainer = value;
            RaisePropertyChanged(() => ShowKeysContainer);
        }
    }

    bool _showVipPointsLabel = false;
    public bool ShowVipPointsLabel
    {
        get
        {
            return _showVipPointsLabel;
        }
        set
        {
            _showVipPointsLabel = value;
            RaisePropertyChanged(() => ShowVipPointsLabel);
        }
    }

    public IapPackage IapPackage
    {
        get;
        protected set;
    }

    /// <summary>
    /// Does nothing unless the VIP feature is on. Then it shows the VIP points label and copies the
    /// package's VIP points. VipDescription becomes "+20% bonus" when IAPCurrencyBought is 20, or
    /// empty when it is 0.
    /// </summary>
    public void CheckAndEnableVIP()
    {
        int indexOfBonus = 0;
        if (GameController.Instance.IsVIPFeatureEnabled)
        {
            ShowVipPointsLabel = true;
            VipDescription = UserDataService.CurrentVIPLevelConfig.IAPCurrencyBought > 0 ? String.Format("+{0}% bonus", UserDataService.CurrentVIPLevelConfig.IAPCurrencyBought) : string.Empty;
            PackageVipPts = IapPackage.VipPoint.ToString();

            // With a VIP bonus shown, the description is cut before its first " bonus", so "Extra
            // 10% bonus" becomes "Extra 10%"; a second call finds no match and changes nothing.
            if (!string.IsNullOrEmpty(VipDescription))
            {
                indexOfBonus = Description.IndexOf(" bonus");
                if (indexOfBonus != -1)
                {
                    Description = Description.Substring(0, indexOfBonus);
                }
            }

        }
    }

    System.Action<string> _buyCallback;
    ICommand _SelectIapPackageCommand;
    public ICommand SelectIapPackageCommand
    {
        get
        {

            return _SelectIapPackageCommand ??
                (_SelectIapPackageCommand = new MvxCommand(() =>
                    {
                        // The command only forwards the SKU; the purchase itself is left to the
                        // callback given to the constructor.
                        string sku = IapPackage.Sku;
                        _buyCallback(sku);                        

                    }));
        }
    }
}
