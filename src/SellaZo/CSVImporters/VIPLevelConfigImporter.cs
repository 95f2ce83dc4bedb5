/*
 * Reads the VIP level sheet and creates one VIPLevelConfig per row marked for import. Most bonus
 * columns go through the local ParseDouble, which turns a null cell into "0" before ParseFloat.
 * The level, points, key count, bundle level, config id and extra gacha pick go through ParseInt
 * instead.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates one VIPLevelConfig row per VIP level. The bonus columns are factors; a blank one
    /// gives 0. Unlocked is true for any positive number. TotalPoints is not stored.
    /// </summary>
    public class VIPLevelConfigImporter : CsvImporter
    {
        public VIPLevelConfigImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<VipLevelConfigRecord> records = csvContext.Read<VipLevelConfigRecord>(CsvFilePath, this.csvFileDescription);
            foreach (VipLevelConfigRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // Some columns set a property with a different name: FastOrderTime sets
                // FasterOrderTime, IAP_CurrencyBought sets IAPCurrencyBought and ExtraGacha sets
                // ExtraGachaPick. Unlocked is true only for a number above 0.
                VIPLevelConfig vipLevelConfig = new VIPLevelConfig()
                {
                    VipLevel = ParseInt(record.VipLevel),
                    RequirePoints = ParseInt(record.RequirePoints),
                    DisplayName = record.DisplayName,
                    FasterOrderTime = ParseDouble(record.FastOrderTime),
                    IAPCurrencyBought = ParseDouble(record.IAP_CurrencyBought),
                    CleanupBonus = ParseDouble(record.CleanupBonus),
                    DesignPrice = ParseDouble(record.DesignPrice),
                    RackTableCapacityPrices = ParseDouble(record.RackTableCapacityPrices),
                    LookItemPrices = ParseDouble(record.LookItemPrices),
                    SoldBonus = ParseDouble(record.SoldBonus),
                    QuestReward_XP = ParseDouble(record.QuestReward_XP),
                    TileWallPrices = ParseDouble(record.TileWallPrices),
                    FurniturePrices = ParseDouble(record.FurniturePrices),
                    UserExtraMaxKeys = ParseInt(record.UserExtraMaxKeys),
                    FasterAssist = ParseDouble(record.FasterAssist),
                    MoreAssist = ParseDouble(record.MoreAssist),
                    Unlocked = ParseInt(record.Unlocked) > 0,
                    BundleName = record.BundleName,
                    BundleLevel = ParseInt(record.BundleLevel),
                    VipLevelConfigId = ParseInt(record.VipLevelConfigId),
                    ExtraGachaPick = ParseInt(record.ExtraGacha)
                };

                vipLevelConfig.Create();
            }
        }

        /// <summary>
        /// Guards ParseFloat against a null cell, so a blank bonus column is parsed as "0" instead
        /// of reaching ParseFloat as null.
        /// </summary>
        private double ParseDouble(string s)
        {
            return ParseFloat(s != null ? s : "0");
        }
    }
}
