/*
 * Drives the game through the host with scripts of commands (runs, taps, alert answers, the back
 * key) and checks which views the screen dumps show. Each test passes one command list to Play and
 * splits the returned transcript on each echoed "> screen" command, so piece i holds the output
 * after the i-th dump and piece 0 everything before the first. Each test also checks the whole
 * transcript against the shared unexpected-exception pattern.
 */
using System.Linq;
using Xunit;
using static HostTests;

// Screens as a player opens and closes them: tabs, popups and their chain, the host's taps and keys.
[Collection("Host")]
public class HostScreensTests
{
    /// <summary>
    /// Prefix of the top-right menu buttons; asserts append a button name and the ": button" suffix
    /// that the dump gives a tappable element.
    /// </summary>
    const string MenuBar = "UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/";

    /// <summary>
    /// Piece 1 follows leaving the story's dress-up with the alert's yes, piece 2 follows opening
    /// the club finder from the status bar, and piece 3 follows its close button.
    /// </summary>
    [Fact]
    public void LeavingTheStorysDressUpClosesItsTabAndTheMenuBarReturnsThenTheClubPanelOpensAndCloses()
    {
        // The dialogue's next-message tap, used once before the dress-up and three times after it,
        // each followed by a run.
        const string next = "tap UI Root/SingleAvatarDialogView/BtnNextMessage";
        var screen = Play("run 60", next, "run 10",
            "tap UI Root/MainMenuView/UINavigationController/DressupView/BackButton", "run 30", "alert yes", "run 30", "screen",
            next, "run 10", next, "run 10", next, "run 40", "tap UI Root/QuestPanelView/BtnClose", "run 10",
            "tap UI Root/MainMenuView/StatusBarView/ClubContainerButton", "run 30", "screen",
            "tap UI Root/ClubFindPanelView/CloseButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.DoesNotContain("UINavigationController/DressupView", screens[1]);
        Assert.Contains(MenuBar + "DressupButton: button", screens[1]);
        Assert.Contains("UI Root/ClubFindPanelView/CloseButton: button", screens[2]);
        Assert.DoesNotContain("ClubFindPanelView", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void TappingTheEmptyScreenLeavesOrderingAndTheBackKeyLeavesDecorating()
    {
        // The three taps that order one product: first category, third product, order button.
        // Repeated three times, the third order meets the two busy slots.
        string[] pick = { "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
            "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect", "tap " + Order + "AssetDetails/UIContainer/OrderButton" };
        // Piece 1 is taken while the third order's alert is up; piece 2 follows answering no and
        // tapping the empty screen; piece 3 follows opening decorating and pressing back.
        var screen = Play(new[] { "run 60", "tap " + MenuBar + "OrderButtonContainer/Button" }.Concat(pick).Concat(pick).Concat(pick).Concat(new[] {
            // Both slots are busy: the third order's alert has only OK and its close button.
            "screen", "alert no", "tapscreen", "run 10", "screen",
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

    /// <summary>
    /// Piece 1 is taken with settings open, piece 2 after the quest reward is collected, and piece
    /// 3 after the level-up panel's collect.
    /// </summary>
    [Fact]
    public void AfterSettingsTheFirstQuestsRewardIsFollowedByTheLevelUpPopupWhichClosesToTheNextQueuedPopup()
    {
        const string quests = "UI Root/QuestPanelView/", next = "tap UI Root/SingleAvatarDialogView/BtnNextMessage";
        // The long run sits between placing the top's order and tapping its slot; the stock
        // popover's arrow then stocks it, which opens the quest reward.
        var screen = Play("run 60", next, "run 10", "tap UI Root/MainMenuView/UINavigationController/DressupView/BackButton", "run 30",
            "alert yes", "run 30", next, "run 10", next, "run 10", next, "run 40",
            "tap " + quests + "QuestPanel/QuestList/QuestElementView/BtnQuest", "run 10",
            "tap " + quests + "TaskPanel/TaskList/TaskElementView#3/BtnSkip", "run 10", "tap " + quests + "BtnClose", "run 10",
            // Settings opened and closed hold back no later popup.
            "tap " + MenuBar + "SettingsButton", "run 10", "screen", "tap UI Root/SettingsView/CloseButton", "run 10",
            // Stocking an ordered top finishes quest 4001.
            "tap " + MenuBar + "OrderButtonContainer/Button", "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
            "tap " + Order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect", "tap " + Order + "AssetDetails/UIContainer/OrderButton", "run 1860",
            "tapscreen", "run 10", "tap UI Root/MainMenuView/SlotPanel/CollectionView/SlotElementView#1/AnimatedSlot/Button", "run 30",
            "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureStockPopover(Clone)/ArrowButton", "run 300",
            "tap UI Root/QuestRewardView/BtnCollect", "run 120", "screen", "tap UI Root/LevelUpPanelView/CollectButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        // The dump's header line names an open view in brackets before its path.
        Assert.Contains("[SettingsView] UI Root/SettingsView", screens[1]);
        Assert.DoesNotContain("SettingsView", screens[2]);
        Assert.Contains("UI Root/LevelUpPanelView/LevelLabel: \"Level 2\"", screens[2]);
        Assert.Contains("UI Root/LevelUpPanelView/CollectionView/UnlockElementView#1/ProductNameLabel: \"Silk Blouse\"", screens[2]);
        // The slot level 2 opens shows at once, with its unlock cost.
        Assert.Contains("SlotPanel/CollectionView/SlotElementView#3/AnimatedSlot/UnlockCostLabel: \"500\"", screens[2]);
        Assert.DoesNotContain("LevelUpPanelView", screens[3]);
        // Closing the level-up panel brings up the special deal that was queued behind it.
        Assert.Contains("UI Root/SpecialDealView/InfoTitle: \"Party Starter\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    /// <summary>
    /// Piece 1 follows choosing the filter's second type; piece 2 follows picking its second
    /// subcategory and closing the filter.
    /// </summary>
    [Fact]
    public void TheOrderFilterNarrowsTheProductListToTheChosenCategory()
    {
        const string filter = "UI Root/FilterView/";
        var screen = Play("run 60", "tap " + MenuBar + "OrderButtonContainer/Button",
            "tap " + Order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button", "run 5", "tap " + Order + "FilterButton", "run 5",
            "tap " + filter + "FilterTypeCollectionView/FilterElementView#2/Button", "run 5", "screen",
            "tap " + filter + "FilterSubCollectionView/FilterSubElementView#2/Button", "tap " + filter + "CloseButton", "run 5", "screen", "quit");
        var screens = screen.Split("> screen");

        // All fashion lists eight products; the filter offers its categories.
        Assert.Contains(Order + "AssetList/AssetCollectionView/ProductElementView#8/ButtonSelect", screens[1]);
        Assert.Contains(filter + "FilterSubCollectionView/FilterSubElementView#2/LabelName: \"Dresses\"", screens[1]);
        Assert.DoesNotContain("FilterView", screens[2]);
        // The filtered list has a fifth product but no sixth, so five of the eight remain.
        Assert.Contains(Order + "AssetList/AssetCollectionView/ProductElementView#5/ButtonSelect", screens[2]);
        Assert.DoesNotContain("ProductElementView#6", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
