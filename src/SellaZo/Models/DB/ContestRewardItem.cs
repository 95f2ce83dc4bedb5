/*
 * Wraps a contest reward as a dressup object that can be unlocked. It is built in code from a
 * contest id, an item id and a name, and is not read from a table. The thumbnail and the color and
 * feature tags come from the linked Item, which is fetched from the user data service on first use
 * and then cached. Download state is worked out from bundle download records and streaming asset
 * files, and a positive answer is kept for the object's lifetime. The unlock getters return fixed
 * values, so the reward has no level, VIP or quest gate.
 */
namespace SellaZo.Models.DB
{
    using SQLite;
    using System;
    using System.IO;
    using EvdaFen.IO;

    public class ContestRewardItem : IDressupObject, IUnlockableElement
    {
        /// <summary>
        /// Cache for the Item looked up by ItemId. It stays null, and the lookup runs again on each
        /// access, for as long as the service returns null.
        /// </summary>
        private Item _Item = null;
        /// <summary>
        /// Set once a download check succeeds and never reset, so later checks return true without
        /// touching the download records or the disk.
        /// </summary>
        private bool _IsOjectDownloaded = false;

        /// <summary>
        /// The only place these values are set; their setters are protected, so outside code can't
        /// change them after construction.
        /// </summary>
        public ContestRewardItem(int contestId, int itemId, string name)
        {
            ItemId = itemId;
            ContestId = contestId;
            Name = name;
        }

        public int ContestId { get; protected set; }

        public int ItemId { get; protected set; }

        public string Name { get; protected set; }

        private Item Item
        {
            get
            {
                if(_Item == null)
                {
                    _Item = GameController.Instance.UserDataService.GetItem(GetItemId());
                }
                return _Item;
            }
        }

        /// <summary>
        /// Null when the linked item can't be found. Otherwise it is the item's thumbnail name,
        /// which the download checks below also use as the bundle name and as the streaming asset
        /// file name.
        /// </summary>
        public string GetThumbnail()
        {
            if(Item != null)
            {
                return Item.Thumbnail;
            }
            return null;
        }

        public bool IsObjectDownloaded
        {
            get
            {
                if (_IsOjectDownloaded)
                {
                    return true;    
                }

                // A JSON asset needs one file. It counts as present if its bundle record says
                // Downloaded or, failing that, if the file exists under the streaming assets path.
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

                // An EFA asset needs two files, the thumbnail bundle and the EFA file, and both
                // must come from the same source: both records say Downloaded, or both files are
                // on disk. One of each does not count.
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

                // An item that is neither a JSON nor an EFA asset is reported as not downloaded.
                return _IsOjectDownloaded;
            }
        }
        
        public int GetMinVipLevel()
        {
            return 0;
        }
        
        public int GetUnlockLevel()
        {
            return 0;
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
        
        public int GetQuestEventId()
        {
            return 0;
        }
        
        public UnlockTypeEnum UnlockType
        {
            get
            {
                return UnlockTypeEnum.Item;
            }
        }
        
        public int UnlockId
        {
            get
            {
                return ItemId;
            }
        }
        
        /// <summary>
        /// Always true here, whereas YouCustomization works it out from its costs.
        /// </summary>
        public bool RequiresPurchaseInDressup
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Orders rewards by contest id, so rewards from the same contest sort together.
        /// </summary>
        public int SortId
        {
            get
            {
                return ContestId;
            }
        }
        
        public bool IsHidden
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// [Ignore] keeps SQLite from mapping this UI flag to a column.
        /// </summary>
        [Ignore]
        public bool IsShowingInfo { get; set; }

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
        /// Returns DateTime.MinValue for every reward, because a reward carries no date of its own.
        /// </summary>
        public DateTime GetDailyLimitedDate()
        {
            return DateTime.MinValue;
        }
    }
}
