using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.IO;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The start screen. It first runs the bundle update through OmgBundleUpdateService (setup, the
/// check for update against the bundle server, the initial bundles the device lacks), reporting
/// its steps and progress to the view; offline the game goes on with the bundles it has. Then it
/// opens the save (user.db, made on the first start) with the content database (app.db)
/// attached, hands it to the UserDataService, registers that service and starts the
/// GameController with it. PostInitCommand, run by the view once GameController is ready, opens
/// the main menu and closes the start screen.
/// </summary>
public class StartViewModel : BaseViewModel, IOmgBundleUpdateServiceCallback
{
    private const string UserDbName = "user.db";

    private UserStatLogger _tempUserStatLogger = new UserStatLogger();
    private OmgBundleUpdateService _bundleUpdateService;
    private bool _enteredGame;

    public override void Start()
    {
        LogState("Bundle update");
        BundleState = "Checking for update";
        _bundleUpdateService = Mvx.Resolve<OmgBundleUpdateService>();
        _bundleUpdateService.SetupBundleUpdateService(this);
    }

    private void EnterGame()
    {
        LogState("Open databases");
        var userDataService = OpenUserDataService();
        UserDataService = userDataService;
        _tempUserStatLogger = userDataService.UserStatLogger;
        // Game time goes on from the saved game time and the time away (which the main menu counts
        // in OfflineGameCalculations); the game tick waits for it.
        EvdaFen.GameTime.Calculate(userDataService.UserData.GameTime, userDataService.UserData.SignOutTime, UnbiasedTime.Instance.Now(true).ToUniversalTime());
        // The server's time, which the server-date daily specials and the quests' day limits read.
        EvdaFen.GameTime.GetServerTime("StartViewModel", time => LogState("Server time " + time));
        LogState("GameController.Init");
        // Init also assigns the parameter to the field before building its first services.
        GameController.Instance.UserDataService = userDataService;
        GameController.Instance.Init(userDataService);
        LoadingProcess = 100f;
        BundleState = "Loading";
        FinishBundleUpdate = true;
    }

    public void OnSetupStart() { LogState("Bundle setup"); }
    public void OnSetupUpdateProcess(float progress) { LoadingProcess = (int)(progress * 100); }
    public void OnSetupFailure() { OnNotEnoughContentToProceedAndNoInternetConnection(); }
    public void OnSetupComplete() { _bundleUpdateService.AsyncCheckForUpdate(); }
    public void OnCheckForUpdateStart() { BundleState = "Checking for update"; }
    public void OnCheckForUpdateProcess(float progress) { LoadingProcess = (int)(progress * 100); }
    public void OnCheckForUpdateFailure() { LogState("Check for update failed"); }
    public void OnCheckForUpdateComplete() { LogState("Check for update done"); }
    public void OnInitialDownloadStart() { BundleState = "Downloading"; }

    public void OnInitialDownloadProcess(float progress)
    {
        BundleState = "Downloading";
        LoadingProcess = (int)(progress * 100);
        DownloadFilesStats = _bundleUpdateService.GetDownloadFilesStatus();
    }

    public void OnInitialDownloadFailure() { LogState("Initial download failed"); }
    public void OnInitialDownloadComplete() { LogState("Initial download done"); }

    public void OnNotEnoughContentToProceedAndNoInternetConnection()
    {
        UpdateMessage = "A connection is needed to download the game's content.";
        LogState(UpdateMessage);
    }

    /// <summary>Called on the main thread once the bundles the game needs are in.</summary>
    public void OnEnterGame()
    {
        if (_enteredGame)
            return;
        _enteredGame = true;
        _bundleUpdateService.RemoveCB();
        EnterGame();
    }

    private static UserDataService OpenUserDataService()
    {
        string userDbPath = StoragePath.Instance.GetSecureDocumentPath(UserDbName);
        var databaseManager = new DatabaseManager
        {
            Name = UserDbName,
            AttachmentNames = new List<string> { ProjectPath.APP_DB }
        };
        if (File.Exists(userDbPath))
        {
            databaseManager.CheckUserDB();
        }
        // The check moves a save it cannot read aside (user_crash.db); a new one is made then.
        if (!File.Exists(userDbPath))
        {
            databaseManager.CreateUserDb(userDbPath);
        }
        databaseManager.Connect();
        // An older save gets the tables and columns added since; Upgrade reads no version.
        databaseManager.Upgrade(null);
        // Settings kept in the player preferences by older versions move into the save.
        databaseManager.TransferPlayerPreference(databaseManager.Connection);

        var userDataService = new UserDataService();
        userDataService.ConnectDatabase(databaseManager);
        Mvx.RegisterSingleton(userDataService);
        Mvx.RegisterSingleton<EvdaFen.Data.ISQLiteDatabaseManager>(databaseManager);
        Mvx.RegisterSingleton(databaseManager);
        if (!Mvx.CanResolve<SellaZo.Services.OmgIapService>())
        {
            Mvx.RegisterSingleton(new SellaZo.Services.OmgIapService());
        }
        // The A/B tests are known before Init seeds a new player's wallet from them.
        GameController.Instance.GetAdvancedSettings();
        userDataService.Init();
        return userDataService;
    }

    public UserStatLogger TempUserStatLogger
    {
        get { return _tempUserStatLogger; }
    }

    public bool FinishBundleUpdate { get; private set; }

    public float LoadingProcess { get; private set; }

    public string BundleState { get; private set; }

    public string DownloadFilesStats { get; private set; }

    public string UpdateMessage { get; private set; }

    public void LogState(string state)
    {
        Debug.Log("StartViewModel: " + state);
    }

    public void CloseLogger()
    {
        LogState("Quit");
    }

    private ICommand _postInitCommand;
    public ICommand PostInitCommand
    {
        get
        {
            return _postInitCommand ?? (_postInitCommand = new MvxCommand(() =>
            {
                ShowViewModel<MainMenuViewModel>();
                DoClose();
            }));
        }
    }
}
