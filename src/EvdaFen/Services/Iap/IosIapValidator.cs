using System;

namespace EvdaFen.Services.Iap
{
    /// <summary>
    /// Checks a store receipt with the store's validation host. That host is not reached here, so
    /// every receipt fails validation.
    /// </summary>
    public class IosIapValidator
    {
        private readonly string _productId;
        private readonly string _receipt;

        public IosIapValidator(string productId, string receipt)
        {
            _productId = productId;
            _receipt = receipt;
        }

        public void StartValidate(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
