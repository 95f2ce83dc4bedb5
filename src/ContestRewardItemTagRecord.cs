using LINQtoCSV;

/// <summary>
/// One row of the award tag sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ContestRewardItemTagRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AssetId")]
    public string AssetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ItemId")]
    public string ItemId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardItemName")]
    public string RewardItemName { get; set; }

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

    [CsvColumn(CanBeNull = true, Name = "Color1")]
    public string Color1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color2")]
    public string Color2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color3")]
    public string Color3 { get; set; }
}
