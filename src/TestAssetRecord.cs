/*
 * Maps one CSV row that pairs an item id with an asset type; every cell is an optional string.
 */
using LINQtoCSV;
public class TestAssetRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ItemId")]
    public string ItemId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "AssetType")]
    public string AssetType { get; set; }
}
