using LINQtoCSV;

/// <summary>
/// One row of the mannequin sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class MannequinSettingRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FurnitureId")]
    public string FurnitureId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ListType")]
    public string ListType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DefinitionType")]
    public string DefinitionType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DefinitionId")]
    public string DefinitionId { get; set; }
}
