/*
 * Represents one row of the furniture table and the logic built on top of it. Values arrive
 * through SQLite's attribute mapping or through the IDataSetter methods keyed by property name.
 * The color rows in FurnitureColorList are not part of the table and must be assigned before any
 * color-based member is read. GetNowColor picks the active color, and the tag properties read
 * through it, returning 0 when it finds none. Path properties turn FurnitureName and
 * StreamingBundleFilename into icon and bundle names, and IsObjectDownloaded checks those two
 * names against download records and the streaming assets folder.
 */
using System.Collections.Generic;
using SQLite;
using System.Linq;
using System.IO;
using System;
using EvdaFen.Data;
using EvdaFen.IO;
using SellaZo;

namespace SellaZo.Models.DB
{
	[Table("furniture")]
	public class Furniture : IDataAccessObject, IDataSetter, IAssetTag
	{
		#region IDataSetter methods
		/// <summary>
		/// As in the other setters, keys are property names ("FurnitureId", not "furniture_id"),
		/// and a name that matches no case is ignored.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "FurnitureId": this.FurnitureId = value; break;
			case "QuestEventId": this.QuestEventId = value; break;
			case "ManufacturerId": this.ManufacturerId = value; break;
			case "CollectionId": this.CollectionId = value; break;
			case "DealId": this.DealId = value; break;
			case "FurnitureTypeId": this.FurnitureTypeId = value; break;
			case "CoinCost": this.CoinCost = value; break;
			case "GemCost": this.GemCost = value; break;
			case "XpGain": this.XpGain = value; break;
			case "CleanUpCoinGain": this.CleanUpCoinGain = value; break;
			case "CleanUpXpGain": this.CleanUpXpGain = value; break;
			case "CleanUpTime": this.CleanUpTime = value; break;
			case "UnlockLevel": this.UnlockLevel = value; break;
			case "UnlockQuestId": this.UnlockQuestId = value; break;
			case "SizeX": this.SizeX = value; break;
			case "SizeZ": this.SizeZ = value; break;
			case "BoutiqueId": this.BoutiqueId = value; break;
			case "MaxQty": this.MaxQty = value; break;
			case "MaxQtyGemUnlockCost": this.MaxQtyGemUnlockCost = value; break;
			case "OccupiedLayer": this.OccupiedLayer = value; break;
			}
		}

		/// <summary>
		/// PriceEscalateFactor is the only float column, so every other float name is dropped.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName)
			{
			case "PriceEscalateFactor": this.PriceEscalateFactor = value; break;
			}
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
			switch (columnName)
			{
			case "HasPodium": this.HasPodium = value; break;
			case "CanAttachToPodium": this.CanAttachToPodium = value; break;
			case "HasWall": this.HasWall = value; break;
			case "CanAttachToWall": this.CanAttachToWall = value; break;
			case "IsHidden": this.IsHidden = value; break;
			}
		}

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "FurnitureName": this.FurnitureName = value; break;
			case "DisplayName": this.DisplayName = value; break;
			case "FurnitureType": this.FurnitureType = value; break;
			case "BundleName": this.BundleName = value; break;
			case "ResourcePath": this.ResourcePath = value; break;
			case "StreamingBundleFilename": this.StreamingBundleFilename = value; break;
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
		#endregion IDataSetter methods
		#region Columns
		[PrimaryKey]
		[Column("furniture_id")]
		public int FurnitureId { get; set; }

		[Column("furniture_name")]
		public string FurnitureName { get; set; }

		[Column("display_name")]
		public string DisplayName { get; set; }

		[Indexed]
		[Column("manufacturer_id")]
		public int ManufacturerId { get; set; }

		[Indexed]
		[Column("collection_id")]
		public int CollectionId { get; set; }

		[Indexed]
		[Column("deal_id")]
		public int DealId { get; set; }

		[Indexed]
		[Column("furniture_type_id")]
		public int FurnitureTypeId { get; set; }

		/// <summary>
		/// Stored as text alongside the numeric FurnitureTypeId; the members of this class read
		/// only the numeric one.
		/// </summary>
		[Indexed]
		[Column("furniture_type")]
		public string FurnitureType { get; set; }

		[Indexed]
		[Column("occupied_layer")]
		public int OccupiedLayer { get; set; }

		[Column("has_podium")]
		public bool HasPodium { get; set; }

		[Column("can_attach_to_podium")]
		public bool CanAttachToPodium { get; set; }

		[Column("has_wall")]
		public bool HasWall { get; set; }

		[Column("can_attach_to_wall")]
		public bool CanAttachToWall { get; set; }

		[Column("coin_cost")]
		public int CoinCost { get; set; }

		[Column("gem_cost")]
		public int GemCost { get; set; }

		[Column("xp_gain")]
		public int XpGain { get; set; }

		[Column("clean_up_coin_gain")]
		public int CleanUpCoinGain { get; set; }

		[Column("clean_up_xp_gain")]
		public int CleanUpXpGain { get; set; }

		[Column("clean_up_time")]
		public int CleanUpTime { get; set; }

		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Indexed]
		[Column("unlock_quest_id")]
		public int UnlockQuestId { get; set; }

		[Column("size_x")]
		public int SizeX { get; set; }

		[Column("size_z")]
		public int SizeZ { get; set; }

		[Column("bundle_name")]
		public string BundleName { get; set; }

		[Column("resource_path")]
		public string ResourcePath { get; set; }

		[Column("streaming_bundle_filename")]
		public string StreamingBundleFilename { get; set; }
		/// <summary>
		/// With FurnitureName "A1" this gives "Furniture/icon/A1.png"; GetThumbnail adds the
		/// Images/2x prefix to it.
		/// </summary>
		public string Thumbnail
		{
			get { return string.Format("Furniture/icon/{0}.png", this.FurnitureName); }
		}
		/// <summary>
		/// Both bundle names only add a platform suffix to StreamingBundleFilename: "A1" gives
		/// "A1.ios.assetbundle" here and "A1.ggl.assetbundle" below.
		/// </summary>
		public string StreamingBundleIos
		{
			get { return string.Format("{0}.ios.assetbundle", this.StreamingBundleFilename); }
		}
		public string StreamingBundleGgl
		{
			get { return string.Format("{0}.ggl.assetbundle", this.StreamingBundleFilename); }
		}

		[Indexed]
		[Column("boutique_id")]
		public int BoutiqueId { get; set; }

		[Column("max_qty")]
		public int MaxQty { get; set; }

		[Column("price_escalate_factor")]
		public float PriceEscalateFactor { get; set; }

		[Column("max_qty_gem_unlock_cost")]
		public int MaxQtyGemUnlockCost { get; set; }

		[Column("is_hidden")]
		public bool IsHidden { get; set; }

		[Column("quest_event_id")]
		public int QuestEventId { get; set; }
		#endregion Columns
		#region Extra DB columns (not defined in DB)
		/// <summary>
		/// Marked Ignore, so SQLite neither reads nor writes it. It stays null until other code
		/// assigns it, and while it is null, GetNowColor and every tag property that uses it throw
		/// ArgumentNullException from FirstOrDefault.
		/// </summary>
		[Ignore]
		public List<FurnitureColor> FurnitureColorList { get; set; }
		#endregion Extra DB columns (not defined in DB)
		public string GetThumbnail()
		{
			return string.Format("Images/2x/{0}", this.Thumbnail);
		}
		/// <summary>
		/// True for every furniture type id except 6.
		/// </summary>
		public bool CanCleanUp
		{
			get { return (this.FurnitureTypeId != 6); }
		}
		
		/// <summary>
		/// Returns the .ggl bundle name with no condition; IsObjectDownloaded checks this value.
		/// </summary>
		public string StreamingBundlePath
		{
			get 
			{
				var bundlePath =  StreamingBundleGgl;
				return bundlePath;
			}
		}

		/// <summary>
		/// When the id is positive, looks up the color with that id. If none matches, or the id is
		/// 0 or negative, it falls back to the first color whose FurnitureId equals this row's id.
		/// It returns null when no such color exists. Example: with colors 11 and 12 listed for
		/// this furniture, GetNowColor(12) returns 12, while GetNowColor(99) and GetNowColor() both
		/// return 11.
		/// </summary>
		public FurnitureColor GetNowColor(int furnitureColorId=0)
		{
			FurnitureColor furnitureColor = null;
			if (furnitureColorId > 0) {
				furnitureColor = this.FurnitureColorList.FirstOrDefault (x => x.FurnitureColorId == furnitureColorId);
			}
			if (furnitureColor == null) {
				furnitureColor = this.FurnitureColorList.FirstOrDefault (x => x.FurnitureId == this.FurnitureId);
			}
			return furnitureColor;
		}

		public int BrandId {
			get { return this.ManufacturerId; }
		}

		public int TypeId {
			get { return this.FurnitureTypeId; }
		}

		public int SpecificId {
			get { return this.FurnitureId; }
		}

		public bool IsAwardItem{ get { return false; } }
		public bool IsUsedItem{ get { return false; } }
		public int LastSubmitedContestId { get { return 0; } }
		public int ParentTypeId {
			get { return 0; }
		}

		/// <summary>
		/// Each tag property calls GetNowColor() with no id, so it reads the default color and
		/// returns 0 when there is none. The lookup runs twice per read, once for the null test and
		/// once for the value.
		/// </summary>
		public int MetaCategoryId {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().MetaCategoryId:0;}
		}
		public int ColorTagId1 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().ColorTagId1:0;}
		}
		public int ColorTagId2 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().ColorTagId2:0;}
		}
		public int ColorTagId3 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().ColorTagId3:0;}
		}
		public int FeatureTagId1 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().FeatureTagId1:0;}
		}
		public int FeatureTagId2 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().FeatureTagId2:0;}
		}
		public int FeatureTagId3 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().FeatureTagId3:0;}
		}
		public int FeatureTagId4 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().FeatureTagId4:0;}
		}
		public int FeatureTagId5 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().FeatureTagId5:0;}
		}
		public int FeatureTagId6 {
			get{ return (this.GetNowColor()!=null)?this.GetNowColor().FeatureTagId6:0;}
		}
		/// <summary>
		/// Maps FurnitureTypeId to a fixed list of category ids. Some types give several ids, in
		/// the order they are added: type 25 gives [72, 73] and type 17 gives [66, 67, 65, 68]. A
		/// type not listed, such as 6, gives an empty list, never null. A new list is built on each
		/// call, so callers may change it.
		/// </summary>
		public List<int> GetDisplaySellCategoryIds(){
			var list = new List<int> ();

			switch (this.FurnitureTypeId) {
			case 39:
				list.Add (70);
				break;
			case 24:
				list.Add (25);
				break;
			case 29:
				list.Add (34);
				break;
			case 34:
				list.Add (50);
				break;
			case 25:
				list.Add (72);
				list.Add (73);
				break;
			case 28:
				list.Add (21);
				break;
			case 27:
				list.Add (22);
				break;
			case 30:
				list.Add (30);
				break;
			case 26:
				list.Add (26);
				break;
			case 31:
				list.Add (33);
				break;
			case 32:
				list.Add (5);
				break;
			case 33:
				list.Add (29);
				break;
			case 35:
				list.Add (31);
				list.Add (32);
				break;
			case 21:
				list.Add (51);
				list.Add (52);
				list.Add (54);
				list.Add (55);
				list.Add (56);
				break;
			case 23:
				list.Add (57);
				break;
			case 20:
				list.Add (58);
				break;
			case 19:
				list.Add (60);
				break;
			case 18:
				list.Add (61);
				list.Add (62);
				list.Add (63);
				list.Add (64);
				break;
			case 17:
				list.Add (66);
				list.Add (67);
				list.Add (65);
				list.Add (68);
				break;
			case 22:
				list.Add (69);
				break;
			}
			return list;
		}

		/// <summary>
		/// Caches only a true result. Once set it is never cleared, while a false result is worked
		/// out again on every read.
		/// </summary>
		private bool _IsOjectDownloaded;

		public bool IsObjectDownloaded{
			get{
				if( _IsOjectDownloaded){ return true; }
				// The same two names are checked two ways. First the download records for
				// GetThumbnail() and StreamingBundlePath must both have the Downloaded status
				// string. If they don't, both files must exist under the streaming assets path.
				var h1 = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName( this.GetThumbnail());
				var h2 = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName( this.StreamingBundlePath);
				if(h1.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString() &&
				   h2.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString() )
				{
					_IsOjectDownloaded = true;
				} else if( System.IO.File.Exists( StoragePath.Instance.GetStreamingAssetsPath( this.GetThumbnail())) &&
				   System.IO.File.Exists( StoragePath.Instance.GetStreamingAssetsPath( this.StreamingBundlePath))
				) {
					_IsOjectDownloaded = true;
				}
				return _IsOjectDownloaded;
			}
		}
	}
}
