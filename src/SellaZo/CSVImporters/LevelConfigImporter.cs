/*
 * Reads the level sheet through the CSV context and file description that CsvImporter provides.
 * Each row marked for import becomes a LevelConfig, which is created at once, one row at a time.
 * Nothing is kept in memory afterwards, so no later importer can look these levels up through this
 * class.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates one LevelConfig row per player level. A blank ChallengeCashMultiplier gives 0.
    /// </summary>
    public class LevelConfigImporter : CsvImporter
    {
        public LevelConfigImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<LevelConfigRecord> records = csvContext.Read<LevelConfigRecord>(CsvFilePath, this.csvFileDescription);
            foreach (LevelConfigRecord record in records)
            {
                // A row is skipped without error when its Import cell is missing or holds anything
                // but Y in any case. For example "y" passes and "yes" does not, because "YES" is
                // not "Y".
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                LevelConfig levelConfig = new LevelConfig()
                {
                    UserLevel = ParseInt(record.UserLevel),
                    RequireXp = ParseInt(record.RequireXp),
                    RewardCoin = ParseInt(record.RewardCoin),
                    RewardGem = ParseInt(record.RewardGem),
                    CustomersPerMinute = ParseInt(record.CustomersPerMinute),
                    LevelUpMessage = record.LevelUpMessage,
                    MaxViewsPerSession = ParseInt(record.MaxViewsPerSession),
                    VideoCashReward = ParseInt(record.VideoCashReward),
                    VideoGemReward = ParseInt(record.VideoGemReward),
                    MaxAssistCap = ParseInt(record.MaxAssistCap),
                    ChallengeCashMultiplier = ParseFloat(record.ChallengeCashMultiplier != null ? record.ChallengeCashMultiplier : "0"),
                    BaseVoteCash = ParseInt(record.BaseVoteCash)
                };

                // Create is called inside the loop for each row. If a later row fails, the rows
                // before it have already had Create called and nothing here undoes them.
                levelConfig.Create();
            }
        }
    }
}
