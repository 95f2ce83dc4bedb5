/*
 * Reads the slot sheet and creates one Slot per row marked for import, tying each slot to a
 * boutique by BoutiqueId with its coin cost, gem cost and unlock level. No map of the rows is
 * kept, and the boutique id is stored without being checked.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates the order Slot rows of each boutique with their unlock costs.
    /// </summary>
    public class SlotImporter : CsvImporter
    {
        public SlotImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<SlotRecord> records = csvContext.Read<SlotRecord>(CsvFilePath, this.csvFileDescription);
            foreach (SlotRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Slot slot = new Slot()
                {
                    SlotId = ParseInt(record.SlotId),
                    BoutiqueId = ParseInt(record.BoutiqueId),
                    UnlockCoinCost = ParseInt(record.UnlockCoinCost),
                    UnlockGemCost = ParseInt(record.UnlockGemCost),
                    UnlockLevel = ParseInt(record.UnlockLevel)
                };

                slot.Create();
            }
        }
    }
}
