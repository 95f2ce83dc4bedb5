/*
 * Presents one furniture record as a decoration item (the decorate list and the unlock popup), as
 * OmgFloorTile does for floor tiles: the properties read through to the Furniture record; the price
 * escalates with the copies owned, and the stock is the copies owned but not placed.
 */
using System.Linq;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OmgDisplayFurniture : IDecorationElement
    {
        public OmgDisplayFurniture(Furniture furniture)
        {
            FurnitureInfo = furniture;
        }

        public Furniture FurnitureInfo { get; private set; }

        private static UserDataService UserDataService
        {
            get { return GameController.Instance.UserDataService; }
        }

        public DecorationTypeEnum DecorationType
        {
            get { return DecorationTypeEnum.Furniture; }
        }

        public string Name
        {
            get { return FurnitureInfo.DisplayName; }
        }

        public string Thumbnail
        {
            get { return FurnitureInfo.Thumbnail; }
        }

        public int CoinCost
        {
            get { return FurnitureInfo.CoinCost; }
        }

        public int GemCost
        {
            get { return FurnitureInfo.GemCost; }
        }

        /// <summary>The price is in gems: a gem item, or one owned up to its most.</summary>
        public bool IsGemItem
        {
            get
            {
                bool isGemItem;
                UserDataService.GetFurniturePrice(FurnitureInfo.FurnitureId, out isGemItem);
                return isGemItem;
            }
        }

        /// <summary>The price of the next copy, escalated by the copies owned.</summary>
        public int DisplayCost
        {
            get
            {
                bool isGemItem;
                return UserDataService.GetFurniturePrice(FurnitureInfo.FurnitureId, out isGemItem);
            }
        }

        public int UnlockLevel
        {
            get { return FurnitureInfo.UnlockLevel; }
        }

        public int UnlockQuestId
        {
            get { return FurnitureInfo.UnlockQuestId; }
        }

        public UnlockTypeEnum UnlockType
        {
            get { return UnlockTypeEnum.Furniture; }
        }

        public int UnlockId
        {
            get { return FurnitureInfo.FurnitureId; }
        }

        /// <summary>Copies owned and not placed in any boutique.</summary>
        public int StockAvailable
        {
            get
            {
                int owned = UserDataService.GetUserFurnitureInventory(FurnitureInfo.FurnitureId).Quantity;
                return System.Math.Max(0, owned - UserDataService.UserFurnitureList.Count(x => x.FurnitureId == FurnitureInfo.FurnitureId));
            }
        }

        /// <summary>The player owns as many copies as the furniture allows.</summary>
        public bool IsMaxStock
        {
            get { return UserDataService.GetUserFurnitureInventory(FurnitureInfo.FurnitureId).Quantity >= UserDataService.GetFurnitureMaxQty(FurnitureInfo.FurnitureId); }
        }

        public int ManufacturerId
        {
            get { return FurnitureInfo.ManufacturerId; }
        }

        public int BoutiqueId
        {
            get { return FurnitureInfo.BoutiqueId; }
        }

        public int DisplayTagId
        {
            get { return FurnitureInfo.FeatureTagId6; }
        }

        public bool NeedDesign
        {
            get { return true; }
        }

        public bool IsObjectDownloaded
        {
            get { return FurnitureInfo.IsObjectDownloaded; }
        }
    }
}
