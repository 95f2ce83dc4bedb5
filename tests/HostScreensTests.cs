using System.Linq;
using Xunit;

// Screens as a player opens and closes them: tabs, popups and their chain, the host's taps and keys.
public partial class HostTests
{
    const string MenuBar = "UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/";

    [Fact]
    public void LeavingTheStorysDressUpClosesItsTabAndTheMenuBarReturns()
    {
        var screen = Play("run 60", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
            "tap UI Root/MainMenuView/UINavigationController/DressupView/BackButton", "run 30", "alert yes", "run 30", "screen", "quit");
        var last = screen.Substring(screen.LastIndexOf("> screen"));

        Assert.DoesNotContain("UINavigationController/DressupView", last);
        Assert.Contains(MenuBar + "DressupButton: button", last);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TappingTheEmptyScreenLeavesOrderingAndTheBackKeyLeavesDecorating()
    {
        const string order = "UI Root/MainMenuView/UINavigationController/OrderView/";
        string[] pick = { "tap " + order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
            "tap " + order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect", "tap " + order + "OrderButton" };
        var screen = Play(new[] { "run 60", "tap " + MenuBar + "OrderButtonContainer/Button" }.Concat(pick).Concat(pick).Concat(new[] {
            // Both slots are busy: the third order's alert has only OK and its close button.
            "tap " + order + "OrderButton", "screen", "alert no", "tapscreen", "run 10", "screen",
            "tap " + MenuBar + "DecorateButton", "run 30", "back", "run 10", "screen", "quit" }).ToArray());
        var screens = screen.Split("> screen");

        Assert.Contains("UI Root/AlertView/TitleLabel: \"No Free Slots\"", screens[1]);
        Assert.DoesNotContain("AlertView", screens[2]);
        Assert.DoesNotContain("OrderView", screens[2]);
        Assert.Contains(MenuBar + "OrderButtonContainer/Button: button", screens[2]);
        Assert.DoesNotContain("DecorateView", screens[3]);
        Assert.Contains(MenuBar + "DecorateButton: button", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
