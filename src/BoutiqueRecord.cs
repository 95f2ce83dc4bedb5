/*
 * Maps one row of the boutique CSV for LINQtoCSV: identity and names, floor size, customer
 * capacity and its cost factors, prefab and bundle names, unlock costs, default wallpaper and tile
 * settings, and a start and end time. Every column is a string, so all conversion happens where
 * the record is consumed.
 */
using LINQtoCSV;

public class BoutiqueRecord
{
    /// <summary>
    /// LINQtoCSV instantiates a record per row through this public parameterless constructor.
    /// </summary>
    public BoutiqueRecord()
    {
    }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueName")]
    public string BoutiqueName
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueNameShort")]
    public string BoutiqueNameShort
    {
        get;
        set;
    }

    /// <summary>
    /// Size is given as X and Z with no Y column, one text cell per axis.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SizeX")]
    public string SizeX
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "SizeZ")]
    public string SizeZ
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "CustomerCapacity")]
    public string CustomerCapacity
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "FloorTilePrefab")]
    public string FloorTilePrefab
    {
        get;
        set;
    }

    /// <summary>
    /// Prefab and bundle columns here and below are passed through as plain text, with no check
    /// that the named file exists.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "FloorTileBundlePath")]
    public string FloorTileBundlePath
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

    [CsvColumn(CanBeNull = true, Name = "UnlockCoin")]
    public string UnlockCoin
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "UnlockGem")]
    public string UnlockGem
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "DefaultWallpaperId")]
    public string DefaultWallpaperId
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "DefaultTileId")]
    public string DefaultTileId
    {
        get;
        set;
    }

    /// <summary>
    /// Each grid column is a single text cell, separate from the single DefaultWallpaperId and
    /// DefaultTileId above; any splitting of its contents is left to the reader.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "DefaultFloorTileIdGrid")]
    public string DefaultFloorTileIdGrid
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "DefaultWallpaperIdGrid")]
    public string DefaultWallpaperIdGrid
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "SceneName")]
    public string SceneName
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "StreamingBundleFileName")]
    public string StreamingBundleFileName
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "ShopPrefab")]
    public string ShopPrefab
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "ShopStreamingBundleFileName")]
    public string ShopStreamingBundleFileName
    {
        get;
        set;
    }

    /// <summary>
    /// StartingCapacity and the two CapacityCostFactor columns are text like the rest, so no
    /// numeric range is enforced here.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "StartingCapacity")]
    public string StartingCapacity
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "CapacityCostFactor1")]
    public string CapacityCostFactor1
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "CapacityCostFactor2")]
    public string CapacityCostFactor2
    {
        get;
        set;
    }

    /// <summary>
    /// StartTime and EndTime are unparsed strings; this record does not check that one precedes the
    /// other.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "StartTime")]
    public string StartTime
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "EndTime")]
    public string EndTime
    {
        get;
        set;
    }
}
