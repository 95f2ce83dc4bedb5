/*
 * Keeps the same install and launch records as its base class, but under the "permanent:" key
 * prefix, and adds a reset time and a reset counter. ApplicationReset stamps the time, bumps the
 * counter and saves the backing store in one call.
 */
using EvdaFen.IO;
using System;
using System.Collections.Generic;

namespace EvdaFen.IO 
{
	public class PermanentInternalPreferences : ApplicationInternalPreferences {

		public PermanentInternalPreferences( Preferences preference, ApplicationDetails appDetails )
			: base(preference, appDetails, "permanent:" )
		{ }

		const string PrefKeyLastResetDateTime	= "last_reset_datetime";
		const string PrefKeyResetCount			= "reset_count";

		/// <summary>
		/// Extends the base dictionary, so Backup and Restore also copy the two reset keys, stored
		/// as "permanent:last_reset_datetime" and "permanent:reset_count".
		/// </summary>
		public override Dictionary<string, Type> DefinedPreferenceKeys {
			get {
				var defined = base.DefinedPreferenceKeys;
				defined.Add( preferenceKeyPrefix + PrefKeyLastResetDateTime, typeof( DateTime? ) );
				defined.Add( preferenceKeyPrefix + PrefKeyResetCount, typeof( int ) );
				return defined;
			}
		}

		public DateTime? LastResetDateTime {
			get { 
				if( _LastResetDateTime == null ) {
					_LastResetDateTime = preferences.GetDateTime(preferenceKeyPrefix + PrefKeyLastResetDateTime);
				}
				return _LastResetDateTime;
			}
			// Updates the cached copy as well as the store, so the getter shows the new time
			// without rereading.
			private set { _LastResetDateTime = value; preferences.SetDateTime( preferenceKeyPrefix + PrefKeyLastResetDateTime, value ); }
		}
		DateTime?	_LastResetDateTime;

		public int ResetCount{ 
			// Read from the store on every access, so ResetCount + 1 in ApplicationReset builds on
			// the stored value; a missing key counts as 0.
			get{ return preferences.GetInt(preferenceKeyPrefix + PrefKeyResetCount, 0); }
			private set{ preferences.SetInt(preferenceKeyPrefix + PrefKeyResetCount, value); }
		}

		public void ApplicationReset() {
			LastResetDateTime = DateTime.Now;
			ResetCount = ResetCount + 1;

			preferences.Save();
		}
	}
}
