/*
 * Presents one floor tile record, together with the player's inventory row for it, as a shop and
 * decoration item, as OmgWallpaper does for wallpapers: the properties read through to the
 * FloorTile record, with fixed answers for stock and type and a price that picks the gem or coin
 * cost. IsObjectDownloaded looks for the thumbnail in the download records, then in the
 * streaming assets, and caches a positive result.
 */
using SellaZo.Models.DB;
using EvdaFen.IO;

public class OmgFloorTile : IDecorationElement, IUnlockableElement
{
    private readonly FloorTile _floorTile;
    private bool _isObjectDownloaded;

    public OmgFloorTile(FloorTile floorTile, UserFloorTileInventory userFloorTileInventory)
    {
        _floorTile = floorTile;
        UserFloorTileInventory = userFloorTileInventory;
    }

    public FloorTile FloorTile
    {
        get { return _floorTile; }
    }

    public UserFloorTileInventory UserFloorTileInventory { get; private set; }

    public DecorationTypeEnum DecorationType
    {
        get { return DecorationTypeEnum.FloorTile; }
    }

    public string Name
    {
        get { return FloorTile.DisplayName; }
    }

    /// <summary>
    /// The 2x thumbnail path, e.g. "Images/2x/FloorTile/icon/t01.png"; also the name
    /// IsObjectDownloaded looks up.
    /// </summary>
    public string Thumbnail
    {
        get { return FloorTile.FloorTileThumbnail; }
    }

    public int CoinCost
    {
        get { return FloorTile.CoinCost; }
    }

    public int GemCost
    {
        get { return FloorTile.GemCost; }
    }

    public bool IsGemItem
    {
        get { return GemCost > 0; }
    }

    /// <summary>
    /// The gem price wins whenever it is above 0.
    /// </summary>
    public int DisplayCost
    {
        get { return IsGemItem ? GemCost : CoinCost; }
    }

    public int UnlockLevel
    {
        get { return FloorTile.UnlockLevel; }
    }

    public int UnlockQuestId
    {
        get { return FloorTile.UnlockQuestId; }
    }

    public UnlockTypeEnum UnlockType
    {
        get { return UnlockTypeEnum.FloorTile; }
    }

    public int UnlockId
    {
        get { return FloorTile.FloorTileId; }
    }

    /// <summary>
    /// Floor tiles are laid, not stocked.
    /// </summary>
    public int StockAvailable
    {
        get { return 0; }
    }

    public bool IsMaxStock
    {
        get { return false; }
    }

    public bool NeedDesign
    {
        get { return true; }
    }

    public int ManufacturerId
    {
        get { return FloorTile.BrandId; }
    }

    public int BoutiqueId
    {
        get { return FloorTile.BoutiqueId; }
    }

    public int DisplayTagId
    {
        get { return FloorTile.FeatureTagId6; }
    }

    public bool IsObjectDownloaded
    {
        get
        {
            if (_isObjectDownloaded)
                return true;
            var info = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(Thumbnail);
            if ((info != null && info.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                || System.IO.File.Exists(StoragePath.Instance.GetStreamingAssetsPath(Thumbnail)))
                _isObjectDownloaded = true;
            return _isObjectDownloaded;
        }
    }
}
