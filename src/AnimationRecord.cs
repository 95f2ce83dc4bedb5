/*
 * Maps one row of the animation CSV for LINQtoCSV, pairing an AnimationId with an
 * AssetLibraryAnimationId and a name; all three values and the Import flag are read as strings.
 */
using LINQtoCSV;

public class AnimationRecord
{
    public AnimationRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AnimationId")]
    public string AnimationId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AssetLibraryAnimationId")]
    public string AssetLibraryAnimationId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AnimationName")]
    public string AnimationName
    {
        get;
        set;
    }
}
