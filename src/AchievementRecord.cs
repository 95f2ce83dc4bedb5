/*
 * Maps one row of the achievement CSV for LINQtoCSV: each property is bound to the column whose
 * header equals its CsvColumn Name, and every value is kept as text, so any numeric reading
 * happens wherever the record is used.
 */
using LINQtoCSV;

public class AchievementRecord
{
    /// <summary>
    /// LINQtoCSV needs this public parameterless constructor to create a record per row.
    /// </summary>
    public AchievementRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Id")]
    public string Id
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Name")]
    public string Name
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Description")]
    public string Description
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ListOrder")]
    public string ListOrder
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "GoogleAchievementId")]
    public string GoogleAchievementId
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "TriggerType")]
    public string TriggerType
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "VariableN")]
    public string VariableN
    {
        get;
        set;
    }
}
