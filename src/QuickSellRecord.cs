using LINQtoCSV;

/// <summary>
/// One row of the quick sell sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class QuickSellRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "EstimateSecondsLeft")]
    public string EstimateSecondsLeft { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RequiredGem")]
    public string RequiredGem { get; set; }
}
