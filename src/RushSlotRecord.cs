using LINQtoCSV;

/// <summary>
/// One row of the rush slot sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class RushSlotRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RushSlotId")]
    public string RushSlotId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SecondsLeft")]
    public string SecondsLeft { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RequiredGem")]
    public string RequiredGem { get; set; }
}
