using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The jobs as a player reaches them: the host program started on a fresh data folder, fed typed
// commands, its screen read back. The host classes share one collection, Host: one host process at a
// time, since a start's worker threads run in real time while the frames run as fast as they can; they
// run beside the tests in this process, which share the engine's state in one collection, PlayerLoop.
[Collection("Host")]
public class HostTests
{
    internal const string NoUnexpectedException = "(?m)^Exception: (?!FileNotFoundException: .*bundle-package)";

    internal const string Order = "UI Root/MainMenuView/UINavigationController/OrderView/";

    internal const string Dressup = "UI Root/MainMenuView/UINavigationController/DressupView/";

    internal const string FirstSlot = "UI Root/MainMenuView/SlotPanel/CollectionView/SlotElementView#1/AnimatedSlot/";

    /// <summary>The first quest's Linen Shirt (50 coins, 60 s to make) ordered into the first slot.</summary>
    internal static readonly string[] OrderLinenShirt =
    {
        "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/OrderButtonContainer/Button",
        "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
        "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect",
        "tap " + Order + "AssetDetails/UIContainer/OrderButton", "run 30",
    };

    /// <summary>The Linen Shirt (10 pieces, 30 customers an hour) ordered, made and stocked on the rack.</summary>
    internal static readonly string[] StockLinenShirt =
    [
        .. OrderLinenShirt, "run 1830", "tap " + FirstSlot + "Button", "run 30",
        "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureStockPopover(Clone)/ArrowButton", "run 300",
    ];

    internal static string SaveIn(string folder)
    {
        return Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db");
    }

    /// <summary>The game server's profile of this machine's player, in a club (as joining one leaves it).</summary>
    internal static void InAClub(string folder)
    {
        var id = EvdaFen.SystemInfo.DeviceUniqueIdentifier;
        Directory.CreateDirectory(Path.Combine(folder, "data"));
        File.WriteAllText(Path.Combine(folder, "data", "game_server.json"), "{\"profiles\":{\"" + id + "\":{\"user_id\":\"" + id + "\",\"name\":\"Ava\",\"club_id\":\"c1\"}}}");
    }

    internal static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "program-host-" + Guid.NewGuid().ToString("N"));
    }

    internal static string Play(params string[] commands)
    {
        return PlayIn(NewFolder(), commands);
    }

    /// <summary>A start on the data folder under folder, which a later start may reuse.</summary>
    internal static string PlayIn(string folder, params string[] commands)
    {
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
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AnOrderedProductIsPaidForAndIsReadyInItsSlotAfterItsOrderTime()
    {
        const string order = "UI Root/MainMenuView/UINavigationController/OrderView/";
        var screen = Play("run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/OrderButtonContainer/Button",
            "tap " + order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
            "tap " + order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect",
            "screen", "tap " + order + "AssetDetails/UIContainer/OrderButton", "run 60", "screen", "run 1800", "screen", "quit");
        var screens = screen.Split("> screen");

        // The first quest's Linen Shirt: 50 coins, 60 s to make.
        Assert.Contains(order + "AssetDetails/ProductTitleLabel: \"Linen Shirt\"", screens[1]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"50\"", screens[2]);
        Assert.Contains("SlotElementView#1/AnimatedSlot/TimeLabel: \"59s\"", screens[2]);
        // Ordered, no product is shown: the order button hides with its details.
        Assert.DoesNotContain(order + "AssetDetails/UIContainer/OrderButton", screens[2]);
        Assert.DoesNotContain("AnimatedSlot/TimeLabel", screens[3]);
    }

    [Fact]
    public void TheDressUpButtonDressesTheFirstStaffFromTheWardrobe()
    {
        var screen = Play("run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30", "screen", "quit");

        const string dressup = "UI Root/MainMenuView/UINavigationController/DressupView/";
        Assert.Contains(dressup + "CharacterNameLabel: \"Emma\"", screen);
        Assert.Contains(dressup + "ProductCollectionView/DressupAssetElementView#1/AssetNameLabel: \"Linen Shirt\"", screen);
        Assert.Contains(dressup + "ProductCollectionView/DressupAssetElementView#3/LockedLabel: \"Lv.2\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void DecoratingListsTheFurnitureOfTheChosenTabAndTypeWithItsPriceAndTheCapacity()
    {
        const string decorate = "UI Root/MainMenuView/UINavigationController/DecorateView/";
        // The basic rack's art is on the device (blank files), so its element shows its price, not a download.
        var folder = NewFolder();
        var streaming = Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets");
        foreach (var art in new[] { "Images/2x/Furniture/icon/Rack16.png", "Project/AssetBundles/furniture/rack16/Rack16.ggl.assetbundle" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(streaming, art)));
            File.WriteAllBytes(Path.Combine(streaming, art), new byte[0]);
        }
        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DecorateButton", "run 30", "screen",
            "set " + decorate + "FurnitureGroups/UIContainer/ToggleWallFloor true", "run 30", "screen",
            "set " + decorate + "FurnitureGroups/UIContainer/ToggleFurniture true", "run 30",
            "tap " + decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/Button", "run 30", "screen", "quit");

        var screens = screen.Split("> screen");
        Assert.Contains(decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/DisplayTextLabel: \"Racks\"", screens[1]);
        // The wall-and-floor tab lists the wallpaper and floor tile types.
        Assert.Contains(decorate + "FurnitureGroups/CategoryCollectionView/ElementView#1/DisplayTextLabel: \"Wallpapers\"", screens[2]);
        Assert.Contains(decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/DisplayTextLabel: \"Floor Tiles\"", screens[2]);
        // 100 coins, escalated by 1.1 for each copy owned: the shop has one, so 100 x 1.1^2 = 121.
        Assert.Contains(decorate + "BuildView/ElementCollectionView/DecorateElementView/BuyCostLabel: \"121\"", screens[3]);
        Assert.Contains(decorate + "FurnitureCapacityView/RackCapacityElementView/LabelCurrentOccupied: \"1\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheFirstStartPlaysTheColleaguesDialogueThenTheFirstQuestsAndListsIt()
    {
        const string next = "tap UI Root/SingleAvatarDialogView/BtnNextMessage";
        var screen = Play("run 60", "screen", next, "run 10", "screen",
            "tap UI Root/MainMenuView/UINavigationController/DressupView/BackButton", "run 30", "alert yes", "run 30", "screen",
            next, "run 10", next, "run 10", next, "run 40", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/SingleAvatarDialogView/DialogContentLabel: \"Before we open, let us pick an outfit for me.\"", screens[1]);
        Assert.Contains("UI Root/MainMenuView/UINavigationController/DressupView/CharacterNameLabel: \"Emma\"", screens[2]);
        Assert.Contains("UI Root/SingleAvatarDialogView/DialogContentLabel: \"Welcome to your new boutique! I am Emma, your assistant.\"", screens[3]);
        Assert.Contains("UI Root/QuestPanelView/QuestPanel/QuestList/QuestElementView/LabelQuestTitle: \"Grand Opening\"", screens[4]);
        Assert.Contains("UI Root/QuestPanelView/QuestPanel/QuestList/QuestElementView/LabelFinishTask: \"1 of 3\"", screens[4]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheVipPanelShowsTheLevelThePointsAndTheNextLevelsNeed()
    {
        const string levels = "UI Root/VIPPanelView/VIPLevelList/";
        var screen = Play("run 60", "tap UI Root/MainMenuView/StatusBarView/VipBtn", "run 30", "screen",
            "tap " + levels + "VIPLevelElementView#1/SelectBtn", "run 10", "screen",
            "tap " + levels + "VIPLevelElementView#11/SelectBtn", "run 10", "screen", "quit");
        var screens = screen.Split("> screen");

        // A new player is VIP 0; the panel opens on the next level, VIP 1, reached at 10 points.
        Assert.Contains("UI Root/VIPPanelView/vipLogoLabel: \"VIP 1\"", screens[1]);
        Assert.Contains("UI Root/VIPPanelView/CurrentVipPoint: \"0\"", screens[1]);
        Assert.Contains("UI Root/VIPPanelView/RequireVIPPoint: \"10\"", screens[1]);
        Assert.Contains(levels + "VIPLevelElementView#2/SelectBtn: button (disabled)", screens[1]);
        Assert.Contains("VIPBonusElementView#1/BenefitValueLabel: \"2%\"", screens[1]);
        // Every level opens, the player's own and the last.
        Assert.Contains("UI Root/VIPPanelView/vipLogoLabel: \"VIP 0\"", screens[2]);
        Assert.Contains("UI Root/VIPPanelView/vipLogoLabel: \"VIP 10\"", screens[3]);
        Assert.Contains("UI Root/VIPPanelView/requiredPointsToLevelLabel: \"3000\"", screens[3]);
        Assert.Contains("VIPBonusElementView#1/BenefitValueLabel: \"20%\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TheNextStartGoesOnFromTheSavedWalletSlotAndGameTime()
    {
        var folder = NewFolder();
        PlayIn(folder, [.. OrderLinenShirt, "run 1830", "quit"]);

        var screen = PlayIn(folder, "run 90", "screen", "quit");

        // Quitting paused and saved the game: the order made in the first session's minute is ready.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"50\"", screen);
        Assert.Contains("SlotElementView#1/AnimatedSlot/Button", screen);
        Assert.DoesNotContain("AnimatedSlot/TimeLabel", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
