/*
 * Maps one row of the wallpaper table: catalogue data such as costs, unlock requirements, bundle
 * names, and up to three color tag ids and six feature tag ids. Rows can be filled through
 * IDataSetter calls that dispatch on property names. Int, bool and string columns are handled, and
 * the other typed setters leave the object unchanged. Image and asset bundle file names are
 * derived from WallpaperId and StreamingBundleFilename. The IAssetTag members give every wallpaper
 * the same brand, type and meta category and use WallpaperId as its specific id.
 */
namespace SellaZo.Models.DB
{
    using System;
    using UnityEngine;

    [SQLite.Table("wallpaper")]
    public class Wallpaper : EvdaFen.Data.IDataAccessObject, SQLite.IDataSetter, IAssetTag
    {
        /// <summary>
        /// The parameterless constructor lets the SQLite mapper and the setter-based loader create
        /// an empty row before filling it.
        /// </summary>
        public Wallpaper()
        {
        }
        
        /// <summary>
        /// Names are matched by property name, not by the snake_case column name. Unknown names are
        /// skipped, so a row with extra columns still loads.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "WallpaperId":
                    WallpaperId = value;
                    break;
                case "QuestEventId":
                    QuestEventId = value;
                    break;
                case "CollectionId":
                    CollectionId = value;
                    break;
                case "DealId":
                    DealId = value;
                    break;
                case "CoinCost":
                    CoinCost = value;
                    break;
                case "GemCost":
                    GemCost = value;
                    break;
                case "UnlockLevel":
                    UnlockLevel = value;
                    break;
                case "UnlockQuestId":
                    UnlockQuestId = value;
                    break;
                case "BoutiqueId":
                    BoutiqueId = value;
                    break;
                case "ColorTagId1":
                    ColorTagId1 = value;
                    break;
                case "ColorTagId2":
                    ColorTagId2 = value;
                    break;
                case "ColorTagId3":
                    ColorTagId3 = value;
                    break;
                case "FeatureTagId1":
                    FeatureTagId1 = value;
                    break;
                case "FeatureTagId2":
                    FeatureTagId2 = value;
                    break;
                case "FeatureTagId3":
                    FeatureTagId3 = value;
                    break;
                case "FeatureTagId4":
                    FeatureTagId4 = value;
                    break;
                case "FeatureTagId5":
                    FeatureTagId5 = value;
                    break;
                case "FeatureTagId6":
                    FeatureTagId6 = value;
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
        /// IsHidden is the only bool column read here.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
                case "IsHidden":
                    IsHidden = value;
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// ResourcePath and BundleName are stored as they are. StreamingBundleFilename is only a
        /// base name; the platform bundle names below add a suffix to it.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
                case "WallpaperName":
                    WallpaperName = value;
                    break;
                case "DisplayName":
                    DisplayName = value;
                    break;
                case "BundleName":
                    BundleName = value;
                    break;
                case "ResourcePath":
                    ResourcePath = value;
                    break;
                case "StreamingBundleFilename":
                    StreamingBundleFilename = value;
                    break;
                default:
                    break;
            }
        }
        
        public virtual void SetDateTime(string columnName, System.DateTime value)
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
        
        /// <summary>
        /// Primary key, and also the value behind Thumbnail and SpecificId, so changing it changes
        /// both.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.Column("wallpaper_id")]
        public int WallpaperId { get; set; }
        
        [SQLite.Column("wallpaper_name")]
        public string WallpaperName { get; set; }
        
        [SQLite.Column("display_name")]
        public string DisplayName { get; set; }
        
        [SQLite.Column("collection_id")]
        public int CollectionId { get; set; }
        
        [SQLite.Column("deal_id")]
        public int DealId { get; set; }
        
        [SQLite.Column("coin_cost")]
        public int CoinCost { get; set; }
        
        [SQLite.Column("gem_cost")]
        public int GemCost { get; set; }
        
        [SQLite.Column("unlock_level")]
        public int UnlockLevel { get; set; }
        
        /// <summary>
        /// Indexed so that lookups by the quest that unlocks a wallpaper can use an index.
        /// </summary>
        [SQLite.Indexed]
        [SQLite.Column("unlock_quest_id")]
        public int UnlockQuestId { get; set; }
        
        [SQLite.Column("bundle_name")]
        public string BundleName { get; set; }
        
        [SQLite.Column("resource_path")]
        public string ResourcePath { get; set; }
        
        [SQLite.Column("streaming_bundle_filename")]
        public string StreamingBundleFilename { get; set; }
        
        /// <summary>
        /// Built from the id alone: WallpaperId 42 gives "Wallpaper/icon/42.png". WallpaperName and
        /// ResourcePath play no part in it.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return string.Format("Wallpaper/icon/{0}.png", WallpaperId);
            }
        }

        /// <summary>
        /// Appends the ios suffix to the stored base name: "room_a" gives "room_a.ios.assetbundle",
        /// and an unset name gives ".ios.assetbundle".
        /// </summary>
        public string StreamingBundleIos
        {
            get
            {
                return string.Format("{0}.ios.assetbundle", StreamingBundleFilename);
            }
        }
        
        /// <summary>
        /// Same pattern with the ggl suffix: "room_a" gives "room_a.ggl.assetbundle".
        /// </summary>
        public string StreamingBundleGgl
        {
            get
            {
                return string.Format("{0}.ggl.assetbundle", StreamingBundleFilename);
            }
        }
        
        /// <summary>
        /// Indexed for lookups of wallpapers by boutique.
        /// </summary>
        [SQLite.Indexed]
        [SQLite.Column("boutique_id")]
        public int BoutiqueId { get; set; }

        [SQLite.Column("is_hidden")]
        public bool IsHidden { get; set; }
        
        [SQLite.Column("color_tag_id_1")]
        public int ColorTagId1 { get; set; }
        
        [SQLite.Column("color_tag_id_2")]
        public int ColorTagId2 { get; set; }
        
        [SQLite.Column("color_tag_id_3")]
        public int ColorTagId3 { get; set; }
        
        [SQLite.Column("feature_tag_id_1")]
        public int FeatureTagId1 { get; set; }
        
        [SQLite.Column("feature_tag_id_2")]
        public int FeatureTagId2 { get; set; }
        
        [SQLite.Column("feature_tag_id_3")]
        public int FeatureTagId3 { get; set; }
        
        [SQLite.Column("feature_tag_id_4")]
        public int FeatureTagId4 { get; set; }
        
        [SQLite.Column("feature_tag_id_5")]
        public int FeatureTagId5 { get; set; }
        
        [SQLite.Column("feature_tag_id_6")]
        public int FeatureTagId6 { get; set; }
        
        [SQLite.Column("quest_event_id")]
        public int QuestEventId { get; set; }

        /// <summary>
        /// Adds the 2x image folder to Thumbnail: id 42 gives "Images/2x/Wallpaper/icon/42.png".
        /// </summary>
        public string WallpaperThumbnail
        {
            get
            {
                return string.Format("Images/2x/{0}", Thumbnail);
            }
        }

        /// <summary>
        /// Always returns the ggl bundle name; StreamingBundleIos is not consulted here.
        /// </summary>
        public string StreamingBundlePath
        {
            get
            {
                string name = StreamingBundleGgl;
                return name;
            }
        }

        /// <summary>
        /// The same constant for every wallpaper. Together with TypeId and MetaCategoryId, it
        /// places all wallpapers in one asset group, told apart only by SpecificId.
        /// </summary>
        public int BrandId
        {
            get
            {
                return (int)AppEnum.BundleBrand.WALLPAPER;
            }
        }

        public int TypeId
        {
            get
            {
                return (int)AppEnum.BundleType.WALLPAPER;
            }
        }

        /// <summary>
        /// Of the asset tag properties in this class, the only one that varies from one wallpaper
        /// to another.
        /// </summary>
        public int SpecificId
        {
            get
            {
                return WallpaperId;
            }
        }

        public int MetaCategoryId
        {
            get
            {
                return (int)AppEnum.BundleMetaCategory.ROOM;
            }
        }

        /// <summary>
        /// IsAwardItem, IsUsedItem, LastSubmitedContestId and ParentTypeId are fixed: a wallpaper
        /// is never flagged as an award or as used, and it reports 0 for both the contest and the
        /// parent type.
        /// </summary>
        public bool IsAwardItem
        {
            get
            {
                return false;
            }
        }

        public bool IsUsedItem
        {
            get
            {
                return false;
            }
        }

        public int LastSubmitedContestId
        {
            get
            {
                return 0;
            }
        }

        public int ParentTypeId
        {
            get
            {
                return 0;
            }
        }
    }
}
