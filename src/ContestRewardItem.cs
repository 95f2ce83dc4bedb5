/*
 * Wraps an item won as a contest reward as a dress-up object. It keeps the contest id, item id and
 * display name given at construction. It loads the Item record by id on first use, for the
 * thumbnail, the download check and the tag ids. It reports itself as unlocked by Item with the
 * item id, sorts by contest id and always requires purchase in dress-up. Its download check
 * matches CurrentlyWornItem's: only true is cached, json assets need their thumbnail, and efa
 * assets need both the thumbnail and the efa file.
 */
using SellaZo.Models;
using SellaZo.Models.DB;
using System;
using System.IO;
using EvdaFen.IO;
using UnityEngine;

public class ContestRewardItem : IDressupObject, IUnlockableElement
{
    public int ContestId { get; protected set; }
    public int ItemId { get; protected set; }
    public string Name { get; protected set; }
    /// <summary>
    /// Comes only from the constructor argument, which defaults to true. It is separate from
    /// IsObjectDownloaded, which inspects download records and files.
    /// </summary>
    public bool IsDownloaded { get; protected set; }

    public ContestRewardItem(int contestId, int itemId, string name, bool isDownloaded = true)
    {
        ItemId = itemId;
        ContestId = contestId;
        Name = name;
        IsDownloaded = isDownloaded;
    }
    public int GetMinVipLevel()
    {
        return 0;
    }
    public int GetQuestEventId()
    {
        return 0;
    }

    public int GetUnlockLevel()
    {
        return 0;
    }

    /// <summary>
    /// Only true is cached, so a false result is recomputed on each read.
    /// </summary>
    private bool _IsOjectDownloaded = false;
    //About download objects
    public bool IsObjectDownloaded
    {
        get
        {
            if (_IsOjectDownloaded)
            {
                return true;
            }
            else if (Item == null)
            {
                return _IsOjectDownloaded;
            }
            else if (Item.IsJsonAsset)
            {
                if (UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(GetThumbnail()).Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                {
                    _IsOjectDownloaded = true;
                }
                else if (File.Exists(StoragePath.Instance.GetStreamingAssetsPath(GetThumbnail())))
                {
                    _IsOjectDownloaded = true;
                }

                return _IsOjectDownloaded;
            }
            else if (Item.IsEfaAsset)
            {
                UserBundleDownloadInfo userBundleDownloadInfo_Thumbnail = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(GetThumbnail());
                UserBundleDownloadInfo userBundleDownloadInfo_efa = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(Item.EfaFileName);

                if (userBundleDownloadInfo_Thumbnail.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString()
                    && userBundleDownloadInfo_efa.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                {
                    _IsOjectDownloaded = true;
                }
                else if (File.Exists(StoragePath.Instance.GetStreamingAssetsPath(GetThumbnail()))
                    && File.Exists(StoragePath.Instance.GetStreamingAssetsPath(Item.EfaFileName)))
                {
                    _IsOjectDownloaded = true;
                }

                return _IsOjectDownloaded;
            }
            else
            {
                return _IsOjectDownloaded;
            }
        }
    }

    /// <summary>
    /// Only a found item is cached; when GetItem returns null, the lookup runs again on the next
    /// access.
    /// </summary>
    private Item _Item;
    private Item Item
    {
        get
        {
            if (_Item == null)
            {
                _Item = GameController.Instance.UserDataService.GetItem(GetItemId());
            }
            return _Item;
        }
    }
    /// <summary>
    /// Null when the item id does not resolve to an item.
    /// </summary>
    public string GetThumbnail()
    {
        return Item == null ? null : Item.Thumbnail;
    }

    public int GetUnlockQuestId()
    {
        return 0;
    }

    public bool IsProduct()
    {
        return false;
    }

    public int GetProductId()
    {
        return 0;
    }

    public string GetName()
    {
        return Name;
    }

    public int GetItemId()
    {
        return ItemId;
    }

    /// <summary>
    /// The unlock fields point at the item itself, so the mannequin manager's pose and expression
    /// guards let it through and it looks the item up by UnlockId.
    /// </summary>
    public UnlockTypeEnum UnlockType
    {
        get { return UnlockTypeEnum.Item; }
    }

    public int UnlockId
    {
        get { return ItemId; }
    }

    public bool RequiresPurchaseInDressup
    {
        get { return true; }
    }

    /// <summary>
    /// Sorting by contest id lists rewards in contest order.
    /// </summary>
    public int SortId
    {
        get { return ContestId; }
    }

    public bool IsHidden
    {
        get { return false; }
    }

    /// <summary>
    /// SQLite-net's Ignore attribute keeps this UI flag out of any table mapping of the type.
    /// </summary>
    [SQLite.Ignore]
    public bool IsShowingInfo { get; set; }

    /// <summary>
    /// Tag ids are read from the lazily loaded Item.
    /// </summary>
    public int ColorTagId1 { get { return Item.ColorTagId1; } }
    public int ColorTagId2 { get { return Item.ColorTagId2; } }
    public int ColorTagId3 { get { return Item.ColorTagId3; } }

    public int FeatureTagId1 { get { return Item.FeatureTagId1; } }
    public int FeatureTagId2 { get { return Item.FeatureTagId2; } }
    public int FeatureTagId3 { get { return Item.FeatureTagId3; } }
    public int FeatureTagId4 { get { return Item.FeatureTagId4; } }
    public int FeatureTagId5 { get { return Item.FeatureTagId5; } }
    public int FeatureTagId6 { get { return Item.FeatureTagId6; } }

    public DateTime GetDailyLimitedDate()
    {
        return DateTime.MinValue;
    }
}
