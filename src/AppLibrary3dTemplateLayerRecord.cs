/*
 * Maps one row of the CSV that links a 3D template id to a 3D layer id, for LINQtoCSV.
 */
using LINQtoCSV;

public class AppLibrary3dTemplateLayerRecord
{
    public AppLibrary3dTemplateLayerRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    /// <summary>
    /// The three id properties are int, so LINQtoCSV parses those cells as numbers during the read.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dTemplateLayerId")]
    public int AppLibrary3dTemplateLayerId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dTemplateId")]
    public int AppLibrary3dTemplateId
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
