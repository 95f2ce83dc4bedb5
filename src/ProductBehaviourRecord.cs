/*
 * Maps one sheet row to an object through LINQtoCSV: each CsvColumn attribute ties its property to
 * the header spelled in Name, so the header text must match Name exactly. The property's own name
 * does not have to match. No conversion, defaults or checks happen here. Every value reaches the
 * importer exactly as the cell held it, or as null.
 */
using LINQtoCSV;

/// <summary>
/// One row of the product behaviour sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ProductBehaviourRecord
{
    /// <summary>
    /// Import stays raw text like every column, so a cell such as "TRUE" or "1" reaches the
    /// importer unchanged.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ProductBehaviourId")]
    public string ProductBehaviourId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BehaviourName")]
    public string BehaviourName { get; set; }

    /// <summary>
    /// SoldFurnitureType1 and SoldFurnitureType2 are independent columns; either may be null while
    /// the other is filled.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SoldFurnitureType1")]
    public string SoldFurnitureType1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SoldFurnitureType2")]
    public string SoldFurnitureType2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PickUpAnimation")]
    public string PickUpAnimation { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PickUpEquipProps")]
    public string PickUpEquipProps { get; set; }

    [CsvColumn(CanBeNull = true, Name = "HoldAnimation")]
    public string HoldAnimation { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsSpawnProduct")]
    public string IsSpawnProduct { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsSpawnProps")]
    public string IsSpawnProps { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnPropsType")]
    public string SpawnPropsType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnLocator")]
    public string SpawnLocator { get; set; }

    /// <summary>
    /// Each axis is its own nullable column, so a row can fill X and leave Y and Z null; a cell
    /// like "0.5" stays the string "0.5" until the importer converts it.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SpawnOffsetX")]
    public string SpawnOffsetX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnOffsetY")]
    public string SpawnOffsetY { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnOffsetZ")]
    public string SpawnOffsetZ { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnRotationOffsetX")]
    public string SpawnRotationOffsetX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnRotationOffsetY")]
    public string SpawnRotationOffsetY { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnRotationOffsetZ")]
    public string SpawnRotationOffsetZ { get; set; }

    /// <summary>
    /// The spawn scale triple and the OnFurniture scale triple below have the same shape but are
    /// separate; neither falls back to the other here.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SpawnScaleX")]
    public string SpawnScaleX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnScaleY")]
    public string SpawnScaleY { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SpawnScaleZ")]
    public string SpawnScaleZ { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OnFurnitureScaleX")]
    public string OnFurnitureScaleX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OnFurnitureScaleY")]
    public string OnFurnitureScaleY { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OnFurnitureScaleZ")]
    public string OnFurnitureScaleZ { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TryFurnitureType")]
    public string TryFurnitureType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TryBehaviour")]
    public string TryBehaviour { get; set; }
}
