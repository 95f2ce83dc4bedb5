/*
 * Abstract base that leaves raw string and int storage, plus HasKey, to subclasses and builds
 * typed helpers on top. Booleans are stored as 1 or 0, date-times as formatted text, and Hashtable
 * or ArrayList values as MiniJSON text.
 */
using System;
using System.Collections;

namespace EvdaFen.IO
{
	/// <summary>
	/// basic implementation Preferences functionalities.
	/// </summary>
	public abstract class PreferencesDef
	{
		public abstract void SetString( string key, string value );
		public abstract string GetString( string key, string defaultValue = "" );
		public abstract void SetInt( string key, int value );
		public abstract int GetInt( string key, int defaultValue = 0 );

		public abstract bool HasKey( string key );
		
		protected PreferencesDef() { }


		public PermanentInternalPreferences PermanentPreferences{ get; private set; }

		public ApplicationInternalPreferences ApplicationPreferences{ get; private set; }

		/// <summary>
		/// A no-op here, so a store that writes immediately need not override it, while callers can
		/// still call it after a batch of writes.
		/// </summary>
		public virtual void Save(){}

		public virtual void SetDateTime( string key, DateTime? value ) {
			// A null value leaves any stored entry untouched instead of clearing it. Other values
			// are written as year-month-day hours:minutes:seconds text, which GetDateTime parses
			// back.
			if( value != null ) {
				SetString( key, value.HasValue == true ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", value) : string.Empty );
			}
		}
		
		public virtual void SetHashtable( string key, Hashtable value ) {
			if( value != null ) {
				SetString( key, MiniJSON.jsonEncode( value ) );
			}
		}
		
		public virtual void SetArrayList( string key, ArrayList value ) {
			if( value != null ) {
				SetString( key, MiniJSON.jsonEncode( value ) );
			}
		}
		
		public virtual bool GetBool( string key ) {
			// Only a stored value of exactly 1 reads as true; a missing key gets GetInt's default
			// of 0 and so reads as false.
			return GetInt( key ) == 1;
		}
		
		public void SetBool( string key, bool value ) {
			SetInt( key, value == true ? 1: 0 );
		}
		
		public virtual DateTime? GetDateTime( string key, DateTime? defaultValue = null ) {
			var datetimeString = GetString( key );
			if( string.IsNullOrEmpty( datetimeString ))
			{
				return defaultValue;
			}

			DateTime value;
			if (DateTime.TryParse(datetimeString, out value))
			{
				return value;
			}
			
			return defaultValue;
		}
		
		public virtual Hashtable GetHashtable( string key, Hashtable defaultValue = null ) {
			// A missing key returns the default; stored JSON of another shape makes the as cast
			// return null.
			if( !HasKey( key ) ) return defaultValue;
			return MiniJSON.jsonDecode( GetString( key ) ) as Hashtable;
		}
		
		public virtual ArrayList GetArrayList( string key, ArrayList defaultValue = null ) {
			if( !HasKey( key ) ) return defaultValue;
			return MiniJSON.jsonDecode( GetString( key ) ) as ArrayList;
		}
	}
}
