/*
 * Holds one saved row per special deal: how many the player bought, how often and when it was last
 * seen, and a stop time. Values arrive in two ways. A loader calls SetInt or SetDateTime with a
 * property name, which writes the backing field directly and raises nothing. Game code instead
 * goes through the properties, whose setters skip unchanged values and otherwise raise
 * PropertyChanged for every column except the key. SQLite-net maps the properties to the
 * user_special_deal table through the Column and PrimaryKey attributes.
 */
using System;
using SQLite;
using EvdaFen.Data;
using System.Diagnostics;
using System.ComponentModel;

namespace SellaZo.Models.DB
{
	[Table("user_special_deal")]
	public class UserSpecialDeal : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region PropertyChanged Event Handling
	
		/// <summary>
		/// The field target puts the attribute on the event's generated backing field, which hides
		/// the subscriber list from the debugger's variable view.
		/// </summary>
		[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public event PropertyChangedEventHandler PropertyChanged;
		
		#endregion
		
		#region Fields

		private int _SpecialDealId;
		
		private int _BoughtQty;
		
		private int _TotalSeen;
		
		/// <summary>
		/// Both DateTime fields start at DateTime.MinValue until a value is loaded or set, so a
		/// deal that was never seen reads as MinValue.
		/// </summary>
		private DateTime _LastSeenDate;
		
		private DateTime _StopDateTime;
		
		#endregion
		
		#region Constructor
		
		public UserSpecialDeal()
		{

		}
		
		#endregion
		
		#region IDataSetter Implementation
		
		/// <summary>
		/// Keys are the property names, not the snake_case column names: "SpecialDealId" is
		/// handled, but "special_deal_id" matches no case and is dropped without error.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "SpecialDealId":
				// Like every typed setter here, this bypasses the property, so filling a record
				// from storage fires no PropertyChanged.
				this._SpecialDealId = value;
				break;
			
			case "BoughtQty":
				this._BoughtQty = value;
				break;
			
			case "TotalSeen":
				this._TotalSeen = value;
				break;
			
			}
		}
		
		/// <summary>
		/// This empty switch, and the empty switches in the typed setters below, means a value of
		/// that type is dropped for every column name.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetDouble(string columnName, double value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetBool(string columnName, bool value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
			{
			case "LastSeenDate":
				this._LastSeenDate = value;
				break;
			
			case "StopDateTime":
				this._StopDateTime = value;
				break;
			
			}
		}
		
		public virtual void SetByte(string columnName, byte value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetSByte(string columnName, sbyte value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetInt16(string columnName, short value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetUInt16(string columnName, ushort value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetUInt32(string columnName, uint value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetLong(string columnName, long value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetDecimal(string columnName, decimal value)
		{
			switch (columnName)
			{
			}
		}
		
		public virtual void SetByteArray(string columnName, byte[] value)
		{
			switch (columnName)
			{
			}
		}
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// The key setter stores a new id without raising PropertyChanged, unlike the other
		/// columns.
		/// </summary>
		[Column("special_deal_id"), PrimaryKey]
		public int SpecialDealId
		{
			get
			{
				return this._SpecialDealId;
			}
			set
			{
				if (this._SpecialDealId == value)
					return;
				
				this._SpecialDealId = value;
			}
		}
		
		[Column("bought_qty")]
		public int BoughtQty
		{
			get
			{
				return this._BoughtQty;
			}
			set
			{
				// The equality guard keeps a repeated assignment, such as setting BoughtQty from 2
				// to 2, from raising a notification.
				if (this._BoughtQty == value)
					return;
				
				this._BoughtQty = value;
				this.RaisePropertyChanged("BoughtQty", this.PropertyChanged);
			}
		}
		
		[Column("total_seen")]
		public int TotalSeen
		{
			get
			{
				return this._TotalSeen;
			}
			set
			{
				if (this._TotalSeen == value)
					return;
				
				this._TotalSeen = value;
				this.RaisePropertyChanged("TotalSeen", this.PropertyChanged);
			}
		}
		
		[Column("last_seen_date")]
		public DateTime LastSeenDate
		{
			get
			{
				return this._LastSeenDate;
			}
			set
			{
				if (this._LastSeenDate == value)
					return;
				
				this._LastSeenDate = value;
				this.RaisePropertyChanged("LastSeenDate", this.PropertyChanged);
			}
		}
		
		[Column("stop_date_time")]
		public DateTime StopDateTime
		{
			get
			{
				return this._StopDateTime;
			}
			set
			{
				if (this._StopDateTime == value)
					return;
				
				this._StopDateTime = value;
				this.RaisePropertyChanged("StopDateTime", this.PropertyChanged);
			}
		}
		
		#endregion
	}
}
