/*
 * Maps each sheet row onto a plain object through LINQtoCSV's CsvColumn attributes, matching cells
 * to properties by the header given in Name, not by the property's own name. Every value stays
 * text, so a row with a blank or malformed number still loads, and type checks and defaults happen
 * only after reading.
 */
using LINQtoCSV;

/// <summary>
/// One row of the furniture sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class FurnitureRecord
{
    /// <summary>
    /// Name has to match the sheet's header; renaming the property alone keeps the mapping, while
    /// changing Name stops the column from being found in existing sheets.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FurnitureId")]
    public string FurnitureId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FurnitureName")]
    public string FurnitureName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ManufacturerId")]
    public string ManufacturerId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FurnitureType")]
    public string FurnitureType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OccupiedLayer")]
    public string OccupiedLayer { get; set; }

    /// <summary>
    /// Yes/no flags such as HasPodium are text too, so whatever spelling the sheet uses reaches the
    /// importer unchanged.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "HasPodium")]
    public string HasPodium { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CanAttachToPodium")]
    public string CanAttachToPodium { get; set; }

    [CsvColumn(CanBeNull = true, Name = "HasWall")]
    public string HasWall { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CanAttachToWall")]
    public string CanAttachToWall { get; set; }

    /// <summary>
    /// Costs and gains arrive as raw text, such as "150" rather than 150; nothing here checks that
    /// they parse as numbers.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "CoinCost")]
    public string CoinCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GemCost")]
    public string GemCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "XpGain")]
    public string XpGain { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CleanUpCoinGain")]
    public string CleanUpCoinGain { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CleanUpXpGain")]
    public string CleanUpXpGain { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CleanUpTime")]
    public string CleanUpTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockQuestId")]
    public string UnlockQuestId { get; set; }

    /// <summary>
    /// The footprint is two separate columns, one along x and one along z.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SizeX")]
    public string SizeX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SizeZ")]
    public string SizeZ { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ResourcePath")]
    public string ResourcePath { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxQty")]
    public string MaxQty { get; set; }

    /// <summary>
    /// The escalation factor stays text here too; whether it holds a decimal point or a comma is
    /// left to whatever parses it.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "PriceEscalateFactor")]
    public string PriceEscalateFactor { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxQtyGemUnlockCost")]
    public string MaxQtyGemUnlockCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsHidden")]
    public string IsHidden { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestEvent")]
    public string QuestEvent { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ColorName")]
    public string ColorName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ColorMaterialName")]
    public string ColorMaterialName { get; set; }

    /// <summary>
    /// The colour channels come as three separate text cells, and their scale is not fixed by this
    /// class.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Red")]
    public string Red { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Green")]
    public string Green { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Blue")]
    public string Blue { get; set; }

    /// <summary>
    /// There are three colour columns and six feature columns, the same counts as the colour and
    /// feature tag ids that HasTags checks on an asset.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Color1")]
    public string Color1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color2")]
    public string Color2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Color3")]
    public string Color3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature1")]
    public string Feature1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature2")]
    public string Feature2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature3")]
    public string Feature3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature4")]
    public string Feature4 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Feature5")]
    public string Feature5 { get; set; }

    /// <summary>
    /// The last column; a sheet column with no matching Name here has no property to fill.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Feature6")]
    public string Feature6 { get; set; }
}
