using System.Linq;
using Xunit;
using static HostTests;

// Selling: sales at the customers' rate into the register, the info overlay and quick-sell, the
// boost panel, sales while away and the returning report, products with no try-on furniture.
[Collection("Host")]
public class HostSellingTests
{
    const string Info = "UI Root/MainMenuView/FurnitureCollectionView/FurnitureInfoView(Clone)/";
    const string RegisterCoin = "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureActionPopover(Clone)#2/AnimatedActionPopover/CoinButton";

    [Fact]
    public void AStockedRackSellsAtTheRateItsInfoShowsIntoTheRegisterAndQuickSellShortOfGemsAsksForThem()
    {
        var screen = Play([.. StockLinenShirt, "tap Rack16", "run 30", "screen", "tap " + Info + "QuickSellButton", "run 16200", "screen",
            RegisterCoin, "run 300", "screen", "quit"]);
        var screens = screen.Split("> screen");

        Assert.Contains(Info + "FurnitureName: \"Basic Rack\"", screens[1]);
        Assert.Contains(Info + "Quantity: \"Qty 10\"", screens[1]);
        Assert.Contains(Info + "SellTimeLabel: \"[000000]Sells out in approx 20m0s[-]\"", screens[1]);
        // Stocking paid the order's XP and freed the popover and the slot.
        Assert.DoesNotContain("FurnitureStockPopover", screens[1]);
        Assert.Contains("StatusBarView/XPContainer/XpLabel: \"5/50\"", screens[1]);
        Assert.Contains("SlotElementView#1/TapToOrderLabel: \"Tap to order\"", screens[1]);
        // Quick-selling costs 5 gems; the player has 1, so the store's panel is asked for.
        Assert.Contains("Not enough CURRENCY_GEM to spend 5", screen);
        Assert.Contains("IapPanelView", screen);
        // Nine minutes sell 4.5 customers' worth, as the overlay's 20 minutes for 10 pieces say.
        Assert.Contains(Info + "Quantity: \"Qty 6\"", screens[2]);
        // The sales wait at the register, whose coin bubble collects them.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"50\"", screens[2]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"90\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void AtLevelFiveTheBoostPanelsVideoMakesTheRackSellFaster()
    {
        var folder = NewFolder();
        PlayIn(folder, [.. StockLinenShirt, "quit"]);
        PastTheFirstQuest(folder, 5);

        var screen = PlayIn(folder, "run 90", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SoldOutBoostButton", "run 10", "screen",
            "tap UI Root/MainMenuView/BoostUpPanelView/ShowVedioAdsButton", "run 30", "tap UI Root/MainMenuView/BoostUpPanelView/ShowVedioAdsButton", "run 30",
            "tap Rack16", "run 30", "screen", "run 16200", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/MainMenuView/BoostUpPanelView/TitleLabel: \"Activate Fast Sell Boost!\"", screens[1]);
        Assert.Contains("UI Root/MainMenuView/BoostUpPanelView/TitleLabel: \"Extend Fast Sell Boost!\"", screens[2]);
        // A second video in a row extends the boost by two more hours.
        Assert.Matches("BoostUpPanelView/SoldOutBoostTimerLabel: \"3h5\\dm", screens[2]);
        // 1.25 times the customers: the 20 minutes become 16 (counting down), and nine minutes sell 5 pieces, not 4.
        Assert.Matches(System.Text.RegularExpressions.Regex.Escape(Info + "SellTimeLabel: \"[000000]Sells out in approx [-][27b200]") + "1[56]m", screens[2]);
        Assert.Contains(Info + "Quantity: \"Qty 5\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>A later start's save: the first quest done (no dialogue), the player at the level given.</summary>
    static void PastTheFirstQuest(string folder, int level)
    {
        using var save = new SQLite.SQLiteConnection(SaveIn(folder));
        save.Execute("UPDATE user_quest SET state = 'rewarded'");
        save.Execute("UPDATE user_data SET user_level = ?", level);
    }

    [Fact]
    public void SalesWhileAwayWaitAtTheRegisterAcrossStartsAndHalfAnHourAwayBringsTheirReport()
    {
        var folder = NewFolder();
        var first = PlayIn(folder, [.. StockLinenShirt, "pause", "away 600", "resume", "run 60", "tap Rack16", "run 30", "screen", "quit"]);
        PastTheFirstQuest(folder, 1);
        var screen = PlayIn(folder, "run 90", RegisterCoin, "run 300", "screen", "pause", "away 2400", "resume", "run 60", "screen",
            "tap UI Root/ReturningSalesReportPanelView/CollectButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        // Ten minutes away sell 5 pieces (counted once), and the first three-minute sale after it one more.
        Assert.Contains(Info + "Quantity: \"Qty 4\"", first);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"50\"", first);
        // Their coins were kept at the register over the restart.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"110\"", screens[1]);
        // Forty minutes away sell the last 4: the returning report shows them, collecting pays them.
        Assert.Contains("UI Root/ReturningSalesReportPanelView/LabelCoinsEarnedSinceGone: \"40\"", screens[2]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"150\"", screens[3]);
        // Collecting sends the day's sales to Play Games' leaderboard (signed in at the start).
        Assert.Contains("Google Play Games: score daily_sales 40\n", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, first + screen);
    }

    [Fact]
    public void AShoeNeedingNoTryOnPlaceIsRefusedWithoutADisplayAndOrderedOnceAShoeDisplayStands()
    {
        const string decorate = "UI Root/MainMenuView/UINavigationController/DecorateView/";
        string[] orderSneakers = ["tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/OrderButtonContainer/Button",
            "set " + Order + "AssetGroups/UIContainer/ToggleGrid/ToggleAccessory true", "run 10",
            "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
            "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#1/ButtonSelect", "run 10", "tap " + Order + "AssetDetails/UIContainer/OrderButton", "run 30"];
        var folder = NewFolder();
        PlayIn(folder, "run 60", "quit");
        PastTheFirstQuest(folder, 2);
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
            save.Execute("UPDATE user_data SET user_coin = 500, user_gem = 10");

        // Sneakers are designed first (2 gems); with no shoe display (nor table) the order is refused.
        var screen = PlayIn(folder, ["run 90", .. orderSneakers.Take(5), "tap " + Order + "DesignPopupView/Panel/DesignButton", "run 30", .. orderSneakers.Skip(4),
            "screen", "alert no", "tapscreen", "run 30", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DecorateButton", "run 30",
            "set " + decorate + "FurnitureGroups/UIContainer/ToggleDisplays true", "run 30",
            "tap " + decorate + "FurnitureGroups/CategoryCollectionView/ElementView#2/Button", "run 30",
            "tap " + decorate + "BuildView/ElementCollectionView/DecorateElementView#1/FurnitureButton", "run 30",
            "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureEditView(Clone)/BuyButton", "run 30", "tapscreen", "run 30",
            .. orderSneakers, "screen", "quit"]);
        var screens = screen.Split("> screen");

        Assert.Contains("No Furniture", screens[1]);
        // Designed, the Sneakers leave no design button.
        Assert.DoesNotContain("DesignButton", screens[1]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"500\"", screens[1]);
        // The shoe display (120 x 1.1 = 132 coins) stands; the Sneakers (50 coins) are ordered into the first slot.
        Assert.Contains(FirstSlot + "TimeLabel: \"1m0s\"", screens[2]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"318\"", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void CustomersBrowseTheStockedRackBuyItsSalesOrNotAndLeaveMakingRoomForMoreAndQuickSellSellsTheRest()
    {
        var folder = NewFolder();
        PlayIn(folder, [.. StockLinenShirt, "quit"]);
        PastTheFirstQuest(folder, 2);
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
            save.Execute("UPDATE user_data SET user_gem = 10");
        var screen = PlayIn(folder, "run 15000", "tap Rack16", "run 30", "tap " + Info + "QuickSellButton", "run 30", "screen", "quit");

        // Four shoppers fill the shop (its capacity at level 2) and browse the rack for a round of sales:
        // the first in its queue takes the round's sale to the register, the others leave without buying.
        Assert.Matches(@"Customer \d+ \(\w+\) leaves with Linen Shirt", screen);
        Assert.Contains("leaves without buying", screen);
        // Their leaving makes room: later customers come in, browse and leave too.
        Assert.Matches(@"Customer ([6-9]|\d\d) \(\w+\) leaves", screen);
        // With the gems it costs, quick-selling sells the rest at once.
        Assert.Contains(Info + "Quantity: \"Qty 0\"", screen);
        Assert.DoesNotContain("Not enough CURRENCY_GEM", screen);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
