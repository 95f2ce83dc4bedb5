/*
 * Maps one row of the VIP level table with LINQtoCSV. Every column may be empty and every value is
 * kept as a string, so numeric and list values are parsed by the reader of this record.
 */
using LINQtoCSV;
public class VipLevelConfigRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    /// <summary>
    /// Several properties differ from their headers, here and in FastOrderTime, FasterAssist,
    /// MoreAssist and VipLevelConfigId. The Name in the attribute decides the match, so renaming a
    /// property leaves the mapping unchanged.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "VIP_Level")]
    public string VipLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TotalPoints")]
    public string TotalPoints { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RequirePoints")]
    public string RequirePoints { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FasterOrderTime")]
    public string FastOrderTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IAP_CurrencyBought")]
    public string IAP_CurrencyBought { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CleanupBonus")]
    public string CleanupBonus { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DesignPrice")]
    public string DesignPrice { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RackTableCapacityPrices")]
    public string RackTableCapacityPrices { get; set; }

    [CsvColumn(CanBeNull = true, Name = "LookItemPrices")]
    public string LookItemPrices { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SoldBonus")]
    public string SoldBonus { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestReward_XP")]
    public string QuestReward_XP { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TileWallPrices")]
    public string TileWallPrices { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FurniturePrices")]
    public string FurniturePrices { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UserExtraMaxKeys")]
    public string UserExtraMaxKeys { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FasterAssistRequests")]
    public string FasterAssist { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MoreAssistRequests")]
    public string MoreAssist { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Unlocked")]
    public string Unlocked { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BundleName")]
    public string BundleName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BundleLevel")]
    public string BundleLevel { get; set; }

    /// <summary>
    /// Fed from the plain Id column.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Id")]
    public string VipLevelConfigId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ExtraGacha")]
    public string ExtraGacha { get; set; }
}
