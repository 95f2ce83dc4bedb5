/*
 * Maps one user_character_worn_item row that ties a user character id to an item id, and both ids
 * are indexed. SetInt fills any of the three int fields by property name for a loader, skipping
 * notification. The other Set overloads, SetString included, accept nothing because the row has no
 * non-int columns.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[global::SQLite.Table("user_character_worn_item")]
	public class UserCharacterWornItem : IDataAccessObject, global::SQLite.IDataSetter, INotifyPropertyChanged
	{
		public UserCharacterWornItem()
		{
		}

		/// <summary>
		/// Names must match the property names exactly. A null or unknown name falls through
		/// without any write.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "UserCharacterWornItemId":
					{
						this._UserCharacterWornItemId = value;
						break;
					}
					case "UserCharacterId":
					{
						this._UserCharacterId = value;
						break;
					}
					case "ItemId":
					{
						this._ItemId = value;
						break;
					}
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
		}

		public virtual void SetString(string columnName, string value)
		{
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

		/// <summary>
		/// AutoIncrement has SQLite generate this value on insert. Changes to it are stored without
		/// PropertyChanged.
		/// </summary>
		[global::SQLite.PrimaryKey, global::SQLite.AutoIncrement, global::SQLite.Column("user_character_worn_item_id")]
		public int UserCharacterWornItemId
		{
			get
			{
				return this._UserCharacterWornItemId;
			}
			set
			{
				if (this._UserCharacterWornItemId == value)
				{
					return;
				}

				this._UserCharacterWornItemId = value;
			}
		}

		/// <summary>
		/// Both ids carry Indexed, so the SQLite layer creates one index per column when it creates
		/// the table.
		/// </summary>
		[global::SQLite.Indexed, global::SQLite.Column("user_character_id")]
		public int UserCharacterId
		{
			get
			{
				return this._UserCharacterId;
			}
			set
			{
				if (this._UserCharacterId == value)
				{
					return;
				}

				this._UserCharacterId = value;
				this.RaisePropertyChanged("UserCharacterId", this.PropertyChanged);
			}
		}

		[global::SQLite.Indexed, global::SQLite.Column("item_id")]
		public int ItemId
		{
			get
			{
				return this._ItemId;
			}
			set
			{
				if (this._ItemId == value)
				{
					return;
				}

				this._ItemId = value;
				this.RaisePropertyChanged("ItemId", this.PropertyChanged);
			}
		}

		private int _UserCharacterWornItemId;
		private int _UserCharacterId;
		private int _ItemId;
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
