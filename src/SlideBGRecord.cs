using LINQtoCSV;

/// <summary>
/// One row of the dialog background sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class SlideBGRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SlideBGId")]
    public string SlideBGId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Level")]
    public string Level { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Gradient")]
    public string Gradient { get; set; }
}
