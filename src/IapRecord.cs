using LINQtoCSV;

/// <summary>
/// One row of the IAP sheet: a store package. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class IapRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IapId")]
    public string IapId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Type")]
    public string Type { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Cost")]
    public string Cost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Gain")]
    public string Gain { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Description")]
    public string Description { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Sku")]
    public string Sku { get; set; }
}
