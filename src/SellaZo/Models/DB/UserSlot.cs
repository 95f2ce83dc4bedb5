/*
 * Describes one shop slot, keyed by slot id: the product in it, a receive time and whether the
 * slot must be bought. These columns load by name through SetInt, SetFloat and SetBool without
 * raising events. SlotState and Slot are marked Ignore, so they live only in memory. IsEmpty reads
 * SlotState to tell whether the slot holds anything.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("user_slot")]
	public class UserSlot : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		private int _SlotId;

		private int _ProductId;

		private float _ReceiveTime;

		private bool _RequiresPurchasing;

		/// <summary>
		/// Held in memory only; no Set* method fills it, so after loading it keeps its default
		/// value until set.
		/// </summary>
		private SlotState _SlotState;

		/// <summary>
		/// Fills the key and the product id by name; both are written to fields, so neither raises
		/// PropertyChanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "SlotId":
				this._SlotId = value;
				break;
			case "ProductId":
				this._ProductId = value;
				break;
			}
		}

		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName)
			{
			case "ReceiveTime":
				this._ReceiveTime = value;
				break;
			}
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
			switch (columnName)
			{
			case "RequiresPurchasing":
				this._RequiresPurchasing = value;
				break;
			}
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
		[Column("slot_id")]
		public int SlotId
		{
			get
			{
				return this._SlotId;
			}
			set
			{
				if (this._SlotId == value)
				{
					return;
				}
				this._SlotId = value;
			}
		}

		/// <summary>
		/// Indexed so slots can be found by the product they hold; it raises PropertyChanged only
		/// on a change.
		/// </summary>
		[Indexed]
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
				this.RaisePropertyChanged("ProductId", this.PropertyChanged);
			}
		}

		[Column("receive_time")]
		public float ReceiveTime
		{
			get
			{
				return this._ReceiveTime;
			}
			set
			{
				if (this._ReceiveTime == value)
				{
					return;
				}
				this._ReceiveTime = value;
				this.RaisePropertyChanged("ReceiveTime", this.PropertyChanged);
			}
		}

		[Column("requires_purchasing")]
		public bool RequiresPurchasing
		{
			get
			{
				return this._RequiresPurchasing;
			}
			set
			{
				if (this._RequiresPurchasing == value)
				{
					return;
				}
				this._RequiresPurchasing = value;
				this.RaisePropertyChanged("RequiresPurchasing", this.PropertyChanged);
			}
		}

		/// <summary>
		/// Unlike the stored properties, this setter has no equality check, so every assignment
		/// raises PropertyChanged, even with the same value. The event name comes from the lambda
		/// rather than a string literal.
		/// </summary>
		[Ignore]
		public SlotState SlotState
		{
			get
			{
				return this._SlotState;
			}
			set
			{
				this._SlotState = value;
				this.RaisePropertyChanged<SlotState>(() => this.SlotState, this.PropertyChanged);
			}
		}

		/// <summary>
		/// A linked object kept in memory only; the Set* methods never fill it.
		/// </summary>
		[Ignore]
		public Slot Slot { get; set; }

		/// <summary>
		/// True for None and Empty; every other SlotState counts as occupied.
		/// </summary>
		[Ignore]
		public bool IsEmpty
		{
			get
			{
				return SlotState == SlotState.None || SlotState == SlotState.Empty;
			}
		}
	}
}
