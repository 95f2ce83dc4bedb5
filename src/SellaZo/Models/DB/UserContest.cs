/*
 * Maps one user_contest row holding vote and submission counts, a submitted path, a rewarded flag
 * as an int, Ranking and TotalUser, two last-update ints, a server record id and a meta string.
 * Unlike the other rows, its key ContestId has no AutoIncrement, so the caller must supply it
 * before an insert. SetInt and SetString fill fields by property name during a load without
 * raising PropertyChanged. Every public setter except the key notifies only on a real change.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[global::SQLite.Table("user_contest")]
	public class UserContest : IDataAccessObject, global::SQLite.IDataSetter, INotifyPropertyChanged
	{
		public UserContest()
		{
		}

		/// <summary>
		/// Nine int properties are dispatched here by name. For example, SetInt("Ranking", 3)
		/// stores 3 in _Ranking, whereas SetInt("ranking", 3) matches no case and writes nothing.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "ContestId":
					{
						this._ContestId = value;
						break;
					}
					case "VotedCount":
					{
						this._VotedCount = value;
						break;
					}
					case "SubmittedCount":
					{
						this._SubmittedCount = value;
						break;
					}
					// Rewarded is an int column, so it arrives here rather than through SetBool,
					// which is empty.
					case "Rewarded":
					{
						this._Rewarded = value;
						break;
					}
					case "Ranking":
					{
						this._Ranking = value;
						break;
					}
					case "TotalUser":
					{
						this._TotalUser = value;
						break;
					}
					case "UserLastUpdate":
					{
						this._UserLastUpdate = value;
						break;
					}
					case "ContestLastUpdate":
					{
						this._ContestLastUpdate = value;
						break;
					}
					case "ServerRecordId":
					{
						this._ServerRecordId = value;
						break;
					}
				}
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

		/// <summary>
		/// Handles the two string columns. An int property name passed here is ignored.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "SubmittedPath":
					{
						this._SubmittedPath = value;
						break;
					}
					case "Meta":
					{
						this._Meta = value;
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

		/// <summary>
		/// Without AutoIncrement, the value set here is the value stored as the key, and as a
		/// primary key it must be unique across rows. The setter raises no PropertyChanged.
		/// </summary>
		[global::SQLite.PrimaryKey, global::SQLite.Column("contest_id")]
		public int ContestId
		{
			get
			{
				return this._ContestId;
			}
			set
			{
				if (this._ContestId == value)
				{
					return;
				}

				this._ContestId = value;
			}
		}

		[global::SQLite.Column("voted_count")]
		public int VotedCount
		{
			get
			{
				return this._VotedCount;
			}
			set
			{
				if (this._VotedCount == value)
				{
					return;
				}

				this._VotedCount = value;
				this.RaisePropertyChanged("VotedCount", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("submitted_count")]
		public int SubmittedCount
		{
			get
			{
				return this._SubmittedCount;
			}
			set
			{
				if (this._SubmittedCount == value)
				{
					return;
				}

				this._SubmittedCount = value;
				this.RaisePropertyChanged("SubmittedCount", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("submitted_path")]
		public string SubmittedPath
		{
			get
			{
				return this._SubmittedPath;
			}
			set
			{
				if (this._SubmittedPath == value)
				{
					return;
				}

				this._SubmittedPath = value;
				this.RaisePropertyChanged("SubmittedPath", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("rewarded")]
		public int Rewarded
		{
			get
			{
				return this._Rewarded;
			}
			set
			{
				if (this._Rewarded == value)
				{
					return;
				}

				this._Rewarded = value;
				this.RaisePropertyChanged("Rewarded", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("ranking")]
		public int Ranking
		{
			get
			{
				return this._Ranking;
			}
			set
			{
				if (this._Ranking == value)
				{
					return;
				}

				this._Ranking = value;
				this.RaisePropertyChanged("Ranking", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("total_user")]
		public int TotalUser
		{
			get
			{
				return this._TotalUser;
			}
			set
			{
				if (this._TotalUser == value)
				{
					return;
				}

				this._TotalUser = value;
				this.RaisePropertyChanged("TotalUser", this.PropertyChanged);
			}
		}

		/// <summary>
		/// Kept as a plain int. The setter only checks equality, so any value, including zero or a
		/// negative, is accepted.
		/// </summary>
		[global::SQLite.Column("user_last_update")]
		public int UserLastUpdate
		{
			get
			{
				return this._UserLastUpdate;
			}
			set
			{
				if (this._UserLastUpdate == value)
				{
					return;
				}

				this._UserLastUpdate = value;
				this.RaisePropertyChanged("UserLastUpdate", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("contest_last_update")]
		public int ContestLastUpdate
		{
			get
			{
				return this._ContestLastUpdate;
			}
			set
			{
				if (this._ContestLastUpdate == value)
				{
					return;
				}

				this._ContestLastUpdate = value;
				this.RaisePropertyChanged("ContestLastUpdate", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("server_record_id")]
		public int ServerRecordId
		{
			get
			{
				return this._ServerRecordId;
			}
			set
			{
				if (this._ServerRecordId == value)
				{
					return;
				}

				this._ServerRecordId = value;
				this.RaisePropertyChanged("ServerRecordId", this.PropertyChanged);
			}
		}

		/// <summary>
		/// The meta text is stored as given. Null is allowed and compares equal to a stored null,
		/// so repeating it does not notify.
		/// </summary>
		[global::SQLite.Column("meta")]
		public string Meta
		{
			get
			{
				return this._Meta;
			}
			set
			{
				if (this._Meta == value)
				{
					return;
				}

				this._Meta = value;
				this.RaisePropertyChanged("Meta", this.PropertyChanged);
			}
		}

		private int _ContestId;
		private int _VotedCount;
		private int _SubmittedCount;
		private string _SubmittedPath;
		private int _Rewarded;
		private int _Ranking;
		private int _TotalUser;
		private int _UserLastUpdate;
		private int _ContestLastUpdate;
		private int _ServerRecordId;
		private string _Meta;
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
