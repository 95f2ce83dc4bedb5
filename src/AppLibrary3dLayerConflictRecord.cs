/*
 * Maps one row of the 3D layer conflict CSV for LINQtoCSV, pairing two layer ids under a conflict
 * id.
 */
using LINQtoCSV;

public class AppLibrary3dLayerConflictRecord
{
    public AppLibrary3dLayerConflictRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    /// <summary>
    /// Unlike the Import flag, the id columns are int, so LINQtoCSV converts each cell to a number
    /// while reading.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dLayerConflictId")]
    public int AppLibrary3dLayerConflictId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dLayer1Id")]
    public int AppLibrary3dLayer1Id
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dLayer2Id")]
    public int AppLibrary3dLayer2Id
    {
        get;
        set;
    }
}
