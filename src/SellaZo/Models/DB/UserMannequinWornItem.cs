/*
 * Maps one row of user_mannequin_worn_item, which holds an item id and a user_furniture_id column
 * named like the key of user_furniture, plus unlock, reference, category and sprite scale values.
 * Only UserFurnitureId and ItemId raise PropertyChanged when changed. The key setter only stores,
 * and the auto-properties raise nothing. SetInt and SetFloat load values by property name, and the
 * other Set* methods ignore their calls.
 */
namespace SellaZo.Models.DB
{
	using System;
	using System.ComponentModel;
	using SQLite;
	using EvdaFen.Data;

	[Table("user_mannequin_worn_item")]
	public class UserMannequinWornItem : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region Entity Properties

		/// <summary>
		/// Assigned by SQLite on insert. As with the UserFurniture key, its setter never calls
		/// RaisePropertyChanged.
		/// </summary>
		int _UserMannequinWornItemId;
		[PrimaryKey]
		[AutoIncrement]
		[Column("user_mannequin_worn_item_id")]
		public int UserMannequinWornItemId
		{
			get { return _UserMannequinWornItemId; }
			set
			{
				if (_UserMannequinWornItemId == value)
				{
					return;
				}

				_UserMannequinWornItemId = value;
			}
		}

		int _UserFurnitureId;
		[Indexed]
		[Column("user_furniture_id")]
		public int UserFurnitureId
		{
			get { return _UserFurnitureId; }
			set
			{
				if (_UserFurnitureId == value)
				{
					return;
				}

				_UserFurnitureId = value;
				this.RaisePropertyChanged("UserFurnitureId", PropertyChanged);
			}
		}

		int _ItemId;
		[Indexed]
		[Column("item_id")]
		public int ItemId
		{
			get { return _ItemId; }
			set
			{
				if (_ItemId == value)
				{
					return;
				}

				_ItemId = value;
				this.RaisePropertyChanged("ItemId", PropertyChanged);
			}
		}

		/// <summary>The unlock id the worn item is owned under (UserUnlockItem.UnlockId).</summary>
		[Column("unlock_id")]
		public int UnlockId { get; set; }

		/// <summary>The product or look the worn item is sold as; 0 when none.</summary>
		[Column("reference_obj_id")]
		public int ReferenceObjId { get; set; }

		/// <summary>
		/// Plain auto-properties. Setting these, UnlockId, ReferenceObjId or CategoryId never
		/// raises PropertyChanged, even when the value changes.
		/// </summary>
		[Column("sprite_scale_x")]
		public float SpriteScaleX { get; set; }

		[Column("sprite_scale_y")]
		public float SpriteScaleY { get; set; }

		[Column("category_id")]
		public int CategoryId { get; set; }
		#endregion

		#region Raises Event
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Column Maps

		public UserMannequinWornItem()
		{
		}

		/// <summary>
		/// Loads by property name without raising PropertyChanged. Null and unknown names are
		/// ignored. The sprite scales are floats; the other Set* methods do nothing.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName == null)
			{
				return;
			}

			switch (columnName)
			{
				case "UserMannequinWornItemId":
					_UserMannequinWornItemId = value;
					break;
				case "UserFurnitureId":
					_UserFurnitureId = value;
					break;
				case "ItemId":
					_ItemId = value;
					break;
				case "UnlockId":
					// Auto-properties have no named backing field, so the loader goes through
					// their setters. Those setters are plain, so this raises nothing.
					UnlockId = value;
					break;
				case "ReferenceObjId":
					ReferenceObjId = value;
					break;
				case "CategoryId":
					CategoryId = value;
					break;
			}
		}

		/// <summary>
		/// There is no null check, but a switch on a null string matches no case, so null is still
		/// ignored. For example, SetFloat("SpriteScaleX", 0.5f) sets SpriteScaleX to 0.5.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName)
			{
				case "SpriteScaleX":
					SpriteScaleX = value;
					break;
				case "SpriteScaleY":
					SpriteScaleY = value;
					break;
			}
		}

		/// <summary>
		/// No column of this table is a double, bool, string or any type handled below, so these
		/// calls are ignored.
		/// </summary>
		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
		}

		public virtual void SetString(string columnName, string value)
		{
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
		#endregion
	}
}
