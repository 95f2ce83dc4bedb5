using LINQtoCSV;

/// <summary>
/// One row of the country bundle level sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class CountryBundleLevelRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CountryCode")]
    public string CountryCode { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BundleLevelAhead")]
    public string BundleLevelAhead { get; set; }
}
