/*
 * Keeps the player's counters in two places: plain auto-properties held by this object, and
 * properties that pass each get and set straight to UserConfigService.Instance by key, with no
 * copy kept here. The constructor starts both stopwatches and creates the download list, so the
 * timers run from the moment the logger exists. Changing a stored counter is a read followed by a
 * write of the shared config; for example, TotalOrderCount++ reads 4 and stores 5.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace SellaZo.Models.DB
{
	/// <summary>
	/// The player's statistics (UserDataService.UserStatLogger). The lifetime totals are kept in
	/// user_config under their UserConfigKey, so they last across sessions; the per-session ones
	/// (slots bought per boutique, shows viewed, ads shown, bundles downloading, cheat mode) live
	/// in memory. LoadingTime runs from the logger's creation until the game is loaded, SessionTime
	/// while the game is in the foreground; TotalSessionTimeRunTime is the stored total plus the
	/// running session.
	/// </summary>
	public class UserStatLogger
	{
		public Stopwatch LoadingTime { get; private set; }
		public Stopwatch SessionTime { get; private set; }

		public int SessionNumber { get; set; }
		public bool IsCheatMode { get; set; }
		public int RewardedAdsShown { get; set; }
		public List<string> DownloadingBundles { get; set; }
		public int TotalShowsViewed { get; set; }
		public int TotalStaffDressup { get; set; }
		/// <summary>
		/// There is one slot counter for each of the six boutique ids. They are held in memory
		/// only, so they start at zero with each new logger.
		/// </summary>
		public int SlotsBoutique1 { get; set; }
		public int SlotsBoutique2 { get; set; }
		public int SlotsBoutique3 { get; set; }
		public int SlotsBoutique4 { get; set; }
		public int SlotsBoutique5 { get; set; }
		public int SlotsBoutique6 { get; set; }

		public UserStatLogger()
		{
			// Both watches start at the same moment. Nothing in this class stops or resets them,
			// so what each finally measures depends on its callers.
			LoadingTime = Stopwatch.StartNew();
			SessionTime = Stopwatch.StartNew();
			DownloadingBundles = new List<string>();
		}

		public float TotalSessionTime
		{
			// Unlike the int counters below, this total is a float and goes through
			// GetFloat/SetFloat. TotalSessionTimeRunTime adds the watch's elapsed seconds to it,
			// so it is taken in seconds.
			get { return UserConfigService.Instance.GetFloat(UserConfigKey.TotalSessionTime); }
			set { UserConfigService.Instance.SetFloat(UserConfigKey.TotalSessionTime, value); }
		}

		public float TotalSessionTimeRunTime
		{
			// For example, a stored 3600 and a session watch at 90.5 s give 3690.5. This getter
			// writes nothing back; storing the running time into TotalSessionTime is left to
			// callers.
			get { return TotalSessionTime + (float)SessionTime.Elapsed.TotalSeconds; }
		}

		/// <summary>
		/// Each counter below reads and writes one UserConfigKey. The keys of TotalDressupPreview,
		/// TotalMannequinfDressup and TotalYoufDressup are spelled differently from the property
		/// names.
		/// </summary>
		public int CurrentBundleLevel { get { return Get(UserConfigKey.CurrentBundleLevel); } set { Set(UserConfigKey.CurrentBundleLevel, value); } }
		public int TotalRackTablesCapacity { get { return Get(UserConfigKey.TotalRackTablesCapacity); } set { Set(UserConfigKey.TotalRackTablesCapacity, value); } }
		public int TotalBoughtSlot { get { return Get(UserConfigKey.TotalBoughtSlot); } set { Set(UserConfigKey.TotalBoughtSlot, value); } }
		public int TotalOrderCount { get { return Get(UserConfigKey.TotalOrderCount); } set { Set(UserConfigKey.TotalOrderCount, value); } }
		public int TotalItemsDesigned { get { return Get(UserConfigKey.TotalItemsDesigned); } set { Set(UserConfigKey.TotalItemsDesigned, value); } }
		public int TotalProfitCoins { get { return Get(UserConfigKey.TotalProfitCoins); } set { Set(UserConfigKey.TotalProfitCoins, value); } }
		public int TotalProfitGem { get { return Get(UserConfigKey.TotalProfitGem); } set { Set(UserConfigKey.TotalProfitGem, value); } }
		public int TotalDiskFullPopups { get { return Get(UserConfigKey.TotalDiskFullPopups); } set { Set(UserConfigKey.TotalDiskFullPopups, value); } }
		public int TotalDressupPreview { get { return Get(UserConfigKey.TotalDressupPreviewed); } set { Set(UserConfigKey.TotalDressupPreviewed, value); } }
		public int TotalMannequinfDressup { get { return Get(UserConfigKey.TotalMannequinDressup); } set { Set(UserConfigKey.TotalMannequinDressup, value); } }
		public int TotalYoufDressup { get { return Get(UserConfigKey.TotalYouDressup); } set { Set(UserConfigKey.TotalYouDressup, value); } }
		public int TotalOtherStaffDressup { get { return Get(UserConfigKey.TotalOtherStaffDressup); } set { Set(UserConfigKey.TotalOtherStaffDressup, value); } }
		public int FurniMoved { get { return Get(UserConfigKey.FurniMoved); } set { Set(UserConfigKey.FurniMoved, value); } }
		public int PutbackTotal { get { return Get(UserConfigKey.PutbackTotal); } set { Set(UserConfigKey.PutbackTotal, value); } }
		public int RecoloredTotal { get { return Get(UserConfigKey.RecoloredTotal); } set { Set(UserConfigKey.RecoloredTotal, value); } }
		public int RotateFurniTotal { get { return Get(UserConfigKey.RotateFurniTotal); } set { Set(UserConfigKey.RotateFurniTotal, value); } }
		public int TotalShowsEntered { get { return Get(UserConfigKey.TotalShowsEntered); } set { Set(UserConfigKey.TotalShowsEntered, value); } }
		public int TotalShowsCollected { get { return Get(UserConfigKey.TotalShowsCollected); } set { Set(UserConfigKey.TotalShowsCollected, value); } }
		public int TotalShowGood { get { return Get(UserConfigKey.TotalShowGood); } set { Set(UserConfigKey.TotalShowGood, value); } }
		public int TotalShowGreat { get { return Get(UserConfigKey.TotalShowGreat); } set { Set(UserConfigKey.TotalShowGreat, value); } }
		public int TotalVotingSessions { get { return Get(UserConfigKey.TotalVotingSessions); } set { Set(UserConfigKey.TotalVotingSessions, value); } }
		public int TotalUserFinishedQuests { get { return Get(UserConfigKey.TotalUserFinishedQuests); } set { Set(UserConfigKey.TotalUserFinishedQuests, value); } }

		/// <summary>
		/// Get and Set are static and use the single config instance. Any two loggers therefore
		/// read and write the same stored totals.
		/// </summary>
		private static int Get(string key)
		{
			return UserConfigService.Instance.GetInt(key);
		}

		private static void Set(string key, int value)
		{
			UserConfigService.Instance.SetInt(key, value);
		}
	}
}
