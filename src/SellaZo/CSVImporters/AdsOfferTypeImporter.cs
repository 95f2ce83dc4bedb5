/*
 * Reads the ad offer type sheet and creates one AdsOfferType per row marked for import; Type,
 * RandomRate, ShowUpInterval and ShowUpDuration go through ParseInt, and the name and description
 * stay text.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates AdsOfferType rows, keyed by the Type number of the sheet.
    /// </summary>
    public class AdsOfferTypeImporter : CsvImporter
    {
        public AdsOfferTypeImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<AdsOfferTypeRecord> records = csvContext.Read<AdsOfferTypeRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AdsOfferTypeRecord record in records)
            {
                // A row is kept only when its Import cell reads Y in either case; a blank cell or
                // another value such as "N" skips it.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                AdsOfferType adsOfferType = new AdsOfferType()
                {
                    Type = ParseInt(record.Type),
                    Name = record.Name,
                    Description = record.Description,
                    RandomRate = ParseInt(record.RandomRate),
                    ShowUpInterval = ParseInt(record.ShowUpInterval),
                    ShowUpDuration = ParseInt(record.ShowUpDuration)
                };

                adsOfferType.Create();
            }
        }
    }
}
