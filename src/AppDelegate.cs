using System;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Unity.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using EvdaFen.Services.Adcolony;
using EvdaFen.Services.Chartboost;
using EvdaFen.Services.Polljoy;
using EvdaFen.Services.SaveToGallery;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The app's start component. On Start (after GameController woke up in the same scene) it sets up
/// the MVVM framework, registers the app's services with Mvx and shows the start screen
/// (StartViewModel), which opens the databases and starts the GameController. Its transaction logs append one line per call to a file in the
/// data folder (Application.persistentDataPath), one file per log; any thread may write.
/// </summary>
public class AppDelegate : MonoBehaviour
{
	public static readonly TransactionLog TimeLog = new TransactionLog("time_log.txt");
	public static readonly TransactionLog PurchaseLog = new TransactionLog("purchase_log.txt");
	public static readonly TransactionLog VipPointLog = new TransactionLog("vip_point_log.txt");
	public static readonly TransactionLog CoinLog = new TransactionLog("coin_log.txt");
	public static readonly TransactionLog GemLog = new TransactionLog("gem_log.txt");
	public static readonly TransactionLog DebugLog = new TransactionLog("debug_log.txt");

	void Start()
	{
		// The thread the player loop runs on, which ThreadService.IsMainThread compares against.
		EvdaFen.Threading.ThreadService.SetMainThread();
		// The dispatcher takes the thread that makes it for the main thread: made here, before the
		// bundle update's worker threads reach it, its save events run at once on this thread.
		var dispatcher = EvdaFen.Threading.UIThreadDispatcher.Instance;
		new MvxUnitySetup().Initialize();

		Mvx.RegisterSingleton(new StatisticsService());
		Mvx.RegisterSingleton(StateService.Instance);
		Mvx.RegisterSingleton<IAdColonyService>(new AdColonyService());
		Mvx.RegisterSingleton<IChartboostService>(new ChartboostService());
		Mvx.RegisterSingleton<IPolljoyService>(new PolljoyService());
		Mvx.RegisterSingleton(new VungleService());
		Mvx.RegisterSingleton(new OmgCrossPromoService());
		Mvx.RegisterSingleton<ISaveToGalleryService>(new SaveToGalleryService());
		var bundleUpdateService = new OmgBundleUpdateService();
		bundleUpdateService.Init();
		Mvx.RegisterSingleton(bundleUpdateService);
		Setup.RegisterSocialMediaService();

		// A reset (RestartGameMessage) starts the scene again from a fresh save.
		_restartToken = Mvx.Resolve<IMvxMessenger>().Subscribe<RestartGameMessage>(message =>
			new GameObject("RestartScene").AddComponent<RestartScene>());
		MvxViewPresenter.Current.Show(typeof(StartViewModel), null, new MvxRequestedBy());
	}

	private MvxSubscriptionToken _restartToken;

	/// <summary>
	/// Android's back key (Escape to Unity) goes to the main menu's back handling once it is up.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && GameController.Instance != null && GameController.Instance.MainMenuViewModel != null)
			GameController.Instance.MainMenuViewModel.AndroidBack();
	}

	/// <summary>
	/// The app going to the background pauses the game (which saves it, stops the game tick and
	/// disconnects the save) and coming back resumes it, through the messenger, once the start has
	/// set it up: the save is connected again first and the game tick runs again after it.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		IMvxMessenger messenger;
		if (!Mvx.TryResolve(out messenger))
			return;
		if (paused)
		{
			messenger.Publish(new PauseGameMessage(this));
			return;
		}
		DatabaseManager db;
		if (Mvx.TryResolve(out db) && !db.IsConnected)
		{
			db.Connect();
			Mvx.Resolve<UserDataService>().ConnectDatabase(db);
		}
		messenger.Publish(new ResumeGameMessage(this));
		GameController.Instance.EnableGameTick(true);
	}

	public class TransactionLog
	{
		private readonly string fileName;
		private readonly object fileLock = new object();

		public TransactionLog(string fileName)
		{
			this.fileName = fileName;
		}

		/// <summary>
		/// withTime puts the local date and time in front, as "2024-01-31 13:45:00,".
		/// </summary>
		public void LogToTransactionFile(string line, bool withTime = false)
		{
			if (withTime)
				line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "," + line;
			lock (fileLock)
				File.AppendAllText(Path.Combine(Application.persistentDataPath, fileName), line + "\n");
		}
	}
}
