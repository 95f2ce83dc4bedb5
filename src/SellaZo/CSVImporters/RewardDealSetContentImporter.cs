/*
 * Reads the reward deal set content sheet and creates one RewardDealSetContent per row marked for
 * import. ResolveContent first turns the row's type and id into the stored type and id. The
 * product and look maps passed to the constructor must already hold the imported rows, because
 * ResolveContent throws for an id missing from them.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates the RewardDealSetContent rows, one per thing a reward deal set gives, by type and id
    /// as in UnlockContentImporter.
    /// </summary>
    public class RewardDealSetContentImporter : UnlockContentImporter
    {
        public RewardDealSetContentImporter(string csvFilename, IDictionary<int, Product> importedProducts, IDictionary<int, YouCustomization> importedYouCustomizations)
            : base(csvFilename, importedProducts, importedYouCustomizations) { }

        public override void Import()
        {
            IEnumerable<RewardDealSetContentRecord> records = csvContext.Read<RewardDealSetContentRecord>(CsvFilePath, this.csvFileDescription);
            foreach (RewardDealSetContentRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                string contentType;
                int contentId;
                // For a "product" row ContentId is swapped for the product's item id, or its prop
                // id when it has no item, so the stored pair can differ from the sheet's; other
                // types keep the parsed id.
                ResolveContent(record.ContentTypeName, record.ContentId, out contentType, out contentId);

                RewardDealSetContent content = new RewardDealSetContent()
                {
                    RewardDealSetId = ParseInt(record.RewardDealSetId),
                    ContentTypeName = contentType,
                    ContentId = contentId,
                    Quantity = ParseInt(record.Quantity)
                };

                content.Create();
            }
        }
    }
}
