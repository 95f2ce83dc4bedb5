/*
 * Maps one user_character_equipped row that links a user character id to an equip type and an
 * equip id, with the character id and the type indexed. A loader fills fields by property name
 * through SetInt and SetString, bypassing change notification. The public setters raise
 * PropertyChanged on a real change for every property except the generated key.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[global::SQLite.Table("user_character_equipped")]
	public class UserCharacterEquipped : IDataAccessObject, global::SQLite.IDataSetter, INotifyPropertyChanged
	{
		public UserCharacterEquipped()
		{
		}

		/// <summary>
		/// Dispatches the three integer properties by name. "EquipType" sent here is ignored, since
		/// that property is a string.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "UserCharacterEquippedId":
					{
						this._UserCharacterEquippedId = value;
						break;
					}
					case "UserCharacterId":
					{
						this._UserCharacterId = value;
						break;
					}
					case "EquipId":
					{
						this._EquipId = value;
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
			// Only one name is accepted. Any other name, including the column name "equip_type",
			// leaves the row unchanged.
			if (columnName != null && columnName == "EquipType")
			{
				this._EquipType = value;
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

		[global::SQLite.PrimaryKey, global::SQLite.AutoIncrement, global::SQLite.Column("user_character_equipped_id")]
		public int UserCharacterEquippedId
		{
			get
			{
				return this._UserCharacterEquippedId;
			}
			set
			{
				if (this._UserCharacterEquippedId == value)
				{
					return;
				}

				this._UserCharacterEquippedId = value;
			}
		}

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

		/// <summary>
		/// Indexed asks the SQLite layer to create an index on equip_type with the table. The ==
		/// check below is ordinal, so "Hat" replacing "hat" counts as a change and notifies.
		/// </summary>
		[global::SQLite.Indexed, global::SQLite.Column("equip_type")]
		public string EquipType
		{
			get
			{
				return this._EquipType;
			}
			set
			{
				if (this._EquipType == value)
				{
					return;
				}

				this._EquipType = value;
				this.RaisePropertyChanged("EquipType", this.PropertyChanged);
			}
		}

		/// <summary>
		/// Unlike the character id and the type, this column carries no index.
		/// </summary>
		[global::SQLite.Column("equip_id")]
		public int EquipId
		{
			get
			{
				return this._EquipId;
			}
			set
			{
				if (this._EquipId == value)
				{
					return;
				}

				this._EquipId = value;
				this.RaisePropertyChanged("EquipId", this.PropertyChanged);
			}
		}

		private int _UserCharacterEquippedId;
		private int _UserCharacterId;
		private string _EquipType;
		private int _EquipId;
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
