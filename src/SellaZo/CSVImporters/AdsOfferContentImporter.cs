/*
 * Reads the ad offer content sheet and creates one AdsOfferContent per row marked for import, in
 * sheet order, with each number parsed by ParseInt and the name copied as text.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates AdsOfferContent rows: the reward range each ad offer type can give.
    /// </summary>
    public class AdsOfferContentImporter : CsvImporter
    {
        public AdsOfferContentImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<AdsOfferContentRecord> records = csvContext.Read<AdsOfferContentRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AdsOfferContentRecord record in records)
            {
                // Rows pass only when the Import cell upper-cases to "Y"; a null cell is tested
                // first, so ToUpper is never called on it.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                AdsOfferContent adsOfferContent = new AdsOfferContent()
                {
                    AdsOfferContentId = ParseInt(record.AdsOfferContentId),
                    Type = ParseInt(record.Type),
                    Name = record.Name,
                    RewardMin = ParseInt(record.RewardMin),
                    RewardMax = ParseInt(record.RewardMax),
                    RandomRate = ParseInt(record.RandomRate)
                };

                adsOfferContent.Create();
            }
        }
    }
}
