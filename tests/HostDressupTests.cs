using System;
using System.IO;
using System.Linq;
using Xunit;
using static HostTests;

// Dress-up, customers and staff as a player reaches them through the host.
[Collection("Host")]
public class HostDressupTests
{
    [Fact]
    public void AHairstyleWornFromTheLookTabIsStillWornAfterARestart()
    {
        var folder = NewFolder();
        var first = PlayIn(folder, "run 60", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
            "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10",
            "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60", "screen",
            "tap " + Dressup + "ProductCollectionView/DressupAssetElementView#1/AssetButton", "run 10",
            "tap " + Dressup + "BackButton", "run 30", "alert yes", "run 30", "quit");

        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/WornTab/Button", "run 60", "screen", "quit");

        // The Look tab's hair category lists the free Short Bob first.
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView#1/AssetNameLabel: \"Short Bob\"", first);
        // The next start's Worn tab lists it beside the staff's default outfit.
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView/AssetNameLabel: \"Short Bob\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, first + screen);
    }

    [Fact]
    public void WardrobeItemsUnlockForGemsOrShowTheVipLevelTheyNeedAndAShortageOpensTheGemShop()
    {
        const string item = Dressup + "ProductCollectionView/DressupAssetElementView";
        var screen = Play("run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10",
            "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60", "screen",
            "tap " + item + "#2/AssetButton", "run 10", "tap " + item + "#2/UnlockButton", "run 30", "screen",
            "tap " + item + "#4/AssetButton", "run 10", "tap " + item + "#4/UnlockButton", "run 30", "screen",
            "tap " + item + "#3/AssetButton", "run 10", "tap " + item + "#3/VipUnlockButton", "run 10", "alert yes", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains(item + "#2/UnlockCost: \"1\"", screens[1]);
        Assert.Contains(item + "#3/LockedLabel: \"VIP2\"", screens[1]);
        Assert.Contains(item + "#4/LockedLabel: \"Lv.2\"", screens[1]);
        // Braided Crown costs the first start's one gem.
        Assert.Contains("UI Root/UnlockPopupView/LabelUnlockItemName: \"Braided Crown\"", screens[2]);
        Assert.Contains(Dressup + "LabelGem: \"0\"", screens[2]);
        // Long Waves before level 2 costs 19 gems: none are spent, the gem shop is asked for.
        Assert.Contains("IapPanel", screen);
        Assert.Contains(item + "#4/LockedLabel: \"Lv.2\"", screens[3]);
        Assert.Contains(Dressup + "LabelGem: \"0\"", screens[3]);
        // Silver Updo needs VIP 2: the VIP panel opens on that level.
        Assert.Contains("UI Root/VIPPanelView/vipLogoLabel: \"VIP 2\"", screens[4]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AMannequinBoughtInTheDisplaysTabIsDressedInAStockedProductFromItsBubbleButNotInALockedOne()
    {
        var folder = NewFolder();
        const string decorate = "UI Root/MainMenuView/UINavigationController/DecorateView/";
        const string mannequin = "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureActionPopover(Clone)#6/AnimatedActionPopover/CoinButton";
        // Linen Shirt is ordered and stocked, so it may be worn; then a mannequin is bought.
        PlayIn(folder, [.. StockLinenShirt, "quit"]);
        var bought = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DecorateButton", "run 30",
            "set " + decorate + "FurnitureGroups/UIContainer/ToggleDisplays true", "run 30", "screen",
            "tap " + decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/Button", "run 30",
            "tap " + decorate + "BuildView/ElementCollectionView/DecorateElementView#1/FurnitureButton", "run 30",
            "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureEditView(Clone)/BuyButton", "run 30", "quit");

        // The next start leaves the first dress-up for the shop floor, where the mannequin's bubble dresses it.
        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "BackButton", "run 30", "alert yes", "run 30", mannequin, "run 30", "screen",
            "tap " + Dressup + "ProductCollectionView/DressupAssetElementView#1/AssetButton", "run 30",
            "tap " + Dressup + "ProductCollectionView/DressupAssetElementView#3/AssetButton", "run 30",
            "tap " + Dressup + "ProductCollectionView/DressupAssetElementView#3/UnlockButton", "run 30",
            "tap " + Dressup + "BackButton", "run 30", mannequin, "run 30", "tap " + Dressup + "TabGrid/WornTab/Button", "run 60", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains(decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/DisplayTextLabel: \"Mannequins\"", bought);
        Assert.Contains(Dressup + "CharacterNameLabel: \"Mannequin\"", screens[1]);
        // Silk Blouse (level 2, 21 gems) is only previewed; its unlock asks the gem shop, the one gem stays.
        Assert.Contains("#3/AssetNameLabel: \"Silk Blouse\"", screens[1]);
        Assert.Contains("[IapPanelView]", screens[2]);
        Assert.Contains(Dressup + "LabelGem: \"1\"", screens[2]);
        // Saved on leaving: the mannequin's Worn tab lists the shirt alone when it is dressed again.
        Assert.Contains("Dressup_Mannequin", screens[1]);
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView/AssetNameLabel: \"Linen Shirt\"", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, bought + screen);
    }

    [Fact]
    public void TheFirstShopperAsksForHelpTheStaffWalksThereOnceAndServingItPaysCoinsAndTappingTheStaffOpensItsInfoAndDressUp()
    {
        const string characters = "UI Root/MainMenuView/CharacterCollectionView/";
        const string help = "tap " + characters + "CharacterActionPopover(Clone)#2/AnimatedActionPopover/CleanUpButton";
        // The first start's dress-up is left for the shop floor, where a minute brings customers.
        var screen = Play("run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "BackButton", "run 30", "alert yes", "run 1800", "screen",
            help, help, "screen", "run 300", "screen",
            "tap Emma", "run 10", "screen", "tap " + characters + "CharacterInfoView(Clone)/DressupButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        // Emma is the first character; the first customer after her asks for an outfit.
        Assert.Contains(characters + "CharacterActionPopover(Clone)#2/TextLabel: \"Outfit for", screens[1]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screens[1]);
        // Emma walks over from her square first; the second tap while she is on the way is ignored.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screens[2]);
        var reward = System.Text.RegularExpressions.Regex.Match(screens[3], "CharacterActionPopover\\(Clone\\)#2/AnimatedReward/CoinsLabel: \"\\+(\\d+) cash\"");
        Assert.True(reward.Success);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"" + (100 + int.Parse(reward.Groups[1].Value)) + "\"", screens[3]);
        Assert.Contains(characters + "CharacterInfoView(Clone)/NameLabel: \"Emma\"", screens[4]);
        // Its dress-up button opens Emma's dress-up.
        Assert.Contains("Tracking open_dressup_character", screens[4].Substring(screens[4].IndexOf("DressupButton\n")));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AProductStockedBeforeButNotUnlockedIsWornFromItsTileNotOfferedForUnlock()
    {
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        using (var db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + SaveIn(folder) + ";Pooling=False"))
        {
            db.Open();
            using var stock = db.CreateCommand();
            stock.CommandText = "INSERT INTO user_product VALUES (2001, 1, 2)";
            stock.ExecuteNonQuery();
        }

        const string tee = Dressup + "ProductCollectionView/DressupAssetElementView#2/";
        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/FashionTab/Button", "run 10", "tap " + tee + "AssetButton", "run 10", "screen", "quit");

        // Cotton Tee was stocked once, so it counts as ordered: its tap offers no unlock.
        Assert.Contains(tee + "AssetNameLabel: \"Cotton Tee\"", screen);
        Assert.DoesNotContain(tee + "UnlockButton:", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void ALookTabFilterIsBackAfterAVisitToTheWornTab()
    {
        const string filter = "tap UI Root/FilterView/";
        var hair = new[] { "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10", "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60" };
        var screen = Play([ "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30", .. hair,
            "tap " + Dressup + "FilterButton", "run 30", filter + "FilterTypeCollectionView/FilterElementView#5/Button", "run 10",
            filter + "FilterSubCollectionView/FilterSubElementView#2/Button", "run 10", filter + "CloseButton", "run 30",
            "tap " + Dressup + "TabGrid/WornTab/Button", "run 60", .. hair, "screen", "quit" ]);

        // The owned-only filter still leaves the Short Bob alone in the hair list.
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView/AssetNameLabel: \"Short Bob\"", screen);
        Assert.DoesNotContain("Braided Crown", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>The save's player reaches the level with 1000 coins and 100 gems (as playing long enough would).</summary>
    static void ToLevel(string folder, int level)
    {
        using var db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db") + ";Pooling=False");
        db.Open();
        using var update = db.CreateCommand();
        update.CommandText = "UPDATE user_data SET user_level = $level, user_coin = $coins, user_gem = $gems";
        update.Parameters.AddWithValue("$level", level);
        update.Parameters.AddWithValue("$coins", 1000);
        update.Parameters.AddWithValue("$gems", 100);
        update.ExecuteNonQuery();
    }

    [Fact]
    public void FromLevelFiveAVideoItemUnlocksWhenItsRewardedVideoIsWatched()
    {
        const string item = Dressup + "ProductCollectionView/DressupAssetElementView#1/";
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        ToLevel(folder, 5);

        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10",
            "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60", "screen",
            "tap " + item + "AssetButton", "run 10", "tap " + item + "VideoUnlockButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        // Pixie Cut (level 5) is a video item, listed first: the watched video unlocks it, no gems spent.
        Assert.Contains(item + "AssetNameLabel: \"Pixie Cut\"", screens[1]);
        Assert.Contains(item + "VideoUnlockButton", screens[1]);
        Assert.Contains("UI Root/UnlockPopupView/LabelUnlockItemName: \"Pixie Cut\"", screens[2]);
        Assert.DoesNotContain(item + "VideoUnlockButton", screens[2]);
        Assert.Contains(Dressup + "LabelGem: \"100\"", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AReachedLevelsItemIsHeldBackWithTheDownloadingAlertWhileItsLevelsBundleIsNotDownloaded()
    {
        const string item = Dressup + "ProductCollectionView/DressupAssetElementView#1/";
        var folder = NewFolder();
        // The bundle server lists a level-4 bundle at a level-1 start, which does not download it; then it is gone.
        HostToolsTests.Bundle(folder, "level-4", "level4-items.bun", "Images/2x/Items/pixie.txt", "hair");
        PlayIn(folder, "run 60", "quit");
        Directory.Delete(Path.Combine(folder, "bundles"), true);
        ToLevel(folder, 5);
        // Pixie Cut as a level-4 item of quest 4002: locked and hidden.
        using (var app = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets", "app.db")))
            app.Execute("UPDATE you_customization SET unlock_level = 4, unlock_quest_id = 4002 WHERE you_customization_id = 506");

        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10", "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60",
            "tap " + item + "AssetButton", "run 10", "screen", "quit");

        Assert.Contains(item + "LockedLabel: \"Quest\"", screen);
        Assert.Contains("UI Root/AlertView/TitleLabel: \"Downloading\"", screen);
        Assert.DoesNotContain("Complete the quest", screen);
        // The failing bundle's retries can open its temporary file twice at once; nothing else may fail.
        Assert.DoesNotMatch(NoUnexpectedException, System.Text.RegularExpressions.Regex.Replace(screen, "(?m)^Exception: IOException: .*/Temp/.*/level4-items.bun.*$", ""));
    }

    [Fact]
    public void FromLevelEightTheFlashSaleItemCountsDownAndLeavesTheWardrobeWhenItsEventEnds()
    {
        const string item = Dressup + "ProductCollectionView/DressupAssetElementView#1/";
        var hair = new[] { "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10", "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60", "screen" };
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        ToLevel(folder, 8);

        // Level 8 starts the one-hour Flash Sale event, whose Flower Crown shows until the event ends; its quest 4101
        // completes at level 9.
        var eight = PlayIn(folder, new[] { "run 60" }.Concat(hair).Concat(new[] { "run 90", "screen", "quit" }).ToArray());
        ToLevel(folder, 9);
        var screen = PlayIn(folder, new[] { "run 60", "pause", "away 3600", "resume", "run 30",
            "tap UI Root/DailySpecialPanelView/CloseButton", "run 30" }.Concat(hair).Append("quit").ToArray());
        var screens = (eight + screen).Split("> screen");

        Assert.Contains(item + "AssetNameLabel: \"Flower Crown\"", screens[1]);
        var left = screens.Take(3).Skip(1).Select(x => System.Text.RegularExpressions.Regex.Match(x, "#1/QuestEventTimer: \"(\\d+)m(\\d+)s\"").Groups)
            .Select(g => int.Parse(g[1].Value) * 60 + int.Parse(g[2].Value)).ToArray();
        Assert.InRange(left[0], 3300, 3600);
        Assert.True(left[1] < left[0]);
        // An hour later the event is over and its item has left the list.
        Assert.DoesNotContain("Flower Crown", screens[3]);
        Assert.Contains(item + "AssetNameLabel", screens[3]);
        Assert.Contains("Statistics quest_available {\"quest_id\":4101}", eight);
        Assert.DoesNotContain("Statistics quest_completed {\"quest_id\":4101}", eight);
        Assert.Contains("Statistics quest_completed {\"quest_id\":4101}", screen);
        Assert.DoesNotMatch(NoUnexpectedException, eight + screen);
    }

    [Fact]
    public void FromLevelFourTheDressUpPhotographsTheOutfitIntoTheGallery()
    {
        var folder = NewFolder();
        var first = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30", "screen", "quit");
        ToLevel(folder, 4);

        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "BtnSavingPanel", "run 30", "tap " + Dressup + "BtnSave", "run 30", "screen", "quit");

        // Below level 4 the dress-up offers no photo.
        Assert.DoesNotContain(Dressup + "BtnSavingPanel", first);
        Assert.Contains("UI Root/AlertView/TitleLabel: \"Saved to Device!\"", screen);
        Assert.Single(Directory.GetFiles(Path.Combine(folder, "data", "Persistent", "Gallery"), "snapshot_*.png"));
        Assert.DoesNotMatch(NoUnexpectedException, first + screen);
    }

    [Fact]
    public void FromLevelFourTheDailySpecialOpensOnReturnSellsAnItemAtItsDiscountAndChangesWithTheDay()
    {
        const string next = "tap UI Root/SingleAvatarDialogView/BtnNextMessage";
        const string item = "UI Root/DailySpecialPanelView/CollectionView/DailySpecialElementView#1/";
        var story = new[] { next, "run 10", "tap " + Dressup + "BackButton", "run 30", "alert yes", "run 30" };
        var folder = NewFolder();
        PlayIn(folder, "run 60", "run 1", "quit");
        ToLevel(folder, 4);

        // Back in the game, the day's items wait behind the colleague's dialogue.
        var screen = PlayIn(folder, new[] { "run 90", "pause", "resume", "run 30" }.Concat(story)
            .Concat(new[] { "screen", "tap " + item + "BuyBtn", "run 30", "screen", "quit" }).ToArray());
        var screens = screen.Split("> screen");

        var price = System.Text.RegularExpressions.Regex.Match(screens[1], "#1/PriceLabel: \"(\\d+)\"");
        var oldPrice = System.Text.RegularExpressions.Regex.Match(screens[1], "#1/OldPriceLabel: \"(\\d+)\"");
        Assert.True(int.Parse(price.Groups[1].Value) < int.Parse(oldPrice.Groups[1].Value) || price.Groups[1].Value == "1");
        Assert.Matches(item + "DiscountLabel: \"\\d+% off\"", screens[1]);
        // Bought at its price in its currency: the coins (1000) or the gems (100) go down by it.
        var gem = screens[1].Contains(item + "CurrencyIcon: sprite gem");
        Assert.Contains(gem ? "GemContainer/GemLabel: \"" + (100 - int.Parse(price.Groups[1].Value)) + "\""
            : "CoinContainer/CoinLabel: \"" + (1000 - int.Parse(price.Groups[1].Value)) + "\"", screens[2]);
        Assert.DoesNotContain(item + "BuyBtn", screens[2]);
        Assert.Contains("[UnlockPopupView]", screens[2]);

        // A day later the panel opens again with the new day's items, which leave out the one bought.
        var nextDay = PlayIn(folder, new[] { "away 86400", "run 90", "pause", "resume", "run 30" }.Concat(story).Concat(new[] { "screen", "quit" }).ToArray());
        var name = System.Text.RegularExpressions.Regex.Match(screens[1], "#1/InfoName: (\".*\")").Groups[1].Value;
        Assert.Contains("UI Root/DailySpecialPanelView/CollectionView/DailySpecialElementView#4/BuyBtn", nextDay);
        Assert.DoesNotContain("InfoName: " + name, nextDay);
        Assert.DoesNotMatch(NoUnexpectedException, screen + nextDay);
    }

    [Fact]
    public void FromLevelFiveAClubMembersOutfitIsSharedFromTheDressUpToTheGameServer()
    {
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        ToLevel(folder, 5);
        InAClub(folder);

        // The snapshot, the advice panel's text sent: the picture goes to the game server; the chat then opens on the
        // club intro, as the club service reports no club.
        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "BtnShareOutfit", "run 30", "tap " + Dressup + "BtnShare", "run 10", "screen",
            "tap UI Root/AskForAdviceView(Clone)/SelfContainer/SendBtn", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/AskForAdviceView(Clone)/SelfContainer/NameInput: input \"Like this look?\"", screens[1]);
        Assert.True(File.Exists(Path.Combine(folder, "data", "game_server_images", "share1.jpg")));
        Assert.Contains("Join a Fashion Club", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
        // At the next start the chat lists the outfit from the server's history; its line shows the look, its heart likes it.
        const string status = "UI Root/MainMenuView/StatusBarView/";
        screen = PlayIn(folder, "run 60", "screen", "tap " + status + "ChatList/ChatElementView/Button", "run 30", "screen",
            "tap " + status + "ChatList/ChatElementView/LikeButton", "run 10", "quit");
        screens = screen.Split("> screen");
        Assert.Contains(status + "ChatList/ChatElementView/LabelMessage: \"Like this look?\"", screens[1]);
        Assert.DoesNotContain(status + "OutfitName", screens[1]);
        Assert.Contains(status + "OutfitName: \"Ava\"", screens[2]);
        Assert.Contains("\"likes\":\"" + EvdaFen.SystemInfo.DeviceUniqueIdentifier + "\"", File.ReadAllText(Path.Combine(folder, "data", "game_server.json")));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
