using System;
using System.Collections.Generic;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Base of the sheets whose rows name a reward or content by type and id (mystery sets, deals,
    /// reward deal sets). A "product" or "look" row gives the id of the product or look sheet and
    /// is stored as the item it sells, or as a prop for a product without an item. Other types are
    /// stored as their unlock type string ("floortile" becomes "floor_tile").
    /// </summary>
    public abstract class UnlockContentImporter : CsvImporter
    {
        protected IDictionary<int, Product> ImportedProducts;
        protected IDictionary<int, YouCustomization> ImportedYouCustomizations;

        protected UnlockContentImporter(string csvFilename, IDictionary<int, Product> importedProducts, IDictionary<int, YouCustomization> importedYouCustomizations) : base(csvFilename)
        {
            ImportedProducts = importedProducts;
            ImportedYouCustomizations = importedYouCustomizations;
        }

        /// <summary>
        /// An unknown product or look id throws, naming the id.
        /// </summary>
        protected void ResolveContent(string type, string id, out string contentType, out int contentId)
        {
            contentId = ParseInt(id);
            string name = type == null ? string.Empty : type.ToLower().Trim();

            if (name == "product")
            {
                if (!ImportedProducts.ContainsKey(contentId))
                    throw new Exception(csvFilename + ": product does not exist: " + contentId);
                Product product = ImportedProducts[contentId];
                contentType = product.ItemId > 0 ? UserUnlockItem.Item : UserUnlockItem.Prop;
                contentId = product.ItemId > 0 ? product.ItemId : product.PropsId;
            }
            else if (name == "look")
            {
                if (!ImportedYouCustomizations.ContainsKey(contentId))
                    throw new Exception(csvFilename + ": look does not exist: " + contentId);
                contentType = UserUnlockItem.Item;
                contentId = ImportedYouCustomizations[contentId].ItemId;
            }
            else if (UserUnlockItem.GetUnlockTypeEnum(name) != UnlockTypeEnum.NotSpecified)
            {
                contentType = name;
            }
            else
            {
                contentType = GetUnlockTypeString(name);
            }
        }
    }
}
