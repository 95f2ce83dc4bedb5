using LINQtoCSV;

/// <summary>
/// One row of the slot sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class SlotRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SlotId")]
    public string SlotId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockCoinCost")]
    public string UnlockCoinCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockGemCost")]
    public string UnlockGemCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }
}
