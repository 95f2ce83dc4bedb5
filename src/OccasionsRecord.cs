using LINQtoCSV;

/// <summary>
/// One row of the occasion sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class OccasionsRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OccasionId")]
    public string OccasionId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OccasionName")]
    public string OccasionName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Level")]
    public string Level { get; set; }

    [CsvColumn(CanBeNull = true, Name = "StartsDeactivated")]
    public string StartsDeactivated { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Weight")]
    public string Weight { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OccasionRewardfactor")]
    public string OccasionRewardfactor { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IconRGB")]
    public string IconRGB { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockQuestId")]
    public string UnlockQuestId { get; set; }
}
