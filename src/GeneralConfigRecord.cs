using LINQtoCSV;

/// <summary>
/// One row of the general config sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class GeneralConfigRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Key")]
    public string Key { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Value")]
    public string Value { get; set; }
}
