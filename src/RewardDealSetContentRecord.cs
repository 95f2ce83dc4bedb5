using LINQtoCSV;

/// <summary>
/// One row of the reward deal set content sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class RewardDealSetContentRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardDealSetId")]
    public string RewardDealSetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ContentTypeName")]
    public string ContentTypeName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ContentId")]
    public string ContentId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Quantity")]
    public string Quantity { get; set; }
}
