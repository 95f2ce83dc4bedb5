/*
 * Tracks each unlocked thing of an item-like kind, such as furniture, wallpaper, poses or
 * expressions, as a row in user_unlock_item holding type text and an unlock id. Each row also
 * keeps times of last use in dress-up and order decorating, plus contest submission history. The
 * string constants are the stored type values, and GetUnlockType and GetUnlockTypeEnum translate
 * between them and UnlockTypeEnum. Loaders fill fields through the Set methods without
 * notifications. Game code uses the property setters, which raise PropertyChanged on real changes,
 * and the Update and Reset methods, which stamp DateTime.UtcNow or adjust counters and then call
 * Save.
 */
using System;
using SQLite;
using EvdaFen.Data;
using System.Diagnostics;
using System.ComponentModel;

namespace SellaZo.Models.DB
{
	[Table("user_unlock_item")]
	public class UserUnlockItem : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region PropertyChanged Event Handling
	
		[field: DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public event PropertyChangedEventHandler PropertyChanged;
		
		#endregion
		
		#region Const
	
		/// <summary>
		/// NotSpecified is the fallback that both converters produce, and its text "none" maps back
		/// to UnlockTypeEnum.NotSpecified through the final return.
		/// </summary>
		public const string NotSpecified = "none";
		
		public const string Furniture = "furniture";
		
		public const string Wallpaper = "wallpaper";
		
		public const string FloorTile = "floor_tile";
		
		public const string Item = "item";

		public const string Prop = "prop";

		public const string Pose = "pose";

		public const string Occasion = "occasion";

		public const string Expression = "expression";

		#endregion
		
		#region Fields
	
		private int _UserUnlockItemId;
		
		private string _UnlockType;
		
		private int _UnlockId;
		
		/// <summary>
		/// These three times stay at DateTime.MinValue until first set, and ResetSubmitedGameTime
		/// returns the submission time to that same value.
		/// </summary>
		private DateTime _DressupLastUpdateGameTime;
		
		private DateTime _OrderDecorateLastUpdateGameTime;
		
		private DateTime _LastSubmitedGameTime;
		
		/// <summary>
		/// Within this class, only UpdateSubmitedGameTimeAndCount changes SubmitedCount, and
		/// ResetSubmitedGameTime leaves it alone.
		/// </summary>
		private int _SubmitedCount;
		
		private int _LastSubmitedContestId;

		#endregion
		
		#region Constructor
		
		public UserUnlockItem()
		{

		}
		
		#endregion
		
		#region IDataSetter Implementation
		
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "UserUnlockItemId":
				this._UserUnlockItemId = value;
				break;
			
			case "UnlockId":
				this._UnlockId = value;
				break;
			
			case "SubmitedCount":
				this._SubmitedCount = value;
				break;
			
			case "LastSubmitedContestId":
				this._LastSubmitedContestId = value;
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
		/// The loaded type text is kept as is; an unrecognised value survives here and only becomes
		/// NotSpecified when passed to GetUnlockTypeEnum.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "UnlockType":
				this._UnlockType = value;
				break;
			
			}
		}
		
		/// <summary>
		/// Three DateTime columns load through this setter, and a name not listed leaves the
		/// current value untouched.
		/// </summary>
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
			{
			case "DressupLastUpdateGameTime":
				this._DressupLastUpdateGameTime = value;
				break;
			
			case "OrderDecorateLastUpdateGameTime":
				this._OrderDecorateLastUpdateGameTime = value;
				break;
			
			case "LastSubmitedGameTime":
				this._LastSubmitedGameTime = value;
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
		/// SQLite-net assigns this id on insert, and changing it later raises no notification.
		/// </summary>
		[Column("user_unlock_item_id"), PrimaryKey, AutoIncrement]
		public int UserUnlockItemId
		{
			get
			{
				return this._UserUnlockItemId;
			}
			set
			{
				if (this._UserUnlockItemId == value)
					return;
				
				this._UserUnlockItemId = value;
			}
		}
		
		/// <summary>
		/// unlock_type is indexed while unlock_id is not, so among these columns only type filters
		/// are backed by an index.
		/// </summary>
		[Column("unlock_type"), Indexed]
		public string UnlockType
		{
			get
			{
				return this._UnlockType;
			}
			set
			{
				if (this._UnlockType == value)
					return;
				
				this._UnlockType = value;
				this.RaisePropertyChanged("UnlockType", this.PropertyChanged);
			}
		}
		
		[Column("unlock_id")]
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
		
		[Column("dressup_last_update_game_time")]
		public DateTime DressupLastUpdateGameTime
		{
			get
			{
				return this._DressupLastUpdateGameTime;
			}
			set
			{
				if (this._DressupLastUpdateGameTime == value)
					return;
				
				this._DressupLastUpdateGameTime = value;
				this.RaisePropertyChanged("DressupLastUpdateGameTime", this.PropertyChanged);
			}
		}
		
		[Column("order_decorate_last_update_game_time")]
		public DateTime OrderDecorateLastUpdateGameTime
		{
			get
			{
				return this._OrderDecorateLastUpdateGameTime;
			}
			set
			{
				if (this._OrderDecorateLastUpdateGameTime == value)
					return;
				
				this._OrderDecorateLastUpdateGameTime = value;
				this.RaisePropertyChanged("OrderDecorateLastUpdateGameTime", this.PropertyChanged);
			}
		}
		
		[Column("last_submited_game_time")]
		public DateTime LastSubmitedGameTime
		{
			get
			{
				return this._LastSubmitedGameTime;
			}
			set
			{
				if (this._LastSubmitedGameTime == value)
					return;
				
				this._LastSubmitedGameTime = value;
				this.RaisePropertyChanged("LastSubmitedGameTime", this.PropertyChanged);
			}
		}

		[Column("submited_count")]
		public int SubmitedCount
		{
			get
			{
				return this._SubmitedCount;
			}
			set
			{
				if (this._SubmitedCount == value)
					return;
				
				this._SubmitedCount = value;
				this.RaisePropertyChanged("SubmitedCount", this.PropertyChanged);
			}
		}

		[Column("last_submited_contest_id")]
		public int LastSubmitedContestId
		{
			get
			{
				return this._LastSubmitedContestId;
			}
			set
			{
				if (this._LastSubmitedContestId == value)
					return;
				
				this._LastSubmitedContestId = value;
				this.RaisePropertyChanged("LastSubmitedContestId", this.PropertyChanged);
			}
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Maps each named enum member to its stored constant, so UnlockTypeEnum.Pose gives "pose".
		/// Any other value, NotSpecified included, falls to the default and yields "none".
		/// </summary>
		public static string GetUnlockType(UnlockTypeEnum unlockType)
		{
			switch (unlockType)
			{
			case UnlockTypeEnum.Furniture:
				return UserUnlockItem.Furniture;
			case UnlockTypeEnum.Wallpaper:
				return UserUnlockItem.Wallpaper;
			case UnlockTypeEnum.FloorTile:
				return UserUnlockItem.FloorTile;
			case UnlockTypeEnum.Item:
				return UserUnlockItem.Item;
			case UnlockTypeEnum.Prop:
				return UserUnlockItem.Prop;
			case UnlockTypeEnum.Pose:
				return UserUnlockItem.Pose;
			case UnlockTypeEnum.Occasion:
				return UserUnlockItem.Occasion;
			case UnlockTypeEnum.Expression:
				return UserUnlockItem.Expression;
			default:
				return UserUnlockItem.NotSpecified;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so text such as "Pose" with a capital letter
		/// matches no case; the null check sends null straight to the final return.
		/// </summary>
		public static UnlockTypeEnum GetUnlockTypeEnum(string unlockType)
		{
			if (unlockType != null)
			{
				switch (unlockType)
				{
				case UserUnlockItem.Furniture:
					return UnlockTypeEnum.Furniture;
				case UserUnlockItem.Wallpaper:
					return UnlockTypeEnum.Wallpaper;
				case UserUnlockItem.FloorTile:
					return UnlockTypeEnum.FloorTile;
				case UserUnlockItem.Item:
					return UnlockTypeEnum.Item;
				case UserUnlockItem.Prop:
					return UnlockTypeEnum.Prop;
				case UserUnlockItem.Pose:
					return UnlockTypeEnum.Pose;
				case UserUnlockItem.Occasion:
					return UnlockTypeEnum.Occasion;
				case UserUnlockItem.Expression:
					return UnlockTypeEnum.Expression;
				}
			}

			// This is reached for null, "none" and any unknown text. A round trip through
			// GetUnlockType and back therefore returns the same member for the eight listed types
			// and NotSpecified for everything else.
			return UnlockTypeEnum.NotSpecified;
		}
		
		#endregion
		
		#region Public Methods

			/// <summary>
			/// The stamp is taken with DateTime.UtcNow, so it does not depend on the device's time
			/// zone; Save follows the setter.
			/// </summary>
			public void UpdateDressupLastUpdateGameTime()
		{
			this.DressupLastUpdateGameTime = DateTime.UtcNow;
			this.Save();
		}
		
		public void UpdateOrderDecorateLastUpdateGameTime()
		{
			this.OrderDecorateLastUpdateGameTime = DateTime.UtcNow;
			this.Save();
		}

		/// <summary>
		/// Three setters run before one Save. For example, with SubmitedCount 2 and contestId 7,
		/// the row ends with count 3, contest 7 and the current UTC time, raising up to three
		/// PropertyChanged events. The count rises even when contestId equals
		/// LastSubmitedContestId.
		/// </summary>
		public void UpdateSubmitedGameTimeAndCount(int contestId)
		{
			this.LastSubmitedGameTime = DateTime.UtcNow;
			this.SubmitedCount += 1;
			this.LastSubmitedContestId = contestId;
			this.Save();
		}

		/// <summary>
		/// Only the time goes back to MinValue, which matches a record that was never submitted;
		/// SubmitedCount and LastSubmitedContestId keep their values.
		/// </summary>
		public void ResetSubmitedGameTime()
		{
			this.LastSubmitedGameTime = DateTime.MinValue;
			this.Save();
		}
		
		
		#endregion
	}
}
