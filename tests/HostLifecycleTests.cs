using Xunit;

// The app's life cycle and the hosts it calls, played through the host.
public partial class HostTests
{
    const string Order = "UI Root/MainMenuView/UINavigationController/OrderView/";
    const string FirstSlot = "UI Root/MainMenuView/SlotPanel/CollectionView/SlotElementView#1/AnimatedSlot/";

    static readonly string[] OrderLinenShirt =
    {
        "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/OrderButtonContainer/Button",
        "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
        "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect",
        "tap " + Order + "OrderButton", "run 30",
    };

    [Fact]
    public void ASlotsSpeedUpVideoFinishesItsOrder()
    {
        var screen = Play([.. OrderLinenShirt, "tap " + FirstSlot + "Button",
            "tap UI Root/MainMenuView/SlotPanel/SlotOptions/SpeedButton", "run 60", "screen", "quit"]);

        // Under ten minutes left, the watched video takes all of it off the 60 s order.
        Assert.Contains("LevelSpeedupSlots/Level_1", screen);
        Assert.DoesNotContain(FirstSlot + "TimeLabel", screen.Substring(screen.LastIndexOf("> screen")));
        Assert.DoesNotMatch("(?m)^Exception: (?!FileNotFoundException: .*bundle-package)", screen);
    }
}
