/*
 * Maps a row of the user_data SQLite table onto an object that reports its own changes, with two
 * write paths into the same private fields. The public properties carry the SQL names in their
 * Column attributes and call RaisePropertyChanged when a value actually differs. The IDataSetter
 * methods take a property name and a typed value, then write the field directly and raise nothing.
 * Two properties marked Ignore exist only in memory and have no case in any Set method.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SellaZo.Models.DB
{
	using EvdaFen.Data;
	using SQLite;

	[Table("user_data")]
	public class UserData : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		/// <summary>
		/// The Set methods and the property setters both write these fields, and the getters read
		/// them. A value stored either way is therefore visible through the property.
		/// </summary>
		private int _UserId;
		private int _UserCoin;
		private int _UserGem;
		private int _UserXp;
		private int _UserLevel;
		private int _UserVIPPt;
		private int _UserVIPLevel;
		private float _GameTime;
		private DateTime _SignOutTime;
		private bool _IsFirstLaunch;
		private int _UserKey;
		private int _UserMaxKey;
		private string _DeviceId;
		private int _UserTicket;
		private DateTime _NextMysteryBoxDate;
		private DateTime _NextVoteTicketDate;
		private DateTime _NextCleanupTicketDate;
		private DateTime _NextSpendGemTicketDate;
		private int _MysteryBoxPick;
		private string _PreviousVersion;
		private int _SuccessfulAssistCount;
		private bool _IsCheating;
		private int _UserContestCount;

		/// <summary>
		/// Leaves every field at its default: 0, false, null strings and DateTime.MinValue. The
		/// SQLite mapper and other callers can create an instance through it before any Set call.
		/// </summary>
		public UserData() {}

		/// <summary>
		/// Matches columnName against property names, not SQL column names, so "UserVIP_Pt" is
		/// accepted and "user_vip_pt" falls through. An unknown name, null included, matches no
		/// case and is ignored without error. The field is written directly, so no PropertyChanged
		/// fires even when the value differs.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch(columnName)
			{
				case "UserId":
					_UserId = value; 
					break;
				case "UserCoin":
					_UserCoin = value; 
					break;
				case "UserGem":
					_UserGem = value; 
					break;
				case "UserXp":
					_UserXp = value; 
					break;
				case "UserLevel":
					_UserLevel = value; 
					break;
				case "UserKey":
					_UserKey = value; 
					break;
				case "UserMaxKey":
					_UserMaxKey = value; 
					break;
				case "UserVIP_Pt":
					_UserVIPPt = value; 
					break;
				case "UserVIP_Level":
					_UserVIPLevel = value; 
					break;
				case "UserTicket":
					_UserTicket = value; 
					break;
				case "MysteryBoxPick":
					_MysteryBoxPick = value; 
					break;
				case "SuccessfulAssistCount":
					_SuccessfulAssistCount = value; 
					break;
			}
		}

		/// <summary>
		/// GameTime is the only float field; every other name is ignored.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			switch(columnName)
			{
				case "GameTime":
					_GameTime = value; 
					break;
			}
		}

		/// <summary>
		/// No field has type double, so the switch is empty and every call returns without effect;
		/// the method still satisfies IDataSetter.
		/// </summary>
		public virtual void SetDouble(string columnName, double value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetBool(string columnName, bool value)
		{
			switch(columnName)
			{
				case "IsFirstLaunch":
					_IsFirstLaunch = value; 
					break;
			}
		}

		public virtual void SetString(string columnName, string value)
		{
			switch(columnName)
			{
				case "PreviousVersion":
					_PreviousVersion = value; 
					break;
				case "DeviceId":
					_DeviceId = value; 
					break;
			}
		}

		/// <summary>
		/// Values are stored as given, Kind included; nothing here converts to or from UTC.
		/// </summary>
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch(columnName)
			{
				case "SignOutTime":
					_SignOutTime = value; 
					break;
				case "NextMysteryBoxDate":
					_NextMysteryBoxDate = value; 
					break;
				case "NextVoteTicketDate":
					_NextVoteTicketDate = value; 
					break;
				case "NextCleanupTicketDate":
					_NextCleanupTicketDate = value; 
					break;
				case "NextSpendGemTicketDate":
					_NextSpendGemTicketDate = value; 
					break;
			}
		}

		/// <summary>
		/// SetByte through SetByteArray have the same empty shape as SetDouble, because no field
		/// has these types.
		/// </summary>
		public virtual void SetByte(string columnName, byte value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetSByte(string columnName, sbyte value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetInt16(string columnName, short value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetUInt16(string columnName, ushort value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetUInt32(string columnName, uint value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetLong(string columnName, long value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetDecimal(string columnName, decimal value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetByteArray(string columnName, byte[] value)
		{
			switch(columnName)
			{
			}
		}

		/// <summary>
		/// Only property setters raise this event, never the Set methods, so subscribers miss
		/// changes made through IDataSetter.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The auto-increment key is assigned by the database on insert. Its setter updates the
		/// field but raises no PropertyChanged, unlike every other mapped property here.
		/// </summary>
		[PrimaryKey, AutoIncrement, Column("user_id")]
		public int UserId
		{
			get { return _UserId; }
			set
			{
				if (_UserId != value)
				{
					_UserId = value;
				}
			}
		}

		[Column("user_coin")]
		public int UserCoin
		{
			get { return _UserCoin; }
			set
			{
				if (_UserCoin != value)
				{
					_UserCoin = value;
					// Writing the same value skips the event: going from 50 to 50 raises nothing,
					// and going from 50 to 60 raises "UserCoin" once.
					this.RaisePropertyChanged("UserCoin", this.PropertyChanged);
				}
			}
		}

		[Column("user_gem")]
		public int UserGem
		{
			get { return _UserGem; }
			set
			{
				if (_UserGem != value)
				{
					_UserGem = value;
					this.RaisePropertyChanged("UserGem", this.PropertyChanged);
				}
			}
		}

		[Column("user_xp")]
		public int UserXp
		{
			get { return _UserXp; }
			set
			{
				if (_UserXp != value)
				{
					_UserXp = value;
					this.RaisePropertyChanged("UserXp", this.PropertyChanged);
				}
			}
		}

		[Column("user_level")]
		public int UserLevel
		{
			get { return _UserLevel; }
			set
			{
				if (_UserLevel != value)
				{
					_UserLevel = value;
					this.RaisePropertyChanged("UserLevel", this.PropertyChanged);
				}
			}
		}

		[Column("user_vip_pt")]
		public int UserVIP_Pt
		{
			get { return _UserVIPPt; }
			set
			{
				if (_UserVIPPt != value)
				{
					_UserVIPPt = value;
					this.RaisePropertyChanged("UserVIP_Pt", this.PropertyChanged);
				}
			}
		}

		[Column("user_vip_level")]
		public int UserVIP_Level
		{
			get { return _UserVIPLevel; }
			set
			{
				if (_UserVIPLevel != value)
				{
					_UserVIPLevel = value;
					this.RaisePropertyChanged("UserVIP_Level", this.PropertyChanged);
				}
			}
		}

		[Column("game_time")]
		public float GameTime
		{
			get { return _GameTime; }
			set
			{
				// Float != treats NaN as unequal to itself, so assigning NaN while GameTime is
				// already NaN still raises PropertyChanged.
				if (_GameTime != value)
				{
					_GameTime = value;
					this.RaisePropertyChanged("GameTime", this.PropertyChanged);
				}
			}
		}

		[Column("sign_out_time")]
		public DateTime SignOutTime
		{
			get { return _SignOutTime; }
			set
			{
				// DateTime equality compares ticks and ignores Kind. Assigning a Utc value with
				// the same ticks as a stored Local value therefore keeps the old Kind and raises
				// nothing.
				if (_SignOutTime != value)
				{
					_SignOutTime = value;
					this.RaisePropertyChanged("SignOutTime", this.PropertyChanged);
				}
			}
		}

		[Column("is_first_launch")]
		public bool IsFirstLaunch
		{
			get { return _IsFirstLaunch; }
			set
			{
				if (_IsFirstLaunch != value)
				{
					_IsFirstLaunch = value;
					this.RaisePropertyChanged("IsFirstLaunch", this.PropertyChanged);
				}
			}
		}

		[Column("user_key")]
		public int UserKey
		{
			get { return _UserKey; }
			set
			{
				if (_UserKey != value)
				{
					_UserKey = value;
					this.RaisePropertyChanged("UserKey", this.PropertyChanged);
				}
			}
		}

		[Column("user_max_key")]
		public int UserMaxKey
		{
			get { return _UserMaxKey; }
			set
			{
				if (_UserMaxKey != value)
				{
					_UserMaxKey = value;
					this.RaisePropertyChanged("UserMaxKey", this.PropertyChanged);
				}
			}
		}

		[Column("device_id")]
		public string DeviceId
		{
			get { return _DeviceId; }
			set
			{
				// String != compares contents, so an equal string from another source is a no-op,
				// while null to non-null counts as a change.
				if (_DeviceId != value)
				{
					_DeviceId = value;
					this.RaisePropertyChanged("DeviceId", this.PropertyChanged);
				}
			}
		}

		[Column("user_ticket")]
		public int UserTicket
		{
			get { return _UserTicket; }
			set
			{
				if (_UserTicket != value)
				{
					_UserTicket = value;
					this.RaisePropertyChanged("UserTicket", this.PropertyChanged);
				}
			}
		}

		[Column("next_mystery_box_date")]
		public DateTime NextMysteryBoxDate
		{
			get { return _NextMysteryBoxDate; }
			set
			{
				if (_NextMysteryBoxDate != value)
				{
					_NextMysteryBoxDate = value;
					this.RaisePropertyChanged("NextMysteryBoxDate", this.PropertyChanged);
				}
			}
		}

		[Column("next_vote_ticket_date")]
		public DateTime NextVoteTicketDate
		{
			get { return _NextVoteTicketDate; }
			set
			{
				if (_NextVoteTicketDate != value)
				{
					_NextVoteTicketDate = value;
					this.RaisePropertyChanged("NextVoteTicketDate", this.PropertyChanged);
				}
			}
		}

		[Column("next_clean_up_ticket_date")]
		public DateTime NextCleanupTicketDate
		{
			get { return _NextCleanupTicketDate; }
			set
			{
				if (_NextCleanupTicketDate != value)
				{
					_NextCleanupTicketDate = value;
					this.RaisePropertyChanged("NextCleanupTicketDate", this.PropertyChanged);
				}
			}
		}

		[Column("next_spend_gem_ticket_date")]
		public DateTime NextSpendGemTicketDate
		{
			get { return _NextSpendGemTicketDate; }
			set
			{
				if (_NextSpendGemTicketDate != value)
				{
					_NextSpendGemTicketDate = value;
					this.RaisePropertyChanged("NextSpendGemTicketDate", this.PropertyChanged);
				}
			}
		}

		[Column("mystery_box_pick")]
		public int MysteryBoxPick
		{
			get { return _MysteryBoxPick; }
			set
			{
				if (_MysteryBoxPick != value)
				{
					_MysteryBoxPick = value;
					this.RaisePropertyChanged("MysteryBoxPick", this.PropertyChanged);
				}
			}
		}

		[Column("previous_version")]
		public string PreviousVersion
		{
			get { return _PreviousVersion; }
			set
			{
				if (_PreviousVersion != value)
				{
					_PreviousVersion = value;
					this.RaisePropertyChanged("PreviousVersion", this.PropertyChanged);
				}
			}
		}

		[Column("successful_assist_count")]
		public int SuccessfulAssistCount
		{
			get { return _SuccessfulAssistCount; }
			set
			{
				if (_SuccessfulAssistCount != value)
				{
					_SuccessfulAssistCount = value;
					this.RaisePropertyChanged("SuccessfulAssistCount", this.PropertyChanged);
				}
			}
		}

		/// <summary>
		/// Ignore keeps this out of the table, so a loaded instance starts at false and the value
		/// is not stored with the row.
		/// </summary>
		[Ignore]
		public bool IsCheating
		{
			get { return _IsCheating; }
			set
			{
				if (_IsCheating != value)
				{
					_IsCheating = value;
					// Passing the property as a lambda rather than a string literal means a rename
					// is checked by the compiler.
					this.RaisePropertyChanged(() => this.IsCheating, this.PropertyChanged);
				}
			}
		}

		/// <summary>
		/// This property is also marked Ignore and has no SetInt case. Like IsCheating, it holds 0
		/// until code sets the property.
		/// </summary>
		[Ignore]
		public int UserContestCount
		{
			get { return _UserContestCount; }
			set
			{
				if (_UserContestCount != value)
				{
					_UserContestCount = value;
					this.RaisePropertyChanged(() => this.UserContestCount, this.PropertyChanged);
				}
			}
		}
	}
}
