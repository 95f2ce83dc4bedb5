/*
 * Drives the host program as a separate process through HostTests.PlayIn and checks its captured
 * output, the files it extracts and the SQLite databases it keeps under the data folder. Bundle
 * prepares zip files under folder/bundles/<tag> before a start, so they are in place when the host
 * looks there. Some tests start the host twice on one folder and change the save or delete a sheet
 * between the starts. The Host collection keeps these tests from overlapping with HostTests, so
 * only one host process runs at a time.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;
using static HostTests;

// Tools and downloads as a player reaches them: the start's bundle update against the local
// bundle server stand-in.
[Collection("Host")]
public class HostToolsTests
{
    /// <summary>
    /// Writes a zip named name into folder/bundles/tag with a single entry, file, holding text. The
    /// using declarations dispose in reverse order, so the writer flushes the entry before the
    /// archive is closed and written.
    /// </summary>
    internal static void Bundle(string folder, string tag, string name, string file, string text, CompressionLevel level = CompressionLevel.Optimal)
    {
        Directory.CreateDirectory(Path.Combine(folder, "bundles", tag));
        using var zip = ZipFile.Open(Path.Combine(folder, "bundles", tag, name), ZipArchiveMode.Create);
        using var writer = new StreamWriter(zip.CreateEntry(file, level).Open());
        writer.Write(text);
    }

    /// <summary>
    /// The first start runs at level 1, so only the initial bundle may arrive. The second start
    /// runs on the same folder after the save is raised to level 2, so the level-2 bundle follows.
    /// </summary>
    [Fact]
    public void TheFirstStartDownloadsTheInitialBundlesAndALevelTwoStartItsLevelsBundleExtractedAndRecorded()
    {
        var folder = NewFolder();
        Bundle(folder, "initial-bundle", "ui.bun", "Images/2x/ui_atlas.txt", "atlas");
        Bundle(folder, "level-2", "level2-items.bun", "Images/2x/Items/dress.txt", "dress");
        // The download bench's bundle, stored (its unzip test inflates through the native library, absent here).
        Bundle(folder, "bench", "bench.bun", "bench.txt", "bench", CompressionLevel.NoCompression);
        Bundle(folder, "bench", "item-thumbnails-2x-14.bun", "thumb.txt", "thumb");
        // The output before the first screen command is still the start view, which shows the
        // update check. The output after the last one must show the main menu.
        var first = PlayIn(folder, "run 2", "screen", "wait 60 UI Root/MainMenuView", "screen", "quit");
        var secure = Path.Combine(folder, "data", "LocalData", "SecureDocuments");
        var dress = Path.Combine(secure, "StreamingAssets", "Images", "2x", "Items", "dress.txt");

        Assert.Contains("UI Root/StartView/LabelLoadingMessage: \"Checking for update 0%\"", first);
        Assert.Contains("Statistics bundle_download_complete {\"bundle\":\"ui.bun\"", first);
        Assert.Contains("[MainMenuView] UI Root/MainMenuView", first.Substring(first.LastIndexOf("> screen")));
        Assert.Equal("atlas", File.ReadAllText(Path.Combine(secure, "StreamingAssets", "Images", "2x", "ui_atlas.txt")));
        // The level-2 bundle's file is not extracted at level 1.
        Assert.False(File.Exists(dress));
        // A first install has no packing list yet; nothing else may fail.
        Assert.DoesNotMatch(NoUnexpectedException, first);

        // At level 2 the main menu downloads that level's bundle in the background.
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
        {
            // Edits the saved player directly between the two starts, so the next start loads a
            // level-2 player.
            save.Execute("UPDATE user_data SET user_level = 2, user_xp = 60");
            // A table with an automatic index, which the database bench's clone makes with its table.
            save.Execute("CREATE TABLE bench_tag (name TEXT UNIQUE)");
        }
        // Runs the host's debug tools by menu and field commands. The first wait holds the start
        // until the level-2 download is logged.
        var next = PlayIn(folder, "wait 60 bundle_download_complete {\"bundle\":\"level2-items.bun\"", "screen", "menu DebugComponent \"Database Ops\"", "field DebugComponent filename bench.bun",
            // The download bench: ten downloads of one bundle at once (each completes or fails through OnError), then one
            // alone, which is unzipped; then the threaded bench's two downloads, one after the other.
            "menu DebugComponent \"Test FileDownloader\"", "wait 5", "field DebugComponent LoopCount 1", "menu DebugComponent \"Test FileDownloader\"", "wait 3",
            "menu DebugComponent \"TestDownloaded Files\"", "field DebugComponent LoopCount 2", "menu DebugComponent \"Test FileDownloader Threaded\"", "wait 3", "run 10", "quit");
        Assert.Contains("[MainMenuView] UI Root/MainMenuView", next);
        Assert.Contains("Statistics bundle_download_complete {\"bundle\":\"level2-items.bun\"", next);
        // The initial bundle was recorded on the first start, so it is not downloaded again.
        Assert.DoesNotContain("\"bundle\":\"ui.bun\"", next);
        Assert.Equal("dress", File.ReadAllText(dress));
        // The download history database records the extracted entry by its path inside the bundle.
        using (var history = new SQLite.SQLiteConnection(Path.Combine(secure, "bundle-history.default.general.ggl-hd_pvretc1-2x.db")))
            Assert.Equal("Downloaded", history.ExecuteScalar<string>("SELECT status FROM UserBundleDownloadInfo WHERE bundle_info_name = ?", "Images/2x/Items/dress.txt"));
        Assert.Contains("> menu DebugComponent \"Database Ops\"\nTime:", next);
        Assert.Contains("FileDownloader progress!!:", next);
        // Ten simultaneous downloads plus the one run alone give 11. Each one ends in exactly one
        // of the two messages.
        Assert.Equal(11, System.Text.RegularExpressions.Regex.Matches(next, "FileDownloader (on complete|error!!)").Count);
        Assert.Contains("Num files:1\nDone testing", next);
        var threaded = next.Substring(next.IndexOf("Test FileDownloader Threaded"));
        // LoopCount 2 makes the threaded bench run two downloads, so it reports two completions.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(threaded, "Done:Complete").Count);
        Assert.Contains("> quit", threaded);
        Assert.DoesNotContain("Zip has problem", next);
        // This check is stricter than NoUnexpectedException: the second start may not log any
        // exception at all.
        Assert.DoesNotMatch("(?m)^Exception: ", next);
    }

    [Fact]
    public void AnAppDbLeftEmptyByAFailedContentBuildIsBuiltAgain()
    {
        var folder = NewFolder();
        var streaming = Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets");
        Directory.CreateDirectory(streaming);
        // A zero-byte app.db is what a failed content build leaves behind.
        File.WriteAllBytes(Path.Combine(streaming, "app.db"), new byte[0]);

        var screen = PlayIn(folder, "run 60", "screen", "quit");
        // The build's end marker shows the database was built again instead of being used empty.
        // The level label shows the rebuilt data was read.
        Assert.Contains("CREATE DB END", screen);
        Assert.Contains("StatusBarView/XPContainer/LevelLabel: \"Lv1\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheCheatButtonTurnsCheatModeOnAndTheDevMenuRunsACheat()
    {
        // The cheat toggle reveals the GUI dev buttons. The dev tester then offers the cheats used
        // below.
        var screen = Play("run 60", "screen", "tap UI Root/MainMenuView/ToggleCheatButton", "screen", "tap GUI/DevManager",
            "tap GUI/Game Dev Tester", "screen", "tap GUI/Reset Gem", "run 2", "screen",
            "type GUI/cheat target level 3", "tap GUI/Cheat level", "run 30", "screen", "quit");
        // Splitting on the screen command gives the startup output in screens[0] and the output
        // after the n-th screen command in screens[n].
        var screens = screen.Split("> screen");

        // Before the toggle, no dev button is shown.
        Assert.DoesNotContain("GUI/DevManager", screens[1]);
        Assert.Contains("GUI/DevManager: button", screens[2]);
        Assert.Contains("GUI/Reset Gem: button", screens[3]);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"1\"", screens[3]);
        // Reset Gem takes the starting single gem down to 0.
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"0\"", screens[4]);
        // The level typed into the dev menu's field.
        Assert.Contains("GUI/cheat target level: text field", screens[3]);
        // The level typed into the field, 3, is applied by the Cheat level button.
        Assert.Contains("StatusBarView/XPContainer/LevelLabel: \"Lv3\"", screens[5]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// The first start exports a file. The second start, on the same folder, has lost one balancing
    /// sheet, so the content build throws and writes nothing.
    /// </summary>
    [Fact]
    public void TheEditorsDatabaseToolsRunFromTheHostAndSayWhereTheyWrote()
    {
        var folder = NewFolder();
        var screen = PlayIn(folder, "run 60", "tool ExportProductTime", "quit");
        // Without a sheet the content build fails and is rolled back: it wrote nothing.
        File.Delete(Path.Combine(folder, "data", "Assets", "Project", "CSV", "OMG Balancing - AdsOfferType.csv"));
        var failed = PlayIn(folder, "tool CreateAppDb", "quit");

        Assert.Matches("(?m)^wrote .*/ProductTime.txt$", screen);
        // The missing file's path begins with the test folder, so the build read from this start's
        // data folder.
        Assert.Contains("Exception: FileNotFoundException: Could not find file '" + folder, failed);
        Assert.DoesNotContain("wrote ", failed);
        Assert.DoesNotContain("error:", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheInspectorsContextMenuActionsRunFromTheHostOnTheSceneAndItsBenches()
    {
        // Decorate mode is entered so that the rack can be tapped, rotated and then listed by the
        // scene check.
        const string decorate = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DecorateButton";
        const string character = "UI Root/MainMenuView/CharacterCollectionView/CharacterActionPopover(Clone)#1";
        const string furniture = "UI Root/MainMenuView/FurnitureCollectionView/FurnitureActionPopover(Clone)#1";
        // Each menu command runs a named context-menu action on the named object. The action named
        // No Such Action does not exist and must only report an error.
        var screen = Play("run 60", "menu DebugComponent \"Database Ops\"", "menu GameController \"Add Time\"", "menu GameController \"No Such Action\"",
            "menu " + character + " \"Test AI Buy Animations\"", "menu " + furniture + " \"Test Tips Animations\"", "screen",
            // [Inspect] buttons and an inspector field.
            "menu GameController \"AddVIP500XP\"", "menu GameController \"remap\"", "field GameController CheatUnlockQuestId 4002", "menu GameController \"Unlock Quest\"", "screen",
            "menu ShaderCollection \"AddToShaderVariant\"", "menu RenderTextureReader \"ReadAndSave\"", "menu NativePluginsDebugger \"Search and reduce\"",
            "menu NativePluginsDebugger \"CompressPVRTC\"", "menu NativePluginsDebugger \"Init ETC1 plugin\"",
            "menu ProducerConsumerTester \"Start Consumer\"", "menu ProducerConsumerTester \"Start Producers\"", "wait 60 Doing work:", "menu ProducerConsumerTester \"Stop Consumer\"",
            // A turned piece has its grid controller, which the scene check lists.
            decorate, "run 30", "tap Rack16", "run 10", "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureEditView(Clone)/RotateButton",
            "menu SceneUtils \"Check\"", "quit");

        Assert.Contains("> menu DebugComponent \"Database Ops\"\nTime:", screen);
        // An unknown action is reported and the start carries on.
        Assert.Contains("error: no context menu item \"No Such Action\"", screen);
        Assert.Contains(character + "/AnimatedReward/CoinsLabel: \"+1000 cash\"", screen);
        Assert.Contains(character + "/AnimatedReward/XpLabel: \"+1000 exp\"", screen);
        Assert.Contains(furniture + "/AnimatedReward/TipsLabel: \"+25 tips\"", screen);
        // The VIP 500 XP action lifts a new player to VIP 5.
        Assert.Contains("StatusBarView/VIPContainer/VIP_LevelLabel: \"VIP 5\"", screen);
        Assert.Contains("Statistics quest_available {\"quest_id\":4002}", screen);
        // The texture encoders' native libraries are not on this machine: the managed encoder runs,
        // the native one is reported missing.
        Assert.Matches("PVRTC compress:\\d+\nerror: DllNotFoundException: .*'PVRTCEncoder'", screen);
        Assert.Matches("error: DllNotFoundException: .*'ETC1Encoder'", screen);
        // Exactly three error lines are expected: the unknown action and the two missing native
        // encoders.
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(screen, "(?m)^error: ").Count);
        Assert.Contains("Doing work:", screen);
        // Stopping the consumer ends its observer thread before the start quits.
        Assert.Contains("Observer thread exited!!", screen);
        // The check lists just the rotated rack's object.
        Assert.Contains("Object count:1\nGame Object:Rack16", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
