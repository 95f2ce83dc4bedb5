using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using Xunit;

// Quests and offers as a player reaches them through the host.
public partial class HostTests
{
    const string Quests = "UI Root/QuestPanelView/";

    /// <summary>The first start's story, up to the quest panel listing quest 4001.</summary>
    static readonly string[] FirstStory =
    {
        "run 60", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
        "tap UI Root/MainMenuView/UINavigationController/DressupView/BackButton", "run 30", "alert yes", "run 30",
        "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10", "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 10",
        "tap UI Root/SingleAvatarDialogView/BtnNextMessage", "run 40",
    };

    static string[] After(string[] first, params string[] commands)
    {
        var all = new string[first.Length + commands.Length];
        first.CopyTo(all, 0);
        commands.CopyTo(all, first.Length);
        return all;
    }

    [Fact]
    public void AQuestsTaskIsSkippedForGemsTheNextQuestFollowsTheFirstsRewardAndLevelTwoOpensAMysteryBox()
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-host-" + Guid.NewGuid().ToString("N"));
        const string tasks = Quests + "TaskPanel/TaskList/";
        const string order = "UI Root/MainMenuView/UINavigationController/OrderView/";
        var first = PlayIn(folder, After(FirstStory, "set " + Quests + "CityToggle true", "run 5", "screen",
            "tap " + Quests + "QuestPanel/QuestList/QuestElementView/BtnQuest", "run 10", "screen",
            // Clean-up costs the one gem the player has; stocking's 2 gems are then too many.
            "tap " + tasks + "TaskElementView#3/BtnSkip", "run 10", "tap " + tasks + "TaskElementView#1/BtnSkip", "run 10", "screen",
            "tap " + tasks + "TaskElementView#1/BtnGo", "run 30", "screen", "quit"));
        // The next start: stocking a top finishes 4001, whose reward unlocks the Sundress.
        var second = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/OrderButtonContainer/Button",
            "tap " + order + "AssetGroups/CategoryCollectionView/CategoryElementView#1/Button",
            "tap " + order + "AssetList/AssetCollectionView/ProductElementView#3/ButtonSelect", "tap " + order + "OrderButton", "run 1860",
            "tap UI Root/MainMenuView/SlotPanel/CollectionView/SlotElementView#1/AnimatedSlot/Button", "run 30",
            "tap UI Root/MainMenuView/FurnitureCollectionView/FurnitureStockPopover(Clone)/ArrowButton", "run 300", "screen",
            "tap UI Root/QuestRewardView/BtnCollect", "run 30", "screen", "quit");
        // Level 2 opens the mystery boxes: the first box pays what it holds.
        var third = PlayIn(folder, "run 60", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/AnimatedQuestButton/Button", "run 10", "screen",
            "tap " + Quests + "BtnShowCompleted", "run 10", "screen", "tap " + Quests + "BtnClose", "run 10",
            "tap UI Root/MainMenuView/StatusBarView/MysteryBtn", "run 30",
            "tap UI Root/MysteryPanelView/MysteryBoxList/MysteryBoxElementView#1/OpenButton", "run 200", "screen", "quit");
        var screens = (first + second + third).Split("> screen");

        // The city toggle draws the list again for this city.
        Assert.Contains(Quests + "QuestPanel/QuestList/QuestElementView/LabelQuestTitle: \"Grand Opening\"", screens[1]);
        Assert.Contains(tasks + "TaskElementView#3/LabelTaskDetail: \"Clean up once\"", screens[2]);
        Assert.Contains(tasks + "TaskElementView#3/BtnSkip: button", screens[2]);
        Assert.Contains(tasks + "TaskElementView#3/LabelFulFill: \"1/1\"", screens[3]);
        Assert.DoesNotContain(tasks + "TaskElementView#3/BtnSkip", screens[3]);
        Assert.Contains(tasks + "TaskElementView#1/LabelFulFill: \"0/1\"", screens[3]);
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"0\"", screens[3]);
        // Go goes to the order state for the task's products.
        Assert.DoesNotContain("[QuestPanelView]", screens[4]);
        Assert.Contains(order + "OrderButton: button", screens[4]);
        Assert.Contains("UI Root/QuestRewardView/LabelQuestTitle: \"Grand Opening\"", screens[5]);
        Assert.Contains("UI Root/UnlockPopupView/LabelUnlockItemName: \"Sundress\"", screens[6]);
        Assert.Contains(Quests + "QuestPanel/QuestList/QuestElementView/LabelQuestTitle: \"A Special Visitor\"", screens[7]);
        Assert.Contains(Quests + "QuestCompletedPanel/QuestCompletedList/QuestCompletedElementView/LabelQuestTitle: \"Grand Opening\"", screens[8]);
        Assert.Contains("UI Root/MysteryPanelView/PickLabel: \"Pick 2 Boxes!\"", screens[9]);
        var reward = Regex.Match(screens[9], "LastRewardType: \"Last reward: (\\w+)\"").Groups[1].Value;
        var paid = new Dictionary<string, string>
        {
            { "LowCash", "CoinLabel: \"600\"" }, { "MediumCash", "CoinLabel: \"700\"" }, { "HighCash", "CoinLabel: \"950\"" },
            { "LowGem", "GemLabel: \"7\"" }, { "HighGem", "GemLabel: \"9\"" }, { "Ticket", "TicketLabel: \"2\"" }, { "XP", "XpLabel: \"25/150\"" },
        };
        if (paid.ContainsKey(reward)) Assert.Contains(paid[reward], screens[9]);
        else Assert.Contains(reward, new[] { "Item", "Furniture" });
        Assert.DoesNotMatch(NoUnexpectedException, first);
        Assert.DoesNotMatch(NoUnexpectedException, third);
    }

    [Fact]
    public void TheShopListsTheStorePackagesWithTheirPricesAndAnUnpaidPurchaseGrantsNothing()
    {
        const string shop = "UI Root/IapPanelView/";
        var screen = Play("run 60", "tap UI Root/MainMenuView/StatusBarView/CoinContainer/Button", "run 10", "screen",
            "tap " + shop + "PackageList/IapElementView#1/Button", "run 10", "tap " + shop + "BtnGems", "run 10", "screen",
            "tap " + shop + "BtnClose", "run 10", "tap UI Root/MainMenuView/StatusBarView/GemContainer/Button", "run 10", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains(shop + "PackageList/IapElementView#1/GainLabel: \"1000 Cash\"", screens[1]);
        Assert.Contains(shop + "PackageList/IapElementView#1/PriceLabel: \"$0.99\"", screens[1]);
        // The store answers unpaid: the shop stays open and the wallet as it was.
        Assert.Contains("Purchase not paid: cash_1", screens[1]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screens[2]);
        Assert.Contains(shop + "PackageList/IapElementView#2/GainLabel: \"60 Gems\"", screens[2]);
        Assert.Contains(shop + "PackageList/IapElementView#2/PriceLabel: \"$4.99\"", screens[2]);
        // Closed, the shop opens again on the gem tab.
        Assert.Contains(shop + "PackageList/IapElementView#1/GainLabel: \"10 Gems\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
