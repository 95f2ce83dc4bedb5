using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using Xunit;

// Decorating and the boutiques as a player reaches them (tests/HostTests.cs has the helpers).
public partial class HostTests
{
    const string DecorateButton = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DecorateButton";
    const string Decorate = "UI Root/MainMenuView/UINavigationController/DecorateView/";
    const string Edit = "UI Root/MainMenuView/FurnitureCollectionView/FurnitureEditView(Clone)/";

    /// <summary>Rows of the save the host left in folder.</summary>
    static List<object[]> SaveRows(string folder, string sql)
    {
        var userDb = Directory.GetFiles(folder, "user.db", SearchOption.AllDirectories).Single();
        using (var connection = new SQLiteConnection(userDb, false))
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
        // The save keeps the rack's new square, its quarter turn from 90 and its second colour.
        var rows = SaveRows(folder, "select furniture_id, position_x, position_z, rotation_y, furniture_color_id from user_furniture order by user_furniture_id");
        Assert.Equal(new[] { 101, 3.5, 3.5, 180, 2 }, rows[0].Select(Convert.ToDouble));
        // One default plant is in stock; the bought one stands on a square no other piece takes.
        var plants = rows.Where(r => Convert.ToInt64(r[0]) == 103).ToList();
        Assert.Equal(2, plants.Count);
        Assert.Equal(new[] { 6.5, 2.5 }, plants[0].Skip(1).Take(2).Select(Convert.ToDouble));
        Assert.DoesNotContain(rows.Take(rows.Count - 1), r => r[1].Equals(plants[1][1]) && r[2].Equals(plants[1][2]));
        Assert.NotEqual(0.0, (double)plants[1][1]);
        Assert.DoesNotMatch("(?m)^Exception: (?!FileNotFoundException: .*bundle-package)", screen);
    }
}
