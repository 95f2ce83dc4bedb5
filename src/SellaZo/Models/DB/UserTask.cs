/*
 * Stores progress for each task in user_task: a text state, a fulfil count and a count of
 * successful assists, keyed by task id. The string constants give the values the State column is
 * meant to hold, but nothing in this class checks that State is one of them. Loader calls through
 * the Set methods fill fields without events. Property setters raise PropertyChanged only when a
 * value differs, and the key setter raises none.
 */
using System;
using SQLite;
using EvdaFen.Data;
using System.Diagnostics;
using System.ComponentModel;

namespace SellaZo.Models.DB
{
	[Table("user_task")]
	public class UserTask : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region PropertyChanged Event Handling
	
		[field: DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
		public event PropertyChangedEventHandler PropertyChanged;
		
		#endregion
		
		#region Const
	
		/// <summary>
		/// These constants are stored verbatim in the state column, so renaming one would leave
		/// rows saved earlier matching none of them.
		/// </summary>
		public const string Hidden = "hidden";
		
		public const string NotAccepted = "not_accepted";
		
		public const string NewTask	= "new_task";
		
		public const string Started = "started";
		
		public const string Finished = "finished";
		
		#endregion
		
		#region Fields
	
		private int _TaskId;
		
		private string _State;
		
		private int _FulfillCount;
		
		private int _SuccessAssistTaskCount;
		
		#endregion
		
		#region Constructor
		
		public UserTask()
		{

		}
		
		#endregion
		
		#region IDataSetter Implementation
		
		/// <summary>
		/// These assignments bypass the properties, so populating a task from storage raises no
		/// PropertyChanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "TaskId":
				this._TaskId = value;
				break;
			
			case "FulfillCount":
				this._FulfillCount = value;
				break;
			
			case "SuccessAssistTaskCount":
				this._SuccessAssistTaskCount = value;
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
		/// State is the only string column here, and the key "State" must match exactly, case
		/// included, because string cases compare ordinally.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "State":
				this._State = value;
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
		
		[Column("task_id"), PrimaryKey]
		public int TaskId
		{
			get
			{
				return this._TaskId;
			}
			set
			{
				if (this._TaskId == value)
					return;
				
				this._TaskId = value;
			}
		}
		
		/// <summary>
		/// Indexed lets SQLite-net create an index on state when it builds the table, which helps
		/// queries that filter tasks by state.
		/// </summary>
		[Column("state"), Indexed]
		public string State
		{
			get
			{
				return this._State;
			}
			set
			{
				// String != compares contents, so assigning an equal string from another source
				// raises nothing, while null to text or text to null counts as a change.
				if (this._State != value)
				{
					this._State = value;
					this.RaisePropertyChanged("State", this.PropertyChanged);
				}
			}
		}

		[Column("fulfill_count")]
		public int FulfillCount
		{
			get
			{
				return this._FulfillCount;
			}
			set
			{
				if (this._FulfillCount == value)
					return;
				
				this._FulfillCount = value;
				this.RaisePropertyChanged("FulfillCount", this.PropertyChanged);
			}
		}

		[Column("success_assist_task_count")]
		public int SuccessAssistTaskCount
		{
			get
			{
				return this._SuccessAssistTaskCount;
			}
			set
			{
				if (this._SuccessAssistTaskCount == value)
					return;
				
				this._SuccessAssistTaskCount = value;
				this.RaisePropertyChanged("SuccessAssistTaskCount", this.PropertyChanged);
			}
		}
		
		#endregion
	}
}
