using System.IO;
using Xunit;
using static HostTests;

// The app's life cycle and the hosts it calls, played through the host.
[Collection("Host")]
public class HostLifecycleTests
{
    [Fact]
    public void ASlotsSpeedUpVideoFinishesItsOrder()
    {
        var screen = Play([.. OrderLinenShirt, "tap " + FirstSlot + "Button",
            "tap UI Root/MainMenuView/SlotPanel/SlotOptions/SpeedButton", "run 60", "screen", "quit"]);

        // Under ten minutes left, the watched video takes all of it off the 60 s order.
        Assert.Contains("LevelSpeedupSlots/Level_1", screen);
        Assert.DoesNotContain(FirstSlot + "TimeLabel", screen.Substring(screen.LastIndexOf("> screen")));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AfterAPauseAndTimeAwayTheResumedGameCountsTheTimeAwayTicksOnAndTheQuitSaves()
    {
        var folder = NewFolder();
        var screen = PlayIn(folder, [.. OrderLinenShirt, "pause", "away 30", "resume", "run 30", "screen", "run 900", "screen", "quit"]);
        var screens = screen.Split("> screen");

        // 60 s order: about 2 s played, 30 s away, 1 s played; then 30 s more finish it.
        Assert.Matches(FirstSlot + "TimeLabel: \"2[0-9]s\"", screens[1]);
        Assert.DoesNotContain(FirstSlot + "TimeLabel", screens[2]);
        // The quit after the resume paused and saved the game again.
        Assert.Matches(",Pause,.*\n.*,resume,.*\n.*,Pause,", File.ReadAllText(Path.Combine(folder, "data", "Persistent", "time_log.txt")));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AnOldLevelTwoSaveWithoutTheMysteryTablesIsUpgradedAtTheStart()
    {
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
        {
            save.Execute("DROP TABLE user_mystery_box");
            save.Execute("DROP TABLE user_mystery_set");
            save.Execute("UPDATE user_data SET user_level = 2, user_xp = 60");
        }

        var screen = PlayIn(folder, "run 90", "screen", "quit");

        Assert.Contains("StatusBarView/XPContainer/LevelLabel: \"Lv2\"", screen);
        Assert.DoesNotContain("no such table", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADamagedOrUnreadableSaveIsKeptAsACrashCopyAndTheGameStarts(bool unreadable)
    {
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        var bytes = File.ReadAllBytes(SaveIn(folder));
        if (unreadable)
        {
            // Not a database at all: nothing can be copied, a new save is made.
            System.Array.Fill(bytes, (byte)0x5a, 0, 100);
        }
        else
        {
            // One index page overwritten: the integrity check fails, the tables' rows are copied.
            int page;
            using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
                page = System.Convert.ToInt32(save.Query("SELECT rootpage FROM sqlite_master WHERE name = 'user_quest_state'")[0][0]);
            System.Array.Fill(bytes, (byte)0x5a, (page - 1) * 4096 + 8, 392);
        }
        File.WriteAllBytes(SaveIn(folder), bytes);

        var screen = PlayIn(folder, "run 90", "screen", "quit");

        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(SaveIn(folder)), "user_crash.db")));
        Assert.Contains(unreadable ? "file is not a database" : "Done Fixing user db", screen);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheSettingsRestoreAsksTheStoreAndTheResetDeletesTheSaveAndStartsTheGameAgain()
    {
        const string settings = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SettingsButton";
        var screen = Play("run 60", settings, "run 10", "tap UI Root/SettingsView/RestoreButton",
            "set UI Root/SettingsView/ConfirmGemToggle false",
            "tap UI Root/SettingsView/SettingsTitleButton", "tap UI Root/SettingsView/ResetButton", "run 90",
            settings, "run 10", "screen", "quit");

        // Restoring asks the store billing, which finds no purchase.
        Assert.Contains("Restore: no purchase", screen);
        // The scene started again on a new save, whose settings are the defaults.
        Assert.Equal(2, screen.Split("StartViewModel: Open databases").Length - 1);
        Assert.Contains("UI Root/SettingsView/ConfirmGemToggle: toggle on", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void QuittingWithAnOrderInASlotSchedulesItsReminderAndTheComingEvents()
    {
        var folder = NewFolder();
        var screen = PlayIn(folder, [.. OrderLinenShirt, "quit"]);

        var reminders = File.ReadAllLines(Path.Combine(folder, "data", "Persistent", "local_notifications.txt"));
        // The 60 s order, about a minute from now; the sheet's event still to come, not the past ones.
        var ready = System.DateTime.ParseExact(reminders[0].Split(',')[0], "yyyy-MM-dd HH:mm:ss", null);
        Assert.InRange((ready - System.DateTime.Now).TotalSeconds, 30, 61);
        Assert.Equal(["Linen Shirt is ready!", "The Summer Fair starts today!"], System.Array.ConvertAll(reminders, x => x.Split(',', 2)[1]));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheRemoteConfigTurnsOnVideoCustomersAndTransactionStatisticsAndRunsTheABTestsItSets()
    {
        var folder = NewFolder();
        // The config server's settings, with the first-order-time and first-launch wallet tests running and everyone in group B.
        const string settings = "{\"config\": {\"video_ad\": true, \"transaction_stat\": true}, \"advanced_settings\": {\"ab_tests\": "
            + "[{\"name\": \"NUXFirstOrderTime\", \"a\": 0, \"b\": 100, \"c\": 0, \"enable\": true}, {\"name\": \"NUXInitCoin\", \"a\": 0, \"b\": 100, \"c\": 0, \"enable\": true},"
            + " {\"name\": \"NuxInitGem\", \"a\": 0, \"b\": 100, \"c\": 0, \"enable\": true}]}}";
        Directory.CreateDirectory(Path.Combine(folder, "data"));
        File.WriteAllText(Path.Combine(folder, "data", "remote_config.json"), settings);

        var screen = PlayIn(folder, [.. OrderLinenShirt, "screen", "tap UI Root/MainMenuView/ToggleCheatButton", "tap GUI/DevManager",
            "tap GUI/Game Dev Tester", "tap GUI/Check Video Customer value", "quit"]);

        // Group B's first order of a first launch takes 5 s, not the Linen Shirt's 60.
        Assert.Contains("A/B test NUXFirstOrderTime: group B, running", screen);
        Assert.Matches(FirstSlot + "TimeLabel: \"[0-5]s\"", screen.Substring(screen.LastIndexOf("> screen")));
        // Group B's first launch starts with 7000 coins (less the order's 50) and 95 gems more.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"7050\"", screen);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"96\"", screen);
        Assert.Contains("Statistics transaction {\"type\":\"coins_out\"", screen);
        Assert.Contains("Statistics level_up {\"level\":1}", screen);
        // The day's first start refilled the video customers' allowance to the config's limit.
        Assert.Matches("GlobalVideoAdCustomerCount:[1-9]", screen);
        Assert.Contains("EnableVideoAdFeature:<color=green>true", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);

        // At level 3, once the video timer (at most 5 minutes) has run, half the shoppers asking for help ask for a video:
        // help each one (the daily assist count reset) until one does; its video, after her dialogue, pays a gem.
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
        {
            save.Execute("UPDATE user_quest SET state = 'rewarded'");
            save.Execute("UPDATE user_data SET user_level = 3");
        }
        var help = new System.Collections.Generic.List<string> { "run 90", "tap UI Root/MainMenuView/ToggleCheatButton", "tap GUI/DevManager", "tap GUI/Game Dev Tester", "run 9000" };
        for (var i = 0; i < 32; i++)
        {
            for (var k = 2; k <= 8; k++)
                help.Add("tap UI Root/MainMenuView/CharacterCollectionView/CharacterActionPopover(Clone)#" + k + "/AnimatedActionPopover/CleanUpButton");
            help.AddRange(["run 300", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 30", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 30",
                "tap GUI/Reset daily assist count - Now: 1/4", "tap GUI/Reset daily assist count - Now: 2/4"]);
        }
        var video = PlayIn(folder, [.. help, "quit"]);
        Assert.Contains("Statistics video_ad_bubble {\"status\":\"show_bubble\"}", video);
        Assert.Contains("Statistics video_ad_bubble {\"status\":\"after_ad\"}", video);
        Assert.Contains("\"type\":\"gems_in\",\"sub_type\":\"assist_shopper\",\"sub_sub_type\":\"customer\",\"amount\":1,", video);
        Assert.DoesNotMatch(NoUnexpectedException, video);
    }

    [Fact]
    public void SettingsStyleGroupsFaqAndEmailGoToTheDeviceReDownloadFetchesTheOpenBoutiquesBundlesAgainAndGoogleWaitsForTheDressUp()
    {
        var folder = NewFolder();
        HostToolsTests.Bundle(folder, "shop-1", "shop1.bun", "Images/2x/shop1.txt", "shop");
        var prefs = Path.Combine(Path.GetDirectoryName(SaveIn(folder)), "playerPrefs.db");
        Directory.CreateDirectory(Path.GetDirectoryName(prefs));
        using (var db = new SQLite.SQLiteConnection(prefs))
        {
            db.Execute("CREATE TABLE prefs_key_value (key varchar primary key not null, string_value varchar)");
            db.Execute("INSERT INTO prefs_key_value VALUES (?, ?)", "application:last_cloud_backup_datetime", "2026-01-02 03:04:05");
        }
        var screen = PlayIn(folder, "wait 2", "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SettingsButton", "run 10", "screen",
            "tap UI Root/SettingsView/StyleGroupsButton", "run 10", "screen", "tap UI Root/SettingsView/StyleGroupCollectionView/StyleGroupElementView/Button",
            "tap UI Root/SettingsView/StyleGroupsBackButton", "run 10", "tap UI Root/SettingsView/FAQButton", "tap UI Root/SettingsView/EmailUsButton", "tap UI Root/SettingsView/FixTravelButton", "wait 60 bundle_download_complete {\"bundle\":\"shop1.bun\"",
            "tap UI Root/SettingsView/GooglePlayButton", "tap UI Root/SettingsView/CloseButton", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
            "tap " + Dressup + "BackButton", "run 30", "alert yes", "run 30", "screen", "tap UI Root/GooglePanelView/CloseButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/SettingsView/LastBackUpTimeLabel: \"2026-01-02 03:04:05\"", screens[1]);
        // The style groups panel lists the sheet's group with its countries; its button opens the group's link.
        Assert.Contains("StyleGroupCollectionView/StyleGroupElementView/LabelGroupName: \"Style Lovers\"", screens[2]);
        Assert.Contains("StyleGroupCollectionView/StyleGroupElementView/Sprite2: sprite GB", screens[2]);
        // The Google panel queued during the colleague's dialogue shows after the dress-up, then the first quest's dialogue.
        Assert.Contains("[GooglePanelView]", screens[3]);
        Assert.DoesNotContain("[SingleAvatarDialogView]", screens[3]);
        Assert.Contains("[SingleAvatarDialogView]", screens[4]);

        var requests = File.ReadAllLines(Path.Combine(folder, "data", "Persistent", "device_requests.txt"));
        Assert.Equal("web,https://example.invalid/style", requests[0]);
        Assert.Equal("web,https://help.example/faq", requests[1]);
        Assert.Matches("^mail,support@help.example,Support v[0-9.]+,User: [0-9a-f]+ \\| Version: .* \\| Level: 1$", requests[2]);
        // The open boutique's bundle, which the start leaves alone, is downloaded.
        var reDownload = screen.IndexOf("tap UI Root/SettingsView/FixTravelButton");
        Assert.DoesNotContain("shop1.bun", screen.Substring(0, reDownload));
        Assert.Contains("Statistics bundle_download_complete {\"bundle\":\"shop1.bun\"", screen.Substring(reDownload));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheFirstStockReminderToggleLeavesOnlyTheFirstOrdersReminder()
    {
        var folder = NewFolder();
        var screen = PlayIn(folder, [.. OrderLinenShirt, "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect",
            "tap " + Order + "AssetDetails/UIContainer/OrderButton", "run 30", "tapscreen", "run 10", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SettingsButton",
            "run 10", "set UI Root/SettingsView/FirstStockNoticationToggle/Toggle true", "screen", "quit"]);

        // Two orders in two slots; the all-stock toggle turned off with it, only the first is reminded.
        Assert.Contains(FirstSlot.Replace("#1", "#2") + "TimeLabel", screen);
        Assert.Contains("UI Root/SettingsView/AllStockNoticationToggle/Toggle: toggle off", screen);
        var reminders = File.ReadAllLines(Path.Combine(folder, "data", "Persistent", "local_notifications.txt"));
        Assert.Equal(["Linen Shirt is ready!", "The Summer Fair starts today!"], System.Array.ConvertAll(reminders, x => x.Split(',', 2)[1]));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
