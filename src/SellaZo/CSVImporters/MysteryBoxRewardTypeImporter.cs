/*
 * Reads the mystery box reward type sheet and creates a MysteryBoxRewardType for each row marked
 * Y, holding its id, Name and Weight. Weight is stored as the parsed integer. This importer does
 * not check that weights are positive or relate to one another.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates MysteryBoxRewardType rows. A blank id lets the table number the row.
    /// </summary>
    public class MysteryBoxRewardTypeImporter : CsvImporter
    {
        public MysteryBoxRewardTypeImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<MysteryBoxRewardTypeRecord> records = csvContext.Read<MysteryBoxRewardTypeRecord>(CsvFilePath, this.csvFileDescription);
            foreach (MysteryBoxRewardTypeRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                MysteryBoxRewardType rewardType = new MysteryBoxRewardType()
                {
                    MysteryBoxRewardTypeId = ParseInt(record.MysteryBoxRewardTypeId),
                    Name = record.Name,
                    Weight = ParseInt(record.Weight)
                };

                // Each type is created as soon as it is read and is not kept for later importers.
                rewardType.Create();
            }
        }
    }
}
