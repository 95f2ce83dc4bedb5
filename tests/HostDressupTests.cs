using System;
using System.IO;
using Xunit;

// Dress-up, customers and staff as a player reaches them through the host.
public partial class HostTests
{
    const string Dressup = "UI Root/MainMenuView/UINavigationController/DressupView/";
    const string NoUnexpectedException = "(?m)^Exception: (?!FileNotFoundException: .*bundle-package)";

    [Fact]
    public void AHairstyleWornFromTheLookTabIsStillWornAfterARestart()
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-host-" + Guid.NewGuid().ToString("N"));
        var first = PlayIn(folder, "run 60", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
            "tap " + Dressup + "TabGrid/BeautyTab/Button", "run 10",
            "tap " + Dressup + "CategoryCollectionView/ElementView#2/Button", "run 60", "screen",
            "tap " + Dressup + "ProductCollectionView/DressupAssetElementView#1/AssetButton", "run 10",
            "tap " + Dressup + "BackButton", "run 30", "alert yes", "run 30", "quit");

        var screen = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/DressupButton", "run 30",
            "tap " + Dressup + "TabGrid/WornTab/Button", "run 60", "screen", "quit");

        // The Look tab's hair category lists the free Short Bob and the level 2 Long Waves.
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView#1/AssetNameLabel: \"Short Bob\"", first);
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView#2/LockedLabel: \"Lv.2\"", first);
        // The next start's Worn tab lists it beside the staff's default outfit.
        Assert.Contains(Dressup + "ProductCollectionView/DressupAssetElementView/AssetNameLabel: \"Short Bob\"", screen);
        Assert.DoesNotMatch(NoUnexpectedException, first + screen);
    }
}
