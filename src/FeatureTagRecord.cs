using LINQtoCSV;

/// <summary>
/// One row of the feature tag sheet. Columns are named after their headers; FeatureID is read as a number
/// (the importer assigns it directly), the others are optional strings. A blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class FeatureTagRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "FeatureID")]
    public int FeatureID { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayName")]
    public string DisplayName { get; set; }
}
