/*
 * Reads the special deal sheet, creates one SpecialDeal per row marked for import and records each
 * in ImportedDeals under its SpecialDealId. RewardDealSetImporter later receives this dictionary
 * to check that each reward deal set has a matching deal. Text columns such as the name, type,
 * SKU, cost and seasonal times are copied without parsing.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates SpecialDeal rows and keeps them by id for the reward deal set import. The seasonal
    /// times are kept as the sheet's text.
    /// </summary>
    public class SpecialDealImporter : CsvImporter
    {
        /// <summary>
        /// Filled only by Import. A repeated SpecialDealId makes Add throw after that row has
        /// already been created.
        /// </summary>
        public IDictionary<int, SpecialDeal> ImportedDeals;

        public SpecialDealImporter(string csvFilename) : base(csvFilename)
        {
            ImportedDeals = new Dictionary<int, SpecialDeal>();
        }

        public override void Import()
        {
            IEnumerable<SpecialDealRecord> records = csvContext.Read<SpecialDealRecord>(CsvFilePath, this.csvFileDescription);
            foreach (SpecialDealRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // VariableP is the one float column. A null cell is replaced by "0" before
                // ParseFloat, while the integer columns are passed to ParseInt as they are.
                SpecialDeal deal = new SpecialDeal()
                {
                    SpecialDealId = ParseInt(record.SpecialDealId),
                    DealName = record.DealName,
                    DealType = record.DealType,
                    Sku = record.Sku,
                    MinBundleLevel = ParseInt(record.MinBundleLevel),
                    TriggerQuestId = ParseInt(record.TriggerQuestId),
                    SeasonalStartTimeStr = record.SeasonalStartTimeStr,
                    SeasonalEndTimeStr = record.SeasonalEndTimeStr,
                    SeasonalMinLevel = ParseInt(record.SeasonalMinLevel),
                    VariableT = ParseInt(record.VariableT),
                    VariableP = ParseFloat(record.VariableP != null ? record.VariableP : "0"),
                    VariableN = ParseInt(record.VariableN),
                    VariableM = ParseInt(record.VariableM),
                    CoinGain = ParseInt(record.CoinGain),
                    GemGain = ParseInt(record.GemGain),
                    USDCost = record.USDCost,
                    VipPoint = ParseInt(record.VipPoint)
                };

                deal.Create();
                ImportedDeals.Add(deal.SpecialDealId, deal);
            }
        }
    }
}
