using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates QuickSell rows: the gems asked to sell out stock estimated to take so many seconds.
    /// Ids are given by the table.
    /// </summary>
    public class QuickSellImporter : CsvImporter
    {
        public QuickSellImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<QuickSellRecord> records = csvContext.Read<QuickSellRecord>(CsvFilePath, this.csvFileDescription);
            foreach (QuickSellRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                QuickSell quickSell = new QuickSell()
                {
                    EstimateSecondsLeft = ParseInt(record.EstimateSecondsLeft),
                    RequiredGem = ParseInt(record.RequiredGem)
                };

                quickSell.Create();
            }
        }
    }
}
