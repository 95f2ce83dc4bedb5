/*
 * One selectable product tile in an asset list. Create builds it from a product id, reading the
 * product, its lock state, its thumbnail sprite and its VIP-adjusted order time from the parent's
 * UserDataService. Refresh recomputes Locked and HasStockedBefore later. DisplayNeverOrdered is
 * derived from those two, so both setters raise a change for it as well. SelectAssetCommand is
 * created once and passes the product to the callback given at construction.
 */
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using SellaZo.Models.DB;
using System.Linq.Expressions;
using System;
using SellaZo.Services;

namespace SellaZo.Services
{
    public class AssetElementViewModel : BaseViewModel
    {
        #region Constructor

        private readonly Action<Product> OnAssetSelected;

        /// <summary>
        /// Reachable only through Create; the tile shares its parent's UserDataService instead of
        /// holding its own.
        /// </summary>
        private AssetElementViewModel(BaseViewModel parent, int assetId, Action<Product> onAssetSelected)
        {
            UserDataService = parent.UserDataService;
            Parent = parent;
            
            Asset = UserDataService.GetProduct(assetId);
            // Locked while the user's level is below the product's unlock level; for example,
            // level 4 against an unlock level of 5 is locked, and level 5 is not.
            Locked = UserDataService.UserData.UserLevel < Asset.UnlockLevel;
            OnAssetSelected = onAssetSelected;
            
            SpriteName = UserDataService.GetItem(assetId).Thumbnail;
            // The order time comes from getVipOrderTime, using the current VIP level and the
            // product's base order time.
            OrderTime = UserDataService.getVipOrderTime(UserDataService.CurrentVIPLevelConfig.VipLevel, Asset.OrderTime);
        }

        public static AssetElementViewModel Create(BaseViewModel parent, int assetId, Action<Product> onAssetSelected)
        {
            return new AssetElementViewModel(parent, assetId, onAssetSelected);
        }

        #endregion

        public Product Asset { get; private set; }

        private bool _locked;
        public bool Locked
        {
            get
            {
                return _locked;
            }
            set
            {
                _locked = value;
                RaisePropertyChanged(() => Locked);
                // DisplayNeverOrdered has no setter, so any change to its inputs must be announced
                // here.
                RaisePropertyChanged(() => DisplayNeverOrdered);
            }
        }

        public string LockMessage
        {
            get
            {
                // Formats the unlock level, for example an UnlockLevel of 5 gives "Lvl 5".
                return string.Format("Lvl {0}", Asset.UnlockLevel);
            }
        }

        private bool _hasStockedBefore;
        public bool HasStockedBefore
        {
            get
            {
                return _hasStockedBefore;
            }
            set
            {
                _hasStockedBefore = value;
                RaisePropertyChanged(() => HasStockedBefore);
                RaisePropertyChanged(() => DisplayNeverOrdered);
            }
        }

        public bool DisplayNeverOrdered
        {
            get
            {
                // True only for an unlocked product that has never been stocked; a locked product
                // never shows the never-ordered marker.
                return ! _hasStockedBefore && ! _locked;
            }
        }

        private bool _isWearing;
        public bool IsWearing
        {
            get
            {
                return _isWearing;
            }
            set
            {
                _isWearing = value;
                RaisePropertyChanged(() => IsWearing);
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        private ICommand _SelectAssetCommand;
        public ICommand SelectAssetCommand
        {
            // Created on first read and then reused, so every binding gets the same command
            // instance.
            get { return _SelectAssetCommand ?? (_SelectAssetCommand = new MvxCommand(SelectAsset)); }
        }

        void SelectAsset()
        {
            OnAssetSelected(Asset);
        }

        private string _spriteName;
        public string SpriteName
        {
            get { return _spriteName; }
            set
            {
                _spriteName = value;
                RaisePropertyChanged(() => SpriteName);
            }
        }
        
        private int _orderTime;
        public int OrderTime
        {
            get { return _orderTime; }
            set
            {
                _orderTime = value;
                RaisePropertyChanged(() => OrderTime);
            }
        }

        #region Public methods

        /// <summary>
        /// A missing product is treated as locked and never stocked, which also makes
        /// DisplayNeverOrdered false.
        /// </summary>
        public void Refresh()
        {
            if (Asset == null)
            {
                HasStockedBefore = false;
                Locked = true;
            }
            else
            {
                HasStockedBefore = UserDataService.HasStockedBefore(Asset.ProductId);
                Locked = UserDataService.UserData.UserLevel < Asset.UnlockLevel;
            }
        }

        #endregion
    }
}
