using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates one GeneralConfig row per key; the value stays text. Ids are given by the table, so
    /// several sheets can be imported into it.
    /// </summary>
    public class GeneralConfigImporter : CsvImporter
    {
        public GeneralConfigImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<GeneralConfigRecord> records = csvContext.Read<GeneralConfigRecord>(CsvFilePath, this.csvFileDescription);
            foreach (GeneralConfigRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                GeneralConfig config = new GeneralConfig()
                {
                    Key = record.Key,
                    Value = record.Value
                };

                config.Create();
            }
        }
    }
}
