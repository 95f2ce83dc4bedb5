using System;
using UnityEngine;

namespace SellaZo.Services
{
    /// <summary>
    /// Buys store products. Store billing is a host: it answers that nothing is paid, so every
    /// purchase reports failure and grants nothing, and a restore finds no purchase.
    /// </summary>
    public class OmgIapService
    {
        private UserDataService _userDataService;

        public void PrepareForIap(UserDataService userDataService)
        {
            _userDataService = userDataService;
        }

        public void Purchase(string sku, Action<bool, IapPackage> callback)
        {
            Debug.Log("Purchase not paid: " + sku);
            if (callback != null)
            {
                callback(false, null);
            }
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
