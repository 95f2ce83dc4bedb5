/*
 * Plays contests, the profile, chat, clubs and Play Games through the host and checks screen
 * dumps, the save database, app.db and the game_server.json file the host's server keeps. Each
 * test starts from LevelSixFolder, which plays one short session so the save exists and then edits
 * it. Some tests also edit app.db or rewrite game_server.json before playing, so the server starts
 * with chosen entries or clubs. PlayIn calls on the same folder continue one save, so a later
 * session sees what an earlier one stored.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static HostTests;

// Contests, the profile, clubs and Play Games, played through the host on a level-6 save.
[Collection("Host")]
public class HostServersTests
{
    /// <summary>A save past the first quest at level 6 with the keys, 100 gems and 1000 coins.</summary>
    static string LevelSixFolder(int keys = 10)
    {
        // A short session runs first so the save database and its rows exist; the updates then
        // change every user_quest row and the user_data row.
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        using (var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db")))
        {
            save.Execute("UPDATE user_quest SET state = 'rewarded'");
            // keys defaults to 10; the contest theory passes 0 to play the same entry without a
            // key.
            save.Execute("UPDATE user_data SET user_level = 6, user_key = ?, user_gem = 100, user_coin = 1000", keys);
        }
        return folder;
    }

    /// <summary>
    /// The start's popups at level 6 in the order the return popups queue them: the day's special
    /// items, then the contest that started (shown each session while one can be entered).
    /// </summary>
    static readonly string[] PastThePopups =
    {
        "run 90", "tap UI Root/DailySpecialPanelView/CloseButton", "run 30", "tap UI Root/ContestStartedPanelView/CloseButton", "run 10",
    };

    /// <summary>
    /// Three sessions on one folder: the first opens the Play Games panel and its achievements, the
    /// second signs out there, the third only runs, showing that the sign-out lasts across starts.
    /// </summary>
    [Fact]
    public void PlayGamesSignsInAtTheStartWithTheEarnedAchievementsUntilThePlayerSignsOutInItsPanel()
    {
        var folder = LevelSixFolder();
        string[] panel = [.. PastThePopups, "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SettingsButton", "run 30", "tap UI Root/SettingsView/GooglePlayButton", "run 30"];
        var first = PlayIn(folder, [.. panel, "screen", "tap UI Root/GooglePanelView/AchievementButton", "run 10", "quit"]);
        var second = PlayIn(folder, [.. panel, "tap UI Root/GooglePanelView/AchievementButton", "run 10", "tap UI Root/GooglePanelView/SignInOutButton", "run 10", "screen", "quit"]);
        var third = PlayIn(folder, "run 90", "quit");

        // Sign-in is checked below only in the output before the first echoed tap, so it happens
        // at the start rather than from the panel.
        Assert.Contains("UI Root/GooglePanelView/SignInOutButton: button", first);
        // Level 6 has earned app.db's level-2 achievement, sent at the start's sign-in.
        Assert.Contains("Google Play Games: signed in", first.Substring(0, first.IndexOf("> tap")));
        Assert.Contains("Google Play Games: achievement ach_rising_star Rising Star", first);
        // One unlocked achievement: the earned one, sent at sign-in.
        Assert.Contains("Google Play Games: the achievements screen (1 unlocked)", first);
        // The next start's sign-in sends it again; it stays one.
        Assert.Contains("Google Play Games: the achievements screen (1 unlocked)", second);
        // Signing out answers with an alert, and the third session, which opens no panel, no
        // longer signs in.
        Assert.Contains("UI Root/AlertView/MessageLabel: \"You are signed out of Google Play Games.\"", second);
        Assert.DoesNotContain("Google Play Games: signed in", third);
        Assert.DoesNotMatch(NoUnexpectedException, first + second + third);
    }

    const string Contest = "UI Root/MainMenuView/UINavigationController/ContestView/";
    const string Profile = "UI Root/ProfilePanelView/";

    /// <summary>
    /// Runs with ten keys and with none; both play the same script, and the branch below picks the
    /// expected results.
    /// </summary>
    [Theory]
    [InlineData(10)]
    [InlineData(0)]
    public void AFashionContestIsEnteredFromItsPopupAndTheLookSubmittedForItsKey(int keys)
    {
        // Piece 1 holds the contest popup, piece 2 the contest dress-up, piece 3 the submit alert,
        // piece 4 the worn item's info and piece 5 the profile's portfolio.
        var folder = LevelSixFolder(keys);
        // From level 4 the day's special items open before the contest's popup.
        var screen = PlayIn(folder, "run 90", "tap UI Root/DailySpecialPanelView/CloseButton", "run 30", "screen", "tap UI Root/ContestStartedPanelView/GoButton", "run 60", "tap " + Contest + "BtnGo",
            // The contest dress-up's swipe hint plays before a snapshot can be taken.
            // It is entered in the Linen Shirt, then entered again: its Worn tab's countdown shows it was used.
            "run 150", "screen", "tap " + Dressup + "ProductCollectionView/DressupAssetElementView#2/AssetButton", "run 10", "tap " + Dressup + "BtnContestSnapShot", "run 30",
            "tap " + Dressup + "BtnContestSubmit", "run 30", "screen", "alert yes", "run 30", "tap " + Contest + "BtnReEntry", "run 150", "tap " + Dressup + "TabGrid/WornTab/Button", "run 30",
            "tap " + Dressup + "ProductCollectionView/DressupAssetElementView/InfoButton", "run 10", "screen",
            // The profile's portfolio lists the entry (a tap shows it) or the empty category's message.
            "tap " + Dressup + "BackButton", "run 30", "tap " + Contest + "BtnBack", "run 30", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ProfileButton", "run 60",
            "tap " + Profile + "MainToggles/Portfolio", "run 30", "tap " + Profile + "PorfolioContainerToggles/HasPorfolio/PorfolioList/PortfolioElementView/ShowURLBtn", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/ContestStartedPanelView/ContestNameText: \"Spring Looks\"", screens[1]);
        // The save is read after the session has quit, to see the stored keys and contest row.
        using var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db"));
        if (keys > 0)
        {
            // The requirement "Wear tops" is met by the staff's top.
            Assert.Contains(Dressup + "ContestIndicatorView/StatusLabel: \"1 of 1\"", screens[2]);
            Assert.Contains("UI Root/AlertView/TitleLabel: \"Submitted\"", screens[3]);
            // One key is spent on submitting: 10 becomes 9.
            Assert.Equal(keys - 1, save.ExecuteScalar<int>("SELECT user_key FROM user_data"));
            // The contest shows one submission; the re-entry that follows submits nothing more.
            Assert.Equal(1, save.ExecuteScalar<int>("SELECT submitted_count FROM user_contest WHERE contest_id = 30001"));
            // The entry reaches the host server's file as well as the save.
            Assert.Contains("\"contest_id\":30001", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
            // Its requirement allows no reuse: the countdown (three days) of the shirt from the contest.
            Assert.Contains(Dressup + "RemainingTimeLabel: \"2d23h\"", screens[4]);
            Assert.Contains("PorfolioList/PortfolioElementView/RankLabel: \"Awaiting result\"", screens[5]);
            Assert.Contains(Profile + "PorfolioPortrait/TitleLabel: \"Spring Looks\"", screens[5]);
        }
        else
        {
            // Without the key the contest is not entered: the view offers the key for gems.
            Assert.Contains(Contest + "LabelNotEnoughKeys: \"You need 1 more keys to enter\"", screens[2]);
            // Without a key the dress-up's contest indicator never appears.
            Assert.DoesNotContain(Dressup + "ContestIndicatorView", screens[2]);
            // No user_contest row at all, so nothing was entered.
            Assert.Equal(0, save.ExecuteScalar<int>("SELECT count(*) FROM user_contest"));
            Assert.Contains(Profile + "PorfolioContainerToggles/NoFashion/Label: \"No Challenge results yet. Come join in!\"", screens[5]);
        }
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// The first session dumps the profile, then edits the name and connects Facebook; the second
    /// dumps the profile and tries an empty name.
    /// </summary>
    [Fact]
    public void TheProfilesNameEditIsKeptByTheServerAcrossARestartAndItsFacebookConnectSignsALocalPlayerIn()
    {
        const string profile = "UI Root/ProfilePanelView/";
        // The server's new profile (level 1) takes the save's level 6 at the start.
        var folder = LevelSixFolder();
        string[] open = [.. PastThePopups, "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ProfileButton", "run 60"];
        // The name is set in the input and then submitted, as typing and confirming would.
        var first = PlayIn(folder, [.. open, "screen", "tap " + profile + "UserNameEditButton", "set " + profile + "Input Ava", "submit " + profile + "Input", "run 10",
            "tap " + profile + "ConnectFacebookButton", "run 10", "quit"]);
        // An empty name is refused.
        var second = PlayIn(folder, [.. open, "screen", "tap " + profile + "UserNameEditButton", "set " + profile + "Input \"\"", "submit " + profile + "Input", "run 10", "quit"]);

        // The status list's first element shows level 6 from the save.
        Assert.Contains(profile + "ProfileStatusList/ProfileStatusElementView#1/InformationLabel: \"6\"", first);
        // The server's profile holds the edited name together with the save's level.
        Assert.Contains("\"name\":\"Ava\",\"status\":\"\",\"contact\":\"\",\"level\":6", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
        // The first dump precedes the edit, so it still shows a default "Player " name.
        Assert.Contains(profile + "UserNameLabel: \"Player ", first);
        Assert.Contains("Facebook: signed in", first);
        Assert.DoesNotContain("Can't connect to Facebook", first);
        // The second session's dump shows the name the server kept from the first session.
        Assert.Contains(profile + "UserNameLabel: \"Ava\"", second);
        Assert.DoesNotMatch(NoUnexpectedException, first + second);
    }

    /// <summary>
    /// Each row gives the player's votes, the expected rank, score percent, gem total and count of
    /// award items.
    /// </summary>
    [Theory]
    // First or last of five entries (the server's three players have 1 to 3 votes, Kim none): 50% + 50% x 4/5 or 50%.
    [InlineData(10, 1, 90, 120, 1)]
    [InlineData(0, 5, 50, 100, 0)]
    public void AFinishedContestsResultShowsAtTheStartAndCollectingPaysItsRewardsOnce(int votes, int rank, int score, int gems, int items)
    {
        var folder = LevelSixFolder();
        // The inserted row marks the entry as submitted but not rewarded, and its server_record_id
        // 50 matches the server record written below.
        using (var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db")))
        {
            // The player's entry to Winter Gala (finished in 2024), which the server holds with its votes.
            save.Execute("INSERT INTO user_contest (contest_id, voted_count, submitted_count, submitted_path, rewarded, ranking, total_user, user_last_update, contest_last_update, server_record_id, meta) " +
                "VALUES (20001, 0, 1, 'https://contest-api.example/dev/image/50', 0, 0, 0, 0, 0, 50, '')");
            // The save's device_id is the player's id on the server, so the first written entry is
            // the player's own.
            var player = save.ExecuteScalar<string>("SELECT device_id FROM user_data");
            // Rewriting the file replaces the server's state: the player's entry, one entry with
            // no votes, and next_record_id 51 past both.
            File.WriteAllText(Path.Combine(folder, "data", "game_server.json"), "{\"next_record_id\":51,\"entries\":[{\"record_id\":50,\"contest_id\":20001,\"user_id\":\"" + player +
                "\",\"name\":\"Me\",\"meta\":\"\",\"votes\":" + votes + ",\"shown\":10}," +
                "{\"record_id\":49,\"contest_id\":20001,\"user_id\":\"kim\",\"name\":\"Kim\",\"meta\":\"\",\"votes\":0,\"shown\":0}],\"profiles\":{},\"clubs\":[],\"chat\":[]}");
        }
        // Piece 1 holds the result panel, piece 2 follows collecting, and piece 3 is the profile's
        // portfolio.
        var first = PlayIn(folder, "run 90", "tap UI Root/DailySpecialPanelView/CloseButton", "run 30", "screen", "tap UI Root/ContestResultPanelView/CollectButton", "run 30", "screen",
            "tap UI Root/ContestStartedPanelView/CloseButton", "run 10", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ProfileButton", "run 60", "tap " + Profile + "MainToggles/Portfolio", "run 30", "screen", "quit");
        // A second start shows whether the result panel appears again and whether the rewards are
        // paid twice.
        var second = PlayIn(folder, "run 90", "screen", "quit");
        var screens = first.Split("> screen");

        Assert.Contains("UI Root/ContestResultPanelView/UserScoreText: \"" + score + "%\"", screens[1]);
        // 100 coins a level; the top rank's 20 gems and the award item from 70% and 90% (the last place's panel shows no gems).
        Assert.Equal(items == 1, screens[1].Contains("UI Root/ContestResultPanelView/RewardItemGroup/RewardItemName: \"Gala Dress\""));
        Assert.Equal(items == 1, screens[1].Contains("UI Root/ContestResultPanelView/RewardGemsGroup/RewardGems: \"20\""));
        // With items 0 the panel shows no gems field at all.
        Assert.Equal(items == 1, screens[1].Contains("RewardGems:"));
        // Coins for level 6 at 100 a level: 1000 + 600 = 1600 in either row.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"1600\"", screens[2]);
        // Gems: 100 + 20 = 120 at rank 1, and 100 at rank 5.
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"" + gems + "\"", screens[2]);
        // unlock_id 1302 counts the award item: one row at rank 1, none at rank 5.
        using (var save = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db")))
            Assert.Equal(items, save.ExecuteScalar<int>("SELECT count(*) FROM user_unlock_item WHERE unlock_id = 1302"));
        // The profile's portfolio ranks the finished contest's entry.
        Assert.Contains("PortfolioElementView/RankLabel: \"Rank " + rank + "\"", screens[3]);
        Assert.Contains("PortfolioElementView/ScoreLabel: \"Score " + score + "%\"", screens[3]);
        // The finished contest's result does not show again, and the gem total is unchanged, so
        // its rewards were paid once.
        Assert.DoesNotContain("[ContestResultPanelView]", second);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"" + gems + "\"", second);
        Assert.DoesNotMatch(NoUnexpectedException, first + second);
    }

    /// <summary>
    /// Sends chat from the status bar, then searches the club finder twice and tries to create a
    /// club.
    /// </summary>
    [Fact]
    public void TheChatSendsALineTypedInTheStatusBarButNotAnEmptyOneAndTheClubFinderFindsTheServersClubsWithNoClub()
    {
        const string status = "UI Root/MainMenuView/StatusBarView/";
        var folder = LevelSixFolder();
        // The server file starts with one club and no other keys.
        File.WriteAllText(Path.Combine(folder, "data", "game_server.json"), "{\"clubs\":[{\"club_id\":\"c7\",\"name\":\"Tea Lovers\",\"description\":\"\"}]}");
        // The first send tap comes with nothing typed and the second after setting the input.
        var screen = PlayIn(folder, [.. PastThePopups, "tap " + status + "SocialBtn3", "run 30", "tap " + status + "UserMessageSendButton", "run 10",
            "set " + status + "Input Hello", "tap " + status + "UserMessageSendButton", "run 10", "screen",
            // The club finder: its search lists the server's clubs whose name holds the text; its create opens the club creation, which ClubService answers failed.
            "tap " + status + "ClubContainerButton", "run 30", "set UI Root/ClubFindPanelView/Input tea", "tap UI Root/ClubFindPanelView/SearchButton", "run 5", "screen",
            "set UI Root/ClubFindPanelView/Input Rose", "tap UI Root/ClubFindPanelView/SearchButton", "run 5", "screen",
            "tap UI Root/ClubFindPanelView/CreateButton", "run 30", "set UI Root/ClubCreatePanelView/Input Tea", "tap UI Root/ClubCreatePanelView/CreateButton", "run 10", "screen", "quit"]);

        Assert.Contains("Connection: True", screen);
        // Only one send attempt appears in the transcript, so the empty first tap sent nothing.
        Assert.Single(screen.Split("Try Send MSG: ").Skip(1));
        Assert.Contains("Try Send MSG: Hello", screen);
        Assert.Contains(status + "ChatList/ChatElementView/LabelMessage: \"Hello\"", screen);
        Assert.DoesNotContain(status + "ChatList/ChatElementView#2", screen);
        // The server file also holds exactly one message.
        Assert.Single(File.ReadAllText(Path.Combine(folder, "data", "game_server.json")).Split("\"message\":").Skip(1));
        Assert.Contains("\"message\":\"Hello\"", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
        Assert.DoesNotContain("Network Issue", screen);
        // Piece 2 follows the search for "tea", which matches "Tea Lovers", so the search ignores
        // case; piece 3 follows a search with no match.
        Assert.Contains("UI Root/ClubFindPanelView/SearchResultLabel: \"Tea Lovers\"", screen.Split("> screen")[2]);
        Assert.Contains("UI Root/ClubFindPanelView/SearchResultLabel: \"No club found\"", screen.Split("> screen")[3]);
        // The create panel keeps the typed name while its request fails with the alert below.
        Assert.Contains("UI Root/ClubCreatePanelView/Input: input \"Tea\"", screen);
        Assert.Contains("UI Root/AlertView/MessageLabel: \"Sorry it didn't work this time - please try again later.\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// Moves a contest's entry deadline an hour into the past so it is in its voting hours, then
    /// votes once and tries to skip.
    /// </summary>
    [Fact]
    public void AContestInItsVotingHoursGetsAVoteOnItsPairOfOtherEntriesOnceItsBackgroundIsDownloaded()
    {
        var folder = LevelSixFolder();
        // Spring Looks' entries closed an hour ago; its background comes from the bundle server.
        using (var app = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets", "app.db")))
            app.Execute("UPDATE contest SET end_time = ? WHERE contest_id = 30001", DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"));
        // Builds the background's bundle in the folder; the session's first command waits for its
        // download-complete event before running on.
        HostToolsTests.Bundle(folder, "contest-bg-30001", "contest-bg-30001.bun", "Images/2x/Contest/moodboard/0.png", "background");
        var screen = PlayIn(folder, "wait 60 bundle_download_complete {\"bundle\":\"contest-bg-30001.bun\"", "run 90", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ContestButton", "run 30",
            "tap " + Contest + "BtnVote", "run 30", "screen", "tap " + Contest + "BtnVotingNow", "run 30", "tap " + Contest + "BtnVote1",
            // Skip is off while the scores show: no second pair is asked for.
            "tap " + Contest + "BtnSkipVote", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        // Piece 1 follows opening the vote tab; piece 2 follows the vote and the skip tap.
        Assert.Contains(Contest + "MainMenuContestList/ContestElementView/LabelVoteReward: \"10\"", screens[1]);
        // No alert blocks the vote tab once the background is there.
        Assert.DoesNotContain("[AlertView]", screens[1]);
        // Mia's entry (1 vote of the server's 1, 2, 3) takes the vote: second of three, 67%; Zoe's third, 50%.
        Assert.Contains(Contest + "LabelVote1Result: \"Score 67%\"", screens[2]);
        Assert.Contains(Contest + "LabelVote2Result: \"Score 50%\"", screens[2]);
        // The voted entry's server record rises from 1 vote to 2 and counts one showing.
        Assert.Contains("\"user_id\":\"Mia\",\"name\":\"Mia\",\"meta\":\"\",\"votes\":2,\"shown\":1", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// Opens the contest view's global tab, dumps it and taps the first group.
    /// </summary>
    [Fact]
    public void TheContestsGlobalGroupsListTheSheetsGroupsAndATapOpensItsLink()
    {
        var screen = PlayIn(LevelSixFolder(), [.. PastThePopups, "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ContestButton", "run 30",
            "tap " + Contest + "BtnGlobal", "run 10", "screen", "tap " + Contest + "GlobalGroupCollectionView/GlobalGroupElementView/Button", "quit"]);

        Assert.Contains(Contest + "GlobalGroupCollectionView/GlobalGroupElementView/LabelGroupName: \"Boutique Owners\"", screen);
        Assert.Contains(Contest + "GlobalGroupCollectionView/GlobalGroupElementView/Sprite1: sprite US", screen);
        // The tap opens the group's link through Application.OpenURL, which the host logs.
        Assert.Contains("Application.OpenURL: https://example.invalid/group", screen);
        // The collection view found a cell view for each group.
        Assert.DoesNotContain("No cell view found", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// The server holds one finished entry whose meta lists the winner's items; the winner panel
    /// sells those it can.
    /// </summary>
    [Fact]
    public void AFinishedContestsWinnerWoreItemsThatItsPanelSellsForGemsExceptACollectionsItem()
    {
        var folder = LevelSixFolder();
        // Mia won Winter Gala in the Cotton Tee and the Sundress (a mystery collection's item).
        File.WriteAllText(Path.Combine(folder, "data", "game_server.json"), "{\"next_record_id\":51,\"entries\":[{\"record_id\":50,\"contest_id\":20001,\"user_id\":\"Mia\"," +
            "\"name\":\"Mia\",\"meta\":\"1001,1003;-1;-1;Mia\",\"votes\":10,\"shown\":10}],\"profiles\":{},\"clubs\":[],\"chat\":[]}");
        // Prefix of the winner panel's elements; the test appends 1 or 2 for the first or second
        // item.
        const string panel = "UI Root/WinnerItemsPanelView/CollectionView/WinnerItemsElementView#";
        // In cheat mode (turned off after it) the result's BtnSendEmail mails the shown entry's meta to support.
        const string cheat = "tap UI Root/MainMenuView/ToggleCheatButton";
        // The cheat toggle is tapped before the result's mail button and again after it; the buy
        // panel is then dumped (piece 1), and piece 2 follows buying the first item and tapping
        // unlock.
        var screen = PlayIn(folder, [.. PastThePopups, cheat, "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ContestButton", "run 30",
            "alert yes", "tap " + Contest + "BtnResult", "run 30", "tap " + Contest + "BtnSendEmail", cheat, "tap " + Contest + "BtnBuyWinnerItems", "run 30", "screen",
            "tap " + panel + "1/BuyBtn", "run 30", "tap UI Root/WinnerItemsPanelView/UnlockButton", "run 30", "screen", "quit"]);
        var screens = screen.Split("> screen");

        Assert.Contains(panel + "1/InfoName: \"Cotton Tee\"", screens[1]);
        Assert.Contains(panel + "2/LockMessage: \"Collection\"", screens[1]);
        // Buying the first item costs 2 gems: 100 becomes 98.
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"98\"", screens[2]);
        // A bought item loses its buy button.
        Assert.DoesNotContain(panel + "1/BuyBtn", screens[2]);
        // Unlocking meets the collection item and answers with an alert instead of selling it.
        Assert.Contains("UI Root/AlertView/TitleLabel: \"Collection Item\"", screens[2]);
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
            Assert.Equal("1001", save.ExecuteScalar<string>("SELECT group_concat(unlock_id) FROM user_unlock_item WHERE unlock_id IN (1001, 1003)"));
        // The host writes the mail request as one comma-separated line: kind, address, subject and
        // the entry's meta.
        Assert.Equal("mail,support@help.example,Contest meta data,1001,1003;-1;-1;Mia", File.ReadAllText(Path.Combine(folder, "data", "Persistent", "device_requests.txt")).Trim());
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// Enters the second listed contest, checks its requirement from the decorating view's snap,
    /// then snaps and submits the boutique.
    /// </summary>
    [Fact]
    public void ABoutiqueContestIsEnteredWhenItsRequirementIsMetAndTheBoutiquesPhotoSubmittedForItsKey()
    {
        var folder = LevelSixFolder();
        var screen = PlayIn(folder, [.. PastThePopups, "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ContestButton", "run 30",
            // The contest view opens on the vote tab, where no contest is in its voting hours.
            "alert yes", "tap " + Contest + "BtnEnter", "run 30",
            "tap " + Contest + "MainMenuContestList/ContestElementView#2/BtnSelf", "run 10", "tap " + Contest + "BtnGo", "run 60", "tap UI Root/ContestTipView/CloseButton", "run 10",
            // The decorating view's snap shows the requirements; when they are met, the contest view takes the boutique's photo.
            "tap UI Root/MainMenuView/UINavigationController/DecorateView/BtnSnap", "run 60", "screen", "tap UI Root/ContestRequirementPanelView/EnterContestButton", "run 60",
            "tap " + Contest + "BtnSnap", "run 30", "tap " + Contest + "BtnSubmit", "run 30", "screen", "quit"]);
        var screens = screen.Split("> screen");

        // The second contest in the enter list is the boutique contest.
        Assert.Contains("ContestElementView#2/LabelTitle: \"Cozy Corners\"", screen);
        // Piece 1 follows the decorating view's snap, with its one requirement met.
        Assert.Contains("ContestRequirementElementView/LabelFulFill: \"1/1\"", screens[1]);
        Assert.Contains("UI Root/AlertView/TitleLabel: \"Submitted\"", screens[2]);
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
        {
            // Submitting spends one of the ten keys.
            Assert.Equal(9, save.ExecuteScalar<int>("SELECT user_key FROM user_data"));
            // The submission is recorded against contest 30002 in the save and on the server.
            Assert.Equal(1, save.ExecuteScalar<int>("SELECT submitted_count FROM user_contest WHERE contest_id = 30002"));
        }
        Assert.Contains("\"contest_id\":30002", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// Edits app.db so a contest requirement points to a hidden furniture that a special deal
    /// gives, then follows the requirement's go button.
    /// </summary>
    [Fact]
    public void ARequirementsGoToAHiddenVipFurnitureOpensTheVipPanelOnItsLevel()
    {
        var folder = LevelSixFolder();
        // Cozy Corners asks for the Uptown Rack, hidden and given with VIP 3.
        using (var app = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets", "app.db")))
        {
            // Requirement content 3 now asks for furniture 109.
            app.Execute("UPDATE contest_requirement_content SET label = 'Furniture', int_value = 109 WHERE contest_requirement_content_id = 3");
            // Hidden furniture cannot be bought in decorating, so the requirement has to point
            // elsewhere.
            app.Execute("UPDATE furniture SET is_hidden = 1 WHERE furniture_id = 109");
            // Special deal 3 now carries furniture 109; the VIP panel opens on the level tied to
            // that deal.
            app.Execute("UPDATE special_deal_content SET unlock_id = 109, special_deal_id = 3 WHERE special_deal_content_id = 3");
        }
        var screen = PlayIn(folder, [.. PastThePopups, "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/ContestButton", "run 30", "alert yes", "tap " + Contest + "BtnEnter", "run 30",
            "tap " + Contest + "MainMenuContestList/ContestElementView#2/BtnSelf", "run 10", "tap " + Contest + "BtnGo", "run 60", "tap UI Root/ContestTipView/CloseButton", "run 10",
            "tap UI Root/MainMenuView/UINavigationController/DecorateView/BtnSnap", "run 60",
            "tap UI Root/ContestRequirementPanelView/CollectionView/ContestRequirementElementView/BtnGo", "run 30", "screen", "quit"]);

        // The alert names the furniture and the VIP level that gives it, and the VIP panel opens
        // on that level.
        Assert.Contains("UI Root/AlertView/MessageLabel: \"Uptown Rack comes with the vip3 of VIP level 3.\"", screen);
        Assert.Contains("UI Root/VIPPanelView/vipLogoLabel: \"VIP 3\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
