/*
 * Maps one row of the asset set CSV for LINQtoCSV: a set id with its name, brand name, sprite name
 * and unlock level, each held as a string.
 */
using LINQtoCSV;

public class AssetSetRecord
{
    /// <summary>
    /// Required public parameterless constructor for LINQtoCSV to create records.
    /// </summary>
    public AssetSetRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AssetSetId")]
    public string AssetSetId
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
    [CsvColumn(CanBeNull = true, Name = "BrandName")]
    public string BrandName
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "SpriteName")]
    public string SpriteName
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel
    {
        get;
        set;
    }
}
