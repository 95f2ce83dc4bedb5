/*
 * Maps one row of the product table to an object, either through the SQLite-net attributes on its
 * properties or through the typed Set methods, which copy column values by name. A product links
 * to either a clothing item or a prop. Whenever ItemId is greater than zero the item side is used,
 * otherwise PropsId is used, and that one choice drives thumbnails, asset tags, unlock type,
 * unlock id and the colour and feature tags. The linked Item and Props records are fetched from
 * the user data service on first access and kept. IsObjectDownloaded looks in the download records
 * first and then in streaming assets, and once it finds the art it keeps reporting true without
 * checking again.
 */
using UnityEngine;
using System;
using SQLite;
using System.Collections.Generic;
using System.IO;

namespace SellaZo.Models.DB
{
	// [Table("product")] denotes that defines the table type as the class below
	[Table("product")]
	public class Product : EvdaFen.Data.IDataAccessObject, IDataSetter, IDressupObject, IUnlockableElement
	{
		
		public string ProductType = string.Empty;

		public Product()
		{
		}

		#region implemented abstract members of IDataAccessObject

		/// <summary>
		/// Copies an integer value into the property whose name matches columnName exactly. The
		/// keys are the C# property names, not the snake_case SQLite column names, so "ProductId"
		/// works but "product_id" throws InvalidOperationException, as does any name not listed.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch (columnName) {
			case "ProductId":
				this.ProductId = value;
				break;
			case "QuestEventId":
				this.QuestEventId = value;
				break;
			case "BrandId":
				this.BrandId = value;
				break;
			case "ItemId":
				this.ItemId = value;
				break;
			case "CategoryId":
				this.CategoryId = value;
				break;
			case "PropsId":
				this.PropsId = value;
				break;
			case "ProductBehaviourId":
				this.ProductBehaviourId = value;
				break;
			case "FurnitureTypeId":
                this.FurnitureTypeId = value;
				break;
			case "MinVipLevel":
				this.MinVipLevel = value;
				break;
			case "UnlockLevel":
				this.UnlockLevel = value;
				break;
			case "UnlockQuestId":
				this.UnlockQuestId = value;
				break;
            case "OrderTime":
				this.OrderTime = value;
				break;
			case "SellPricePerPiece":
				this.SellPricePerPiece = value;
				break;
			case "Quantity":
				this.Quantity = value;
				break;
			case "CleanUpCoinGain":
				this.CleanUpCoinGain = value;
				break;
			case "CleanUpXpGain":
				this.CleanUpXpGain = value;
				break;
			case "OrderCost":
				this.OrderCost = value;
				break;
			case "GemOrderCost":
				this.GemOrderCost = value;
				break;
			case "OrderXpGain":
				this.OrderXpGain = value;
				break;
			case "CustomersPerHour":
				this.CustomersPerHour = value;
				break;
			case "BoutiqueId":
				this.BoutiqueId = value;
				break;
			case "DesignCost":
				this.DesignCost = value;
				break;
			case "GemDesignCost":
				this.GemDesignCost = value;
				break;
			default:
				throw new System.InvalidOperationException ("columnName " + columnName + " not defined in setter");
			}
		}

		/// <summary>
		/// Fills the twelve placement floats that Offset, Rotation, CloseUpOffset and
		/// CloseUpRotation later combine into vectors. An unknown name throws
		/// InvalidOperationException, the same as the integer setter.
		/// </summary>
		public virtual void SetFloat (string columnName, float value)
		{
			switch (columnName) {
			case "OffsetX":
				this.OffsetX = value;
				break;
			case "OffsetY":
				this.OffsetY = value;
				break;
			case "OffsetZ":
				this.OffsetZ = value;
				break;
			case "RotationX":
				this.RotationX = value;
				break;
			case "RotationY":
				this.RotationY = value;
				break;
			case "RotationZ":
				this.RotationZ = value;
				break;
			case "CloseUpOffsetX":
				this.CloseUpOffsetX = value;
				break;
			case "CloseUpOffsetY":
				this.CloseUpOffsetY = value;
				break;
			case "CloseUpOffsetZ":
				this.CloseUpOffsetZ = value;
				break;
			case "CloseUpRotationX":
				this.CloseUpRotationX = value;
				break;
			case "CloseUpRotationY":
				this.CloseUpRotationY = value;
				break;
			case "CloseUpRotationZ":
				this.CloseUpRotationZ = value;
				break;
			default:
				throw new System.InvalidOperationException ("columnName " + columnName + " not defined in setter");
			}
		}

		/// <summary>
		/// No double column is mapped, so every call throws InvalidOperationException, whatever the
		/// name.
		/// </summary>
		public virtual void SetDouble (string columnName, double value)
		{
			switch (columnName) {
			default:
				throw new System.InvalidOperationException ("columnName " + columnName + " not defined in setter");
			}
		}

		/// <summary>
		/// Only the three flag properties are accepted. IsShowingInfo is not among them, so a
		/// column with that name throws here.
		/// </summary>
		public virtual void SetBool (string columnName, bool value)
		{
			switch (columnName) {
			case "IsHidden":
				this.IsHidden = value;
				break;
			case "IsNUXEarlyItem":
				this.IsNUXEarlyItem = value;
				break;
			case "IsVideoAdsItem":
				this.IsVideoAdsItem = value;
				break;
			default:
				throw new System.InvalidOperationException ("columnName " + columnName + " not defined in setter");
			}
		}

		public virtual void SetString (string columnName, string value)
		{
			switch (columnName) {
			case "Name":
				this.Name = value;
				break;
			case "FurnitureType":
                this.FurnitureType = value;
				break;
			default:
				throw new System.InvalidOperationException ("columnName " + columnName + " not defined in setter");
			}
		}

		/// <summary>
		/// Unlike the setters above, an unknown name falls through the switch and is ignored
		/// without an exception. Expiry cannot be set this way; only DailyLimitedDate can.
		/// </summary>
		public virtual void SetDateTime (string columnName, System.DateTime value)
		{
			switch (columnName) {
			case "DailyLimitedDate":
				this.DailyLimitedDate = value;
                break;
			}
		}

		/// <summary>
		/// This setter and the ones after it have empty bodies, so values of these types are
		/// accepted and dropped without any error.
		/// </summary>
		public virtual void SetByte (string columnName, byte value)
		{
		}

		public virtual void SetSByte (string columnName, sbyte value)
		{
		}

		public virtual void SetInt16 (string columnName, Int16 value)
		{
		}

		public virtual void SetUInt16 (string columnName, UInt16 value)
		{
		}

		public virtual void SetUInt32 (string columnName, UInt32 value)
		{
		}

		public virtual void SetLong (string columnName, Int64 value)
		{
		}

		public virtual void SetDecimal (string columnName, decimal value)
		{
		}

		public virtual void SetByteArray (string columnName, byte[] value)
		{
		}

		#endregion
		// All fields for Table "Product" , [PrimaryKey] means it is the primary key of the table
		// [Column("product_id")] tells the original name of SQLite Table Column
		[PrimaryKey, Column("product_id")]
		public int ProductId { get; set; }

		[Indexed, Column("brand_id")]
		public int BrandId { get; set; }

		[Indexed, Column("item_id")]
		public int ItemId { get; set; }

		[Indexed, Column("category_id")]
		public int CategoryId { get; set; }

		[Indexed, Column("props_id")]
		public int PropsId { get; set; }

		[Indexed, Column("product_behaviour_id")]
		public int ProductBehaviourId { get; set; }

		[Column("name")]
		public string Name { get; set; }

		[Indexed, Column("furniture_type_id")]
        public int FurnitureTypeId { get; set; }

		[Indexed, Column("furniture_type")]
        public string FurnitureType { get; set; }

		[Column("min_vip_level")]
		public int MinVipLevel { get; set; }

		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Column("unlock_quest_id")]
		public int UnlockQuestId { get; set; }

        [Column("order_time")]
        public int OrderTime { get; set; }

		[Column("sell_price_per_piece")]
		public int SellPricePerPiece { get; set; }

		[Column("quantity")]
		public int Quantity { get; set; }

		[Column("clean_up_coin_gain")]
		public int CleanUpCoinGain { get; set; }

		[Column("clean_up_xp_gain")]
		public int CleanUpXpGain { get; set; }

		[Column("order_cost")]
		public int OrderCost { get; set; }

		[Column("gem_order_cost")]
		public int GemOrderCost { get; set; }

		[Column("order_xp_gain")]
		public int OrderXpGain { get; set; }

		[Column("customers_per_hour")]
		public int CustomersPerHour { get; set; }


		[Column("offset_x")]
		public float OffsetX {get; set;}
		[Column("offset_y")]
		public float OffsetY {get; set;}
		[Column("offset_z")]
		public float OffsetZ {get; set;}
		[Column("rotation_x")]
		public float RotationX {get; set;}
		[Column("rotation_y")]
		public float RotationY {get; set;}
		[Column("rotation_z")]
		public float RotationZ {get; set;}
	
		[Column("close_up_offset_x")]
		public float CloseUpOffsetX {get; set;}
		[Column("close_up_offset_y")]
		public float CloseUpOffsetY {get; set;}
		[Column("close_up_offset_z")]
		public float CloseUpOffsetZ {get; set;}
		[Column("close_up_rotation_x")]
		public float CloseUpRotationX {get; set;}
		[Column("close_up_rotation_y")]
		public float CloseUpRotationY {get; set;}
		[Column("close_up_rotation_z")]
		public float CloseUpRotationZ {get; set;}

		[Indexed, Column("boutique_id")]
		public int BoutiqueId { get; set; }

		[Column("design_cost")]
		public int DesignCost { get; set; }

		[Column("gem_design_cost")]
		public int GemDesignCost { get; set; }

		[Column("is_hidden")]
		public bool IsHidden { get; set; }

		[Column("is_video_ads_item")]
		public bool IsVideoAdsItem { get; set; }

		[Column("is_nux_early_item")]
		public bool IsNUXEarlyItem { get; set; }

		[Column("quest_event_id")]
		public int QuestEventId { get; set; }

		[Column("daily_limited_date")]
		public DateTime DailyLimitedDate { get; set; }

		[Column ("expiry")]
		public DateTime Expiry { get; set; }

		public int GetQuestEventId ()
		{
			return QuestEventId;
		}

		#region IDressupObject implementation
		// Lazy loading
		Item _Item;
		/// <summary>
		/// Fetches the item for ItemId on the first read and keeps it. A null result is not cached,
		/// so every read retries the lookup until one succeeds. A later change to ItemId does not
		/// refresh an item already cached.
		/// </summary>
		public Item Item {
			get {
				if (this._Item == null)	{
					this._Item = GameController.Instance.UserDataService.GetItem(this.GetItemId());
				}

				return this._Item;
			}
		}

		// Lazy loading
		Props _Props;
		/// <summary>
		/// Same lazy lookup as Item, keyed by PropsId. A null result is not cached, and a prop
		/// already cached is kept even if PropsId changes.
		/// </summary>
		public Props Props {
			get {
				if (this._Props == null)	{
					this._Props = GameController.Instance.UserDataService.GetProps(this.PropsId);
				}

				return this._Props;
			}
		}
		
		/// <summary>
		/// Picks the item when ItemId is positive and the prop for PropsId otherwise. It queries
		/// the service on every call rather than using the cached Item or Props.
		/// </summary>
		public IAssetTag GetIAssetTag ()
		{
			IAssetTag asset;
			
			if (this.ItemId > 0)
			{
				asset = GameController.Instance.UserDataService.GetItem(this.ItemId);
			} else
			{
				asset = GameController.Instance.UserDataService.GetProps(this.PropsId);
			}
			
			return asset;
		}
		
		/// <summary>
		/// Returns the thumbnail of whichever record the ItemId rule selects. It returns null when
		/// that record is not found, for example when ItemId is 0 and no prop matches PropsId.
		/// </summary>
		public string GetThumbnail ()
		{
			if (this.ItemId > 0)
			{
				Item item = GameController.Instance.UserDataService.GetItem(this.ItemId);

				if (item != null)
				{
					return item.Thumbnail;
				}
			} else
			{
				Props props = GameController.Instance.UserDataService.GetProps(this.PropsId);

				if (props != null)
				{
					return props.Thumbnail;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Looks up the download record using a file name as the key. Callers pass thumbnail names,
		/// EFA file names or bundle file names.
		/// </summary>
		static UserBundleDownloadInfo GetDownloadInfo (string bundleName)
		{
			return UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(bundleName);
		}

		/// <summary>
		/// The stored status is text, so a record counts only when its status string equals the
		/// name of the Downloaded enum value exactly.
		/// </summary>
		static bool IsDownloaded (UserBundleDownloadInfo info)
		{
			return info.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString();
		}

		/// <summary>
		/// Checks for a file with this name under the streaming assets path. This is the fallback
		/// used when the download records do not report the file as downloaded.
		/// </summary>
		static bool ExistsInStreamingAssets (string fileName)
		{
			return File.Exists(EvdaFen.IO.StoragePath.Instance.GetStreamingAssetsPath(new string[] { fileName }));
		}
		
		/// <summary>
		/// Becomes true once the art has been found and is never reset. After that, every read
		/// skips all lookups.
		/// </summary>
		bool _IsOjectDownloaded;
		public bool IsObjectDownloaded
		{
			get
			{
				// Only a true result is cached. A false result is worked out again on every read,
				// so art that finishes downloading later is picked up.
				if (_IsOjectDownloaded)
					return true;

				if (this.ItemId > 0)
				{
					// A JSON item needs only its thumbnail. That one file may be found either in
					// the download records or in streaming assets.
					if (Item.IsJsonAsset)
					{
						if (IsDownloaded(GetDownloadInfo(GetThumbnail())))
						{
							_IsOjectDownloaded = true;
						}
						else if (ExistsInStreamingAssets(GetThumbnail()))
						{
							_IsOjectDownloaded = true;
						}

						return _IsOjectDownloaded;
					}
					else if (Item.IsEfaAsset)
					{
						// An EFA item needs both its thumbnail and its EFA file, and both must be
						// found in the same source. If one is downloaded and the other is only in
						// streaming assets, the item does not count.
						var thumbnailInfo = GetDownloadInfo(GetThumbnail());
						var efaInfo = GetDownloadInfo(Item.EfaFileName);
						if (IsDownloaded(thumbnailInfo) && IsDownloaded(efaInfo))
						{
							_IsOjectDownloaded = true;
						}
						else if (ExistsInStreamingAssets(GetThumbnail()) && ExistsInStreamingAssets(Item.EfaFileName))
						{
							_IsOjectDownloaded = true;
						}

						return _IsOjectDownloaded;
					}
				}

				// Reached for products with a positive PropsId, and also for items whose asset is
				// neither JSON nor EFA. For such an item, the prop check runs only if PropsId is
				// also positive; otherwise the cached value, false at this point, is returned at
				// the end.
				if (this.PropsId > 0)
				{
					Props p = GameController.Instance.UserDataService.GetProps(this.PropsId);
					if (p != null)
					{
						string postStr = "ggl";
						// Each bundle name becomes a file name by filling this pattern. For
						// example, "chair" gives "chair.ggl.assetbundle".
						string listStr = "{0}." + postStr + ".assetbundle";

						List<string> bundleFileNames = new List<string>();
						string[] propsBundleNames = { p.PropsBundleName1, p.PropsBundleName2, p.PropsBundleName3, p.PropsBundleName4 };
						foreach (string bundleName in propsBundleNames)
						{
							// Names are read in order from 1 to 4, and the first null or empty one
							// ends the list. A name that comes after a gap is never checked.
							if (string.IsNullOrEmpty(bundleName))
								break;
							bundleFileNames.Add(string.Format(listStr, bundleName));
						}

						List<UserBundleDownloadInfo> infos = new List<UserBundleDownloadInfo>();
						// The thumbnail record is checked together with every bundle record, and
						// all of them must report Downloaded.
						infos.Add(GetDownloadInfo(p.Thumbnail));
						foreach (string bundleFileName in bundleFileNames)
						{
							infos.Add(GetDownloadInfo(bundleFileName));
						}

						// The fallback requires the thumbnail and every bundle file to be present
						// in streaming assets. It reads the thumbnail through the lazily cached
						// Props rather than through p. A prop with no bundle names needs only its
						// thumbnail.
						if (infos.TrueForAll(info => IsDownloaded(info)))
						{
							_IsOjectDownloaded = true;
						}
						else if (ExistsInStreamingAssets(Props.Thumbnail) && bundleFileNames.TrueForAll(fileName => ExistsInStreamingAssets(fileName)))
						{
							_IsOjectDownloaded = true;
						}
					}

					return _IsOjectDownloaded;
				}

                return _IsOjectDownloaded;
            }
        }
		#endregion

		#region ProductData

		/// <summary>
		/// Gives the seconds per customer from the hourly rate. For example, 12 customers per hour
		/// gives 3600 / 12 = 300 seconds. The division is done in float, so 0 customers gives
		/// positive infinity instead of throwing.
		/// </summary>
		public float UnitSellOutTimeInSeconds {
			get {
                return (3600.0f / this.CustomersPerHour);
			}
		}

		/// <summary>
		/// Multiplies quantity by the price per piece. For example, quantity 10 at price 25 gives
		/// 250. This is integer multiplication, so in an unchecked context a result above
		/// int.MaxValue wraps around.
		/// </summary>
		public int TotalSellPrice {
			get {
				return this.Quantity * this.SellPricePerPiece;
			}
		}

		/// <summary>
		/// Adds the clean-up coins to the sale total. Continuing the example, 250 plus a
		/// CleanUpCoinGain of 30 gives 280.
		/// </summary>
		public int TotalCoinsGain {
			get {
				return this.TotalSellPrice + this.CleanUpCoinGain;
			}
		}

		#endregion

		#region IUnlockableElement implementation

		public int GetUnlockLevel ()
		{
			return this.UnlockLevel;
		}

		public int GetMinVipLevel ()
		{
			return this.MinVipLevel;
		}

		public bool IsProduct ()
		{
			return true;
		}

		public string GetName ()
		{
			return this.Name;
		}

		public int GetItemId ()
		{
			return this.ItemId;
		}

		public int GetProductId ()
		{
			return this.ProductId;
		}

		public int GetUnlockQuestId ()
		{
			return this.UnlockQuestId;
		}

		/// <summary>
		/// Each read builds a new vector from the three stored floats. Vector3 is a struct, so
		/// changing the returned value does not change the product.
		/// </summary>
		public Vector3 Offset {
			get {
				return new Vector3 (this.OffsetX, this.OffsetY, this.OffsetZ);
			}
		}
		public Vector3 Rotation {
			get {
				return new Vector3 (this.RotationX, this.RotationY, this.RotationZ);
			}
		}
		public Vector3 CloseUpOffset {
			get {
				return new Vector3 (this.CloseUpOffsetX, this.CloseUpOffsetY, this.CloseUpOffsetZ);
			}
		}
		public Vector3 CloseUpRotation {
			get {
				return new Vector3 (this.CloseUpRotationX, this.CloseUpRotationY, this.CloseUpRotationZ);
			}
		}

		#endregion

		public int GetId()
		{
			return this.ProductId;
		}

		/// <summary>
		/// Uses the same rule as the other item-or-prop choices. A positive ItemId selects Item; 0
		/// or any negative value selects Prop, even when PropsId is also 0.
		/// </summary>
		public UnlockTypeEnum UnlockType {
			get {
				if (this.ItemId > 0)
				{
					return UnlockTypeEnum.Item;
				} else
				{
					return UnlockTypeEnum.Prop;
				}
			}
		}	

		// same as unlock type
		public int UnlockId {
			// For example, ItemId 42 gives 42, and ItemId 0 with PropsId 7 gives 7.
			get {
				if (this.ItemId > 0)
				{
					return this.ItemId;
				} else
				{
					return this.PropsId;
				}
			}
		}

		// For "Boutique", it should be false for no purchase need
		public bool RequiresPurchaseInDressup {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Sorting follows ProductId, the same value returned by GetId and GetProductId.
		/// </summary>
		public int SortId{
			get {
				return this.ProductId;
			}
		}

		/// <summary>
		/// The Ignore attribute keeps this flag out of the table, so SQLite-net never stores or
		/// loads it and it starts out false.
		/// </summary>
		[Ignore]
		public bool IsShowingInfo { get; set; }

		#region tag
		/// <summary>
		/// Each tag getter reads through the lazily loaded Item or Props chosen by the ItemId rule.
		/// The linked record must exist, because a null lookup result makes the read throw
		/// NullReferenceException.
		/// </summary>
		public int ColorTagId1 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.ColorTagId1;
				} else
				{
					return this.Props.ColorTagId1;
				}
			}
		}

		public int ColorTagId2 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.ColorTagId2;
				} else
				{
					return this.Props.ColorTagId2;
				}	
			}
		}

		public int ColorTagId3 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.ColorTagId3;
				} else
				{
					return this.Props.ColorTagId3;
				}
			}
		}
		
		public int FeatureTagId1 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.FeatureTagId1;
				} else
				{
					return this.Props.FeatureTagId1;
				}	
			}
		}
		
		public int FeatureTagId2 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.FeatureTagId2;
				} else
				{
					return this.Props.FeatureTagId2;
				}
			}
		}
		
		public int FeatureTagId3 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.FeatureTagId3;
				} else
				{
					return this.Props.FeatureTagId3;
				}
			}
		}
		
		public int FeatureTagId4 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.FeatureTagId4;
				} else
				{
					return this.Props.FeatureTagId4;
				}	
			}
		}
		
		public int FeatureTagId5 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.FeatureTagId5;
				} else
				{
					return this.Props.FeatureTagId5;
				}
			}
		}
		
		public int FeatureTagId6 {
			get {
				if (this.ItemId > 0)
				{
					return this.Item.FeatureTagId6;
				} else
				{
					return this.Props.FeatureTagId6;
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns DailyLimitedDate, which stays default(DateTime) unless it is loaded from its
		/// column or set through SetDateTime.
		/// </summary>
		public DateTime GetDailyLimitedDate ()
		{
		    return this.DailyLimitedDate;
		}
	}
}
