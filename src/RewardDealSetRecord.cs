using LINQtoCSV;

/// <summary>
/// One row of the reward deal set sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class RewardDealSetRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardDealSetId")]
    public string RewardDealSetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardDealSetOrder")]
    public string RewardDealSetOrder { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGem")]
    public string RewardGem { get; set; }
}
