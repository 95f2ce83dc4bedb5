/*
 * Presents one furniture record as a decoration item (the decorate list and the unlock popup), as
 * OmgFloorTile does for floor tiles: the properties read through to the Furniture record, with a
 * price that picks the gem or coin cost and no stock of its own.
 */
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

        public bool IsGemItem
        {
            get { return GemCost > 0; }
        }

        public int DisplayCost
        {
            get { return IsGemItem ? GemCost : CoinCost; }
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

        public int StockAvailable
        {
            get { return 0; }
        }

        public bool IsMaxStock
        {
            get { return false; }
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
