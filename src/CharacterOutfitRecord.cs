using LINQtoCSV;

/// <summary>
/// One row of the character outfit sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class CharacterOutfitRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CharacterName")]
    public string CharacterName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CharacterItemId")]
    public string CharacterItemId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ItemId")]
    public string ItemId { get; set; }
}
