using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;

namespace EvdaFen.Services.Iap
{
    /// <summary>
    /// The store's product list. Store billing is a host the game does not reach here, so the
    /// list stays empty and nothing is ever bought through it.
    /// </summary>
    public class IapService : MvxNotifyPropertyChanged
    {
        private static IapService _instance;
        public static IapService Instance
        {
            get { return _instance ?? (_instance = new IapService()); }
        }

        private List<IapProductInfo> _iapInfoList = new List<IapProductInfo>();
        public List<IapProductInfo> IapInfoList
        {
            get { return _iapInfoList; }
            set { _iapInfoList = value; RaisePropertyChanged(() => IapInfoList); }
        }
    }
}
