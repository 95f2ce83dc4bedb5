/*
 * Reads the reward deal set sheet and creates one RewardDealSet per row marked for import,
 * checking each set's id against the deals the special deal import already created. The check only
 * logs a Unity warning, so a missing deal never stops the import or the row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates RewardDealSet rows. A reward deal set belongs to the deal with the same id; a set
    /// whose deal was not imported is still created and logged.
    /// </summary>
    public class RewardDealSetImporter : CsvImporter
    {
        /// <summary>
        /// This is the dictionary object the special deal import filled, keyed by SpecialDealId, so
        /// that import must run first or every set is reported as having no deal.
        /// </summary>
        private IDictionary<int, SpecialDeal> ImportedDeals;

        public RewardDealSetImporter(string csvFilename, IDictionary<int, SpecialDeal> importedDeals) : base(csvFilename)
        {
            ImportedDeals = importedDeals;
        }

        public override void Import()
        {
            IEnumerable<RewardDealSetRecord> records = csvContext.Read<RewardDealSetRecord>(CsvFilePath, this.csvFileDescription);
            foreach (RewardDealSetRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                RewardDealSet rewardDealSet = new RewardDealSet()
                {
                    RewardDealSetId = ParseInt(record.RewardDealSetId),
                    DisplayName = record.DisplayName,
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    RewardDealSetOrder = ParseInt(record.RewardDealSetOrder),
                    RewardGem = ParseInt(record.RewardGem)
                };

                // RewardDealSetId doubles as the deal id: set 7 is matched with deal 7.
                if (!ImportedDeals.ContainsKey(rewardDealSet.RewardDealSetId))
                {
                    Debug.LogWarning("RewardDealSet " + rewardDealSet.RewardDealSetId + " has no deal");
                }

                rewardDealSet.Create();
            }
        }
    }
}
