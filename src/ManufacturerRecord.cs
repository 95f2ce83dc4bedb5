using LINQtoCSV;

/// <summary>
/// One row of the manufacturer sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ManufacturerRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ManufacturerId")]
    public string ManufacturerId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpriteName")]
    public string SpriteName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Order")]
    public string Order { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }
}
