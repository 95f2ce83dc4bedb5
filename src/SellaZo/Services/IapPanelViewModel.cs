/*
 * The shop's rows come from OmgIapService for one package type. Init picks the opening tab, and
 * the coin and gem commands rebuild the rows for another tab by the same route. Each row calls
 * back into Buy with its SKU. Disposal reports back to whoever opened the panel.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

namespace SellaZo.Services
{
    /// <summary>
    /// The shop of coin and gem packages, opened on a currency tab; RequiredAmount is how much the
    /// player lacked when the shop was opened for a purchase. A package's button buys it through
    /// the store (OmgIapService); a paid purchase closes the shop.
    /// </summary>
    public class IapPanelViewModel : BaseViewModel
    {
        public class Parameters
        {
            public CurrencyType CurrencyType { get; set; }
            public int RequiredAmount { get; set; }
        }

        /// <summary>
        /// With null parameters, CurrencyType and RequiredAmount keep their defaults, and the tab
        /// shown is whatever that default CurrencyType maps to.
        /// </summary>
        public void Init(Parameters parameters)
        {
            if (parameters != null)
            {
                CurrencyType = parameters.CurrencyType;
                RequiredAmount = parameters.RequiredAmount;
            }
            ShowPackages(CurrencyType);
        }

        private CurrencyType _currencyType;
        public CurrencyType CurrencyType
        {
            get { return _currencyType; }
            private set { _currencyType = value; RaisePropertyChanged(() => CurrencyType); }
        }

        public int RequiredAmount { get; private set; }

        private ObservableCollection<IapElementViewModel> _packageList = new ObservableCollection<IapElementViewModel>();
        public ObservableCollection<IapElementViewModel> PackageList
        {
            get { return _packageList; }
            private set { _packageList = value; RaisePropertyChanged(() => PackageList); }
        }

        /// <summary>The tab's packages: 1 cash, 2 gems, 3 keys, 4 tickets.</summary>
        private void ShowPackages(CurrencyType type)
        {
            CurrencyType = type;
            // CURRENCY_GEM and Gem both map to 2. Any type not named, such as CURRENCY_COIN, falls
            // through to 1.
            int packageType = type == CurrencyType.CURRENCY_GEM || type == CurrencyType.Gem ? 2
                : type == CurrencyType.CURRENCY_KEY ? 3 : type == CurrencyType.CURRENCY_TICKET ? 4 : 1;
            PackageList = new ObservableCollection<IapElementViewModel>(Mvx.Resolve<OmgIapService>().GetPackages(packageType)
                .Select(x => new IapElementViewModel(this, x, Buy)));
        }

        private void Buy(string sku)
        {
            // A purchase that does not succeed leaves the shop open. The package passed back is
            // not used here.
            Mvx.Resolve<OmgIapService>().Purchase(sku, (success, package) =>
            {
                if (success)
                {
                    DoClose();
                }
            });
        }

        public ICommand ShowCoinsCommand
        {
            get { return new MvxCommand(() => ShowPackages(CurrencyType.CURRENCY_COIN)); }
        }

        public ICommand ShowGemsCommand
        {
            get { return new MvxCommand(() => ShowPackages(CurrencyType.CURRENCY_GEM)); }
        }

        /// <summary>
        /// The requester's callback gets null on every disposal with disposing true, whether or not
        /// anything was bought.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
            {
                RequestedBy.CallBack(null);
            }
            base.Dispose(disposing);
        }
    }
}
