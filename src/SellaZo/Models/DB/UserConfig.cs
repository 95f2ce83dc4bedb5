/*
 * Stores one key/value string pair in user_config beside a generated id. SetInt handles only the
 * id and SetString handles the key and value, all by property name and without notification.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[global::SQLite.Table("user_config")]
	public class UserConfig : IDataAccessObject, global::SQLite.IDataSetter, INotifyPropertyChanged
	{
		public UserConfig()
		{
		}

		public virtual void SetInt(string columnName, int value)
		{
			// The id is the only int column, so one comparison stands in for a switch, and other
			// names are ignored.
			if (columnName != null && columnName == "UserConfigId")
			{
				this._UserConfigId = value;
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
			if (columnName != null)
			{
				switch (columnName)
				{
					case "Key":
					{
						this._Key = value;
						break;
					}
					case "Value":
					{
						this._Value = value;
						break;
					}
				}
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

		[global::SQLite.PrimaryKey, global::SQLite.AutoIncrement, global::SQLite.Column("user_config_id")]
		public int UserConfigId
		{
			get
			{
				return this._UserConfigId;
			}
			set
			{
				if (this._UserConfigId == value)
				{
					return;
				}

				this._UserConfigId = value;
			}
		}

		/// <summary>
		/// No unique or index attribute is set on key, so nothing in this class stops two rows from
		/// holding the same key.
		/// </summary>
		[global::SQLite.Column("key")]
		public string Key
		{
			get
			{
				return this._Key;
			}
			set
			{
				if (this._Key == value)
				{
					return;
				}

				this._Key = value;
				this.RaisePropertyChanged("Key", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("value")]
		public string Value
		{
			get
			{
				return this._Value;
			}
			// Assigning null over a non-null value counts as a change and notifies, and assigning
			// null over null returns early.
			set
			{
				if (this._Value == value)
				{
					return;
				}

				this._Value = value;
				this.RaisePropertyChanged("Value", this.PropertyChanged);
			}
		}

		private int _UserConfigId;
		private string _Key;
		private string _Value;
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
