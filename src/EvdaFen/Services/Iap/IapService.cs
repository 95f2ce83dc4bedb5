using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;

namespace EvdaFen.Services.Iap
{
    /// <summary>
    /// Stand-in for the store billing host: its product list (each product the game asks for, with
    /// its price as the store shows it) and its answer to a purchase request. No store is reached:
    /// the answer is that the player did not pay. Only a test may set Paid, to run the paid path.
    /// </summary>
    public class IapService : MvxNotifyPropertyChanged
    {
        private static IapService _instance;
        public static IapService Instance
        {
            get { return _instance ?? (_instance = new IapService()); }
        }

        /// <summary>Whether the store answers a purchase as paid; it never does outside a test.</summary>
        public static bool Paid { get; set; }

        private List<IapProductInfo> _iapInfoList = new List<IapProductInfo>();
        public List<IapProductInfo> IapInfoList
        {
            get { return _iapInfoList; }
            set { _iapInfoList = value; RaisePropertyChanged(() => IapInfoList); }
        }

        /// <summary>
        /// Asks the store for its products: the store's console lists each SKU with its price in
        /// US dollars, which the store shows in the player's currency (dollars here).
        /// </summary>
        public void RequestProducts(IEnumerable<KeyValuePair<string, float>> usdPrices)
        {
            IapInfoList = usdPrices.Where(x => !string.IsNullOrEmpty(x.Key)).GroupBy(x => x.Key)
                .Select(x => new IapProductInfo { ProductId = x.Key, Price = "$" + x.First().Value.ToString("0.00", CultureInfo.InvariantCulture) })
                .ToList();
        }

        /// <summary>The store's answer to buying a listed product: paid or not.</summary>
        public void Purchase(string sku, Action<bool> answer)
        {
            answer(Paid && IapInfoList.Any(x => x.ProductId == sku));
        }
    }
}
