using LINQtoCSV;

/// <summary>
/// One row of the color tag sheet. Columns are named after their headers; ColorID is read as a number (the
/// importer assigns it directly), the others are optional strings. A blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ColorTagRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RGBCode")]
    public string RGBCode { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ColorID")]
    public int ColorID { get; set; }
}
