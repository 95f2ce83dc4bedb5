/*
 * Reads the rush slot sheet and creates one RushSlot per row marked for import, with the id,
 * seconds left and gem cost taken straight from the row.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates RushSlot rows: the gems needed to finish an order with so many seconds left.
    /// </summary>
    public class RushSlotImporter : CsvImporter
    {
        public RushSlotImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<RushSlotRecord> records = csvContext.Read<RushSlotRecord>(CsvFilePath, this.csvFileDescription);
            foreach (RushSlotRecord record in records)
            {
                // The cell is upper-cased, so "y" also passes, but it is not trimmed, so " Y" is
                // skipped.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                RushSlot rushSlot = new RushSlot()
                {
                    RushSlotId = ParseInt(record.RushSlotId),
                    SecondsLeft = ParseInt(record.SecondsLeft),
                    RequiredGem = ParseInt(record.RequiredGem)
                };

                rushSlot.Create();
            }
        }
    }
}
