using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates TestAsset rows, the items the art team lists for testing. Ids are given by the
    /// table.
    /// </summary>
    public class TestAssetImporter : CsvImporter
    {
        public TestAssetImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<TestAssetRecord> records = csvContext.Read<TestAssetRecord>(CsvFilePath, this.csvFileDescription);
            foreach (TestAssetRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                TestAsset testAsset = new TestAsset()
                {
                    ItemId = ParseInt(record.ItemId),
                    AssetType = record.AssetType
                };

                testAsset.Create();
            }
        }
    }
}
