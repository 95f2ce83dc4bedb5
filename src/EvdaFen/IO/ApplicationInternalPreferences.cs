using System;
using System.Collections.Generic;
using System.Text;

using fastJSON;

namespace EvdaFen.IO
{
	/// <summary>
	/// Keeps install, launch and cloud backup bookkeeping in a shared Preferences store. Every key
	/// is prefixed with preferenceKeyPrefix, so a subclass can hold its own copy of the same
	/// fields.
	/// </summary>
	public class ApplicationInternalPreferences
	{
		/// <summary>
		/// Public instances use the "application:" prefix, so "launch_count" is stored as
		/// "application:launch_count".
		/// </summary>
		public ApplicationInternalPreferences( Preferences preference, ApplicationDetails appDetails ) 
			: this( preference, appDetails, "application:" )
		{ }

		protected string preferenceKeyPrefix = string.Empty;
		/// <summary>
		/// A null prefix is stored as empty, and the keys are then used without a prefix.
		/// </summary>
		protected ApplicationInternalPreferences( Preferences preference, ApplicationDetails appDetails, string preferenceKeyPrefix = null )
		{
			this.preferences = preference;
			this.appDetails = appDetails;

			this.preferenceKeyPrefix = preferenceKeyPrefix == null ? string.Empty : preferenceKeyPrefix;
		}

		const string PrefKeyFirstInstalledDateTime			= "first_install_datetime";
		const string PrefKeyFirstInstalledApplicationVersion= "first_install_app_version";
		const string PrefKeyFirstInstalledBuildVersion		= "first_install_build_version";
		const string PrefKeyFirstInstalledBundleVersionCode	= "first_install_bundle_version_code";

		const string PrefKeyLastInstalledDateTime			= "last_install_datetime";
		const string PrefKeyLastInstalledApplicationVersion	= "last_install_app_version";
		const string PrefKeyLastInstalledBuildVersion		= "last_install_build_version";
		const string PrefKeyLastInstalledBundleVersionCode	= "last_install_bundle_version_code";

		const string PrefKeyLastLaunchDateTime				= "last_launch_datetime";
		const string PrefKeyLaunchCount						= "launch_count";

		const string PrefKeyLastCloudBackupDateTime			= "last_cloud_backup_datetime";

		// Migrating from Bust... This is from the old implementation... 
		const string PrefKeyBusLastAppVersion = "bus_last_app_version";

		#region Defined Preference Keys

		/// <summary>
		/// A new dictionary is built on every read, so an override can add entries to the base
		/// result. Backup and Restore walk these keys and pick the value conversion from the mapped
		/// type.
		/// </summary>
		public virtual Dictionary<string, Type> DefinedPreferenceKeys
		{
			get
			{
				var defined = new Dictionary<string, Type>();
				defined.Add( preferenceKeyPrefix + PrefKeyFirstInstalledDateTime			, typeof( DateTime? ) );
				defined.Add( preferenceKeyPrefix + PrefKeyFirstInstalledApplicationVersion	, typeof( string )	 );
				defined.Add( preferenceKeyPrefix + PrefKeyFirstInstalledBuildVersion		, typeof( string )	 );
				defined.Add( preferenceKeyPrefix + PrefKeyFirstInstalledBundleVersionCode	, typeof( int )		 );

				defined.Add( preferenceKeyPrefix + PrefKeyLastInstalledDateTime				, typeof( DateTime? ));
				defined.Add( preferenceKeyPrefix + PrefKeyLastInstalledApplicationVersion	, typeof( string )	);
				defined.Add( preferenceKeyPrefix + PrefKeyLastInstalledBuildVersion			, typeof( string )	);
				defined.Add( preferenceKeyPrefix + PrefKeyLastInstalledBundleVersionCode	, typeof( int )		);

				defined.Add( preferenceKeyPrefix + PrefKeyLastLaunchDateTime				, typeof( DateTime? ));
				defined.Add( preferenceKeyPrefix + PrefKeyLaunchCount						, typeof( int )		);

				defined.Add( preferenceKeyPrefix + PrefKeyLastCloudBackupDateTime			, typeof( DateTime? ));
				return defined;
			}
		}

		#endregion

		protected ApplicationDetails appDetails { get; set; }
		protected Preferences preferences { get; set; }

		#region Install / Launch Info
		
		public DateTime? FirstInstalledDateTime {
			get{ return preferences.GetDateTime(preferenceKeyPrefix + PrefKeyFirstInstalledDateTime); }
			private set { preferences.SetDateTime( preferenceKeyPrefix + PrefKeyFirstInstalledDateTime, value); }
		}
		
		/// <summary>
		/// first install application version.
		/// </summary>
		/// <returns>The first install application version.</returns>
		public string FirstInstalledApplicationVersion {
			get { return preferences.GetString(preferenceKeyPrefix + PrefKeyFirstInstalledApplicationVersion); }
			private set { preferences.SetString(preferenceKeyPrefix + PrefKeyFirstInstalledApplicationVersion, value); }
		}

		/// <summary>
		/// build version installed for the first time.
		/// </summary>
		/// <returns>The first install application build version.</returns>
		public string FirstInstalledBuildVersion {
			get { return preferences.GetString(preferenceKeyPrefix + PrefKeyFirstInstalledBuildVersion); }
			private set { preferences.SetString(preferenceKeyPrefix + PrefKeyFirstInstalledBuildVersion, value); }
		}

		/// <summary>
		/// bundle version installed for the first time.
		/// </summary>
		/// <returns>The first install bundle version.</returns>
		public int FirstInstalledBundleVersionCode {
			get { return preferences.GetInt(preferenceKeyPrefix + PrefKeyFirstInstalledBundleVersionCode, 0); }
			private set { preferences.SetInt(preferenceKeyPrefix + PrefKeyFirstInstalledBundleVersionCode, value); }
		}
		
		/// <summary>
		/// last installed date time, if the application version has changed.
		/// </summary>
		/// <returns>The last installed date time will be null value if app version never upgrade.</returns>
		public DateTime? LastInstalledDateTime {
			get {
				// The first non-null read is cached. The setter writes to the store but not to
				// this field, so later reads on the same instance return the value first read.
				if (_LastInstalledDateTime == null) {
					_LastInstalledDateTime	= preferences.GetDateTime(preferenceKeyPrefix + PrefKeyLastInstalledDateTime);
				}
				return _LastInstalledDateTime;
			}
			private set { preferences.SetDateTime(preferenceKeyPrefix + PrefKeyLastInstalledDateTime, value); }
		}
		DateTime?	_LastInstalledDateTime;

		/// <summary>
		/// Gets the last installed application version.
		/// </summary>
		/// <returns>The last install application version will be the same as current app version if app not upgrade.</returns>
		public string LastInstalledApplicationVersion {
			get {
				if (_LastInstalledApplicationVersion == null) {
					_LastInstalledApplicationVersion = preferences.GetString(preferenceKeyPrefix + PrefKeyLastInstalledApplicationVersion);
				}
				return _LastInstalledApplicationVersion;
			}
			private set { preferences.SetString(preferenceKeyPrefix + PrefKeyLastInstalledApplicationVersion, value); }
		}
		string	_LastInstalledApplicationVersion;

		/// <summary>
		/// last installed build version, if the application version has changed.
		/// </summary>
		/// <returns>The last install application build version</returns>
		public string LastInstalledBuildVersion {
			get {
				if (_LastInstalledBuildVersion == null) {
					_LastInstalledBuildVersion = preferences.GetString(preferenceKeyPrefix + PrefKeyLastInstalledBuildVersion);
				}
				return _LastInstalledBuildVersion;
			}
			private set { preferences.SetString(preferenceKeyPrefix + PrefKeyLastInstalledBuildVersion, value); }
		}
		string	_LastInstalledBuildVersion;

		/// <summary>
		/// last installed bundle version, if the application version has changed.
		/// </summary>
		/// <returns>The last install bundle version code</returns>
		public int LastInstalledBundleVersionCode {
			get {
				// Zero also means "not loaded", so a stored 0 is read from the store again on
				// every access.
				if (_LastInstalledBundleVersionCode == 0) {
					_LastInstalledBundleVersionCode = preferences.GetInt(preferenceKeyPrefix + PrefKeyLastInstalledBundleVersionCode, 0);
				}
				return _LastInstalledBundleVersionCode;
			}
			private set { preferences.SetInt(preferenceKeyPrefix + PrefKeyLastInstalledBundleVersionCode, value); }
		}
		int		_LastInstalledBundleVersionCode;
		
		/// <summary>
		/// last date time of game launched.
		/// </summary>
		/// <returns>The last launch date time.</returns>
		public DateTime? LastLaunchDateTime {
			get {
				if (_LastLaunchDateTime == null) {
					_LastLaunchDateTime	= preferences.GetDateTime(preferenceKeyPrefix + PrefKeyLastLaunchDateTime);
				}
				return _LastLaunchDateTime;
			}
			private set { preferences.SetDateTime(preferenceKeyPrefix + PrefKeyLastLaunchDateTime, value); }
		}
		DateTime?	_LastLaunchDateTime;
		
		/// <summary>
		/// Launch count since first time installed.
		/// </summary>
		/// <returns>The launch count.</returns>
		public int LaunchCount{
			get { return preferences.GetInt(preferenceKeyPrefix + PrefKeyLaunchCount, 0); }
			private set { preferences.SetInt(preferenceKeyPrefix + PrefKeyLaunchCount, value); }
		}
		
		public DateTime? LastCloudBackupDateTime {
			get{ 
				if (_LastCloudBackupDateTime == null) {
					_LastCloudBackupDateTime	= preferences.GetDateTime(preferenceKeyPrefix + PrefKeyLastCloudBackupDateTime);
				}
				return _LastCloudBackupDateTime; 
			}
			set { 
				preferences.SetDateTime(preferenceKeyPrefix + PrefKeyLastCloudBackupDateTime, value);
				_LastCloudBackupDateTime = value;
				// Unlike the other setters, this one saves straight away.
				preferences.Save();
			}
		}
		DateTime?	_LastCloudBackupDateTime;
		
		/// <summary>
		/// True once any backup time has been written, even if the stored text does not parse as a
		/// date.
		/// </summary>
		public bool IsLastCloudBackupPreferenceInited {
			get{ return preferences.HasKey(preferenceKeyPrefix + PrefKeyLastCloudBackupDateTime); }
		}
		
		void TryMigrateFromPreviousVersions()
		{
			// Check the existance of 'bus_last_app_version'
			// If key exist, this mean the game is migrating from Bust app (when First installed)
			// 		Init first installed value from key.
			//		If not exist, we don't do anything, fresh installed.
			if (preferences.HasKey(PrefKeyBusLastAppVersion))
			{
				// The legacy value is split on '@' and '#': "1.2@34#56" gives app version "1.2",
				// build "34" and bundle code 56. int.Parse throws if the third part is not a
				// number.
				var placeHolderDateTime = preferences.GetString(PrefKeyBusLastAppVersion, null);
				if (!string.IsNullOrEmpty(placeHolderDateTime)) {
					// Migration counts one launch, so the increment in RunAtLaunch brings
					// LaunchCount to 2 and the first-install block is skipped, keeping the
					// migrated values.
					LaunchCount			= LaunchCount + 1;
					FirstInstalledDateTime	= DateTime.Now;
					
					var lastAppVersion = placeHolderDateTime.Split(new char[]{'@', '#'});
					if (lastAppVersion.Length > 0) {
						FirstInstalledApplicationVersion = lastAppVersion[0];
					}
					if (lastAppVersion.Length > 1) {
						FirstInstalledBuildVersion = lastAppVersion[1];
					}
					if (lastAppVersion.Length > 2) {
						FirstInstalledBundleVersionCode = int.Parse(lastAppVersion[2]);
					}
				}
			}
		}

		public void RunAtLaunch(){
			// Migration runs only while no launch has been counted yet.
			if ( LaunchCount == 0 ) {
				TryMigrateFromPreviousVersions();
			}

			// Variable prefixes on local variables
			//	p_	parameter
			// 	l_	local variable
			// 	pr_	private instance variable
			// 	pu_	public instance variable
			// 	g_	global variable

			DateTime l_Now	= DateTime.Now;
			// The increment comes before the check, so the very first launch sees 1.
			LaunchCount		= LaunchCount + 1;

			// First launch after install: record the first installed information
			if (LaunchCount == 1) {
				FirstInstalledDateTime			= l_Now;
				FirstInstalledApplicationVersion	= appDetails.ApplicationVersion;
				FirstInstalledBuildVersion		= appDetails.BuildVersion;
				FirstInstalledBundleVersionCode	= appDetails.BundleVersionCode;

				IsAppVersionChanged				= true;
				IsNewlyInstalled				= true;
			}

			// Last installed information only available after game is upgraded or reinstalled
			DateTime? l_LastInstalledDateTime = LastInstalledDateTime;

			// On a fresh install the stored version is empty and the code is 0, so this block also
			// runs. Build version is written but not compared, so a change in build alone does not
			// count as an upgrade.
			if (( LastInstalledApplicationVersion != appDetails.ApplicationVersion) || 
				( LastInstalledBundleVersionCode != appDetails.BundleVersionCode ) ) {
				LastInstalledDateTime			= l_Now;
				LastInstalledApplicationVersion	= appDetails.ApplicationVersion;
				LastInstalledBuildVersion		= appDetails.BuildVersion;
				LastInstalledBundleVersionCode	= appDetails.BundleVersionCode;
				IsAppVersionChanged				= true;
			}

			// Recorded on every launch, whether or not the version changed.
			LastLaunchDateTime = l_Now;

			/// SAVE new values...
			preferences.Save();
		}

		/// <summary>
		/// Set to true only inside RunAtLaunch; it stays false until that has run.
		/// </summary>
		public bool IsAppVersionChanged{ 
			get; 
			private set;
		}
		
		public bool IsNewlyInstalled{ 
			get; 
			private set;
		}

		#endregion

		#region Backup and Restore

		/// <summary>
		/// Holds the last Backup snapshot. Restore consumes it and clears it, so a second Restore
		/// without a new Backup does nothing.
		/// </summary>
		Dictionary<string, object> backupData;
		public Dictionary<string, object> Backup()
		{
			// makes a clone of preference for editing undefined key.
			backupData = new Dictionary<string, object>();

			foreach( KeyValuePair<string, Type> kv in DefinedPreferenceKeys )
			{
				var key = kv.Key;
				var valueType = kv.Value;

				if (!preferences.HasKey(key))
					continue;

				// Dates are copied as their stored text, not parsed, so Restore writes back the
				// exact same string.
				if (valueType == typeof(DateTime?)) {
					backupData[key] = preferences.GetString(key);
				}
				else if (valueType == typeof(string)) {
					backupData[key] = preferences.GetString(key);
				}
				else if (valueType == typeof(int)) {
					backupData[key] = preferences.GetInt(key);
				}
				else if (valueType == typeof(float)) {
					backupData[key] = preferences.GetFloat(key);
				}
			}

			return backupData;
		}

		public void Restore()
		{
			// set backup data back to preference.
			if( backupData != null )
			{
				foreach( KeyValuePair<string, Type> kv in DefinedPreferenceKeys )
				{
					var key = kv.Key;
					var valueType = kv.Value;

					// Keys that were missing at Backup time are left as they are in the store, not
					// deleted.
					if (!backupData.ContainsKey(key))
						continue;

					if (valueType == typeof(DateTime?)) {
						preferences.SetString(key, backupData[key] as string);
					}
					else if (valueType == typeof(string)) {
						preferences.SetString(key, backupData[key] as string);
					}
					else if (valueType == typeof(int)) {
						preferences.SetInt(key, (int)backupData[key]);
					}
					else if (valueType == typeof(float)) {
						preferences.SetFloat(key, (float)backupData[key]);
					}
				}

				backupData = null;
			}
		}

		#endregion
	}
}
