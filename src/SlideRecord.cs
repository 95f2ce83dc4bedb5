using LINQtoCSV;

/// <summary>
/// One row of the dialog sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class SlideRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SlideshowId")]
    public string SlideshowId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Code")]
    public string Code { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SlideId")]
    public string SlideId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Order")]
    public string Order { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SubOrder")]
    public string SubOrder { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SlideTypeString")]
    public string SlideTypeString { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Target")]
    public string Target { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TargetCharacter")]
    public string TargetCharacter { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Content")]
    public string Content { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Position")]
    public string Position { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FaceAnimation")]
    public string FaceAnimation { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BodyAnimation")]
    public string BodyAnimation { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SlideBG")]
    public string SlideBG { get; set; }

    [CsvColumn(CanBeNull = true, Name = "NextSubOrder")]
    public string NextSubOrder { get; set; }
}
