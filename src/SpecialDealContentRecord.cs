using LINQtoCSV;

/// <summary>
/// One row of the deal content sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class SpecialDealContentRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ContentDealId")]
    public string ContentDealId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ContentTypeName")]
    public string ContentTypeName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockType")]
    public string UnlockType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockId")]
    public string UnlockId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Quantity")]
    public string Quantity { get; set; }
}
