using System;
using System.IO;
using Xunit;

// Contests, the profile, clubs and Play Games, played through the host on a level-6 save.
public partial class HostTests
{
    /// <summary>A save past the first quest at level 6 with the keys, 100 gems and 1000 coins.</summary>
    static string LevelSixFolder(int keys = 10)
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-host-" + Guid.NewGuid().ToString("N"));
        PlayIn(folder, "run 60", "quit");
        using (var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db")))
        {
            save.Execute("UPDATE user_quest SET state = 'rewarded'");
            save.Execute("UPDATE user_data SET user_level = 6, user_key = " + keys + ", user_gem = 100, user_coin = 1000");
        }
        return folder;
    }

    [Fact]
    public void PlayGamesOpensFromSettingsAndItsAchievementsSignALocalPlayerInAndSendTheEarnedOnes()
    {
        // From level 4 the day's special items open first, then the contest that started.
        var screen = PlayIn(LevelSixFolder(), "run 90", "tap UI Root/DailySpecialPanelView/CloseButton", "run 30",
            "tap UI Root/ContestStartedPanelView/CloseButton", "run 10",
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

    const string Contest = "UI Root/MainMenuView/UINavigationController/ContestView/";

    [Theory]
    [InlineData(10)]
    [InlineData(0)]
    public void AFashionContestIsEnteredFromItsPopupAndTheLookSubmittedForItsKey(int keys)
    {
        var folder = LevelSixFolder(keys);
        // From level 4 the day's special items open before the contest's popup.
        var screen = PlayIn(folder, "run 90", "tap UI Root/DailySpecialPanelView/CloseButton", "run 30", "screen", "tap UI Root/ContestStartedPanelView/GoButton", "run 60", "tap " + Contest + "BtnGo",
            // The contest dress-up's swipe hint plays before a snapshot can be taken.
            "run 150", "screen", "tap " + Dressup + "BtnContestSnapShot", "run 30", "tap " + Dressup + "BtnContestSubmit", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/ContestStartedPanelView/ContestNameText: \"Spring Looks\"", screens[1]);
        using var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db"));
        if (keys > 0)
        {
            // The requirement "Wear tops" is met by the staff's top.
            Assert.Contains(Dressup + "ContestIndicatorView/StatusLabel: \"1 of 1\"", screens[2]);
            Assert.Contains("UI Root/AlertView/TitleLabel: \"Submitted\"", screens[3]);
            Assert.Equal(keys - 1, save.ExecuteScalar<int>("SELECT user_key FROM user_data"));
            Assert.Equal(1, save.ExecuteScalar<int>("SELECT submitted_count FROM user_contest WHERE contest_id = 30001"));
            Assert.Contains("\"contest_id\":30001", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
        }
        else
        {
            // Without the key the contest is not entered: the view offers the key for gems.
            Assert.Contains(Contest + "LabelNotEnoughKeys: \"You need 1 more keys to enter\"", screens[2]);
            Assert.DoesNotContain(Dressup + "ContestIndicatorView", screens[2]);
            Assert.Equal(0, save.ExecuteScalar<int>("SELECT count(*) FROM user_contest"));
        }
        Assert.DoesNotMatch("(?m)^Exception: (?!FileNotFoundException: .*bundle-package)", screen);
    }
}
