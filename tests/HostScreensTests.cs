using Xunit;

// Screens as a player opens and closes them: tabs, popups and their chain, the host's taps and keys.
public partial class HostTests
{
    const string NoFault = "(?m)^Exception: (?!FileNotFoundException: .*bundle-package)";
    const string MenuBar = "UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/";

    [Fact]
    public void LeavingTheStorysDressUpClosesItsTabAndTheMenuBarReturns()
    {
        var screen = Play("run 60", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
            "tap UI Root/MainMenuView/UINavigationController/DressupView/BackButton", "run 30", "alert yes", "run 30", "screen", "quit");
        var last = screen.Substring(screen.LastIndexOf("> screen"));

        Assert.DoesNotContain("UINavigationController/DressupView", last);
        Assert.Contains(MenuBar + "DressupButton: button", last);
        Assert.DoesNotMatch(NoFault, screen);
    }
}
