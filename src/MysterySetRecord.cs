using LINQtoCSV;

/// <summary>
/// One row of the mystery set sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class MysterySetRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MysterySetId")]
    public string MysterySetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "StartTime")]
    public string StartTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "EndTime")]
    public string EndTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Duration")]
    public string Duration { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RequiredQuestId")]
    public string RequiredQuestId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Weight")]
    public string Weight { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardContentTypeName")]
    public string RewardContentTypeName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardContentId")]
    public string RewardContentId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGem")]
    public string RewardGem { get; set; }
}
