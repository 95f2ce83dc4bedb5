using System;
using System.IO;
using System.IO.Compression;
using Xunit;
using static HostTests;

// Tools and downloads as a player reaches them: the start's bundle update against the local
// bundle server stand-in.
public class HostToolsTests
{
    internal static void Bundle(string folder, string tag, string name, string file, string text)
    {
        Directory.CreateDirectory(Path.Combine(folder, "bundles", tag));
        using var zip = ZipFile.Open(Path.Combine(folder, "bundles", tag, name), ZipArchiveMode.Create);
        using var writer = new StreamWriter(zip.CreateEntry(file).Open());
        writer.Write(text);
    }

    [Fact]
    public void TheFirstStartDownloadsTheInitialBundlesFromTheBundleServerAndTheNextStartUsesThem()
    {
        var folder = NewFolder();
        Bundle(folder, "initial-bundle", "ui.bun", "Images/2x/ui_atlas.txt", "atlas");
        Bundle(folder, "level-2", "level2-items.bun", "Images/2x/Items/dress.txt", "dress");
        var first = PlayIn(folder, "run 2", "screen", "wait 3", "screen", "quit");
        var secure = Path.Combine(folder, "data", "LocalData", "SecureDocuments");

        Assert.Contains("UI Root/StartView/LabelLoadingMessage: \"Checking for update 0%\"", first);
        Assert.Contains("Statistics bundle_download_complete {\"bundle\":\"ui.bun\"", first);
        Assert.Contains("[MainMenuView] UI Root/MainMenuView", first.Substring(first.LastIndexOf("> screen")));
        Assert.Equal("atlas", File.ReadAllText(Path.Combine(secure, "StreamingAssets", "Images", "2x", "ui_atlas.txt")));
        Assert.False(File.Exists(Path.Combine(secure, "StreamingAssets", "Images", "2x", "Items", "dress.txt")));
        // A first install has no packing list yet; nothing else may fail.
        Assert.DoesNotMatch(NoUnexpectedException, first);

        var next = PlayIn(folder, "wait 2", "screen", "quit");
        Assert.Contains("[MainMenuView] UI Root/MainMenuView", next);
        Assert.DoesNotContain("bundle_download_complete", next);
        Assert.DoesNotMatch("(?m)^Exception: ", next);
    }

    [Fact]
    public void AnAppDbLeftEmptyByAFailedContentBuildIsBuiltAgain()
    {
        var folder = NewFolder();
        var streaming = Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets");
        Directory.CreateDirectory(streaming);
        File.WriteAllBytes(Path.Combine(streaming, "app.db"), new byte[0]);

        var screen = PlayIn(folder, "run 60", "screen", "quit");
        Assert.Contains("CREATE DB END", screen);
        Assert.Contains("StatusBarView/XPContainer/LevelLabel: \"Lv1\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheCheatButtonTurnsCheatModeOnAndTheDevMenuRunsACheat()
    {
        var screen = Play("run 60", "screen", "tap UI Root/MainMenuView/ToggleCheatButton", "screen", "tap GUI/DevManager",
            "tap GUI/Game Dev Tester", "screen", "tap GUI/Reset Gem", "run 2", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.DoesNotContain("GUI/DevManager", screens[1]);
        Assert.Contains("GUI/DevManager: button", screens[2]);
        Assert.Contains("GUI/Reset Gem: button", screens[3]);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"1\"", screens[3]);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"0\"", screens[4]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheEditorsDatabaseToolsRunFromTheHostAndSayWhereTheyWrote()
    {
        var screen = Play("run 60", "tool CreateUserDb", "tool ExportProductTime", "tool GeneratingContestToolSql", "tool CheckUserDB", "quit");

        Assert.Matches("(?m)^wrote .*/user_tool.db$", screen);
        Assert.Matches("(?m)^wrote .*/ProductTime.txt$", screen);
        Assert.Matches("(?m)^wrote .*/sql_contest_tool_data.sql$", screen);
        Assert.DoesNotContain("error:", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheInspectorsContextMenuActionsRunFromTheHost()
    {
        var screen = Play("run 60", "menu DebugComponent \"Database Ops\"", "menu GameController \"Add Time\"", "menu GameController \"No Such Action\"", "quit");

        Assert.Contains("> menu DebugComponent \"Database Ops\"\nTime:", screen);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "(?m)^error: "));
        Assert.Contains("error: no context menu item \"No Such Action\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
