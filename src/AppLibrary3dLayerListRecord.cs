/*
 * Maps one row of the 3D layer list CSV for LINQtoCSV: a layer id, its name and its RenderQueue,
 * all held as strings, so numeric values are not checked at read time.
 */
using LINQtoCSV;

public class AppLibrary3dLayerListRecord
{
    public AppLibrary3dLayerListRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AppLibrary3dLayerId")]
    public string AppLibrary3dLayerId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "LayerName")]
    public string LayerName
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "RenderQueue")]
    public string RenderQueue
    {
        get;
        set;
    }
}
