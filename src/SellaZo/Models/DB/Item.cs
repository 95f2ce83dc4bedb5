/*
 * Maps one row of the item table, a wearable piece, and adds derived data for loading and
 * equipping it. Its IDataSetter methods are strict. SetInt, SetBool and SetString throw
 * InvalidOperationException for any property name they do not know, and SetFloat and SetDouble
 * throw on every call, so a loader must send each value to the setter for its declared type. Asset
 * paths are built from the AppLibrary ids. EfaFileName and the conflict-layer list are computed
 * once and cached on the instance. IsUsedItem and LastSubmitedContestId query GameController's
 * user data on each read and fall back to false or 0 when anything fails.
 */
using System.Collections.Generic;
using EvdaFen.Data;
using EvdaFen.CharacterSystem;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("item")]
    public class Item : IDataAccessObject, IDataSetter, IAssetTag, IEquipableAsset
    {   
        #region IDataSetter Members

        /// <summary>
        /// Handles the 25 int columns by property name. The default case throws, so a misspelt or
        /// new column name stops the load instead of being dropped.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
            case "ItemId":
                ItemId = value;
            break;
            case "CategoryId":
                CategoryId = value;
            break;
            case "AppLibraryJsonAssetId":
                AppLibraryJsonAssetId = value;
            break;
            case "AppLibrary3DAssetId":
                AppLibrary3DAssetId = value;
            break;
            case "AppLibrary3DTextureId":
                AppLibrary3DTextureId = value;
            break;
            case "AppLibrary3DTemplateId":
                AppLibrary3DTemplateId = value;
            break;
            case "MetaCategoryId":
                MetaCategoryId = value;
            break;
            case "CollectionId":
                CollectionId = value;
            break;
            case "DealId":
                DealId = value;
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
            case "RenderQueue":
                RenderQueue = value;
            break;
            case "ConflictLayerId1":
                ConflictLayerId1 = value;
            break;
            case "ConflictLayerId2":
                ConflictLayerId2 = value;
            break;
            case "ConflictLayerId3":
                ConflictLayerId3 = value;
            break;
            case "ConflictLayerId4":
                ConflictLayerId4 = value;
            break;
            case "BrandId":
                BrandId = value;
            break;
            case "ParentCategoryId":
                ParentCategoryId = value;
            break;
            default:
                throw new System.InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }


        /// <summary>
        /// The item has no float columns, so any call throws. SetDouble below behaves the same way.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
            throw new System.InvalidOperationException("columnName " + columnName + " not defined in setter");
        }


        public virtual void SetDouble(string columnName, double value)
        {
            throw new System.InvalidOperationException("columnName " + columnName + " not defined in setter");
        }


        /// <summary>
        /// Only IsAwardItem and IsLimitedBrandItem are accepted. Any other name throws.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
            case "IsAwardItem":
                IsAwardItem = value;
            break;
            case "IsLimitedBrandItem":
                IsLimitedBrandItem = value;
            break;
            default:
                throw new System.InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }


        /// <summary>
        /// Handles five string columns. JsonData is also what the EfaFileName getter logs when the
        /// texture id is 0.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
            case "ItemName":
                ItemName = value;
            break;
            case "AssetType":
                AssetType = value;
            break;
            case "JsonData":
                JsonData = value;
            break;
            case "JsonType":
                JsonType = value;
            break;
            case "ItemType":
                ItemType = value;
            break;
            default:
                throw new System.InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }


        /// <summary>
        /// Unlike the setters above, this one and the remaining setters ignore every call instead
        /// of throwing.
        /// </summary>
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
        #endregion

        #region Properties

        [PrimaryKey]
        [Column("item_id")]
        public int ItemId
		{ get; set; }


		[Column("item_name")]
        public string ItemName
		{ get; set; }


		/// <summary>
		/// Indexed for lookups by category. CategoryId also decides which texture package
		/// EfaFileName picks.
		/// </summary>
		[Indexed]
        [Column("category_id")]
        public int CategoryId
		{ get; set; }


		/// <summary>
		/// AssetType chooses between the Efa and Json paths in Thumbnail, IsEfaAsset and
		/// IsJsonAsset.
		/// </summary>
		[Indexed]
        [Column("asset_type")]
        public string AssetType
		{ get; set; }


		[Column("json_data")]
        public string JsonData
		{ get; set; }


		[Indexed]
        [Column("json_type")]
        public string JsonType
		{ get; set; }


		[Column("app_library_json_asset_id")]
        public int AppLibraryJsonAssetId
		{ get; set; }


		[Column("app_library_3d_asset_id")]
        public int AppLibrary3DAssetId
		{ get; set; }


		[Column("app_library_3d_texture_id")]
        public int AppLibrary3DTextureId
		{ get; set; }


		[Column("app_library_3d_template_id")]
        public int AppLibrary3DTemplateId
		{ get; set; }


		[Indexed]
        [Column("meta_category_id")]
        public int MetaCategoryId
		{ get; set; }


		[Column("color_tag_id_1")]
        public int ColorTagId1
		{ get; set; }


		[Column("color_tag_id_2")]
        public int ColorTagId2
		{ get; set; }


		[Column("color_tag_id_3")]
        public int ColorTagId3
		{ get; set; }


		[Column("feature_tag_id_1")]
        public int FeatureTagId1
		{ get; set; }


		[Column("feature_tag_id_2")]
        public int FeatureTagId2
		{ get; set; }


		[Column("feature_tag_id_3")]
        public int FeatureTagId3
		{ get; set; }


		[Column("feature_tag_id_4")]
        public int FeatureTagId4
		{ get; set; }


		[Column("feature_tag_id_5")]
        public int FeatureTagId5
		{ get; set; }


		[Column("feature_tag_id_6")]
        public int FeatureTagId6
		{ get; set; }


		/// <summary>
		/// Stored as given. Nothing in this class reads it.
		/// </summary>
		[Column("render_queue")]
        public int RenderQueue
		{ get; set; }


		/// <summary>
		/// The four conflict layer slots feed GetConflictLayerIds, where a value of 0 or below
		/// counts as an empty slot.
		/// </summary>
		[Column("conflict_layer_id_1")]
        public int ConflictLayerId1
		{ get; set; }


		[Column("conflict_layer_id_2")]
        public int ConflictLayerId2
		{ get; set; }


		[Column("conflict_layer_id_3")]
        public int ConflictLayerId3
		{ get; set; }


		[Column("conflict_layer_id_4")]
        public int ConflictLayerId4
		{ get; set; }


		[Column("is_award_item")]
        public bool IsAwardItem
		{ get; set; }


		[Column("is_limited_brand_item")]
        public bool IsLimitedBrandItem
		{ get; set; }


		[Indexed]
        [Column("brand_id")]
        public int BrandId
		{ get; set; }


		[Indexed]
        [Column("collection_id")]
        public int CollectionId
		{ get; set; }


		[Indexed]
        [Column("deal_id")]
        public int DealId
		{ get; set; }


		[Indexed]
        [Column("parent_category_id")]
        public int ParentCategoryId
		{ get; set; }


		[Column("item_type")]
        public string ItemType
		{ get; set; }

        #endregion

        #region non persisted properties

        /// <summary>
        /// Backing cache for EfaFileName. Null means the name has not been computed yet.
        /// </summary>
        string _EfaFileName;

        /// <summary>
        /// Plain public fields rather than mapped properties. Nothing in this class reads or writes
        /// them.
        /// </summary>
        public int VipLevelAscendingIndex;
        public int VipLevelDecendingIndex;
        public int CostAscendingIndex;
        public int CostDescendingIndex;
        public int RecentDescendingIndex;
        public int LevelAscendingIndex;
        public int LevelDescendingIndex;

        /// <summary>
        /// Ignore is needed here because this property has a setter. Without it, SQLite-net would
        /// map it as a column.
        /// </summary>
        [Ignore]
        public string EfaFileName
        {
            get
            {
                // Computed on first read and cached. Later changes to CategoryId or
                // AppLibrary3DTextureId are not reflected until the setter clears the cache with
                // null.
                if (_EfaFileName == null)
				{
				    // A zero texture id is logged together with the row's JsonData, but the name
				    // is still built from that id.
				    if (AppLibrary3DTextureId == 0)
				        Logger.Error("Item.EfaFileName2: {0}.", JsonData);
				
				    // Example: texture id 12 gives
				    // "3DPackages/Material/texture_c_hd_pvretc1.12.efa". For category 46, the HD
				    // package "3DPackages/Material/texture_c_hd.12.efa" replaces it.
				    _EfaFileName = MaterialColorHdPvretc1PackageFileName;
                    if (CategoryId == 46) 
                        _EfaFileName = MaterialColorHdPackageFileName;
				}
                return _EfaFileName;
            }
            set
            {
                // Assigning a value overrides the computed name. Assigning null makes the next
                // read compute it again.
                _EfaFileName = value;
            }
        }

        /// <summary>
        /// Asset Library Json Asset used for the thumbnail
        /// </summary>
        public string JsonThumbnailFileName
        {
            get
            {
                // Example: json asset id 7 gives "3DPackages/Json/7.png". Thumbnail adds the
                // Images/2x prefix to this path.
                return string.Format("3DPackages/Json/{0}.png", AppLibraryJsonAssetId);
            }
        }


        /// <summary>
        /// Asset Library Efa Asset used for the thumbnail
        /// </summary>
        public string EfaThumbnailFileName
        {
            get
            {
                // The path is relative to the package root. Thumbnail adds the Images/2x prefix
                // for Efa items.
                return string.Format("3DPackages/Asset/{0}.png", AppLibrary3DAssetId);
            }
        }

        /// <summary>
        /// Asset Library texture file used for the item's primary colour
        /// </summary>
        public string MaterialColorHdPackageFileName
        {
            get
            {
                return string.Format("3DPackages/Material/texture_c_hd.{0}.efa", AppLibrary3DTextureId);
            }
        }
        
        /// <summary>
        /// Nothing in this class reads this variant. EfaFileName only chooses between the pvretc1
        /// name and the plain HD name.
        /// </summary>
        public string MaterialColorHdPvrPackageFileName
        {
            get
            {
                return string.Format("3DPackages/Material/texture_c_hd_pvr.{0}.efa", AppLibrary3DTextureId);
            }
        }

        public string MaterialColorHdPvretc1PackageFileName
        {
            get
            {
                return string.Format("3DPackages/Material/texture_c_hd_pvretc1.{0}.efa", AppLibrary3DTextureId);
            }
        }

        /// <summary>
        /// App library template asset used for the item
        /// </summary>
        public string TemplatePackageFileName
        {
            get
            {
                // Example: template id 30 gives "3DPackages/Template/template.30.efa". The same id
                // drives ShoeHeight.
                return string.Format("3DPackages/Template/template.{0}.efa", AppLibrary3DTemplateId);
            }
        }

        public string Thumbnail
        {
            get
            {
                // Any AssetType other than Efa, including null, takes the Json branch. For
                // example, an Efa item with asset id 120 gives
                // "Images/2x/3DPackages/Asset/120.png".
                if (AssetType == EvdaFen.CharacterSystem.AssetType.Efa)
                    return string.Format("Images/2x/{0}", EfaThumbnailFileName);
  
                else
                    return string.Format("Images/2x/{0}", JsonThumbnailFileName);
            }
        }

        public float ShoeHeight
        {
            get
            {
                // A fixed lookup keyed on the template id. For example, template 57 returns 0.045
                // and template 618 returns 0.1. The cases are not in numeric order, so check the
                // whole list before adding an id, because a duplicate case label will not compile.
                switch (AppLibrary3DTemplateId)
                {
                    case 49:
                        return 0.01f;
                    case 50:
                        return 0.01f;
                    case 51:
                        return 0.01f;
                    case 52:
                        return 0.01f;
                    case 57:
                        return 0.045f;
                    case 183:
                        return 0.015f;
                    case 184:
                        return 0.015f;
                    case 185:
                        return 0.03f;
                    case 188:
                        return 0.055f;
                    case 192:
                        return 0.01f;

                    case 1:
                        return 0.02f;
                    case 2:
                        return 0.015f;
                    case 3:
                        return 0.005f;
                    case 166:
                        return 0.01f;
                    case 167:
                        return 0.02f;
                    case 169:
                        return 0.01f;
                    case 614:
                        return 0.01f;
                    case 615:
                        return 0.01f;
                    case 618:
                        return 0.1f;

                    case 82:
                        return 0.025f;
                    case 83:
                        return 0.025f;

                    case 21:
                        return 0.015f;
                    case 27:
                        return 0.015f;
                    case 32:
                        return 0.015f;
                    case 36:
                        return 0.02f;
                    case 77:
                        return 0.015f;
                    case 143:
                        return 0.01f;
                    case 158:
                        return 0.015f;
                    case 202:
                        return 0.01f;
                    case 213:
                        return 0.015f;
                    case 235:
                        return 0.055f;
                    case 244:
                        return 0.035f;
                    case 272:
                        return 0.01f;
                    case 277:
                        return 0.005f;
                    case 357:
                        return 0.035f;
                    case 397:
                        return 0.02f;
                    case 578:
                        return 0.015f;
                    case 701:
                        return 0.01f;
                    case 738:
                        return 0.02f;
                    case 760:
                        return 0.025f;
                }
                // Any template not listed, including 0, gets a height of 0.
                return 0;
            }
        }

        public bool IsUsedItem
        {
            get
            {
                // Looks up the user's unlock record for this item on every read. The result
                // reflects the current user data, but each read costs a service call.
                try
                {
                    UserUnlockItem userUnlock = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item), ItemId);
                    if (userUnlock != null)
                    {
                        // Example: a last submission two days ago with a three-day countdown gives
                        // 2 < 3, so the item counts as used. After exactly three days it does not
                        // count as used, because the comparison is strict.
                        System.TimeSpan dayDiff = System.DateTime.Now - userUnlock.LastSubmitedGameTime;
                        if (dayDiff.TotalDays < GameController.Instance.ContestService.MaxDressupObjCountdownTime.TotalDays)
                        {
                            // Submitted within the countdown period, so it's been used
                            return true;
                        }
                        else
                        { 
                            // There's an user unlock but the countdown period has passed so it's unused 
                            return false;
                        }
                    }
                    else
                    {
                        // There is no user unlock for this item so it's not been used
                        return false;
                    }
                }
                catch
                {
                    // Any exception from the services or the lookup is swallowed and reported as
                    // unused.
                    return false;
                }
            }
        }

        public int LastSubmitedContestId
        {
            get
            {
                try
                {
                    // Same lookup as IsUsedItem, but it returns the stored contest id without
                    // checking the countdown period.
                    UserUnlockItem userUnlock = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item), ItemId);
                    if (userUnlock != null)
                    {
                        return userUnlock.LastSubmitedContestId;
                    }
                    else
                    {
                        // There is no user unlock for this item so it's not been used
                        return 0;
                    }
                }
                catch
                {
                    // A failed lookup reports 0, the same as an item that was never unlocked, so
                    // callers cannot tell the two cases apart.
                    return 0;
                }
            }
        }
        #endregion 
        #region IEquipableAsset
	
        /// <summary>
        /// The IEquipableAsset members expose the row under generic names. SpecificId is the item
        /// id, TypeId is its category and ParentTypeId is its parent category.
        /// </summary>
        public int SpecificId
        {   
            get
            {   
                return ItemId;
            }
        }   
	
        /// <summary>
        /// The display name of the item's category; null when the category is unknown.
        /// </summary>
        public string CategoryName
        {
            get
            {
                Category category = GameController.Instance.UserDataService.GetCategory(CategoryId);
                return category != null ? category.DisplayName : null;
            }
        }

        public int TypeId
        {   
            get
            {   
                return CategoryId;
            }
        }   
	
        public int ParentTypeId
        {   
            get
            {   
                return ParentCategoryId;
            }
        }   
	
        public bool IsEfaAsset
        {
            // Compares against the AssetType constants in EvdaFen.CharacterSystem. An AssetType
            // matching neither constant makes both IsEfaAsset and IsJsonAsset false.
            get{ return AssetType == EvdaFen.CharacterSystem.AssetType.Efa; }
        }
	
        public bool IsJsonAsset
        {
            get{ return AssetType == EvdaFen.CharacterSystem.AssetType.Json; }
        }

        /// <summary>
        /// Public cache for GetConflictLayerIds. Setting it back to null makes the next call
        /// rebuild the list from the four columns.
        /// </summary>
        public List<int> _conflictLayerIds;
        public IEnumerable<int> GetConflictLayerIds()
        {
            // Built only once, and the same List instance is returned on every later call. A
            // caller that casts the result and modifies it therefore changes the cache.
            if (_conflictLayerIds == null)
            {
                _conflictLayerIds = new List<int>();
                // Slots are kept in order, and only positive ids are added. For example, layers 3,
                // 0, 7, 0 give [3, 7].
                if (ConflictLayerId1 > 0)
                    _conflictLayerIds.Add(ConflictLayerId1);
                if (ConflictLayerId2 > 0)
                    _conflictLayerIds.Add(ConflictLayerId2);
                if (ConflictLayerId3 > 0)
                    _conflictLayerIds.Add(ConflictLayerId3);
                if (ConflictLayerId4 > 0)
                    _conflictLayerIds.Add(ConflictLayerId4);
            }
            return _conflictLayerIds;
        }

        public IEnumerable<int> GetConflictedLayerIds()
        {
            var result = new List<int>();
            return result;
        }

        #endregion
    }
}
