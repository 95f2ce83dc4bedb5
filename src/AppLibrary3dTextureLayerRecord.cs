/*
 * Maps one row of the CSV that links a 3D texture id to a 3D layer id, for LINQtoCSV.
 */
using LINQtoCSV;

public class AppLibrary3dTextureLayerRecord
{
    public AppLibrary3dTextureLayerRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    /// <summary>
    /// The id properties are int rather than string, so each cell is converted to a number as the
    /// row is read.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dTextureLayerId")]
    public int AppLibrary3dTextureLayerId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dTextureId")]
    public int AppLibrary3dTextureId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dLayerId")]
    public int AppLibrary3dLayerId
    {
        get;
        set;
    }
}
