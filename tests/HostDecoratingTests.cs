using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using Xunit;
using static HostTests;

// Decorating and the boutiques as a player reaches them (tests/HostTests.cs has the helpers).
[Collection("Host")]
public class HostDecoratingTests
{
    const string DecorateButton = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DecorateButton";
    const string Decorate = "UI Root/MainMenuView/UINavigationController/DecorateView/";
    const string Edit = "UI Root/MainMenuView/FurnitureCollectionView/FurnitureEditView(Clone)/";

    /// <summary>Rows of the save the host left in folder (or, for an update, none).</summary>
    static List<object[]> SaveRows(string folder, string sql)
    {
        using (var connection = new SQLiteConnection(SaveIn(folder), false))
            return connection.Query(sql);
    }

    [Fact]
    public void APlacedPieceIsMovedTurnedRecolouredOrPutAwayAndANewOneStandsOnAFreeSquare()
    {
        var folder = NewFolder();
        var list = "tap " + Decorate + "BuildView/ElementCollectionView/";
        var screen = PlayIn(folder, "run 60", DecorateButton, "run 30",
            // The rack: picked by a tap, dragged two squares along x, turned, painted black, placed.
            "tap Rack16", "run 10", "drag Rack16 76 0", "tap " + Edit + "RotateButton",
            "tap " + Edit + "ColorVariationView/ColorVariation1", "tap " + Edit + "PlaceButton", "run 10",
            // A plant goes back to stock.
            "tap Deco1Plant", "run 10", "tap " + Edit + "RemoveButton", "run 10", "screen",
            "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/Button", "run 30",
            // The Beauty Counter unlocks at level 2.
            list + "DecorateElementView#8/FurnitureButton", "run 10", "screen", "alert yes",
            // A plant picked, closed (its edit view goes with it), picked again and bought.
            list + "DecorateElementView#3/FurnitureButton", "run 10", "tap " + Edit + "CloseButton", "run 10", "screen",
            list + "DecorateElementView#3/FurnitureButton", "run 10", "tap " + Edit + "BuyButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.DoesNotContain(Edit + "FurnitureNameLabel", screens[1]);
        Assert.Contains("\"Beauty Counter unlocks at a higher level.\"", screens[2]);
        Assert.DoesNotContain(Edit + "FurnitureNameLabel", screens[2]);
        Assert.DoesNotContain(Edit + "FurnitureNameLabel", screens[3]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screens[3]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"40\"", screens[4]);
        Assert.Contains("StatusBarView/XPContainer/XpLabel: \"5/50\"", screens[4]);
        Assert.DoesNotContain(Edit + "FurnitureNameLabel", screens[4]);
        // The save keeps the rack's new square, its quarter turn from 90 and its second colour.
        var rows = SaveRows(folder, "select furniture_id, position_x, position_z, rotation_y, furniture_color_id from user_furniture order by user_furniture_id");
        Assert.Equal(new[] { 101, 3.5, 3.5, 180, 2 }, rows[0].Select(Convert.ToDouble));
        // One default plant is in stock; the bought one stands on a square no other piece takes.
        var plants = rows.Where(r => Convert.ToInt64(r[0]) == 103).ToList();
        Assert.Equal(2, plants.Count);
        Assert.Equal(new[] { 6.5, 2.5 }, plants[0].Skip(1).Take(2).Select(Convert.ToDouble));
        Assert.DoesNotContain(rows.Take(rows.Count - 1), r => r[1].Equals(plants[1][1]) && r[2].Equals(plants[1][2]));
        Assert.NotEqual(0.0, (double)plants[1][1]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
        // A piece bought at the next start (the Shoe Display, 132 coins) is dragged ten squares along x and turned.
        // A second one is refused (the coin shop is closed); back on the shop floor a bubble opens the order at once,
        // and the rack, tapped for its info, is not dragged.
        SaveRows(folder, "update user_data set user_coin = 200");
        screen = PlayIn(folder, "run 60", DecorateButton, "run 30", "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/Button", "run 30",
            list + "DecorateElementView#7/FurnitureButton", "run 10", "tap " + Edit + "BuyButton", "run 30",
            "tap ShoeDisplay1", "run 10", "drag ShoeDisplay1 380 0", "tap " + Edit + "RotateButton", "tap " + Edit + "PlaceButton", "run 10",
            list + "DecorateElementView#7/FurnitureButton", "run 10", "tap " + Edit + "BuyButton", "run 30", "tap UI Root/IapPanelView/BtnClose", "run 10", "back", "run 30",
            "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureActionPopover(Clone)#1/AnimatedActionPopover/CoinButton", "run 30", "screen",
            "back", "run 30", "tap Rack16", "run 10", "drag Rack16 76 0", "run 10", "quit");
        var shoes = SaveRows(folder, "select position_x, rotation_y from user_furniture where furniture_id = 107")[0];
        Assert.True(Convert.ToDouble(shoes[0]) > 8);
        Assert.Equal(90, Convert.ToInt32(shoes[1]));
        Assert.Contains("UI Root/MainMenuView/UINavigationController/OrderView/", screen.Split("> screen")[1]);
        Assert.DoesNotContain(Edit + "FurnitureNameLabel", screen.Split("> screen")[1]);
        Assert.Equal(new[] { 3.5, 3.5 }, SaveRows(folder, "select position_x, position_z from user_furniture where furniture_id = 101")[0].Select(Convert.ToDouble));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AWallpaperAndAFloorTileAreBoughtLaidAndKeptForTheNextStart()
    {
        var folder = NewFolder();
        const string applier = "tap UI Root/TileApplierPopover/";
        var wallFloor = new[] { "run 60", DecorateButton, "run 30", "set " + Decorate + "FurnitureGroups/UIContainer/ToggleWallFloor true", "run 30" };
        var second = "tap " + Decorate + "BuildView/ElementCollectionView/DecorateElementView#2/FurnitureButton";
        PlayIn(folder, wallFloor.Concat(new[] {
            // Mint Damask (40 coins a piece) on one wall piece; on all 16 it would cost 600.
            "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/Button", "run 30",
            second, "run 10", applier + "ApplyButton", "run 10", second, "run 10", applier + "ExpandAllButton", "run 10", applier + "CancelButton",
            // Checker Floor (30 coins) on one floor cell.
            "tap " + Decorate + "FurnitureGroups/ExpandButton", "run 10",
            "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/Button", "run 30",
            second, "run 10", applier + "ApplyButton", "run 10", "quit" }).ToArray());

        var screen = PlayIn(folder, "run 90", "screen", "quit");

        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"30\"", screen);
        var boutique = SaveRows(folder, "select wallpaper_id_grid, floor_tile_id_grid from user_boutique")[0];
        Assert.Equal("203," + string.Join(",", Enumerable.Repeat(201, 15)), boutique[0]);
        Assert.Equal("303," + string.Join(",", Enumerable.Repeat(301, 63)), boutique[1]);
        Assert.Equal(1, Convert.ToInt32(SaveRows(folder, "select quantity from user_wallpaper_inventory where wallpaper_id = 203")[0][0]));
        Assert.Equal(1, Convert.ToInt32(SaveRows(folder, "select quantity from user_floor_tile_inventory where floor_tile_id = 303")[0][0]));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheBoutiqueExpandsToItsNextLevelForItsPriceAndNotWithoutTheCoins()
    {
        var folder = NewFolder();
        const string expand = "tap " + Decorate + "FurnitureCapacityView/ExpandBoutiqueCapacityElementView/";
        var commands = new[] { "run 90", DecorateButton, "run 30", "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/Button", "run 30",
            expand + "BuyCapacity", "run 5", "screen", expand + "ConfirmCoinBtn", "run 60", "screen", "quit" };
        PlayIn(folder, "run 60", "quit");
        // Level 5 opens the expansion; level 2 of the boutique costs 5,000 coins.
        SaveRows(folder, "update user_data set user_level = 5, user_coin = 4000");
        var refused = PlayIn(folder, commands).Split("> screen");
        SaveRows(folder, "update user_data set user_coin = 6000");
        var screen = PlayIn(folder, commands);
        var screens = screen.Split("> screen");

        Assert.Contains("ExpandBoutiqueCapacityElementView/CoinPriceLabel: \"5000\"", refused[1]);
        Assert.Contains("CoinContainer/CoinLabel: \"4000\"", refused[2]);
        Assert.Contains("ExpandBoutiqueCapacityElementView/LabelCurrentOccupied: \"1\"", refused[2]);
        Assert.Contains("CoinContainer/CoinLabel: \"1000\"", screens[2]);
        Assert.Contains("ExpandBoutiqueCapacityElementView/LabelCurrentOccupied: \"2\"", screens[2]);
        Assert.Contains("ExpandBoutiqueCongratsMessage: \"Your boutique grew to level 2!\"", screens[2]);
        Assert.Contains("Breadcrumb: boutique id:1,boutique level:2", screens[1]);
        Assert.Equal(2, Convert.ToInt32(SaveRows(folder, "select boutique_level from user_boutique")[0][0]));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void ABoutiqueSnapshotTakenFromTheSettingsIsSharedToTheClubChatAndSavedToTheAlbum()
    {
        var folder = NewFolder();
        InAClub(folder);
        const string main = "UI Root/MainMenuView/";
        var screen = PlayIn(folder, "run 60", "tap " + main + "MenuBarRoot/TopRightMenuBar/SettingsButton", "run 10",
            "tap UI Root/SettingsView/BoutiqueSnapshotButton", "run 10", "screen",
            "tap " + main + "TakeBoutiqueSnapshotPanel/TakeBoutiqueSnapshotButton", "run 30", "screen",
            "tap " + main + "ShowBoutiqueSnapshotPreviewPanel/ShareBoutiqueSnapshotButton", "run 10",
            "tap UI Root/AskForAdviceView(Clone)/SelfContainer/SendBtn", "run 30", "screen", "alert yes", "run 10",
            "tap " + main + "ShowBoutiqueSnapshotPreviewPanel/SaveBoutiqueSnapshotButton", "run 10", "screen", "alert yes", "run 10", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.DoesNotContain("[SettingsView]", screens[1]);
        Assert.Contains(main + "TakeBoutiqueSnapshotPanel/TakeBoutiqueSnapshotButton: button", screens[1]);
        Assert.Contains(main + "ShowBoutiqueSnapshotPreviewPanel/SaveBoutiqueSnapshotButton: button", screens[2]);
        // A club member's share uploads the picture to the game server and lists it in the club chat.
        Assert.Contains("UI Root/AlertView/TitleLabel: \"SUBMITTED\"", screens[3]);
        Assert.Contains("StatusBarView/ChatList/ChatElementView/LabelName: \"Ava\"", screens[3]);
        Assert.Contains("StatusBarView/ChatList/ChatElementView/LabelMessage: \"Like this boutique?\"", screens[3]);
        Assert.True(File.Exists(Path.Combine(folder, "data", "game_server_images", "share1.jpg")));
        Assert.Contains("UI Root/AlertView/MessageLabel: \"Your boutique snapshot has been saved.\"", screens[4]);
        // The alert's OK leaves the snapshot; the picture is in the album (the data folder's Gallery).
        Assert.DoesNotContain("BoutiqueSnapshotPanel", screens[5]);
        Assert.Single(Directory.GetFiles(Path.Combine(folder, "data", "Persistent", "Gallery"), "BoutiqueSnapshot_*.png"));
        Assert.DoesNotMatch(NoUnexpectedException, screen);
        // The next start's chat lists it from the server's history; a tap on the line shows the uploaded picture.
        screen = PlayIn(folder, "run 60", "tap " + main + "StatusBarView/ChatList/ChatElementView/Button", "run 10", "screen", "quit");
        Assert.Contains("StatusBarView/ChatList/ChatElementView/LabelMessage: \"Like this boutique?\"", screen);
        Assert.Contains("StatusBarView/BoutiqueName: \"Ava\"", screen);
        Assert.DoesNotContain("Texture download failed", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheMapListsTheSecondBoutiqueAndUnlockingItChargesItsPrice()
    {
        var folder = NewFolder();
        const string map = "UI Root/MainMenuView/UINavigationController/MultiBoutiquesPanelView/BoutiqueCollectionView/";
        var commands = new[] { "run 90", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/MapButtonContainer/Button", "run 30", "screen",
            "tap " + map + "MultiBoutiquesElementView#2/BtnSelectBoutique", "run 30", "screen", "quit" };
        PlayIn(folder, "run 60", "quit");
        // The map opens at level 7; Uptown costs 1,000 coins.
        SaveRows(folder, "update user_data set user_level = 7, user_coin = 800");
        var refused = PlayIn(folder, commands).Split("> screen");
        SaveRows(folder, "update user_data set user_coin = 1500");
        var screen = PlayIn(folder, commands);
        var screens = screen.Split("> screen");

        Assert.Contains(map + "MultiBoutiquesElementView#2/LabelBoutiqueName: \"Uptown Boutique\"", refused[1]);
        Assert.Contains(map + "MultiBoutiquesElementView#2/LabelLockLevel: \"Lv.7\"", refused[1]);
        Assert.Contains(map + "MultiBoutiquesElementView#2/LabelLockCoins: \"1000\"", refused[1]);
        Assert.Contains("CoinContainer/CoinLabel: \"800\"", refused[2]);
        Assert.Contains("CoinContainer/CoinLabel: \"500\"", screens[2]);
        Assert.Equal(new[] { 1, 2 }, SaveRows(folder, "select boutique_id from user_boutique order by boutique_id").Select(r => Convert.ToInt32(r[0])));
        // Its shop's bundles are not on this machine: the map says it is still downloading.
        Assert.Contains("UI Root/AlertView/TitleLabel: \"Downloading\"", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void BuyingRoomInTheFullBoutiquesPopUpRaisesTheCapacityShownAndTheRackIsThenBought()
    {
        var folder = NewFolder();
        const string rack = Decorate + "FurnitureCapacityView/RackCapacityElementView/";
        PlayIn(folder, "run 60", "quit");
        // Room for the one rack the shop has; 400 coins.
        SaveRows(folder, "update user_boutique set rack_capacity = 1");
        SaveRows(folder, "update user_data set user_coin = 400");
        var screen = PlayIn(folder, "run 60", DecorateButton, "run 30", "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/Button", "run 30",
            "tap " + Decorate + "BuildView/ElementCollectionView/DecorateElementView#1/FurnitureButton", "run 10", "tap " + Edit + "BuyButton", "run 10", "screen",
            "tap UI Root/BuyCapacityPopupView/BtnBuyCapacity", "run 10", "screen", "tap " + Edit + "BuyButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/BuyCapacityPopupView/LabelCost: \"150\"", screens[1]);
        Assert.Contains(rack + "LabelCurrentMax: \"1\"", screens[1]);
        // The room bought shows at once, before the next rack is placed.
        Assert.Contains("CoinContainer/CoinLabel: \"250\"", screens[2]);
        Assert.Contains(rack + "LabelCurrentMax: \"2\"", screens[2]);
        Assert.Contains("CoinContainer/CoinLabel: \"129\"", screens[3]);
        Assert.Contains(rack + "LabelCurrentOccupied: \"2\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheShopsDownloadedFromTheBundleServerAreTravelledToAndTheReturningReportListsEachBoutiquesIncome()
    {
        var folder = NewFolder();
        const string map = "UI Root/MainMenuView/UINavigationController/MultiBoutiquesPanelView/BoutiqueCollectionView/";
        const string mapButton = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/MapButtonContainer/Button";
        const string report = "UI Root/ReturningSalesReportPanelView/CollectionView/BoutiqueIncomeElementView#";
        // Each shop's bundle, loading screen and dress-up screen, under the shop's download tag.
        foreach (var id in new[] { 1, 2 })
            foreach (var file in new[] { $"Shop0{id}.ggl.assetbundle", $"Images/2x/Shop/icon/{id}.etc1.pvr", $"Images/2x/Shop/dressup/{id}.etc1.pvr" })
                HostToolsTests.Bundle(folder, "shop-" + id, file.Replace('/', '_') + ".bun", file, "shop");
        PlayIn(folder, [.. StockLinenShirt, "quit"]);
        SaveRows(folder, "update user_data set user_level = 7, user_coin = 1500");
        // Past level 1 the start downloads the shops of the player's level while the game runs. Uptown, bare, gets a fitting
        // room and a rack (the list's all category), then a Linen Shirt is ordered into its slot.
        var screen = PlayIn(folder, ["run 90", .. Directory.GetFiles(Path.Combine(folder, "bundles"), "*.bun", SearchOption.AllDirectories)
            .Select(bundle => "wait 60 bundle_download_complete {\"bundle\":\"" + Path.GetFileName(bundle) + "\""), mapButton, "run 30", "tap " + map + "MultiBoutiquesElementView#2/BtnSelectBoutique", "run 30",
            DecorateButton, "run 30", "tap " + Decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/Button", "run 30",
            .. new[] { 1, 2 }.SelectMany(k => new[] { "tap " + Decorate + $"BuildView/ElementCollectionView/DecorateElementView#{k}/FurnitureButton", "run 10", "tap " + Edit + "BuyButton", "run 30" }),
            "tapscreen", .. OrderLinenShirt, "screen", "tapscreen", mapButton, "run 30", "screen", "tap " + map + "MultiBoutiquesElementView#1/BtnSelectBoutique", "run 30",
            "pause", "away 2400", "resume", "run 60", "screen", "quit"]);
        var screens = screen.Split("> screen");

        Assert.Contains("Breadcrumb: boutique id:2,boutique level:1", screens[0]);
        // 1,000 coins for Uptown, 242 and 132 for the pieces, 50 for the order, which waits in Uptown's slot 5.
        Assert.Contains("SlotElementView#1/AnimatedSlot/TimeLabel: \"1m0s\"", screens[1]);
        Assert.Contains("CoinContainer/CoinLabel: \"76\"", screens[1]);
        Assert.Equal(13843, Convert.ToInt32(SaveRows(folder, "select product_id from user_slot where slot_id = 5")[0][0]));
        Assert.Contains(map + "MultiBoutiquesElementView#2/BtnSelectBoutique: button (disabled)", screens[2]);
        Assert.Contains("Breadcrumb: boutique id:1,boutique level:1", screens[2]);
        // Downtown's rack sold its ten Linen Shirts while away; Uptown has sold nothing yet.
        Assert.Contains(report + "1/BoutiqueNameLabel: \"Downtown Boutique\"", screens[3]);
        Assert.Contains(report + "1/IncomeLabel: \"100\"", screens[3]);
        Assert.Contains(report + "2/BoutiqueNameLabel: \"Uptown Boutique\"", screens[3]);
        Assert.Contains(report + "2/IncomeLabel: \"0\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
