using System.IO;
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

    [Fact]
    public void AfterAPauseAndTimeAwayTheResumedGameCountsTheTimeAwayTicksOnAndTheQuitSaves()
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-host-" + System.Guid.NewGuid().ToString("N"));
        var screen = PlayIn(folder, [.. OrderLinenShirt, "pause", "away 30", "resume", "run 30", "screen", "run 900", "screen", "quit"]);
        var screens = screen.Split("> screen");

        // 60 s order: about 2 s played, 30 s away, 1 s played; then 30 s more finish it.
        Assert.Matches(FirstSlot + "TimeLabel: \"2[0-9]s\"", screens[1]);
        Assert.DoesNotContain(FirstSlot + "TimeLabel", screens[2]);
        // The quit after the resume paused and saved the game again.
        Assert.Matches(",Pause,.*\n.*,resume,.*\n.*,Pause,", File.ReadAllText(Path.Combine(folder, "data", "Persistent", "time_log.txt")));
        Assert.DoesNotMatch("(?m)^Exception: (?!FileNotFoundException: .*bundle-package)", screen);
    }
}
