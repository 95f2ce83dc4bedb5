/*
 * Maps one row of the character customization table with LINQtoCSV, covering ids, category, VIP
 * and level gates, costs, flags, tags and timing fields. Every column may be empty and all values
 * stay strings, so parsing is left to the code that reads this record.
 */
using LINQtoCSV;
public class YouCustomizationRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "YouCustomizationId")]
    public string YouCustomizationId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AssetId")]
    public string AssetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "JsonId")]
    public string JsonId { get; set; }
    
    [CsvColumn(CanBeNull = true, Name = "CategoryId")]
    public string CategoryId { get; set; }

    /// <summary>
    /// The header is MinVIPLevel; the attribute Name, not the property name, decides the column
    /// match.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "MinVIPLevel")]
    public string MinVipLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CoinCost")]
    public string CoinCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GemCost")]
    public string GemCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Name")]
    public string Name { get; set; }

    /// <summary>
    /// Flag columns such as this one and IsVideoAdsItem are read as raw text, not as booleans.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "IsHidden")]
    public string IsHidden { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsVideoAdsItem")]
    public string IsVideoAdsItem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TattooUILabel")]
    public string TattooUILabel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature1")]
    public string Feature1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature2")]
    public string Feature2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature3")]
    public string Feature3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature4")]
    public string Feature4 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature5")]
    public string Feature5 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature6")]
    public string Feature6 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color1")]
    public string Color1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color2")]
    public string Color2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color3")]
    public string Color3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestEvent")]
    public string QuestEvent { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DailyLimitedTime")]
    public string DailyLimitedTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Purpose")]
    public string Purpose { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Expiry")]
    public string Expiry { get; set; }
}
