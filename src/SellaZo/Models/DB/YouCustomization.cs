/*
 * Maps one row of you_customization and ties it to a catalogue Item through ItemId. Rows are
 * filled through IDataSetter calls that dispatch on property names. The dressup and unlock
 * interfaces then read from those properties and from the linked Item, which is looked up on first
 * use and cached. The thumbnail and tag ids come from that Item, and download state comes from
 * bundle download records and streaming asset files. Whether dressup asks for a purchase follows
 * from the gem and coin costs and the video-ad flag.
 */
namespace SellaZo.Models.DB
{
    using System;
    using System.IO;
    using EvdaFen.IO;
    using SQLite;

    [Table("you_customization")]
    public class YouCustomization : EvdaFen.Data.IDataAccessObject, IDataSetter, IDressupObject, IUnlockableElement
    {
        /// <summary>
        /// Cache for the Item matching ItemId. It stays null, and the lookup runs again on each
        /// access, for as long as the service finds no item.
        /// </summary>
        Item _Item = null;
        /// <summary>
        /// Set once a download check succeeds and never reset. False results are not cached, so
        /// every check before the first success goes back to the records and the disk.
        /// </summary>
        bool _IsOjectDownloaded = false;

        public YouCustomization()
        {
        }
        
        /// <summary>
        /// Same property-name matching as the other row classes, and unknown names are skipped. The
        /// id, item, cost, level, VIP and quest fields all arrive here.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "YouCustomizationId":
                    YouCustomizationId = value;
                    break;
                case "QuestEventId":
                    QuestEventId = value;
                    break;
                case "ItemId":
                    ItemId = value;
                    break;
                case "MinVipLevel":
                    MinVipLevel = value;
                    break;
                case "UnlockLevel":
                    UnlockLevel = value;
                    break;
                case "CoinCost":
                    CoinCost = value;
                    break;
                case "GemCost":
                    GemCost = value;
                    break;
                case "UnlockQuestId":
                    UnlockQuestId = value;
                    break;
                default:
                    break;
            }
        }
        
        public virtual void SetFloat(string columnName, float value)
        {
        }
        
        public virtual void SetDouble(string columnName, double value)
        {
        }

        /// <summary>
        /// IsVideoAdsItem, read here, feeds into RequiresPurchaseInDressup.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
                case "IsHidden":
                    IsHidden = value;
                    break;
                case "IsVideoAdsItem":
                    IsVideoAdsItem = value;
                    break;
                default:
                    break;
            }
        }
        
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
                case "Name":
                    Name = value;
                    break;
                case "TattooUILabel":
                    TattooUILabel = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// DailyLimitedDate is the only date column read here; other names are ignored.
        /// </summary>
        public virtual void SetDateTime(string columnName, System.DateTime value)
        {
            switch (columnName)
            {
                case "DailyLimitedDate":
                    DailyLimitedDate = value;
                    break;
                default:
                    break;
            }
        }

        public virtual void SetByte(string columnName, byte value)
        {
        }
        
        public virtual void SetSByte(string columnName, sbyte value)
        {
        }
        
        public virtual void SetInt16(string columnName, short value)
        {
        }
        
        public virtual void SetUInt16(string columnName, ushort value)
        {
        }
        
        public virtual void SetUInt32(string columnName, uint value)
        {
        }
        
        public virtual void SetLong(string columnName, long value)
        {
        }
        
        public virtual void SetDecimal(string columnName, decimal value)
        {
        }
        
        public virtual void SetByteArray(string columnName, byte[] value)
        {
        }
        
        /// <summary>
        /// Primary key, and also the value returned by SortId.
        /// </summary>
        [PrimaryKey]
        [Column("you_customization_id")]
        public int YouCustomizationId { get; set; }
        
        /// <summary>
        /// Indexed for lookups of customizations by item id.
        /// </summary>
        [Indexed]
        [Column("item_id")]
        public int ItemId { get; set; }
        
        [Column("min_vip_level")]
        public int MinVipLevel { get; set; }
        
        [Column("unlock_level")]
        public int UnlockLevel { get; set; }
        
        [Column("coin_cost")]
        public int CoinCost { get; set; }
        
        [Column("gem_cost")]
        public int GemCost { get; set; }
        
        [Column("name")]
        public string Name { get; set; }
        
        [Column("is_hidden")]
        public bool IsHidden { get; set; }
        
        [Column("is_video_ads_item")]
        public bool IsVideoAdsItem { get; set; }
        
        [Column("tattoo_ui_label")]
        public string TattooUILabel { get; set; }
        
        /// <summary>
        /// Indexed for lookups by the quest that unlocks the customization.
        /// </summary>
        [Indexed]
        [Column("unlock_quest_id")]
        public int UnlockQuestId { get; set; }
        
        [Column("quest_event_id")]
        public int QuestEventId { get; set; }
        
        [Column("daily_limited_date")]
        public DateTime DailyLimitedDate { get; set; }

        [Column("expiry")]
        public DateTime Expiry { get; set; }
        
        public int GetQuestEventId()
        {
            return QuestEventId;
        }
        
        /// <summary>
        /// Public, so callers can reach the linked item directly; it is null when the service has
        /// no item for ItemId.
        /// </summary>
        public Item Item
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
        /// Null when there is no linked item. Otherwise it is the item's thumbnail name, which the
        /// download check below also uses as the bundle name and as the streaming asset file name.
        /// </summary>
        public string GetThumbnail()
        {
            if (Item != null)
            {
                return Item.Thumbnail;
            }
            return null;
        }
        
        /// <summary>
        /// The unlock requirements come straight from this row's columns, whereas ContestRewardItem
        /// reports 0 for them.
        /// </summary>
        public int GetMinVipLevel()
        {
            return MinVipLevel;
        }
        
        public int GetUnlockLevel()
        {
            return UnlockLevel;
        }
        
        /// <summary>
        /// A customization is never a product here: IsProduct is false and GetProductId returns 0.
        /// </summary>
        public bool IsProduct()
        {
            return false;
        }
        
        public string GetName()
        {
            return Name;
        }
        
        public int GetItemId()
        {
            return ItemId;
        }
        
        public int GetProductId()
        {
            return 0;
        }
        
        public int GetUnlockQuestId()
        {
            return UnlockQuestId;
        }

        public UnlockTypeEnum UnlockType
        {
            get
            {
                return UnlockTypeEnum.Item;
            }
        }
        
        /// <summary>
        /// With UnlockType Item and UnlockId ItemId, the unlock record refers to the linked item,
        /// not to this row's own id. GetRelatedUnlockId below gives the same id for the Item type.
        /// </summary>
        public int UnlockId
        {
            get
            {
                return ItemId;
            }
        }

        /// <summary>
        /// The UserUnlockItem type an item of the given category is unlocked under. Customizations
        /// of every category are tracked against their item (see UnlockType).
        /// </summary>
        public static string GetRelatedUnlockType(string categoryName)
        {
            return UserUnlockItem.Item;
        }

        /// <summary>
        /// The unlock id for an item under the given unlock type: items are unlocked by their item
        /// id (see UnlockId); for another type the given default id is returned.
        /// </summary>
        public static int GetRelatedUnlockId(string unlockType, int itemId, int defaultId)
        {
            return unlockType == UserUnlockItem.Item ? itemId : defaultId;
        }
        
        public bool RequiresPurchaseInDressup
        {
            get
            {
                // True when any price is set or the item is offered through a video ad. GemCost 0
                // and CoinCost 50 give true; both costs 0 with IsVideoAdsItem false give false.
                return GemCost > 0 || CoinCost > 0 || IsVideoAdsItem;
            }
        }
        
        /// <summary>
        /// Sorts by the row's own id, not by the item id.
        /// </summary>
        public int SortId
        {
            get
            {
                return YouCustomizationId;
            }
        }
        
        public bool IsObjectDownloaded
        {
            get
            {
                if (_IsOjectDownloaded)
                {
                    return true;    
                }

                // Without a linked item no file can be checked, so the result is not downloaded,
                // and this result is not cached.
                if (Item == null)
                {
                    return false;
                }

                // A JSON asset needs one file. It counts as present if its download record says
                // Downloaded, or else if the file exists under the streaming assets path.
                if (Item.IsJsonAsset)
                {
                    if (UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(GetThumbnail()).Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                    {
                        _IsOjectDownloaded = true;
                    }
                    else if(File.Exists(StoragePath.Instance.GetStreamingAssetsPath(GetThumbnail())))
                    {
                        _IsOjectDownloaded = true;
                    }

                    return _IsOjectDownloaded;
                }

                // An EFA asset needs both the thumbnail bundle and the EFA file, both known from
                // their download records or both found on disk; one of each does not count.
                if (Item.IsEfaAsset)
                {
                    var assetBundleStatus = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(GetThumbnail());
                    var efaStatus = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(Item.EfaFileName);

                    if (assetBundleStatus.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString() &&
                        efaStatus.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                    {
                        _IsOjectDownloaded = true;
                    }
                    else if (File.Exists(StoragePath.Instance.GetStreamingAssetsPath(GetThumbnail())) && File.Exists(StoragePath.Instance.GetStreamingAssetsPath(Item.EfaFileName)))
                    {
                        _IsOjectDownloaded = true;
                    }

                    return _IsOjectDownloaded;
                }

                // Items that are neither JSON nor EFA assets are reported as not downloaded.
                return _IsOjectDownloaded;
            }
        }

        /// <summary>
        /// [Ignore] keeps this UI flag out of the SQLite columns.
        /// </summary>
        [Ignore]
        public bool IsShowingInfo { get; set; }

        /// <summary>
        /// The tag ids come from the linked Item, not from this row's own columns.
        /// </summary>
        public int ColorTagId1
        {
            get
            {
                return Item.ColorTagId1;
            }
        }

        public int ColorTagId2
        {
            get
            {
                return Item.ColorTagId2;
            }
        }

        public int ColorTagId3
        {
            get
            {
                return Item.ColorTagId3;
            }
        }

        public int FeatureTagId1
        {
            get
            {
                return Item.FeatureTagId1;
            }
        }

        public int FeatureTagId2
        {
            get
            {
                return Item.FeatureTagId2;
            }
        }

        public int FeatureTagId3
        {
            get
            {
                return Item.FeatureTagId3;
            }
        }

        public int FeatureTagId4
        {
            get
            {
                return Item.FeatureTagId4;
            }
        }

        public int FeatureTagId5
        {
            get
            {
                return Item.FeatureTagId5;
            }
        }

        public int FeatureTagId6
        {
            get
            {
                return Item.FeatureTagId6;
            }
        }

        /// <summary>
        /// Returns the stored daily_limited_date value, which is DateTime's default if that column
        /// was never set.
        /// </summary>
        public DateTime GetDailyLimitedDate()
        {
            return DailyLimitedDate;
        }
    }
}
