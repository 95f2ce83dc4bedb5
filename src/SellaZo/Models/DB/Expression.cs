/*
 * Represents an expression entry tied to a face animation asset, loaded from the expression table
 * and exposed through the dressup and unlock interfaces. Persisted values arrive through the typed
 * setters by C# property name, and the rest of the class derives paths, prices and usage state
 * from them. Thumbnail and animation paths are built from ExpressionId and FaceAnimationAssetId.
 * IsObjectDownloaded checks those assets first through the bundle download records and then on
 * disk, caching a positive result. IsUsedExpression asks the user data and contest services
 * whether this expression was submitted recently; many interface members return fixed defaults.
 */
using EvdaFen.Data;
using EvdaFen.IO;
using SellaZo.Services;
using System;
using System.IO;
using UnityEngine;

namespace SellaZo.Models.DB
{
    [SQLite.Table("expression")]
    public class Expression : IDataAccessObject, IDressupObject, IUnlockableElement
    {
        #region Properties
        [SQLite.PrimaryKey]
        [SQLite.Column("expression_id")]
        public int ExpressionId { get; set; }

        [SQLite.Indexed]
        [SQLite.Column("face_animation_asset_id")]
        public int FaceAnimationAssetId { get; set; }

        [SQLite.Column("deal_id")]
        public int DealId { get; set; }

        [SQLite.Column("unlock_level")]
        public int UnlockLevel { get; set; }

        [SQLite.Column("coin_cost")]
        public int CoinCost { get; set; }

        [SQLite.Column("gem_cost")]
        public int GemCost { get; set; }

        /// <summary>
        /// Relative icon path built from the id; for example, ExpressionId 12 gives
        /// "Expression/icon/12.png", and GetThumbnail prefixes it with the image folder.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return string.Format("Expression/icon/{0}.png", this.ExpressionId);
            }
        }

        /// <summary>
        /// Runtime UI flag only, excluded from the table and never set by the setters.
        /// </summary>
        [SQLite.Ignore]
        public bool IsShowingInfo { get; set; }

        [SQLite.Column("name")]
        public string Name { get; set; }

        [SQLite.Column("is_hidden")]
        public bool IsHidden { get; set; }

        [SQLite.Indexed]
        [SQLite.Column("unlock_quest_id")]
        public int UnlockQuestId { get; set; }

        [SQLite.Column("quest_event_id")]
        public int QuestEventId { get; set; }

        /// <summary>
        /// Per-instance cache for IsObjectDownloaded; once true it stays true, while false is
        /// recomputed on every read.
        /// </summary>
        private bool _IsOjectDownloaded = false;

        public int GetQuestEventId()
        {
            return this.QuestEventId;
        }
        #endregion

        #region IDataSetter implementation
        /// <summary>
        /// Covers every int property by its C# name; IsHidden and Name come through SetBool and
        /// SetString, and other names or null change nothing.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null)
            {
                switch (columnName)
                {
                    case "ExpressionId":
                        this.ExpressionId = value;
                        return;
                    case "QuestEventId":
                        this.QuestEventId = value;
                        return;
                    case "FaceAnimationAssetId":
                        this.FaceAnimationAssetId = value;
                        return;
                    case "DealId":
                        this.DealId = value;
                        return;
                    case "UnlockLevel":
                        this.UnlockLevel = value;
                        return;
                    case "CoinCost":
                        this.CoinCost = value;
                        return;
                    case "GemCost":
                        this.GemCost = value;
                        return;
                    case "UnlockQuestId":
                        this.UnlockQuestId = value;
                        return;
                    default:
                        return;
                }
            }
        }

        public virtual void SetFloat(string columnName, float value)
        {
        }

        public virtual void SetDouble(string columnName, double value)
        {
        }

        public virtual void SetBool(string columnName, bool value)
        {
            if (columnName != null)
            {
                if (columnName == "IsHidden")
                {
                    this.IsHidden = value;
                }
            }
        }

        public virtual void SetString(string columnName, string value)
        {
            if (columnName != null)
            {
                if (columnName == "Name")
                {
                    this.Name = value;
                }
            }
        }

        public virtual void SetDateTime(string columnName, DateTime value)
        {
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

        #endregion
        /// <summary>
        /// ExpressionId 12 gives "Images/2x/Expression/icon/12.png"; this full path is the key for
        /// both the bundle lookup and the file check in IsObjectDownloaded.
        /// </summary>
        public string GetThumbnail()
        {
            return "Images/2x/" + Thumbnail;
        }

        /// <summary>
        /// FaceAnimationAssetId 7 gives "3DPackages/Animation/animation.7.efa".
        /// </summary>
        public string StreamingAssetPath()
        {
            return string.Format("3DPackages/Animation/animation.{0}.efa", FaceAnimationAssetId);
        }

        public bool IsObjectDownloaded
        {
            get
            {
                // A cached true skips both lookups.
                if (_IsOjectDownloaded)
                    return true;

               
                // Both assets must be marked Downloaded; Status is compared as text against the
                // enum name, so the two must match exactly.
                var thumbnailBundle = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(this.GetThumbnail());
                var animationBundle = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(AssetEfaService.GetAnimationPath(FaceAnimationAssetId));
                if (thumbnailBundle.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString() &&
                    animationBundle.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                {
                    _IsOjectDownloaded = true;
                }
                else if (File.Exists(StoragePath.Instance.GetStreamingAssetsPath(this.GetThumbnail())) && File.Exists(StoragePath.Instance.GetStreamingAssetsPath(AssetEfaService.GetAnimationPath(FaceAnimationAssetId))))
                {
                    // Reached when the download records do not show both assets as downloaded but
                    // both files exist under the streaming assets path; either source alone is
                    // enough to mark the object downloaded.
                    _IsOjectDownloaded = true;
                }
                // When neither check passes, the result is false and is not cached, so a later
                // read can turn true after a download finishes.
                return _IsOjectDownloaded;
            }



        }

        /// <summary>
        /// Expressions have no VIP gate, item id or product id here, so these members return 0 or
        /// false.
        /// </summary>
        public int GetMinVipLevel()
        {
            return 0;
        }

        public int GetUnlockLevel()
        {
            return UnlockLevel;
        }

        public bool IsProduct()
        {
            return false;
        }

        public string GetName()
        {
            return this.Name;
        }

        public int GetItemId()
        {
            return default(int);
        }

        public int GetProductId()
        {
            return default(int);
        }

        public int GetUnlockQuestId()
        {
            return this.UnlockQuestId;
        }

        /// <summary>
        /// UnlockType and UnlockId together identify this expression among unlock records;
        /// IsUsedExpression looks it up with the same pair.
        /// </summary>
        public UnlockTypeEnum UnlockType
        {
            get
            {
                return UnlockTypeEnum.Expression;
            }
        }

        public int UnlockId {
            get
            {
                return this.ExpressionId;
            }
        }

        /// <summary>
        /// True when either price is above zero; for example, GemCost 0 and CoinCost 50 gives true,
        /// while zero or negative prices both count as free.
        /// </summary>
        public bool RequiresPurchaseInDressup
        {
            get
            {
                return this.GemCost > 0 || this.CoinCost > 0;
            }
        }

        /// <summary>
        /// Sorting follows ExpressionId.
        /// </summary>
        public int SortId
        {
            get
            {
                return this.ExpressionId;
            }
        }
        /// <summary>
        /// Expressions carry no color or feature tags, so every tag id is fixed at 0.
        /// </summary>
        public int ColorTagId1
        {
            get
            {
                return 0;
            }
        }

        public int ColorTagId2
        {
            get
            {
                return 0;
            }
        }

        public int ColorTagId3
        {
            get
            {
                return 0;
            }
        }

        public int FeatureTagId1
        {
            get
            {
                return 0;
            }
        }

        public int FeatureTagId2
        {
            get
            {
                return 0;
            }
        }

        public int FeatureTagId3
        {
            get
            {
                return 0;
            }
        }

        public int FeatureTagId4
        {
            get
            {
                return 0;
            }
        }

        public int FeatureTagId5
        {
            get
            {
                return 0;
            }
        }

        public int FeatureTagId6
        {
            get
            {
                return 0;
            }
        }

        public DateTime GetDailyLimitedDate()
        {
            return DateTime.MinValue;
        }


        /// <summary>
        /// True when this expression was last submitted less than the contest's maximum dressup
        /// countdown ago. With a 2-day limit, a submission 1.5 days ago gives true and one 3 days
        /// ago gives false. A missing unlock record gives false, and any exception during the
        /// lookup is swallowed and also gives false.
        /// </summary>
        public bool IsUsedExpression
        {
            get {
                try
                {
                    UserUnlockItem userUnlockItem = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Expression), this.UnlockId);
                    if (userUnlockItem != null)
                    {
                        // Elapsed time uses local DateTime.Now, so LastSubmitedGameTime must be on
                        // the same clock for the comparison to hold.
                        var time = DateTime.Now - userUnlockItem.LastSubmitedGameTime;
                        if (time.TotalDays < GameController.Instance.ContestService.MaxDressupObjCountdownTime.TotalDays)
                        {
                            return true;
                        }
                        else { return false; }
                    }
                    else { return false; }
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
