using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvdaFen.Services.Iap;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    /// <summary>
    /// The game's purchases through the store (IapService): the store is asked for the packages'
    /// and deals' products at start; a purchase is requested from the store and, when the store
    /// answers paid, granted: a package's currency with the VIP level's bonus and its VIP points,
    /// or a deal's contents and VIP points. A restore finds no purchase.
    /// </summary>
    public class OmgIapService
    {
        private UserDataService _userDataService;

        public void PrepareForIap(UserDataService userDataService)
        {
            _userDataService = userDataService;
            var products = userDataService.Connection.Table<Iap>().ToList().Select(x => new KeyValuePair<string, float>(x.Sku, x.Cost))
                .Concat(userDataService.Connection.Table<SpecialDeal>().ToList()
                    .Select(x => new KeyValuePair<string, float>(x.Sku, float.Parse(x.USDCost ?? "0", CultureInfo.InvariantCulture))));
            IapService.Instance.RequestProducts(products);
        }

        /// <summary>The packages of a type (1 cash, 2 gems, 3 keys, 4 tickets) at the store's prices.</summary>
        public List<IapPackage> GetPackages(int type)
        {
            return _userDataService.Connection.Table<Iap>().ToList().Where(x => x.Type == type.ToString()).Select(ToPackage).ToList();
        }

        private IapPackage ToPackage(Iap iap)
        {
            var product = IapService.Instance.IapInfoList.FirstOrDefault(x => x.ProductId == iap.Sku);
            return new IapPackage
            {
                IapPackageId = iap.IapId,
                Type = int.Parse(iap.Type),
                Gain = iap.Gain,
                Cost = product == null ? string.Empty : product.Price,
                Description = iap.Description,
                Sku = iap.Sku,
            };
        }

        public void Purchase(string sku, Action<bool, IapPackage> callback)
        {
            IapService.Instance.Purchase(sku, paid =>
            {
                IapPackage package = null;
                if (paid)
                {
                    package = Grant(sku);
                }
                else
                {
                    Debug.Log("Purchase not paid: " + sku);
                }
                if (callback != null)
                {
                    callback(paid, package);
                }
            });
        }

        private IapPackage Grant(string sku)
        {
            Iap iap = _userDataService.Connection.Table<Iap>().ToList().FirstOrDefault(x => x.Sku == sku);
            if (iap == null)
            {
                SpecialDeal deal = _userDataService.Connection.Table<SpecialDeal>().ToList().FirstOrDefault(x => x.Sku == sku);
                if (deal != null)
                {
                    _userDataService.UnlockSpecialDealContents(deal);
                    _userDataService.EarnVIP_Pt(deal.VipPoint, TransactionPlace.IAP);
                }
                return null;
            }
            IapPackage package = ToPackage(iap);
            int vipLevel = _userDataService.CurrentVIPLevelConfig.VipLevel;
            switch (package.Type)
            {
                case 1:
                    _userDataService.BuyCoin(_userDataService.getVipIapBonus(vipLevel, package.Gain), TransactionPlace.IAP);
                    break;
                case 2:
                    _userDataService.BuyGem(_userDataService.getVipIapBonus(vipLevel, package.Gain), TransactionPlace.IAP);
                    break;
                case 3:
                    _userDataService.EarnKey(package.Gain);
                    break;
                case 4:
                    _userDataService.EarnTicket(package.Gain, TransactionPlace.IAP);
                    break;
            }
            _userDataService.EarnVIP_Pt(package.VipPoint, TransactionPlace.IAP);
            return package;
        }

        /// <summary>Restores the store purchases; the callback gets how many were restored.</summary>
        public void RestorePurchases(Action<int> callback)
        {
            Debug.Log("Restore: no purchase");
            if (callback != null)
            {
                callback(0);
            }
        }
    }
}
