using LINQtoCSV;

/// <summary>
/// One row of the event notification sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class EventNotificationRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "EventDate")]
    public string EventDate { get; set; }

    [CsvColumn(CanBeNull = true, Name = "EventText")]
    public string EventText { get; set; }
}
