/*
 * Stores one reward entry granted at a VIP level: item type text, an item id and a quantity. The
 * table is user_vip_reward_item with an auto-incremented key, so several rows can share a level.
 * Set methods fill fields during loading without events, and property setters raise
 * PropertyChanged only on a real change. The two obsolete static methods forward to
 * UserUnlockItem's converters and hold no logic of their own.
 */
using System;
using SQLite;
using EvdaFen.Data;
using System.Diagnostics;
using System.ComponentModel;

namespace SellaZo.Models.DB
{
	[Table("user_vip_reward_item")]
	public class UserVIPRewardItem : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region PropertyChanged Event Handling
	
		[field: DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		
		#region Fields
	
		private int _UserVIPRewardItemId;
		
		private int _VIPLevel;
		
		/// <summary>
		/// Within this class ItemType is free text; nothing here ties it to the UserUnlockItem type
		/// constants, though the obsolete helpers convert with them.
		/// </summary>
		private string _ItemType;
		
		private int _ItemId;
		
		private int _ItemQuantity;
		
		#endregion
		
		#region Constructor
		
		public UserVIPRewardItem()
		{

		}
		
		#endregion
		
		#region IDataSetter Implementation
		
		/// <summary>
		/// Four int columns load here under their property names; any other name, including the
		/// snake_case column names, is ignored.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "UserVIPRewardItemId":
				this._UserVIPRewardItemId = value;
				break;
			
			case "VIPLevel":
				this._VIPLevel = value;
				break;
			
			case "ItemId":
				this._ItemId = value;
				break;
			
			case "ItemQuantity":
				this._ItemQuantity = value;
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
		
		/// <summary>
		/// ItemType is the only string column; the loaded text is stored without checking it
		/// against any known type.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "ItemType":
				this._ItemType = value;
				break;
			
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
			{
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
		/// SQLite-net fills the key on insert under AutoIncrement, and setting it raises nothing.
		/// </summary>
		[Column("user_vip_reward_item_id"), PrimaryKey, AutoIncrement]
		public int UserVIPRewardItemId
		{
			get
			{
				return this._UserVIPRewardItemId;
			}
			set
			{
				if (this._UserVIPRewardItemId == value)
					return;
				
				this._UserVIPRewardItemId = value;
			}
		}
		
		[Column("vip_level")]
		public int VIPLevel
		{
			get
			{
				return this._VIPLevel;
			}
			set
			{
				// As with the other columns, assigning the current level again returns early and
				// raises no PropertyChanged.
				if (this._VIPLevel == value)
					return;
				
				this._VIPLevel = value;
				this.RaisePropertyChanged("VIPLevel", this.PropertyChanged);
			}
		}
		
		[Column("item_type")]
		public string ItemType
		{
			get
			{
				return this._ItemType;
			}
			set
			{
				if (this._ItemType == value)
					return;
				
				this._ItemType = value;
				this.RaisePropertyChanged("ItemType", this.PropertyChanged);
			}
		}
		
		[Column("item_id")]
		public int ItemId
		{
			get
			{
				return this._ItemId;
			}
			set
			{
				if (this._ItemId == value)
					return;
				
				this._ItemId = value;
				this.RaisePropertyChanged("ItemId", this.PropertyChanged);
			}
		}
		
		[Column("item_quantity")]
		public int ItemQuantity
		{
			get
			{
				return this._ItemQuantity;
			}
			set
			{
				if (this._ItemQuantity == value)
					return;
				
				this._ItemQuantity = value;
				this.RaisePropertyChanged("ItemQuantity", this.PropertyChanged);
			}
		}
		
		#endregion

		#region Deprecated Methods
		/// <summary>
		/// This delegates entirely to UserUnlockItem.GetUnlockType, so both give the same string;
		/// for example Furniture gives "furniture" and any unlisted value gives "none".
		/// </summary>
		[Obsolete]
		public static string GetUnlockType(UnlockTypeEnum unlockType)
		{
			return UserUnlockItem.GetUnlockType(unlockType);
		}

		/// <summary>
		/// The reverse map is forwarded the same way, so null or unknown text still returns
		/// NotSpecified.
		/// </summary>
		[Obsolete]
		public static UnlockTypeEnum GetUnlockTypeEnum(string unlockType)
		{
			return UserUnlockItem.GetUnlockTypeEnum(unlockType);
		}

		#endregion
	}
}
