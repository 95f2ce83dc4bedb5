/*
 * Reads the mystery set sheet and creates one MysterySet for each row marked Y. Scalar fields are
 * parsed straight from the cells. Start and end times go through Convert.ToDateTime, so a filled
 * but unparsable time cell throws FormatException and stops the import at that row. The reward's
 * type and id are then resolved by the base class's ResolveContent and written onto the set before
 * Create is called.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates MysterySet rows. The reward is given by type and id as in UnlockContentImporter.
    /// Blank times give DateTime.MinValue (no time limit); Duration is in hours.
    /// </summary>
    public class MysterySetImporter : UnlockContentImporter
    {
        public MysterySetImporter(string csvFilename, IDictionary<int, Product> importedProducts, IDictionary<int, YouCustomization> importedYouCustomizations)
            : base(csvFilename, importedProducts, importedYouCustomizations) { }

        public override void Import()
        {
            IEnumerable<MysterySetRecord> records = csvContext.Read<MysterySetRecord>(CsvFilePath, this.csvFileDescription);
            foreach (MysterySetRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                MysterySet mysterySet = new MysterySet()
                {
                    MysterySetId = ParseInt(record.MysterySetId),
                    DisplayName = record.DisplayName,
                    StartTime = string.IsNullOrEmpty(record.StartTime) ? DateTime.MinValue : Convert.ToDateTime(record.StartTime),
                    EndTime = string.IsNullOrEmpty(record.EndTime) ? DateTime.MinValue : Convert.ToDateTime(record.EndTime),
                    Duration = ParseFloat(record.Duration != null ? record.Duration : "0"),
                    RequiredQuestId = ParseInt(record.RequiredQuestId),
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    Weight = ParseInt(record.Weight),
                    RewardGem = ParseInt(record.RewardGem)
                };

                string contentType;
                int contentId;
                // This must stay before Create, which is called once per set, so the set is
                // created with its reward type and id already in place.
                ResolveContent(record.RewardContentTypeName, record.RewardContentId, out contentType, out contentId);
                mysterySet.RewardContentTypeName = contentType;
                mysterySet.RewardContentId = contentId;

                // Sets are not kept after Create, so nothing later looks them up through this
                // importer.
                mysterySet.Create();
            }
        }
    }
}
