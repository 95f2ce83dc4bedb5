using System;
using System.IO;
using Xunit;

// Contests, the profile, clubs and Play Games, played through the host on a level-6 save.
public partial class HostTests
{
    /// <summary>A save past the first quest at level 6 with 10 keys, 100 gems and 1000 coins.</summary>
    static string LevelSixFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-host-" + Guid.NewGuid().ToString("N"));
        PlayIn(folder, "run 60", "quit");
        using (var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db")))
        {
            save.Execute("UPDATE user_quest SET state = 'rewarded'");
            save.Execute("UPDATE user_data SET user_level = 6, user_key = 10, user_gem = 100, user_coin = 1000");
        }
        return folder;
    }

    [Fact]
    public void PlayGamesOpensFromSettingsAndItsAchievementsSignALocalPlayerInAndSendTheEarnedOnes()
    {
        // From level 4 the day's special items open first.
        var screen = PlayIn(LevelSixFolder(), "run 90", "tap UI Root/DailySpecialPanelView/CloseButton", "run 30",
            "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SettingsButton", "run 30",
            "tap UI Root/SettingsView/GooglePlayButton", "run 30", "screen",
            "tap UI Root/GooglePanelView/AchievementButton", "run 10", "quit");

        Assert.Contains("UI Root/GooglePanelView/SignInOutButton: button", screen);
        Assert.Contains("Google Play Games: signed in", screen);
        // Level 6 has earned app.db's level-2 achievement; the achievements screen follows the sign-in.
        Assert.Contains("Google Play Games: achievement ach_rising_star Rising Star", screen);
        Assert.Contains("Google Play Games: the achievements screen (1 unlocked)", screen);
        Assert.DoesNotMatch("(?m)^Exception: (?!FileNotFoundException: .*bundle-package)", screen);
    }
}
