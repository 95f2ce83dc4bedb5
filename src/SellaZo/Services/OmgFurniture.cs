// A placed piece of furniture at run time: the player's row (UserFurniture) with its catalogue
// entry. FurnitureService keeps one per placed piece; its tags are the catalogue entry's, and
// the product on sale is the row's product and quantity. Its popover asks it what waits to be
// collected: coins of sales (OfflineCoinGain), a sold-out product, or a clean-up that is due.
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OmgFurniture : MvxNotifyPropertyChanged, IAssetTag
    {
        public UserFurniture UserFurniture;

        /// <summary>A piece shown while the player places it, not bought yet.</summary>
        public bool IsPlaceHolder;

        public Furniture FurnitureInfo
        {
            get { return UserFurniture.Furniture; }
        }

        public int FurnitureId
        {
            get { return UserFurniture.FurnitureId; }
        }

        public int FurnitureTypeId
        {
            get { return FurnitureInfo.FurnitureTypeId; }
        }

        public bool IsOwnedFurniture
        {
            get { return !IsPlaceHolder; }
        }

        /// <summary>
        /// A placeholder whose furniture the player already owns unplaced (its inventory count is
        /// above the pieces placed in every boutique): it is placed from stock instead of bought.
        /// An owned piece being moved is placed again, never bought.
        /// </summary>
        public bool CanTakeFromStock
        {
            get
            {
                if (!IsPlaceHolder)
                {
                    return true;
                }
                if (GameController.Instance == null || GameController.Instance.UserDataService == null)
                {
                    return false;
                }
                UserDataService userDataService = GameController.Instance.UserDataService;
                int owned = userDataService.GetUserFurnitureInventory(FurnitureId).Quantity;
                int placed = userDataService.UserFurnitureList.Count(x => x.FurnitureId == FurnitureId);
                return owned > placed;
            }
        }

        /// <summary>Whether products are stocked on this type of furniture (racks, tables, displays).</summary>
        public bool IsStockable
        {
            get
            {
                if (GameController.Instance == null || GameController.Instance.UserDataService == null)
                {
                    return false;
                }
                FurnitureType furnitureType = GameController.Instance.UserDataService.GetFurnitureType(FurnitureTypeId);
                return furnitureType != null && furnitureType.IsStockable;
            }
        }

        private bool _isStocking;

        /// <summary>A staff member is on the way to stock a product here.</summary>
        public bool IsStocking
        {
            get { return _isStocking; }
            set
            {
                if (_isStocking == value)
                {
                    return;
                }
                _isStocking = value;
                RaisePropertyChanged(() => IsStocking);
            }
        }

        /// <summary>The share of a customer the piece's sales carry to their next call.</summary>
        public float CustomersToServe;

        private int _attachmentId;

        /// <summary>The UserFurnitureId of the piece attached onto this one (a piece on a podium); 0 for none.</summary>
        public int AttachmentId
        {
            get { return _attachmentId; }
            set
            {
                if (_attachmentId == value)
                {
                    return;
                }
                _attachmentId = value;
                RaisePropertyChanged(() => AttachmentId);
            }
        }

        /// <summary>The game time of the player's last change to this piece (bought, placed, moved away).</summary>
        public float RecentChangedFurnitureTime { get; private set; }

        public void UpdateRecentChangedFurnitureTime()
        {
            if (GameController.Instance != null && GameController.Instance.UserDataService != null)
            {
                RecentChangedFurnitureTime = GameController.Instance.UserDataService.GameTime;
            }
        }

        /// <summary>The colour the piece wears now (the catalogue's first when none is chosen).</summary>
        public FurnitureColor GetNowColor()
        {
            return FurnitureInfo.GetNowColor(UserFurniture.FurnitureColorId);
        }

        /// <summary>Coins of sales wait on the piece to be collected.</summary>
        public bool HasOfflineCleanUp()
        {
            return UserFurniture.OfflineCoinGain > 0;
        }

        /// <summary>The product on the piece is sold out.</summary>
        public bool HasProductCleanUp()
        {
            return UserFurniture.ProductId > 0 && UserFurniture.Quantity <= 0;
        }

        /// <summary>The piece's clean-up timer has run out.</summary>
        public bool HasFurnitureCleanUp()
        {
            return FurnitureInfo.CanCleanUp && FurnitureInfo.CleanUpTime > 0 && UserFurniture.NextCleanUpTime > 0
                && GameController.Instance != null && GameController.Instance.UserDataService != null
                && UserFurniture.NextCleanUpTime <= GameController.Instance.UserDataService.GameTime;
        }

        /// <summary>The product stocked on the furniture; 0 when empty.</summary>
        public int OnSaleProductId
        {
            get { return UserFurniture.ProductId; }
        }

        public int OnSaleQuantity
        {
            get { return UserFurniture.Quantity; }
        }

        public int OnSaleMaxQuantity
        {
            get { return UserFurniture.MaxQuantity; }
        }

        #region IAssetTag: the catalogue entry's
        public int SpecificId { get { return FurnitureInfo.SpecificId; } }
        public int TypeId { get { return FurnitureInfo.TypeId; } }
        public int ParentTypeId { get { return FurnitureInfo.ParentTypeId; } }
        public int MetaCategoryId { get { return FurnitureInfo.MetaCategoryId; } }
        public int BrandId { get { return FurnitureInfo.BrandId; } }
        public int CollectionId { get { return FurnitureInfo.CollectionId; } }
        public int DealId { get { return FurnitureInfo.DealId; } }
        public int ColorTagId1 { get { return FurnitureInfo.ColorTagId1; } }
        public int ColorTagId2 { get { return FurnitureInfo.ColorTagId2; } }
        public int ColorTagId3 { get { return FurnitureInfo.ColorTagId3; } }
        public int FeatureTagId1 { get { return FurnitureInfo.FeatureTagId1; } }
        public int FeatureTagId2 { get { return FurnitureInfo.FeatureTagId2; } }
        public int FeatureTagId3 { get { return FurnitureInfo.FeatureTagId3; } }
        public int FeatureTagId4 { get { return FurnitureInfo.FeatureTagId4; } }
        public int FeatureTagId5 { get { return FurnitureInfo.FeatureTagId5; } }
        public int FeatureTagId6 { get { return FurnitureInfo.FeatureTagId6; } }
        public bool IsAwardItem { get { return FurnitureInfo.IsAwardItem; } }
        public bool IsUsedItem { get { return FurnitureInfo.IsUsedItem; } }
        public int LastSubmitedContestId { get { return FurnitureInfo.LastSubmitedContestId; } }
        #endregion
    }
}
