/*
 * Tracks a quest's progress: a state string drawn from the constants at the end, an end time and
 * the last update time, keyed by quest id. Loading goes through the Set* methods into fields
 * without events, while the property setters raise PropertyChanged on a real change.
 * UpdateLastUpdateGameTime stamps the current UTC time and then calls Save on the record.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("user_quest")]
	public class UserQuest : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		private int _QuestId;

		private string _State;

		private DateTime _EndTime;

		/// <summary>
		/// Set in UTC by UpdateLastUpdateGameTime; a value loaded through SetDateTime keeps
		/// whatever Kind the loader passes in.
		/// </summary>
		private DateTime _LastUpdateGameTime;

		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "QuestId":
				this._QuestId = value;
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
		/// Fills both date columns by name; other names fall through with no effect.
		/// </summary>
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
			{
			case "EndTime":
				this._EndTime = value;
				break;
			case "LastUpdateGameTime":
				this._LastUpdateGameTime = value;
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
		[Column("quest_id")]
		public int QuestId
		{
			get
			{
				return this._QuestId;
			}
			set
			{
				if (this._QuestId == value)
				{
					return;
				}
				this._QuestId = value;
			}
		}

		/// <summary>
		/// Indexed for lookups by state. The constants below are the expected values, though any
		/// string is accepted.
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
		/// Equality ignores DateTime Kind, so only a change in ticks raises the event.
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

		[Column("last_update_game_time")]
		public DateTime LastUpdateGameTime
		{
			get
			{
				return this._LastUpdateGameTime;
			}
			set
			{
				if (this._LastUpdateGameTime == value)
				{
					return;
				}
				this._LastUpdateGameTime = value;
				this.RaisePropertyChanged("LastUpdateGameTime", this.PropertyChanged);
			}
		}

		/// <summary>
		/// The property setter runs first, so listeners hear of the new time before Save is called.
		/// A repeat call within the same tick skips the event but still calls Save.
		/// </summary>
		public void UpdateLastUpdateGameTime()
		{
			this.LastUpdateGameTime = DateTime.UtcNow;
			this.Save();
		}

		/// <summary>
		/// Values written to State; being const, they are fixed at compile time into any code that
		/// reads them.
		/// </summary>
		public const string NewQuest = "new_quest";

		public const string Started = "started";

		public const string Finished = "finished";

		public const string Rewarded = "rewarded";

		public const string FinishWithoutStart = "finish_without_start";

		public const string Outdated = "outdated";
	}
}
