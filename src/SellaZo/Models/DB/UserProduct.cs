/*
 * Keeps per-product timing data, a first-order time and a first-rack time stored as floats, keyed
 * by product id. The loader fills columns by name through SetInt and SetFloat, which write fields
 * without any notification. The two time setters raise PropertyChanged whenever their value
 * changes.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("user_product")]
	public class UserProduct : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		/// <summary>
		/// Backing field for the key, which the caller supplies; the key setter never raises a
		/// change event.
		/// </summary>
		private int _ProductId;

		private float _FirstOrderTime;

		private float _FirstRackTime;

		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "ProductId":
				this._ProductId = value;
				break;
			}
		}

		/// <summary>
		/// Float columns by name; both time fields are written directly, so loading raises no
		/// PropertyChanged.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName)
			{
			case "FirstOrderTime":
				this._FirstOrderTime = value;
				break;
			case "FirstRackTime":
				this._FirstRackTime = value;
				break;
			}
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

		public event PropertyChangedEventHandler PropertyChanged;

		[PrimaryKey]
		[Column("product_id")]
		public int ProductId
		{
			get
			{
				return this._ProductId;
			}
			set
			{
				if (this._ProductId == value)
				{
					return;
				}
				this._ProductId = value;
			}
		}

		/// <summary>
		/// Float equality is exact, so setting 1.5 over 1.5 skips the event while 1.5000001 over
		/// 1.5 raises it.
		/// </summary>
		[Column("first_order_time")]
		public float FirstOrderTime
		{
			get
			{
				return this._FirstOrderTime;
			}
			set
			{
				if (this._FirstOrderTime == value)
				{
					return;
				}
				this._FirstOrderTime = value;
				this.RaisePropertyChanged("FirstOrderTime", this.PropertyChanged);
			}
		}

		/// <summary>
		/// Follows the same change-only rule as FirstOrderTime; both times stay at 0 when never
		/// set.
		/// </summary>
		[Column("first_rack_time")]
		public float FirstRackTime
		{
			get
			{
				return this._FirstRackTime;
			}
			set
			{
				if (this._FirstRackTime == value)
				{
					return;
				}
				this._FirstRackTime = value;
				this.RaisePropertyChanged("FirstRackTime", this.PropertyChanged);
			}
		}
	}
}
