using LINQtoCSV;

/// <summary>
/// One row of the category sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class CategoryRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CategoryId")]
    public string CategoryId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpriteName")]
    public string SpriteName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Order")]
    public string Order { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OnlyForYou")]
    public string OnlyForYou { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CanDressup")]
    public string CanDressup { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ParentCategoryId")]
    public string ParentCategoryId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DressupUnlockLevel")]
    public string DressupUnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UITabGroup")]
    public string UITabGroup { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MetaCategory")]
    public string MetaCategory { get; set; }
}
