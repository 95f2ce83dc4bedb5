/*
 * Reads the occasions sheet, creates an Occasions row for each record marked Y and keeps each
 * created object under its OccasionId. A quest importer given that dictionary can set
 * UnlockQuestId on the same objects and save them again.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Occasions rows and keeps them by id for the quest import.
    /// </summary>
    public class OccasionsImporter : CsvImporter
    {
        /// <summary>
        /// Filled only by Import, so it is empty until Import has run.
        /// </summary>
        public IDictionary<int, Occasions> ImportedOccasions;

        public OccasionsImporter(string csvFilename) : base(csvFilename)
        {
            ImportedOccasions = new Dictionary<int, Occasions>();
        }

        public override void Import()
        {
            IEnumerable<OccasionsRecord> records = csvContext.Read<OccasionsRecord>(CsvFilePath, this.csvFileDescription);
            foreach (OccasionsRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // StartsDeactivated is true for any parsed value above 0. For example 1 or 2 give
                // true, and 0 or a negative value gives false.
                Occasions occasion = new Occasions()
                {
                    OccasionId = ParseInt(record.OccasionId),
                    OccasionName = record.OccasionName,
                    Level = ParseInt(record.Level),
                    StartsDeactivated = ParseInt(record.StartsDeactivated) > 0,
                    BoutiqueId = ParseInt(record.BoutiqueId),
                    Weight = ParseInt(record.Weight),
                    OccasionRewardfactor = ParseInt(record.OccasionRewardfactor),
                    IconRGB = record.IconRGB,
                    UnlockQuestId = ParseInt(record.UnlockQuestId)
                };

                occasion.Create();
                // Add throws on a repeated OccasionId after that occasion's Create has already
                // been called, and this stops the rest of the sheet.
                ImportedOccasions.Add(occasion.OccasionId, occasion);
            }
        }
    }
}
