/*
 * Maps one user_character row, pairing a generated key with a CharacterId. SetInt fills either
 * field by property name without notification, and only CharacterId raises PropertyChanged when
 * set through its property.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[global::SQLite.Table("user_character")]
	public class UserCharacter : IDataAccessObject, global::SQLite.IDataSetter, INotifyPropertyChanged
	{
		public UserCharacter()
		{
		}

		/// <summary>
		/// This is the only setter with a body, because both stored columns are ints. An
		/// unrecognised or null name is ignored.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "UserCharacterId":
					{
						this._UserCharacterId = value;
						break;
					}
					case "CharacterId":
					{
						this._CharacterId = value;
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
		/// Returns early on an equal value and otherwise stores the key silently, raising no
		/// PropertyChanged.
		/// </summary>
		[global::SQLite.PrimaryKey, global::SQLite.AutoIncrement, global::SQLite.Column("user_character_id")]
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
			}
		}

		[global::SQLite.Indexed, global::SQLite.Column("character_id")]
		public int CharacterId
		{
			get
			{
				return this._CharacterId;
			}
			set
			{
				if (this._CharacterId == value)
				{
					return;
				}

				this._CharacterId = value;
				this.RaisePropertyChanged("CharacterId", this.PropertyChanged);
			}
		}

		/// <summary>
		/// Ignore keeps this out of the table, and none of the Set methods touch it. After a load
		/// it stays null until some code assigns it.
		/// </summary>
		[global::SQLite.Ignore]
		public Character Character { get; set; }

		private int _UserCharacterId;
		private int _CharacterId;
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
