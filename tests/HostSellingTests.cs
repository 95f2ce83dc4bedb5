using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

// Selling: sales at the customers' rate into the register, the info overlay and quick-sell, the
// boost panel, sales while away and the returning report, try-on-free products.
public partial class HostTests
{
    const string Info = "UI Root/MainMenuView/FurnitureCollectionView/FurnitureInfoView(Clone)/";

    /// <summary>Orders the first quest's Linen Shirt (10 pieces, 30 customers an hour) and stocks it on the rack.</summary>
    static readonly string[] StockLinenShirt =
    {
        "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/OrderButtonContainer/Button",
        "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
        "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect",
        "tap " + Order + "OrderButton", "run 1860",
        "tap UI Root/MainMenuView/SlotPanel/CollectionView/SlotElementView#1/AnimatedSlot/Button", "run 30",
        "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureStockPopover(Clone)/ArrowButton", "run 300",
    };

    /// <summary>Changes the player's row of the save between two starts (what time away or a purchase would).</summary>
    static void EditUserData(string folder, string assignment, long value)
    {
        using var connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "data", "LocalData", "SecureDocuments", "user.db"));
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "UPDATE user_data SET " + assignment;
        command.Parameters.AddWithValue("$value", value);
        command.ExecuteNonQuery();
    }

    [Fact]
    public void AStockedRackSellsAtTheRateItsInfoShowsIntoTheRegisterAndQuickSellShortOfGemsAsksForThem()
    {
        var screen = Play(StockLinenShirt.Concat(new[] { "tap Rack16", "run 30", "screen", "tap " + Info + "QuickSellButton", "run 16200", "screen",
            "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureActionPopover(Clone)#2/AnimatedActionPopover/CoinButton", "run 300", "screen", "quit" }).ToArray());
        var screens = screen.Split("> screen");

        Assert.Contains(Info + "FurnitureName: \"Basic Rack\"", screens[1]);
        Assert.Contains(Info + "Quantity: \"Qty 10\"", screens[1]);
        Assert.Contains(Info + "SellTimeLabel: \"[000000]Sells out in approx 20m0s[-]\"", screens[1]);
        // Quick-selling costs 5 gems; the player has 1, so the store's panel is asked for the 4 missing.
        Assert.Contains("Not enough CURRENCY_GEM to spend 5", screen);
        Assert.Contains("IapPanelView", screen);
        // Nine minutes sell 4.5 customers' worth, as the overlay's 20 minutes for 10 pieces say.
        Assert.Contains(Info + "Quantity: \"Qty 6\"", screens[2]);
        // The sales wait at the register, whose coin bubble collects them.
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"50\"", screens[2]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"90\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
