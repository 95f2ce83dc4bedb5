namespace EvdaFen.IO
{
	/// <summary>
	/// The app's preferences, kept in playerPrefs.db in the secure documents folder. Instance opens
	/// the store on first use and builds the application and permanent bookkeeping over it, which
	/// records this launch. Close ends this instance; the next use of Instance opens the store again.
	/// </summary>
	public class Preferences : PreferencesDB
	{
		private static readonly object instanceLock = new object();
		private static Preferences _Instance;

		public static Preferences Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (_Instance == null)
					{
						var preferences = new Preferences();
						preferences.OpenOrCreate();
						_Instance = preferences;
					}
					return _Instance;
				}
			}
		}

		/// <summary>
		/// Opens the store, then builds the bookkeeping and runs its launch step, so
		/// ApplicationPreferences.FirstInstalledDateTime is set from the first launch on.
		/// </summary>
		public new void OpenOrCreate()
		{
			base.OpenOrCreate();
			var details = ApplicationDetails.CurrentDetails;
			ApplicationPreferences = new ApplicationInternalPreferences(this, details);
			PermanentPreferences = new PermanentInternalPreferences(this, details);
			ApplicationPreferences.RunAtLaunch();
			PermanentPreferences.RunAtLaunch();
		}

		public new ApplicationInternalPreferences ApplicationPreferences { get; private set; }

		public new PermanentInternalPreferences PermanentPreferences { get; private set; }

		public new void Close()
		{
			base.Close();
			lock (instanceLock)
			{
				if (_Instance == this)
					_Instance = null;
			}
		}
	}
}
