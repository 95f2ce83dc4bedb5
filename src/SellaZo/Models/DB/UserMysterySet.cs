/*
 * Stores a mystery set's state and end time, keyed by a set id that the caller supplies, since the
 * key has no AutoIncrement. The Set* methods fill columns by name directly into backing fields
 * without change events. The State and EndTime setters raise PropertyChanged only when their value
 * actually changes.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("user_mystery_set")]
	public class UserMysterySet : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		/// <summary>
		/// Backing field for the key; with no AutoIncrement, the id must be set before the row is
		/// inserted.
		/// </summary>
		private int _MysterySetId;

		private string _State;

		private DateTime _EndTime;

		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "MysterySetId":
				this._MysterySetId = value;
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

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "State":
				this._State = value;
				break;
			}
		}

		/// <summary>
		/// Only EndTime is filled here; writing the field skips the event that the property setter
		/// would raise.
		/// </summary>
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
			{
			case "EndTime":
				this._EndTime = value;
				break;
			}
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

		[PrimaryKey]
		[Column("mystery_set_id")]
		public int MysterySetId
		{
			get
			{
				return this._MysterySetId;
			}
			set
			{
				if (this._MysterySetId == value)
				{
					return;
				}
				this._MysterySetId = value;
			}
		}

		/// <summary>
		/// Indexed for lookups by state; it raises PropertyChanged only when the string differs by
		/// value.
		/// </summary>
		[Indexed]
		[Column("state")]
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
		/// DateTime equality compares ticks only, so a value with the same ticks but a different
		/// Kind counts as unchanged and raises nothing.
		/// </summary>
		[Column("end_time")]
		public DateTime EndTime
		{
			get
			{
				return this._EndTime;
			}
			set
			{
				if (this._EndTime == value)
				{
					return;
				}
				this._EndTime = value;
				this.RaisePropertyChanged("EndTime", this.PropertyChanged);
			}
		}
	}
}
