/*
 * Presents one wallpaper record, together with the player's inventory row for it, as a shop and
 * decoration item. Nearly every property reads through to the Wallpaper record, adding fixed
 * answers for size, stock and type, and a price that picks the gem or coin cost.
 * IsObjectDownloaded checks download records and then streaming-asset files for the thumbnail and
 * for the bundle named by StreamingBundleGgl, caching a positive result. A buy quantity, set
 * through ChangeBuyQuantity or ResetBuyQuantity, scales DisplayGemCost and DisplayCoinCost.
 */
using UnityEngine;
using System;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using EvdaFen.IO;

public class OmgWallpaper : MvxNotifyPropertyChanged, IDecorationElement, IUnlockableElement
{
    private Wallpaper _wallpaper;
    private UserWallpaperInventory _userWallpaperInventory;

    private bool _IsOjectDownloaded;

    private int _stockAvailable;

    private Action _SelectAction;

    /// <summary>
    /// Assigns the inventory before StockAvailable, since the stock comes from its Quantity, or 0
    /// when there is no inventory row. The setter also reads Cost, which needs the wallpaper to be
    /// assigned already.
    /// </summary>
    public OmgWallpaper(Wallpaper wallpaper, UserWallpaperInventory userWallpaperInventory)
    {
        _wallpaper = wallpaper;
        UserWallpaperInventory = userWallpaperInventory;
        this.StockAvailable = UserWallpaperInventory != null ? UserWallpaperInventory.Quantity : 0;
    }

    #region Interface: IDecorationElement

    public int OccupiedSize
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// Looks up the player's unlock item for this wallpaper through the UserDataService on
    /// GameController; DateTime.MinValue is returned when there is no such record.
    /// </summary>
    public DateTime OrderDecorateLastUpdateGameTime
    {
        get
        {
            var uui = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(this.UnlockType), this.UnlockId);
            if (uui != null)
                return uui.OrderDecorateLastUpdateGameTime;
            else
                return DateTime.MinValue;
        }
    }

    public Wallpaper Wallpaper
    {
        get
        {
            return _wallpaper;
        }
        set
        {
            _wallpaper = value;
            this.RaisePropertyChanged(() => this.Wallpaper);
        }
    }

    public UserWallpaperInventory UserWallpaperInventory
    {
        get
        {
            return _userWallpaperInventory;
        }
        set
        {
            _userWallpaperInventory = value;
        }
    }

    /// <summary>
    /// Once true, the result is cached in _IsOjectDownloaded and never rechecked, and a missing
    /// Wallpaper counts as downloaded. Otherwise the thumbnail and the bundle must both be marked
    /// Downloaded in the download records or, failing that, both files must exist under the
    /// streaming-assets path. If only one is present, the result stays false and is checked again
    /// on the next read.
    /// </summary>
    public bool IsObjectDownloaded
    {
        get
        {
            if (_IsOjectDownloaded || Wallpaper == null)
            {
                return true;
            }

            string iosBundle = string.Empty;

            iosBundle = Wallpaper.StreamingBundleGgl;

            UserBundleDownloadInfo thumbnailBundleInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(this.Thumbnail);
            UserBundleDownloadInfo iosBundleInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(iosBundle);
            if (thumbnailBundleInfo.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString()
                && iosBundleInfo.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
            {
                _IsOjectDownloaded = true;
            }
            else if (System.IO.File.Exists(StoragePath.Instance.GetStreamingAssetsPath(this.Thumbnail)) && System.IO.File.Exists(StoragePath.Instance.GetStreamingAssetsPath(iosBundle)))
            {
                _IsOjectDownloaded = true;
            }

            return _IsOjectDownloaded;
        }
    }

    public int GemCost
    {
        get
        {
            return Wallpaper != null ? Wallpaper.GemCost : 0;
        }
    }

    public int CoinCost
    {
        get
        {
            return Wallpaper.CoinCost;
        }
    }

    public bool IsGemItem
    {
        get
        {
            return GemCost > 0;
        }
    }

    public int UnlockLevel
    {
        get
        {
            return Wallpaper.UnlockLevel;
        }
    }

    public int UnlockQuestId
    {
        get
        {
            return Wallpaper.UnlockQuestId;
        }
    }

    /// <summary>
    /// Prefixes the record's thumbnail with Images/2x/, so wp_12 becomes Images/2x/wp_12. This full
    /// path is also the name IsObjectDownloaded looks up.
    /// </summary>
    public string Thumbnail
    {
        get
        {
            return string.Format("Images/2x/{0}", Wallpaper.Thumbnail);
        }
    }

    public int StockAvailable
    {
        get
        {
            return 0;
        }
        set
        {
            // A zero Cost forces the stored stock to 0 whatever value is passed; the change notice
            // is raised in both cases.
            if (Cost == 0)
            {
                _stockAvailable = 0;
            }
            else
            {
                _stockAvailable = value;
            }
            this.RaisePropertyChanged(() => this.StockAvailable);
        }
    }

    public bool NeedDesign
    {
        get
        {
            return true;
        }
    }

    public bool NeedStock
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The gem price wins whenever it is above 0: GemCost 3 with CoinCost 500 gives 3, and GemCost
    /// 0 with CoinCost 500 gives 500.
    /// </summary>
    public int Cost
    {
        get
        {
            return IsGemItem ? GemCost : CoinCost;
        }
    }

    public bool IsMaxStock
    {
        get
        {
            return false;
        }
    }

    public int MaxQuantity
    {
        get
        {
            return 0;
        }
    }

    public Action SelectAction
    {
        get
        {
            return _SelectAction;
        }
        set
        {
            _SelectAction = value;
        }
    }

    /// <summary>
    /// Items order by unlock level; 99 is returned when no wallpaper is set.
    /// </summary>
    public int DisplayOrder
    {
        get
        {
            return Wallpaper != null ? Wallpaper.UnlockLevel : 99;
        }
    }

    /// <summary>
    /// Falls back to 99 when no wallpaper is set, the same value DisplayOrder uses.
    /// </summary>
    public int Id
    {
        get
        {
            return Wallpaper != null ? Wallpaper.WallpaperId : 99;
        }
    }

    public string Name
    {
        get
        {
            return Wallpaper != null ? Wallpaper.DisplayName : string.Empty;
        }
    }
    // BUY WITH QUANTITY:
    private int _buyQuantity = 1;
    /// <summary>
    /// Unit gem price times the buy quantity, which starts at 1; for example 4 gems at quantity 3
    /// gives 12.
    /// </summary>
    public int DisplayGemCost
    {
        get
        {
            return GemCost * _buyQuantity;
        }
    }
    public int DisplayCoinCost
    {
        get
        {
            return CoinCost * _buyQuantity;
        }
    }
    public int DisplayCost
    {
        get
        {
            return this.Cost;
        }
    }
    #endregion

    #region IStockable Implementation
    public int BoutiqueId
    {
        get
        {
            return _wallpaper.BoutiqueId;
        }
    }
    /// <summary>
    /// Both quantity methods end in _refreshCost, so bound views are told to re-read DisplayCost,
    /// DisplayGemCost and DisplayCoinCost.
    /// </summary>
    public void ResetBuyQuantity()
    {
        _buyQuantity = 1;
        _refreshCost();
    }
    /// <summary>
    /// Stores amt as given. Zero or negative amounts are not rejected and scale the display costs
    /// in the same way.
    /// </summary>
    public void ChangeBuyQuantity(int amt)
    {
        _buyQuantity = amt;
        _refreshCost();
    }
    private void _refreshCost()
    {
        this.RaisePropertyChanged(() => this.DisplayCost);
        this.RaisePropertyChanged(() => this.DisplayGemCost);
        this.RaisePropertyChanged(() => this.DisplayCoinCost);
    }
    #endregion

    #region IUnlockableElement Implementation

    public UnlockTypeEnum UnlockType
    {
        get
        {
            return UnlockTypeEnum.Wallpaper;
        }
    }

    /// <summary>
    /// UnlockType and UnlockId together form the key for the unlock record read in
    /// OrderDecorateLastUpdateGameTime.
    /// </summary>
    public int UnlockId
    {
        get
        {
            return Wallpaper.WallpaperId;
        }
    }

    #endregion

    public bool RequiresPurchaseInDressup
    {
        get
        {
            return false;
        }
    }

    #region IFurnitureElement Addition
    public string FurnitureSubSubType
    {
        get
        {
            return "wallpaper";
        }
    }
    public int ManufacturerId
    {
        get
        {
            return 6;
        }
    }

    public bool IsHidden
    {
        get
        {
            return Wallpaper.IsHidden;
        }
    }
    #endregion

    #region Design Style: IFurnitureElement
    public DecorationTypeEnum DecorationType
    {
        get
        {
            return DecorationTypeEnum.Wallpaper;
        }
    }

    /// <summary>
    /// Always equals FeatureTagId6, which is 0 when no sixth feature tag is set.
    /// </summary>
    public int DisplayTagId
    {
        get
        {
            if (Wallpaper.FeatureTagId6 != 0)
            {
                return Wallpaper.FeatureTagId6;
            }

            return 0;
        }
    }

    public int ColorTagId1
    {
        get
        {
            return Wallpaper.ColorTagId1;
        }
    }

    public int ColorTagId2
    {
        get
        {
            return Wallpaper.ColorTagId2;
        }
    }

    public int ColorTagId3
    {
        get
        {
            return Wallpaper.ColorTagId3;
        }
    }

    public int FeatureTagId1
    {
        get
        {
            return Wallpaper.FeatureTagId1;
        }
    }

    public int FeatureTagId2
    {
        get
        {
            return Wallpaper.FeatureTagId2;
        }
    }

    public int FeatureTagId3
    {
        get
        {
            return Wallpaper.FeatureTagId3;
        }
    }

    public int FeatureTagId4
    {
        get
        {
            return Wallpaper.FeatureTagId4;
        }
    }

    public int FeatureTagId5
    {
        get
        {
            return Wallpaper.FeatureTagId5;
        }
    }

    public int FeatureTagId6
    {
        get
        {
            return Wallpaper.FeatureTagId6;
        }
    }
    #endregion
}
