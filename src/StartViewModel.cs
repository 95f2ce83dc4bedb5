using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.IO;
using SellaZo.Models.DB;
using UnityEngine;

/// <summary>
/// The start screen. It opens the save (user.db, made on the first start) with the content
/// database (app.db) attached, hands it to the UserDataService, registers that service and starts
/// the GameController with it. Content comes with the app here, so there is no bundle download:
/// the loading bar is full at once. PostInitCommand, run by the view once GameController is
/// ready, opens the main menu and closes the start screen.
/// </summary>
public class StartViewModel : BaseViewModel
{
    private const string UserDbName = "user.db";

    private UserStatLogger _tempUserStatLogger = new UserStatLogger();

    public override void Start()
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
        // Init builds its first services from the field before it assigns the parameter.
        GameController.Instance.UserDataService = userDataService;
        GameController.Instance.Init(userDataService);
        LoadingProcess = 100f;
        BundleState = "Loading";
        FinishBundleUpdate = true;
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
