/*
 * Reads the mystery set content sheet and creates one MysterySetContent for each row marked Y. The
 * row's content type and id go through the base class's ResolveContent, which produces the stored
 * type name and id. The set id, quantity and ticket cost are then added as parsed. The product and
 * look dictionaries passed to the constructor go unchanged to UnlockContentImporter.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates the MysterySetContent rows, one per thing a mystery set holds, given by type and id
    /// as in UnlockContentImporter.
    /// </summary>
    public class MysterySetContentImporter : UnlockContentImporter
    {
        public MysterySetContentImporter(string csvFilename, IDictionary<int, Product> importedProducts, IDictionary<int, YouCustomization> importedYouCustomizations)
            : base(csvFilename, importedProducts, importedYouCustomizations) { }

        public override void Import()
        {
            IEnumerable<MysterySetContentRecord> records = csvContext.Read<MysterySetContentRecord>(CsvFilePath, this.csvFileDescription);
            foreach (MysterySetContentRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                string contentType;
                int contentId;
                // ResolveContent fills both out values before the object is built, so the stored
                // type and id are the resolved ones rather than the raw cells. MysterySetId is
                // taken as parsed and not checked against any imported set.
                ResolveContent(record.ContentTypeName, record.ContentId, out contentType, out contentId);

                MysterySetContent content = new MysterySetContent()
                {
                    MysterySetId = ParseInt(record.MysterySetId),
                    ContentTypeName = contentType,
                    ContentId = contentId,
                    Quantity = ParseInt(record.Quantity),
                    TicketCost = ParseInt(record.TicketCost)
                };

                content.Create();
            }
        }
    }
}
