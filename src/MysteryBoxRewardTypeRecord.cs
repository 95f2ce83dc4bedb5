using LINQtoCSV;

/// <summary>
/// One row of the mystery box reward type sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class MysteryBoxRewardTypeRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MysteryBoxRewardTypeId")]
    public string MysteryBoxRewardTypeId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Name")]
    public string Name { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Weight")]
    public string Weight { get; set; }
}
