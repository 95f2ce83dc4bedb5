using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The jobs as a player reaches them: the host program started on a fresh data folder, fed typed
// commands, its screen read back.
public class HostTests
{
    static string Play(params string[] commands)
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-host-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        var commandFile = Path.Combine(folder, "commands.txt");
        File.WriteAllLines(commandFile, commands);
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), Path.Combine(folder, "data"), commandFile })
            start.ArgumentList.Add(arg);
        using var process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + error.Result;
    }

    [Fact]
    public void TheGameStartsToTheMainMenuWithTheFirstLaunchWallet()
    {
        var screen = Play("run 60", "screen", "quit");

        Assert.Contains("[MainMenuView] UI Root/MainMenuView", screen);
        Assert.DoesNotContain("[StartView]", screen.Substring(screen.LastIndexOf("> screen")));
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screen);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"1\"", screen);
        Assert.Contains("StatusBarView/XPContainer/LevelLabel: \"Lv1\"", screen);
        // Offline, the bundle package list was never downloaded; nothing else may fail.
        Assert.DoesNotMatch("(?m)^Exception: (?!FileNotFoundException: .*bundle-package)", screen);
    }
}
