/*
 * Stores preferences as text rows in an SQLite table, one row per key, through an sqlite-net
 * connection. OpenOrCreate opens the file and makes sure the table exists. SetupDB then sets
 * in-memory journaling, runs an integrity check and may copy every row into a fresh file that
 * replaces the original. Reads and writes go straight to the database, so the inherited Save does
 * nothing here, and BeginTransaction and EndTransaction let callers group writes. After Close,
 * getters return their defaults and setters do nothing.
 */
using EvdaFen.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SQLite;
using EvdaFen.Data;

namespace EvdaFen.IO
{
	public class PreferencesDB : PreferencesDef, IPreferences
	{
		const string prefDBFileName = "playerPrefs.db";

		/// <summary>
		/// Null before OpenOrCreate and after Close; SetupDB may swap it for a connection to a
		/// rebuilt file.
		/// </summary>
		ISQLiteConnection _Connection;
		
		public PreferencesDB(){}

		void SetupDB()
		{
			SQLiteConnection realConnection = _Connection as SQLiteConnection;

			SQLiteOpenFlags flags = new SQLiteOpenFlags();
			List<object[]> resultRow = null;
			
			resultRow = realConnection.Query("PRAGMA journal_mode;");

			// The rollback journal and temporary tables are kept in memory instead of in side
			// files next to the database.
			resultRow = realConnection.Query ("PRAGMA journal_mode = MEMORY;");
			resultRow = realConnection.Query ("PRAGMA temp_store = MEMORY;");
			
			Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs( "Prefs DB setup done" );
			
			// INT CHECK
			resultRow = realConnection.Query("PRAGMA integrity_check;");
			
			bool isCorrupted = false;
			// True only between closing the old connection and opening the replacement, so the
			// catch block knows whether it must reopen _Connection.
			bool oldConnectionClosed = false;
			
			try
			{
				StringBuilder sb = new StringBuilder();
				
				for(int i=0; i< resultRow.Count; i++)
				{
					for(int j = 0; j < resultRow[i].Length; ++ j )
					{
						sb.Append("Prefs IC:" + resultRow[i][j].ToString());
						sb.Append("\n");
						
						if( resultRow[i][j].ToString() == "ok")
						{
							isCorrupted = true;
						}
					}
				}

				List<PrefsKeyValue> transferObjects = new List<PrefsKeyValue>();
				
				Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs("Prefs:IntegrityCheck:\n" + sb.ToString() );
				
				System.Diagnostics.Stopwatch readTime = new System.Diagnostics.Stopwatch();
				System.Diagnostics.Stopwatch SaveTime = new System.Diagnostics.Stopwatch();

				if( !isCorrupted) 
				{
					Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs("Prefs:IntegrityCheck:Failed");
					readTime.Start();
					// All rows are read into memory first, because the old connection is closed
					// before the new file takes its place.
					var queryObjects = _Connection.Table<PrefsKeyValue>();
					if( queryObjects != null ){
						var enumerator = queryObjects.GetEnumerator();
						if( enumerator != null )
						{
							while(enumerator.MoveNext()){
								var prefkey = enumerator.Current;
								transferObjects.Add(prefkey);
							}
						}
					}
					readTime.Stop();
				}

				if( !isCorrupted) 
				{
					SaveTime.Start();
					flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
					// The new file is built beside the original. OR REPLACE keeps one row per key,
					// and the single transaction makes the bulk insert one commit.
					var nconn = StoragePath.Instance.GetSecureDocumentPath("playerPrefs-fix.db");
					SQLiteConnection newConnection = new SQLiteConnection(nconn, flags, false);
					newConnection.CreateTable<PrefsKeyValue>();
					newConnection.BeginTransaction();
					
					for (int i =0 ; i< transferObjects.Count; i++)
					{
						PrefsKeyValue prefkey = null;
						
						prefkey = transferObjects[i];
						
						newConnection.Insert(prefkey, "OR REPLACE");
						
					}
					
					newConnection.Commit();
					
					newConnection.Close();
					
					SaveTime.Stop();
					
					UnityEngine.Debug.Log("Fix time:" + readTime.ElapsedMilliseconds + ":" + SaveTime.ElapsedMilliseconds);


					// The old connection must be closed before its file can be moved or deleted.
					_Connection.Close();
					oldConnectionClosed = true;
					
					string orig_dbpath = string.Empty;
					string corrupted_dbpath = string.Empty;
					
					try
					{
						orig_dbpath = StoragePath.Instance.GetSecureDocumentPath(prefDBFileName);
						corrupted_dbpath = StoragePath.Instance.GetSecureDocumentPath("playerPrefs_crash.db");
						
						// The original file is kept as playerPrefs_crash.db; a failed move is
						// ignored and the swap goes on.
						System.IO.File.Move(orig_dbpath, corrupted_dbpath);
					}
					catch(Exception)
					{
						
					}

					
					var fnconn = StoragePath.Instance.GetSecureDocumentPath("playerPrefs-fix.db");
					
					// If the move above succeeded there is nothing left to delete; otherwise this
					// removes the original so the rebuilt file can take its name.
					System.IO.File.Delete( orig_dbpath );
					System.IO.File.Move( fnconn, orig_dbpath );
					
					flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
					_Connection = new SQLiteConnection(orig_dbpath, flags, false) as ISQLiteConnection;
					oldConnectionClosed = false;
				}
			}
			catch(Exception e)
			{
				EvdaFenDebugTrace.TaggedError(this.GetType().Name, "Prefs rebuild {0}", e.Message, e);
				// If the failure came after the old connection closed, the rebuilt file is moved
				// into place when the original is gone. A connection is then reopened on the
				// original path so later calls still have a database.
				if( oldConnectionClosed )
				{
					string dbpath = StoragePath.Instance.GetSecureDocumentPath(prefDBFileName);
					string fixpath = StoragePath.Instance.GetSecureDocumentPath("playerPrefs-fix.db");
					if( !System.IO.File.Exists(dbpath) && System.IO.File.Exists(fixpath) )
					{
						System.IO.File.Move(fixpath, dbpath);
					}
					flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
					_Connection = new SQLiteConnection(dbpath, flags, false) as ISQLiteConnection;
				}
			}
		}
		
		public void OpenOrCreate(){
			var dbpath = StoragePath.Instance.GetSecureDocumentPath( PreferencesDB.prefDBFileName );
			OpenOrCreate( dbpath );
		}

		/// <summary>
		/// The rebuild in SetupDB always uses the default file names in the secure document folder,
		/// whatever path is passed here.
		/// </summary>
		public void OpenOrCreate(string path)
		{
			SQLiteOpenFlags flags = new SQLiteOpenFlags();
			flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
			_Connection = new SQLiteConnection(path, flags, false) as ISQLiteConnection;

			Diagnostics.EvdaFenCrashReporter.StaticLogBreadCrumbs( "Prefs DB Connected" );

			// The table must exist before SetupDB reads it; sqlite-net's CreateTable keeps an
			// existing table and its rows.
			_Connection.CreateTable<PrefsKeyValue>(); 
			
			SetupDB();
		}
		
		public void Close() {
			try{
				_Connection.Close();
			}
			catch(Exception e)
			{
				EvdaFenDebugTrace.TaggedError(this.GetType().Name, "When close {0}", e.Message, e);
			}
			// Set to null even when closing threw, so later calls treat the store as closed.
			_Connection = null;
		}
		
		/// <summary>
		/// Both are no-ops without a connection; writes made between them are committed together.
		/// </summary>
		public void BeginTransaction(){
			if( _Connection != null ) {
				_Connection.BeginTransaction(); 
			}
		}
		
		public void EndTransaction(){
			if( _Connection != null ) {
				_Connection.Commit();
			}
		}


		/// <summary>
		/// Every value is kept as text in string_value, and the typed getters parse it back. The
		/// key column is the primary key, which OR REPLACE relies on to update rows in place.
		/// </summary>
		[Table("prefs_key_value")]
		class PrefsKeyValue : IDataAccessObject {
			public PrefsKeyValue() { 
				StringValue = string.Empty;
			}
			[PrimaryKey][Column("key")]
			public string Key{ get; set; }
			[Column("string_value")]
			public string StringValue{ get; set; }
		}

		#region IPreferences implementation
		
		public override void SetInt(string key, int value)
		{
			// Ints and floats are written as their ToString text, so all types share the one
			// column.
			SetString(key, value.ToString());
		}
		
		public void SetFloat(string key, float value)
		{
			SetString(key, value.ToString());
		}
		
		public override void SetString(string key, string value)
		{
			if(_Connection == null) return;
			
			var tableQuery = _Connection.Table<PrefsKeyValue>();
			if (tableQuery != null) {
				var pkv = new PrefsKeyValue();
				pkv.StringValue = value;
				pkv.Key = key;
				// OR REPLACE overwrites any row with the same key, so setting a key twice still
				// leaves one row.
				_Connection.Insert(pkv, "OR REPLACE");
			}
		}
		
		public void DeleteKey(string key)
		{
			if(_Connection == null) return;
			
			var tableQuery = _Connection.Table<PrefsKeyValue>();
			if (tableQuery != null) {
				var pkv = tableQuery.FirstOrDefault((PrefsKeyValue x) => x.Key == key);
				if (pkv != null) {
					_Connection.Delete(pkv);
				}
			}
		}

		public void DeleteAll()
		{
			if(_Connection == null) return;
			
			var tableQuery = _Connection.Table<PrefsKeyValue>();
			if (tableQuery != null) {
				_Connection.DropTable<PrefsKeyValue>();
				_Connection.CreateTable<PrefsKeyValue>();
			}
		}
		
		public override bool HasKey(string key)
		{
			if(_Connection != null)
			{
				var tableQuery = _Connection.Table<PrefsKeyValue>();
				
				if (tableQuery != null) {
					var pkv = tableQuery.Where(x=>x.Key == key).FirstOrDefault();
					if (pkv != null) {
						return true;
					}
				}
			}
			return false;
		}

		public override int GetInt(string key, int defaultValue = 0)
		{
			int result = defaultValue;
			
			var s = GetString(key, defaultValue.ToString());
			// A missing key yields the default's text, so a default of 7 gives "7" and then 7.
			// Stored text that does not parse makes TryParse set result to 0, so 0 comes back
			// rather than defaultValue.
			int.TryParse(s, out result);
			
			return result;
		}
		
		public float GetFloat(string key, float defaultValue = 0)
		{
			float result = defaultValue;
			
			var s = GetString(key, defaultValue.ToString());
			float.TryParse(s, out result);
			
			return result;
		}
		
		public override string GetString(string key, string defaultValue = "")
		{
			if(_Connection != null)
			{
				var tableQuery = _Connection.Table<PrefsKeyValue>();
				
				if (tableQuery != null) {
					var pkv = tableQuery.Where(x=>x.Key == key).FirstOrDefault();
					if (pkv != null) {
						return pkv.StringValue;
					}
				}
			}
			
			return defaultValue;
		}

		#endregion
	}
}
