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
}
