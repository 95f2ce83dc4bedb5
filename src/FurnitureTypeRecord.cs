using LINQtoCSV;

/// <summary>
/// One row of the furniture type sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class FurnitureTypeRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FurnitureTypeId")]
    public string FurnitureTypeId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Name")]
    public string Name { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Order")]
    public string Order { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ParentFurnitureTypeId")]
    public string ParentFurnitureTypeId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MetaCategory")]
    public string MetaCategory { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UITabGroup")]
    public string UITabGroup { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsStockable")]
    public string IsStockable { get; set; }

    [CsvColumn(CanBeNull = true, Name = "StockSound")]
    public string StockSound { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MinUnlockLevel")]
    public string MinUnlockLevel { get; set; }
}
