// The save's jobs through UserDataService and the services GameController.Init builds on it, as the
// start joins them: the content database built from the sheets, a fresh user.db, the services in
// Mvx, the scene objects GameController.Init looks up, then UserDataService.Init and
// GameController.Init.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using EvdaFen.IO;
using EvdaFen.Simulation;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public partial class UserDataTests : IDisposable
{
    /// <summary>
    /// Lazy builds the content database only once, on first use, and every test then writes the
    /// same bytes.
    /// </summary>
    static readonly Lazy<byte[]> AppDb = new Lazy<byte[]>(BuildAppDb);
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets its own manager, data
    /// service and game controller, and Dispose tears them down.
    /// </summary>
    readonly DatabaseManager manager;
    readonly UserDataService data;
    readonly GameController game;

    /// <summary>
    /// Walks up from the test binaries to the first folder containing Assets/Project/CSV and copies
    /// its CSV sheets into a temporary folder with the same layout. DatabaseManager.CreateAppDb
    /// then builds app.db there, and the bytes are returned before the folder is removed.
    /// </summary>
    static byte[] BuildAppDb()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "Assets", "Project", "CSV")))
            root = root.Parent;
        // The working directory is restored in finally, so TestSetup's folder remains the base for
        // other tests.
        var previous = Directory.GetCurrentDirectory();
        var folder = Path.Combine(Path.GetTempPath(), "userdata-tests-" + Guid.NewGuid().ToString("N"));
        var sheets = Path.Combine(folder, "Assets", "Project", "CSV");
        Directory.CreateDirectory(sheets);
        foreach (var file in Directory.GetFiles(Path.Combine(root.FullName, "Assets", "Project", "CSV"), "*.csv"))
            File.Copy(file, Path.Combine(sheets, Path.GetFileName(file)));
        try
        {
            // CreateAppDb and the read below both use the relative name app.db, so both resolve
            // against the copied folder.
            Directory.SetCurrentDirectory(folder);
            new DatabaseManager().CreateAppDb("app.db");
            return File.ReadAllBytes("app.db");
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(folder, true);
        }
    }

    public UserDataTests()
    {
        PlayerLoop.Reset();
        // Every test writes the shared content bytes as APP_DB and starts from a deleted user.db,
        // so no save state carries over from another test.
        File.WriteAllBytes(StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB), AppDb.Value);
        var userDb = StoragePath.Instance.GetSecureDocumentPath("user.db");
        File.Delete(userDb);
        manager = new DatabaseManager { Name = "user.db", AttachmentNames = new List<string> { ProjectPath.APP_DB } };
        manager.CreateUserDb(userDb);
        manager.Connect();
        Mvx.RegisterSingleton(manager);
        // Registered both as its own type and as ISQLiteDatabaseManager, so code resolving either
        // one gets this manager.
        Mvx.RegisterSingleton<EvdaFen.Data.ISQLiteDatabaseManager>(manager);
        // The scene: the tagged cameras, the tile controller, the camera controller and the
        // GameController whose Awake makes it the instance.
        foreach (var tag in new[] { "MainCamera", "DialogCamera", "RenderTransparentCamera" })
        {
            // Each camera object carries its tag, a Camera and a ScreenCapturer.
            var camera = new GameObject(tag);
            camera.tag = tag;
            camera.AddComponent<Camera>();
            camera.AddComponent<ScreenCapturer>();
        }
        new GameObject("TileController").AddComponent<TileController>();
        new GameObject("CameraController").AddComponent<CameraController>();
        game = new GameObject("GameController").AddComponent<GameController>();
        var ortho = new GameObject("OrthographicCamera").AddComponent<OrthographicCameraSetup>();
        ortho.Camera = ortho.gameObject.AddComponent<Camera>();
        ortho.gameObject.AddComponent<ScreenCapturer>();
        // The orthographic camera setup is given to the GameController directly.
        game.OrthographicCameraSetup = ortho;

        // What the start component registers before the start screen opens the databases.
        new Cirrious.MvvmCross.Unity.Platform.MvxUnitySetup().Initialize();
        Mvx.RegisterSingleton(new StatisticsService());
        Mvx.RegisterSingleton(StateService.Instance);
        var bundles = new OmgBundleUpdateService();
        // Init runs before the service is registered, so anything resolving it gets an initialized
        // service.
        bundles.Init();
        Mvx.RegisterSingleton(bundles);
        Mvx.RegisterSingleton(new OmgIapService());

        data = new UserDataService();
        // The data service is connected, registered in Mvx and only then initialized, so it can
        // already be resolved from Mvx during Init.
        data.ConnectDatabase(manager);
        Mvx.RegisterSingleton(data);
        data.Init();
    }

    /// <summary>
    /// Stops the game tick so no later frame calls into this test's objects, closes the user
    /// database and resets the loop.
    /// </summary>
    public void Dispose()
    {
        game.EnableGameTick(false);
        manager.Disconnect();
        PlayerLoop.Reset();
    }

    /// <summary>
    /// Gives the GameController the data service, runs its Init, then runs two frames of 0.1 s
    /// each.
    /// </summary>
    void StartGame()
    {
        game.UserDataService = data;
        game.Init(data);
        TestSetup.RunFrames(2, 0.1f);
    }

    [Fact]
    public void EarningAndSpendingChangeTheSaveAndTheWalletRefusesWhatItCannotPay()
    {
        StartGame();
        // Worked: +250 − 100 = +150 coins, and +4 − 3 = +1 gem.
        int coins = data.UserData.UserCoin, gems = data.UserData.UserGem;

        data.EarnCoin(250, TransactionPlace.NONE);
        data.EarnGem(4, TransactionPlace.NONE);
        data.SpendCoin(100, TransactionPlace.NONE);
        data.SpendGem(3, TransactionPlace.NONE);

        Assert.Equal(coins + 150, data.UserData.UserCoin);
        Assert.Equal(gems + 1, data.UserData.UserGem);
        // Reads the user_data row straight from the database to show the changes were saved;
        // values are compared as strings, so the returned column types do not matter.
        var saved = manager.Connection.Query("select user_coin, user_gem from user_data")[0];
        Assert.Equal(new object[] { (coins + 150).ToString(), (gems + 1).ToString() }, saved.Select(x => x.ToString()));
        // Exactly the balance can be spent, one coin more cannot.
        Assert.True(data.CanSpendCoin(coins + 150));
        Assert.False(data.CanSpendCoin(coins + 151));
        Assert.False(data.CanSpendGem(gems + 2));
    }

    [Fact]
    public void XpAtTheLevelConfigThresholdLevelsUpAndPaysTheNextLevelsReward()
    {
        StartGame();
        int coins = data.UserData.UserCoin;
        // RequireXp of level 1 is the XP that takes the player to level 2.
        int need = data.GetLevelConfig(1).RequireXp;

        data.EarnXp(need - 1);
        Assert.Equal(1, data.UserData.UserLevel);

        // The last point reaches the threshold: level 2, XP back to 0, and coins up by level 2's
        // RewardCoin.
        data.EarnXp(1);
        Assert.Equal(2, data.UserData.UserLevel);
        Assert.Equal(0, data.UserData.UserXp);
        Assert.Equal(coins + data.GetLevelConfig(2).RewardCoin, data.UserData.UserCoin);
    }

    [Fact]
    public void GameTickBringsCustomersAndSellsFromStockedFurnitureEveryThreeMinutes()
    {
        StartGame();
        // The shop prefab's Place/SpawnPoint; the host's shop builds it when the boutique loads.
        game.SpawnPoint = new GameObject("SpawnPoint").transform;
        // Places boutique 1's furniture and stocks the first stockable piece with product 2001.
        var furniture = game.FurnitureService;
        furniture.AddFurnituresByBoutiqueId(1);
        var rack = furniture.FurnitureList.First(x => x.IsStockable);
        var product = data.GetProduct(2001);
        furniture.AddProduct(rack, product);

        // Seconds between customers. The times given to GameTick grow with each call: at 0 one
        // customer comes, at half a second before the interval still one, and at the interval a
        // second.
        float interval = 60 / data.GetLevelConfig(1).CustomersPerMinute;
        data.GameTick(0f);
        Assert.Equal(1, game.CharacterService.GetCustomerCount());
        data.GameTick(interval - 0.5f);
        Assert.Equal(1, game.CharacterService.GetCustomerCount());
        data.GameTick(interval);
        Assert.Equal(2, game.CharacterService.GetCustomerCount());

        // At 179 s nothing has sold yet; at 180 s the three-minute sale runs.
        data.GameTick(179f);
        Assert.Equal(product.Quantity, rack.UserFurniture.Quantity);
        data.GameTick(180f);

        // 30 customers an hour buy 1.5 pieces in three minutes: one is sold, paid at the register.
        Assert.Equal(product.Quantity - 1, rack.UserFurniture.Quantity);
        // The price of the one piece sold is recorded as OfflineCoinGain on the register counter.
        var register = furniture.FurnitureList.First(x => x.FurnitureTypeId == (int)FurnitureType.TypeIds.RegisterCounter);
        Assert.Equal(product.SellPricePerPiece, register.UserFurniture.OfflineCoinGain);
    }

    [Fact]
    public void PreloadLoadsTheSavedQuestsOnTheNextStart()
    {
        StartGame();

        data.TimeDependentFirstLaunchSetup();

        // The next start: a new service on the same save.
        var next = new UserDataService();
        // A second UserDataService on the same manager and save. QuestService.Preload reads
        // through it and finds only the first quest available.
        next.ConnectDatabase(manager);
        next.Init();
        var quests = new QuestService(next);
        quests.Preload();

        Assert.Equal(new[] { QuestService.FirstQuestId }, quests.AvailQuestIdList);
        Assert.NotNull(quests.GetQuest(QuestService.FirstQuestId));
    }

    [Fact]
    public void LoadingTheUnlocksInsideACallersTransactionLeavesItOpenForItsRollback()
    {
        // No StartGame here; the data service made in the constructor is enough.
        int coins = data.UserData.UserCoin;
        // The next start's service loads its unlock records while a caller's transaction is open.
        var next = new UserDataService();
        next.ConnectDatabase(manager);
        // The transaction is open before the unlock dictionaries are first read, so their loading
        // runs inside it.
        manager.Connection.BeginTransaction();
        manager.Connection.Execute("update user_data set user_coin = user_coin + 5");

        Assert.NotNull(next.UserUnlockItemDict);
        Assert.NotNull(next.UserUnlockCharacterDict);
        // Loading must neither commit nor end the caller's transaction; the rollback then undoes
        // the +5 coins, back to the value read at the start.
        Assert.True(manager.Connection.IsInTransaction);

        manager.Connection.Rollback();
        Assert.Equal(coins.ToString(), manager.Connection.Query("select user_coin from user_data")[0][0].ToString());
    }

    [Fact]
    public void RewardDealsUnlockedOutOfOrderAreKeptInIdOrder()
    {
        // Added as 2 then 1, the list comes back as 1, 2.
        data.AddUserRewardDealId(2);
        data.AddUserRewardDealId(1);

        Assert.Equal(new[] { 1, 2 }, data.UserRewardDealList);
    }

    [Fact]
    public void AClosedDailySpecialPanelNoLongerTakesTheItemUnlockRewards()
    {
        StartGame();
        // Creating the panel is enough to add it to the UnlockDailyItemEvent handlers, with no
        // Init call, and Dispose removes it.
        var panel = new DailySpecialPanelViewModel(data);
        Assert.Contains(panel, TestSetup.AdRewardListeners("UnlockDailyItemEvent"));
        panel.Dispose();
        Assert.DoesNotContain(panel, TestSetup.AdRewardListeners("UnlockDailyItemEvent"));
    }

    [Fact]
    public void ALockedPoseOfABundleDealShowsOnlyTheAlertThatLeadsToTheDeal()
    {
        StartGame();
        // The main menu only lends its alerts here.
        game.MainMenuViewModel = (MainMenuViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MainMenuViewModel));
        // GetUninitializedObject makes a MainMenuViewModel without running its constructor. Pose 2
        // is hidden, the call reports that it handled it, and a single AlertView appears with the
        // confirm text View Deal.
        Assert.True(game.ShowPopupWhenPoseIsHidden(data.GetPose(2)));
        var alert = Assert.Single(UnityEngine.Object.FindObjectsOfType<AlertView>());
        Assert.Equal("View Deal", alert.Alert.ConfirmText);
    }

    [Fact]
    public void CheckDealStatusEndsADealOnceItsTimeIsUp()
    {
        StartGame();
        // The first quest's deal opens once that quest is rewarded.
        game.QuestService.ForceFinishQuest(QuestService.FirstQuestId, false);
        // A frame runs between finishing and rewarding the first quest; telling the deal service
        // afterwards opens deal 1.
        PlayerLoop.RunFrame(0.1f);
        game.QuestService.RewardQuest(game.QuestService.GetQuest(QuestService.FirstQuestId));
        game.SpecialDealService.OnQuestComplete(QuestService.FirstQuestId);
        Assert.True(game.SpecialDealService.IsActiveDeal(1));

        // The next start restores the open deal with its saved stop time.
        var deals = new SpecialDealService(data, game.QuestService);
        // A new SpecialDealService on the same data and quests reads deal 1 back as active.
        Assert.True(deals.IsActiveDeal(1));

        // A check at the current time keeps the deal open.
        deals.CheckDealStatus();
        Assert.True(deals.IsActiveDeal(1));
        // The offset is −49 × 3600 = −176400 s. It is reset in finally because
        // UnbiasedTime.Instance is shared by every test.
        UnbiasedTime.Instance.timeOffset = -49 * 3600; // two days later
        try
        {
            deals.CheckDealStatus();
        }
        finally
        {
            UnbiasedTime.Instance.timeOffset = 0;
        }
        Assert.False(deals.IsActiveDeal(1));
    }

    [Fact]
    public void TheContestCheatsSubmitWithoutAKeyRankTheEntryFirstResetTheVotingAndRefillTheKeys()
    {
        // The server stand-in's answers come back at once, on this thread.
        System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        StartGame();
        var folder = Path.Combine(Path.GetTempPath(), "contest-cheats-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // GameServer keeps its records in game_server.json inside the temporary folder and is
        // given the content database's path.
        Server.GameServer.Start("contest-api.example/dev/", Path.Combine(folder, "game_server.json"), StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB));
        // The address is cleared in finally, so later tests do not reach this server.
        Server.LocalServer.Address = new Uri("http://localhost/");
        try
        {
            var contests = game.ContestService;
            var contest = data.GetContest(30002);
            // All keys are spent first, so the submit below happens with no key left, and the
            // count stays at 0.
            data.SpendKey(data.UserData.UserKey);
            bool submitted = false, reset = false;

            contests.CheatSubmitSnapshot(contest, new byte[] { 1 }, (ok, code) => submitted = ok);
            Assert.True(submitted);
            Assert.Equal(0, data.UserData.UserKey);
            var entry = contests.GetUserContest(30002);
            // The player's entry now records one submission.
            Assert.Equal(1, entry.SubmittedCount);

            // The server's own players have 1 to 3 votes, the player's entry none: it goes first.
            contests.CheatResultTop10(contest);
            // The entry ranks first, and the top-ten list begins with its server record id.
            Assert.Equal(1, entry.Ranking);
            Assert.Equal(entry.ServerRecordId, contests.GetTopTenList(contest)[0].RecordId);

            contests.CheatResetVoting(contest, ok => reset = ok);
            Assert.True(reset);
            // After the reset, no record in the server file has a vote count starting with a digit
            // from 1 to 9.
            Assert.DoesNotMatch("\"votes\":[1-9]", File.ReadAllText(Path.Combine(folder, "game_server.json")));

            contests.CheatResetKey();
            // The key cheat refills keys up to UserMaxKey.
            Assert.Equal(data.UserData.UserMaxKey, data.UserData.UserKey);
        }
        finally
        {
            Server.LocalServer.Address = null;
            Directory.Delete(folder, true);
        }
    }
}
