/*
 * Reads the special deal content sheet and creates one SpecialDealContent per row marked for
 * import. UnlockType and UnlockId go through ResolveContent, which maps product and look ids to
 * item or prop ids and throws when one is missing. ContentTypeName is stored unchanged and also
 * picks the DealContentType enum.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates SpecialDealContent rows: what a deal unlocks, given by type and id as in
    /// UnlockContentImporter. ContentTypeName ("specialdeal" or "vip") is stored as given.
    /// </summary>
    public class SpecialDealContentImporter : UnlockContentImporter
    {
        public SpecialDealContentImporter(string csvFilename, IDictionary<int, Product> importedProducts, IDictionary<int, YouCustomization> importedYouCustomizations)
            : base(csvFilename, importedProducts, importedYouCustomizations) { }

        public override void Import()
        {
            IEnumerable<SpecialDealContentRecord> records = csvContext.Read<SpecialDealContentRecord>(CsvFilePath, this.csvFileDescription);
            foreach (SpecialDealContentRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                string unlockType;
                int unlockId;
                ResolveContent(record.UnlockType, record.UnlockId, out unlockType, out unlockId);

                // DealContentType is VIP when ContentTypeName contains the lowercase substring
                // "vip", as in "vip" or "vip_bonus". A name in capitals such as "VIP", a null name
                // or any other text gives SPECIAL_DEAL.
                SpecialDealContent content = new SpecialDealContent()
                {
                    ContentDealId = ParseInt(record.ContentDealId),
                    ContentTypeName = record.ContentTypeName,
                    DealContentType = record.ContentTypeName != null && record.ContentTypeName.Contains("vip") ? SpecialDealContent.ContentType.VIP : SpecialDealContent.ContentType.SPECIAL_DEAL,
                    UnlockType = unlockType,
                    UnlockId = unlockId,
                    Quantity = ParseInt(record.Quantity)
                };

                content.Create();
            }
        }
    }
}
