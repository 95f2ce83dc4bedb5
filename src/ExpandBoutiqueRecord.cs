using LINQtoCSV;

/// <summary>
/// One row of the boutique expansion sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ExpandBoutiqueRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ExpandBoutiqueId")]
    public string ExpandBoutiqueId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueLevel")]
    public string BoutiqueLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CoinCost")]
    public string CoinCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GemCost")]
    public string GemCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SizeX")]
    public string SizeX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SizeY")]
    public string SizeY { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TilesAtThisLevel")]
    public string TilesAtThisLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "WallsAtThisLevel")]
    public string WallsAtThisLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiquePrefab")]
    public string BoutiquePrefab { get; set; }
}
