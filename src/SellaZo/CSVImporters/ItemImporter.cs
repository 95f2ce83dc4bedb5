using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Item rows from the item sheet. Brand, category links, tags, layers and ItemType are
    /// filled later by the product and look imports and by CreateAppDb. The look importer finds
    /// items through ImportedAssetId (3D asset id to item id) and ImportedJsonId (json asset id to
    /// item id); when several items share an asset id, the first row keeps it.
    /// </summary>
    public class ItemImporter : CsvImporter
    {
        public IDictionary<int, int> ImportedAssetId;
        public IDictionary<int, int> ImportedJsonId;

        public ItemImporter(string csvFilename) : base(csvFilename)
        {
            ImportedAssetId = new Dictionary<int, int>();
            ImportedJsonId = new Dictionary<int, int>();
        }

        public override void Import()
        {
            IEnumerable<ItemRecord> records = csvContext.Read<ItemRecord>(CsvFilePath, this.csvFileDescription);
            foreach (ItemRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Item item = new Item()
                {
                    ItemId = ParseInt(record.ItemId),
                    ItemName = record.ItemName,
                    CategoryId = ParseInt(record.CategoryId),
                    AssetType = record.AssetType,
                    JsonData = record.JsonData,
                    JsonType = record.JsonType,
                    AppLibraryJsonAssetId = ParseInt(record.AppLibraryJsonAssetId),
                    AppLibrary3DAssetId = ParseInt(record.AppLibrary3DAssetId),
                    AppLibrary3DTextureId = ParseInt(record.AppLibrary3DTextureId),
                    AppLibrary3DTemplateId = ParseInt(record.AppLibrary3DTemplateId),
                    IsLimitedBrandItem = ParseInt(record.IsLimitedBrandItem) > 0,
                    ItemType = string.Empty
                };

                item.Create();

                if (item.AppLibrary3DAssetId > 0 && !ImportedAssetId.ContainsKey(item.AppLibrary3DAssetId))
                {
                    ImportedAssetId.Add(item.AppLibrary3DAssetId, item.ItemId);
                }

                if (item.AppLibraryJsonAssetId > 0 && !ImportedJsonId.ContainsKey(item.AppLibraryJsonAssetId))
                {
                    ImportedJsonId.Add(item.AppLibraryJsonAssetId, item.ItemId);
                }
            }
        }
    }
}
