/*
 * Holds one mystery-box reward row: a content type string, a content id, an amount and an indexed
 * open state. The Set* methods let a loader fill columns by name straight into storage without
 * change events, while the State setter raises one only when the value really changes. RewardType
 * turns the stored type string into MysteryBoxTypeEnum. GetThumbnail and DisplayName both switch
 * on that result: for content rewards they look the object up through the passed UserDataService,
 * and for currency, ticket and XP rewards they return fixed strings.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;
using UnityEngine;

namespace SellaZo.Models.DB
{
	[Table("user_mystery_box")]
	public class UserMysteryBox : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		/// <summary>
		/// Backing field for the generated key; SetInt writes it directly during loading.
		/// </summary>
		private int _UserMysteryBoxId;

		/// <summary>
		/// Backing field for State; SetString writes it without raising PropertyChanged, so a
		/// freshly loaded record starts silent.
		/// </summary>
		private string _State;

		/// <summary>
		/// Maps a property name to its int column, and names not listed are ignored without error.
		/// The key goes to its backing field, while ContentId and Amount go through their plain
		/// auto-properties.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "UserMysteryBoxId":
				this._UserMysteryBoxId = value;
				break;
			case "ContentId":
				this.ContentId = value;
				break;
			case "Amount":
				this.Amount = value;
				break;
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
		}

		/// <summary>
		/// Only State and ContentTypeName take strings; State is written to its field, so no change
		/// event fires while filling.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "State":
				this._State = value;
				break;
			case "ContentTypeName":
				this.ContentTypeName = value;
				break;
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

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Key assigned by SQLite on insert because of AutoIncrement; the setter skips equal values
		/// and never raises a change event.
		/// </summary>
		[PrimaryKey]
		[AutoIncrement]
		[Column("user_mystery_box_id")]
		public int UserMysteryBoxId
		{
			get
			{
				return this._UserMysteryBoxId;
			}
			set
			{
				if (this._UserMysteryBoxId == value)
				{
					return;
				}
				this._UserMysteryBoxId = value;
			}
		}

		/// <summary>
		/// Raw type string from content_type; RewardType matches it case-insensitively against a
		/// fixed list.
		/// </summary>
		[Column("content_type")]
		public string ContentTypeName { get; set; }

		/// <summary>
		/// Its meaning depends on RewardType: it is an item, furniture, wallpaper, floor tile or
		/// pose id for those types, and it is unused by the currency, ticket and XP branches.
		/// </summary>
		[Column("content_id")]
		public int ContentId { get; set; }

		[Column("amount")]
		public int Amount { get; set; }

		/// <summary>
		/// Indexed for lookups by state; the expected values are the BoxState strings. It raises
		/// PropertyChanged only when the new string differs by value.
		/// </summary>
		[Column("state")]
		[Indexed]
		public string State
		{
			get
			{
				return this._State;
			}
			set
			{
				if (this._State == value)
				{
					return;
				}
				this._State = value;
				this.RaisePropertyChanged("State", this.PropertyChanged);
			}
		}

		/// <summary>
		/// Computed from ContentTypeName on every read, so changing that string changes the type at
		/// once.
		/// </summary>
		public MysteryBoxTypeEnum RewardType
		{
			get
			{
				// Lower-casing makes the match case-insensitive, so "Floor_Tile" and "floor_tile"
				// both give FloorTile.
				switch (ContentTypeName.ToLower())
				{
				case "none":
					return MysteryBoxTypeEnum.None;
				case "item":
					return MysteryBoxTypeEnum.Item;
				case "furniture":
					return MysteryBoxTypeEnum.Furniture;
				case "wallpaper":
					return MysteryBoxTypeEnum.Wallpaper;
				case "floor_tile":
					return MysteryBoxTypeEnum.FloorTile;
				case "pose":
					return MysteryBoxTypeEnum.Pose;
				case "lowcash":
					return MysteryBoxTypeEnum.LowCash;
				case "mediumcash":
					return MysteryBoxTypeEnum.MediumCash;
				case "highcash":
					return MysteryBoxTypeEnum.HighCash;
				case "lowgem":
					return MysteryBoxTypeEnum.LowGem;
				case "highgem":
					return MysteryBoxTypeEnum.HighGem;
				case "ticket":
					return MysteryBoxTypeEnum.Ticket;
				case "xp":
					return MysteryBoxTypeEnum.XP;
				}
				// Any string not in the list, for example "coins", logs a warning with the box id
				// and falls back to None, which both lookup methods render as an empty string.
				Debug.LogWarning("Cannot specify type from UserMysteryBox: " + UserMysteryBoxId);
				return MysteryBoxTypeEnum.None;
			}
		}

		/// <summary>
		/// Returns an icon name. For content rewards it asks UserDataService for the looked-up
		/// object's thumbnail, for currency, ticket and XP rewards it returns a fixed name, and for
		/// None it returns the empty string.
		/// </summary>
		public string GetThumbnail(UserDataService UserDataService)
		{
			string text = string.Empty;
			switch (RewardType)
			{
			case MysteryBoxTypeEnum.None:
				break;
			case MysteryBoxTypeEnum.Item:
			{
				Item item = UserDataService.GetItem(ContentId);
				if (item == null)
				{
					break;
				}
				// An item is shown through its customization entry when one exists, otherwise
				// through the product sharing its item id; with neither, the result stays empty.
				YouCustomization youCustomizationByItemId = UserDataService.GetYouCustomizationByItemId(item.ItemId);
				if (youCustomizationByItemId != null)
				{
					text = UserDataService.GetDressupObjectThumbnail(youCustomizationByItemId, true);
				}
				else
				{
					Product productByItemId = UserDataService.GetProductByItemId(item.ItemId);
					if (productByItemId != null)
					{
						text = UserDataService.GetDressupObjectThumbnail(productByItemId, true);
					}
				}
				break;
			}
			case MysteryBoxTypeEnum.Furniture:
				text = UserDataService.GetFurnitureThumbnail(ContentId);
				break;
			case MysteryBoxTypeEnum.Wallpaper:
				text = UserDataService.GetWallpaperThumbnail(ContentId);
				break;
			case MysteryBoxTypeEnum.FloorTile:
				text = UserDataService.GetFloorTileThumbnail(ContentId);
				break;
			case MysteryBoxTypeEnum.Pose:
				text = UserDataService.GetDressupObjectThumbnail(UserDataService.GetPose(ContentId), true);
				break;
			// All three cash tiers share one icon, and Amount does not change it.
			case MysteryBoxTypeEnum.LowCash:
			case MysteryBoxTypeEnum.MediumCash:
			case MysteryBoxTypeEnum.HighCash:
				return "coin";
			case MysteryBoxTypeEnum.LowGem:
			case MysteryBoxTypeEnum.HighGem:
				return "gem";
			case MysteryBoxTypeEnum.Ticket:
				return "ticket";
			case MysteryBoxTypeEnum.XP:
				return "bigstar_shadow";
			}
			// Reached for None and for the content types; it stays empty when no lookup produced a
			// value.
			return text;
		}

		/// <summary>
		/// Builds the reward's shown name along the same type switch as GetThumbnail, reading Name
		/// or DisplayName from the looked-up object. A missing furniture, wallpaper, floor tile or
		/// pose leaves the empty string.
		/// </summary>
		public string DisplayName(UserDataService UserDataService)
		{
			string result = string.Empty;
			switch (RewardType)
			{
			case MysteryBoxTypeEnum.None:
				break;
			case MysteryBoxTypeEnum.Item:
			{
				Item item = UserDataService.GetItem(ContentId);
				if (item == null)
				{
					break;
				}
				YouCustomization youCustomizationByItemId = UserDataService.GetYouCustomizationByItemId(item.ItemId);
				if (youCustomizationByItemId != null)
				{
					result = youCustomizationByItemId.Name;
				}
				else
				{
					Product productByItemId = UserDataService.GetProductByItemId(item.ItemId);
					if (productByItemId != null)
					{
						result = productByItemId.Name;
					}
				}
				break;
			}
			case MysteryBoxTypeEnum.Furniture:
			{
				Furniture furniture = UserDataService.GetFurniture(ContentId);
				if (furniture != null)
				{
					result = furniture.DisplayName;
				}
				break;
			}
			case MysteryBoxTypeEnum.Wallpaper:
			{
				Wallpaper wallpaper = UserDataService.GetWallpaper(ContentId);
				if (wallpaper != null)
				{
					result = wallpaper.DisplayName;
				}
				break;
			}
			case MysteryBoxTypeEnum.FloorTile:
			{
				FloorTile floorTile = UserDataService.GetFloorTile(ContentId);
				if (floorTile != null)
				{
					result = floorTile.DisplayName;
				}
				break;
			}
			case MysteryBoxTypeEnum.Pose:
			{
				Pose pose = UserDataService.GetPose(ContentId);
				if (pose != null)
				{
					result = pose.Name;
				}
				break;
			}
			// The cash and XP names begin with a space, while the gem and ticket names do not.
			case MysteryBoxTypeEnum.LowCash:
			case MysteryBoxTypeEnum.MediumCash:
			case MysteryBoxTypeEnum.HighCash:
				return " cash";
			case MysteryBoxTypeEnum.LowGem:
			case MysteryBoxTypeEnum.HighGem:
				return "gem";
			case MysteryBoxTypeEnum.Ticket:
				return "ticket";
			case MysteryBoxTypeEnum.XP:
				return " XP";
			}
			return result;
		}

		/// <summary>
		/// Values compared against State; because State is a plain string column, any other string
		/// is also stored without error.
		/// </summary>
		public class BoxState
		{
			public static string CLOSE = "closed";

			public static string OPEN = "opened";

			public static string SHOW = "showed";
		}
	}
}
