/*
 * Records that a character unlock, given by its unlock id, is held, with an integer state, a
 * boutique id and an end time for the current state. Rows take their id from SQLite-net's
 * AutoIncrement key, so nothing here stops one unlock id from appearing in several rows; unlock_id
 * is indexed for lookup. The three Update methods each set one property, which raises
 * PropertyChanged when the value differs. Each then calls Save, even when the value was unchanged.
 */
using System;
using SQLite;
using EvdaFen.Data;
using System.Diagnostics;
using System.ComponentModel;

namespace SellaZo.Models.DB
{
	[Table("user_unlock_character")]
	public class UserUnlockCharacter : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		/// <summary>
		/// Values of State: 1 (the default of UpdateState) lets the character come to the shop,
		/// 2 is given to characters that start deactivated.
		/// </summary>
		public const int ACTIVATED = 1;
		public const int DEACTIVATED = 2;

		public enum UNLOCK_STATE_ENUM
		{
			ACTIVATED_1 = ACTIVATED,
			DEACTIVATED_2 = DEACTIVATED,
		}

		public enum StateEnum
		{
			Unlocked = ACTIVATED,
			Deactivated = DEACTIVATED,
		}

		#region PropertyChanged Event Handling
	
		[field: DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public event PropertyChangedEventHandler PropertyChanged;
		
		#endregion
		
		#region Fields
	
		private int _UserUnlockCharacterId;
		
		private int _UnlockId;

		/// <summary>
		/// State is an int here, unlike the string state used for tasks; UpdateState writes 1
		/// unless told otherwise.
		/// </summary>
		private int _State;
		
		private int _BoutiqueId;

		private DateTime _StateEndDate;
		
		#endregion
		
		#region Constructor
		
		public UserUnlockCharacter()
		{

		}
		
		#endregion
		
		#region IDataSetter Implementation
		
		/// <summary>
		/// Keys are property names such as "UnlockId", and any unlisted name is ignored; these
		/// writes raise no notifications.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "UserUnlockCharacterId":
				this._UserUnlockCharacterId = value;
				break;
			
			case "UnlockId":
				this._UnlockId = value;
				break;
			
			case "State":
				this._State = value;
				break;
			
			case "BoutiqueId":
				this._BoutiqueId = value;
				break;
			
			}
		}
		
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
			case "StateEndDate":
				this._StateEndDate = value;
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
		/// With AutoIncrement, SQLite-net gives a new row its id on insert, and this setter raises
		/// nothing when that id is assigned.
		/// </summary>
		[Column("user_unlock_character_id"), PrimaryKey, AutoIncrement]
		public int UserUnlockCharacterId
		{
			get
			{
				return this._UserUnlockCharacterId;
			}
			set
			{
				if (this._UserUnlockCharacterId == value)
					return;
				
				this._UserUnlockCharacterId = value;
			}
		}
		
		[Column("unlock_id"), Indexed]
		public int UnlockId
		{
			get
			{
				return this._UnlockId;
			}
			set
			{
				if (this._UnlockId == value)
					return;
				
				this._UnlockId = value;
				this.RaisePropertyChanged("UnlockId", this.PropertyChanged);
			}
		}

		[Column("state")]
		public int State
		{
			get
			{
				return this._State;
			}
			set
			{
				if (this._State == value)
					return;

				this._State = value;
				this.RaisePropertyChanged("State", this.PropertyChanged);
			}
		}

		[Column("boutique_id")]
		public int BoutiqueId
		{
			get
			{
				return this._BoutiqueId;
			}
			set
			{
				if (this._BoutiqueId == value)
					return;
				
				this._BoutiqueId = value;
				this.RaisePropertyChanged("BoutiqueId", this.PropertyChanged);
			}
		}

		[Column("state_end_date")]
		public DateTime StateEndDate
		{
			get
			{
				return this._StateEndDate;
			}
			set
			{
				if (this._StateEndDate == value)
					return;

				this._StateEndDate = value;
				this.RaisePropertyChanged("StateEndDate", this.PropertyChanged);
			}
		}

		#endregion

		
		#region Public Method
		
		/// <summary>
		/// A call with no argument sets State to 1. Save runs after the setter, so it sees the new
		/// value, and it runs whether or not State changed.
		/// </summary>
		public void UpdateState(int state = 1)
		{
			this.State = state;
			this.Save();
		}

		/// <summary>
		/// The default lets a bare call reset BoutiqueId to 0, for example from 4 to 0, and then
		/// save the row.
		/// </summary>
		public void UpdateBoutiqueId(int boutiqueId = 0)
		{
			this.BoutiqueId = boutiqueId;
			this.Save();
		}

		/// <summary>
		/// There is no default here, and nothing converts the value to UTC, so the caller's time
		/// and its Kind are kept as given.
		/// </summary>
		public void UpdateStateEndDate(DateTime stateEndDate)
		{
			this.StateEndDate = stateEndDate;
			this.Save();
		}

		#endregion
	}
}
