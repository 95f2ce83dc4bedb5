/*
 * Describes one row of the floor_tile table as a plain object that can be filled in two ways.
 * SQLite maps the attributed properties to the snake_case columns, and the IDataSetter methods let
 * a loader push values in one at a time by property name. Image paths are built from ThumbnailId.
 * The IAssetTag members return fixed numbers plus the row's own id.
 */
namespace SellaZo.Models.DB
{
	using System;
	using EvdaFen.Data;
	using SQLite;

	[Table("floor_tile")]
	public class FloorTile : IDataAccessObject, IDataSetter, IAssetTag
	{
		#region IDataSetter methods
		/// <summary>
		/// Keys are the C# property names, not the names in the Column attributes, so a loader must
		/// pass "FloorTileId" rather than "floor_tile_id". A name that matches no case is dropped
		/// without error.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "FloorTileId": this.FloorTileId = value; break;
			case "QuestEventId": this.QuestEventId = value; break;
			case "BoutiqueId": this.BoutiqueId = value; break;
			case "TileOrder": this.TileOrder = value; break;
			case "CollectionId": this.CollectionId = value; break;
			case "DealId": this.DealId = value; break;
			case "CoinCost": this.CoinCost = value; break;
			case "GemCost": this.GemCost = value; break;
			case "UnlockLevel": this.UnlockLevel = value; break;
			case "UnlockQuestId": this.UnlockQuestId = value; break;
			case "DisplayOrder": this.DisplayOrder = value; break;
			case "ColorTagId1": this.ColorTagId1 = value; break;
			case "ColorTagId2": this.ColorTagId2 = value; break;
			case "ColorTagId3": this.ColorTagId3 = value; break;
			case "FeatureTagId1": this.FeatureTagId1 = value; break;
			case "FeatureTagId2": this.FeatureTagId2 = value; break;
			case "FeatureTagId3": this.FeatureTagId3 = value; break;
			case "FeatureTagId4": this.FeatureTagId4 = value; break;
			case "FeatureTagId5": this.FeatureTagId5 = value; break;
			case "FeatureTagId6": this.FeatureTagId6 = value; break;
			}
		}

		/// <summary>
		/// A setter with an empty body, like this one, ignores every value of its type, because
		/// this table has no column of that type.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
			switch (columnName)
			{
			case "IsHidden": this.IsHidden = value; break;
			}
		}

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "DisplayName": this.DisplayName = value; break;
			case "ThumbnailId": this.ThumbnailId = value; break;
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
		/// <summary>
		/// Primary key; SpecificId returns this same value.
		/// </summary>
		[PrimaryKey]
		[Column("floor_tile_id")]
		public int FloorTileId { get; set; }

		/// <summary>
		/// Indexed column, so queries that filter on boutique_id can use the index.
		/// </summary>
		[Indexed]
		[Column("boutique_id")]
		public int BoutiqueId { get; set; }

		[Column("tile_order")]
		public int TileOrder { get; set; }

		[Column("display_name")]
		public string DisplayName { get; set; }

		[Column("collection_id")]
		public int CollectionId { get; set; }

		[Column("deal_id")]
		public int DealId { get; set; }

		[Column("coin_cost")]
		public int CoinCost { get; set; }

		[Column("gem_cost")]
		public int GemCost { get; set; }

		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Indexed]
		[Column("unlock_quest_id")]
		public int UnlockQuestId { get; set; }

		[Column("display_order")]
		public int DisplayOrder { get; set; }

		[Column("thumbnail_id")]
		public string ThumbnailId { get; set; }
		/// <summary>
		/// Built from ThumbnailId: "A1" gives "FloorTile/icon/A1.png". A null ThumbnailId formats
		/// as nothing, giving "FloorTile/icon/.png".
		/// </summary>
		public string Thumbnail
		{
			get { return string.Format("FloorTile/icon/{0}.png", this.ThumbnailId); }
		}

		[Column("is_hidden")]
		public bool IsHidden { get; set; }

		[Column("color_tag_id_1")]
		public int ColorTagId1 { get; set; }
		[Column("color_tag_id_2")]
		public int ColorTagId2 { get; set; }
		[Column("color_tag_id_3")]
		public int ColorTagId3 { get; set; }
		[Column("feature_tag_id_1")]
		public int FeatureTagId1 { get; set; }
		[Column("feature_tag_id_2")]
		public int FeatureTagId2 { get; set; }
		[Column("feature_tag_id_3")]
		public int FeatureTagId3 { get; set; }
		[Column("feature_tag_id_4")]
		public int FeatureTagId4 { get; set; }
		[Column("feature_tag_id_5")]
		public int FeatureTagId5 { get; set; }
		[Column("feature_tag_id_6")]
		public int FeatureTagId6 { get; set; }
		[Column("quest_event_id")]
		public int QuestEventId { get; set; }

		#endregion Columns
		#region Properties
		/// <summary>
		/// Adds the Images/2x prefix to Thumbnail, so ThumbnailId "A1" becomes
		/// "Images/2x/FloorTile/icon/A1.png".
		/// </summary>
		public string FloorTileThumbnail
		{
			get { return string.Format("Images/2x/{0}", this.Thumbnail); }
		}
		#endregion Properties
		/// <summary>
		/// The IAssetTag values here are the same for every floor tile, except SpecificId, which
		/// carries the row's primary key.
		/// </summary>
		public int BrandId { get { return 5; } }
		public int TypeId {get { return 9; }}
		public int SpecificId { get { return this.FloorTileId; } }

		public int MetaCategoryId { get { return 4; } }
		public bool IsAwardItem{ get { return false; } }
		public bool IsUsedItem{ get { return false; } }
		public int LastSubmitedContestId { get { return 0; } }
		public int ParentTypeId { get { return 0; } }
	}
}
