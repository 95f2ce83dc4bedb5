/*
 * Reads the achievement sheet with the base class's csvContext and file description, and turns
 * each row marked for import into one Achievement that is created as soon as it is built. Ids,
 * list order and VariableN go through ParseInt; the other columns are copied as text.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Achievement rows with their trigger and the store's achievement id.
    /// </summary>
    public class AchievementImporter : CsvImporter
    {
        public AchievementImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<AchievementRecord> records = csvContext.Read<AchievementRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AchievementRecord record in records)
            {
                // The Import cell is compared after ToUpper, so "y" passes while a blank cell or
                // "Yes" skips the row.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Achievement achievement = new Achievement()
                {
                    AchievementId = ParseInt(record.Id),
                    AchievementName = record.Name,
                    Description = record.Description,
                    ListOrder = ParseInt(record.ListOrder),
                    GoogleAchievementIdStr = record.GoogleAchievementId,
                    TriggerType = record.TriggerType,
                    VariableN = ParseInt(record.VariableN)
                };

                achievement.Create();
            }
        }
    }
}
