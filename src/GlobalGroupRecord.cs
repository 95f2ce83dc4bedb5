using LINQtoCSV;

/// <summary>
/// One row of the global group sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class GlobalGroupRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GlobalGroupId")]
    public string GlobalGroupId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GameBrowser")]
    public string GameBrowser { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Title")]
    public string Title { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Url")]
    public string Url { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Country1")]
    public string Country1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Country2")]
    public string Country2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Country3")]
    public string Country3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Country4")]
    public string Country4 { get; set; }
}
