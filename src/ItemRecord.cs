using LINQtoCSV;

/// <summary>
/// One row of the item sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ItemRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ItemId")]
    public string ItemId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ItemName")]
    public string ItemName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CategoryId")]
    public string CategoryId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AssetType")]
    public string AssetType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "JsonData")]
    public string JsonData { get; set; }

    [CsvColumn(CanBeNull = true, Name = "JsonType")]
    public string JsonType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AppLibraryJsonAssetId")]
    public string AppLibraryJsonAssetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AppLibrary3DAssetId")]
    public string AppLibrary3DAssetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AppLibrary3DTextureId")]
    public string AppLibrary3DTextureId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AppLibrary3DTemplateId")]
    public string AppLibrary3DTemplateId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsLimitedBrandItem")]
    public string IsLimitedBrandItem { get; set; }
}
