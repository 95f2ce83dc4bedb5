namespace SellaZo.Services
{
    /// <summary>
    /// The shop of coin and gem packages, opened on a currency tab; RequiredAmount is how much the
    /// player lacked when the shop was opened for a purchase.
    /// </summary>
    public class IapPanelViewModel : BaseViewModel
    {
        public class Parameters
        {
            public CurrencyType CurrencyType { get; set; }
            public int RequiredAmount { get; set; }
        }

        public void Init(Parameters parameters)
        {
            if (parameters != null)
            {
                CurrencyType = parameters.CurrencyType;
                RequiredAmount = parameters.RequiredAmount;
            }
        }

        public CurrencyType CurrencyType { get; private set; }

        public int RequiredAmount { get; private set; }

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
