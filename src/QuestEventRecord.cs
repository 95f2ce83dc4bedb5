using LINQtoCSV;

/// <summary>
/// One row of the quest event sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class QuestEventRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestEventId")]
    public string QuestEventId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestEventName")]
    public string QuestEventName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Duration")]
    public string Duration { get; set; }
}
