using LINQtoCSV;

/// <summary>
/// One row of the mystery set content sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class MysterySetContentRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MysterySetId")]
    public string MysterySetId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ContentTypeName")]
    public string ContentTypeName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ContentId")]
    public string ContentId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Quantity")]
    public string Quantity { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TicketCost")]
    public string TicketCost { get; set; }
}
