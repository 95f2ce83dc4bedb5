using LINQtoCSV;

/// <summary>
/// One row of the customer name sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class CustomerNameRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CustomerNameId")]
    public string CustomerNameId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CustomerName")]
    public string CustomerName { get; set; }
}
