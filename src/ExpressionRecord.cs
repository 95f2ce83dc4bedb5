using LINQtoCSV;

/// <summary>
/// One row of the expression sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ExpressionRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ExpressionId")]
    public string ExpressionId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FaceAnimationAssetId")]
    public string FaceAnimationAssetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GemCost")]
    public string GemCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CoinCost")]
    public string CoinCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Name")]
    public string Name { get; set; }

    [CsvColumn(CanBeNull = true, Name = "IsHidden")]
    public string IsHidden { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestEvent")]
    public string QuestEvent { get; set; }
}
