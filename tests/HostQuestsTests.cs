using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using Xunit;
using static HostTests;

// Quests and offers as a player reaches them through the host.
[Collection("Host")]
public class HostQuestsTests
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
    public void AQuestsTaskIsSkippedForGemsTheNextQuestFollowsItsRewardOpensTheMysteryBoxesAndSetsAndItsDealReachesVip()
    {
        var folder = NewFolder();
        HostToolsTests.Bundle(folder, "mystery_set_1", "mystery_set_1.bun", "Images/2x/MysterySet/1.jpg", "jpg");
        HostToolsTests.Bundle(folder, "mystery_set_1", "mystery_set_1_icon.bun", "Images/2x/MysterySet/Icon/1.jpg", "jpg");
        const string tasks = Quests + "TaskPanel/TaskList/";
        const string order = "UI Root/MainMenuView/UINavigationController/OrderView/";
        var first = PlayIn(folder, After(FirstStory, "set " + Quests + "CityToggle true", "run 5", "screen",
            "tap " + Quests + "QuestPanel/QuestList/QuestElementView/BtnQuest", "run 10", "screen",
            // Clean-up costs the one gem the player has; stocking's 2 gems are then too many.
            "tap " + tasks + "TaskElementView#3/BtnSkip", "run 10", "tap " + tasks + "TaskElementView#1/BtnSkip", "run 10", "screen",
            "tap " + tasks + "TaskElementView#1/BtnGo", "run 30", "screen", "quit"));
        // The next start: stocking a top finishes 4001, whose reward unlocks the Sundress.
        var second = PlayIn(folder, [.. StockLinenShirt, "screen", "tap UI Root/QuestRewardView/BtnCollect", "run 30", "screen", "quit"]);
        // Level 2 opens the mystery boxes: the first box pays what it holds.
        var third = PlayIn(folder, "run 900", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/AnimatedQuestButton/Button", "run 10", "screen",
            "tap " + Quests + "BtnShowCompleted", "run 10", "screen", "tap " + Quests + "BtnClose", "run 10",
            "tap UI Root/MainMenuView/StatusBarView/MysteryBtn", "run 30",
            "tap UI Root/MysteryPanelView/MysteryBoxList/MysteryBoxElementView#1/OpenButton", "run 200",
            "wait 60 bundle_download_complete {\"bundle\":\"mystery_set_1.bun\"", "wait 60 bundle_download_complete {\"bundle\":\"mystery_set_1_icon.bun\"", "screen", "quit");
        // The mystery boxes pop up at the start; the set whose bundle the level-2 start downloaded shows its progress; the
        // contents the player lacks bought with a ticket complete it, which pays its reward. An item box drew the set's
        // Heels, the one content the player lacks: the set is then complete, with nothing to buy.
        var drewItem = third.Contains("LastRewardType: \"Last reward: Item\"");
        // 4001 unlocked its deal: the deal panel sells it at the store's price, the store answers
        // unpaid; the deal collector shows the reward set its page earns.
        const string collector = "UI Root/DealCollectorPanelView/DealCollectorCollection/DealCollectorElementView/";
        const string mystery = "UI Root/MysteryPanelView/";
        const string contents = mystery + "MysterySetContentList/MysteryContentElementView#";
        var fourth = PlayIn(folder, "run 900", "wait 10", "tap " + mystery + "BtnClose", "run 10", "tap UI Root/MainMenuView/StatusBarView/MysteryBtn", "run 30",
            "screen", "tap " + mystery + "MysterySetList/MysterySetElementView/OpenButton", "run 10",
            "tap " + contents + "1/OpenButton", "tap " + contents + "2/OpenButton", "tap " + contents + "3/OpenButton", "run 5",
            drewItem ? "run 1" : "tap " + mystery + "TicketBtn", "run 400", "screen", "tap UI Root/MysteryPanelView/BtnClose", "run 10", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SpecialDealIndicatorView/Button", "run 30", "screen",
            "tap UI Root/SpecialDealView/BuyButton", "run 30", "screen", "alert yes", "run 5",
            "tap UI Root/SpecialDealView/BtnViewDealReward", "run 30", "screen", "tap " + collector + "BtnRewardDeal", "run 30", "screen", "quit");
        // In cheat mode the deal is granted without the store: its 10 VIP points reach VIP 1, whose reward (a Display Table)
        // is granted and the VIP level-up panel collects it. The deal collector closed, 4002's first task is skipped (its second, level 2, is
        // done): its reward pops up as the panel closes, and its collect unlocks the Mannequin.
        const string questButton = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/AnimatedQuestButton/Button";
        var fifth = PlayIn(folder, "run 900", "tap UI Root/MysteryPanelView/BtnClose", "run 10", "tap UI Root/MainMenuView/ToggleCheatButton",
            "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/SpecialDealIndicatorView/Button", "run 30", "tap UI Root/SpecialDealView/BuyButton", "run 30", "screen",
            "tap UI Root/VIPLevelUpPanelView/CollectButton", "run 30", "screen",
            "tap " + collector + "BtnEmpty2", "run 30", "tap UI Root/DealCollectorPanelView/BtnClose", "run 30", "screen",
            questButton, "run 10", "tap " + Quests + "QuestPanel/QuestList/QuestElementView/BtnQuest", "run 10", "screen",
            "tap " + tasks + "TaskElementView#1/BtnSkip", "run 30", "tap " + Quests + "BtnClose", "run 60", "screen",
            "tap UI Root/QuestRewardView/BtnCollect", "run 30", "screen", "run 120", questButton, "run 10", "tap " + Quests + "BtnShowCompleted", "run 10", "screen", "quit");
        var screens = (first + second + third + fourth + fifth).Split("> screen");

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
        Assert.Contains(order + "AssetList/AssetCollectionView/ProductElementView#1/ButtonSelect: button", screens[4]);
        Assert.Contains("UI Root/QuestRewardView/LabelQuestTitle: \"Grand Opening\"", screens[5]);
        Assert.Contains("UI Root/UnlockPopupView/LabelUnlockItemName: \"Sundress\"", screens[6]);
        Assert.Contains(Quests + "QuestPanel/QuestList/QuestElementView/LabelQuestTitle: \"A Special Visitor\"", screens[7]);
        Assert.Contains(Quests + "QuestCompletedPanel/QuestCompletedList/QuestCompletedElementView/LabelQuestTitle: \"Grand Opening\"", screens[8]);
        // Three picks a day, one more at the weekend (MysteryBoxConfig); one box is open.
        var weekend = DateTime.UtcNow.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday;
        Assert.Contains("UI Root/MysteryPanelView/PickLabel: \"Pick " + (weekend ? 3 : 2) + " Boxes!\"", screens[9]);
        var reward = Regex.Match(screens[9], "LastRewardType: \"Last reward: (\\w+)\"").Groups[1].Value;
        // A cash or gem box adds its amount to the wallet as it was before; a ticket or XP box pays its own.
        int Wallet(string at, string label) => int.Parse(Regex.Match(at, "StatusBarView/" + label + ": \"(\\d+)\"").Groups[1].Value);
        var wallet = reward.EndsWith("Cash") ? "CoinContainer/CoinLabel" : "GemContainer/GemLabel";
        var paid = new Dictionary<string, string> { { "Ticket", "TicketLabel: \"2\"" }, { "XP", "XpLabel: \"25/150\"" } };
        if (reward.EndsWith("Cash") || reward.EndsWith("Gem"))
            Assert.Equal(Wallet(screens[8], wallet) + SellaZo.Services.MysteryService.CurrencyAmounts[reward.ToLower()], Wallet(screens[9], wallet));
        else if (paid.ContainsKey(reward)) Assert.Contains(paid[reward], screens[9]);
        else Assert.Contains(reward, new[] { "Item", "Furniture" });
        // The next start keeps the picks left and the opened box.
        Assert.Contains("UI Root/MysteryPanelView/PickLabel: \"Pick " + (weekend ? 3 : 2) + " Boxes!\"", screens[10]);
        var count = drewItem ? "[17CC39]Completed[-]" : "[4D4D4D]2 of 3[-]";
        Assert.Contains(mystery + "MysterySetList/MysterySetElementView/CountLabel: \"" + count + "\"", screens[10]);
        Assert.Contains(mystery + "CountLabel: \"[17CC39]Completed[-]\"", screens[11]);
        Assert.Contains(mystery + "SetRewardName: \"Star Collection collection complete!", screens[11]);
        Assert.Equal(Wallet(screens[10], "GemContainer/GemLabel") + 10, Wallet(screens[11], "GemContainer/GemLabel"));
        Assert.Contains("UI Root/SpecialDealView/InfoTitle: \"Party Starter\"", screens[12]);
        Assert.Contains("UI Root/SpecialDealView/LocalPrice: \"$1.99\"", screens[12]);
        Assert.Contains("UI Root/SpecialDealView/RemainingTimeLabel: \"1d23h", screens[12]);
        Assert.Contains("SpecialDealItemList/SpecialDealElementView#1/InfoName: \"Party Dress\"", screens[12]);
        Assert.Contains("UI Root/AlertView/TitleLabel: \"Purchase Failed\"", screens[13]);
        Assert.Contains(collector + "UnlockDealLabel: \"Collect 4 more deals to unlock\"", screens[14]);
        Assert.Contains("UI Root/DealReviewPanelView/SpecialDealName: \"Party Set\"", screens[15]);
        Assert.Contains("UI Root/DealReviewPanelView/SpecialDealItemList/SpecialDealElementView/InfoName: \"Long Waves\"", screens[15]);
        Assert.Contains("UI Root/VIPLevelUpPanelView/TitleLabel: \"You Reached VIP1!\"", screens[16]);
        Assert.DoesNotContain("[VIPLevelUpPanelView]", screens[17]);
        // The bought deal was the one on offer: an empty slot of the collector the purchase shows queues no blank deal panel.
        Assert.Contains("[DealCollectorPanelView]", screens[17]);
        Assert.DoesNotContain("[SpecialDealView]", screens[18]);
        using (var save = new SQLite.SQLiteConnection(SaveIn(folder)))
            Assert.Equal(1, save.ExecuteScalar<int>("SELECT item_quantity FROM user_vip_reward_item WHERE vip_level = 1 AND item_type = 'furniture' AND item_id = 105"));
        // 4002 pays no tickets: its rows but the tickets' show, on the task page and in the reward popup.
        Assert.Contains(tasks + "TaskElementView#1/LabelSkipGems: \"3\"", screens[19]);
        Assert.Contains(Quests + "Grid/RewardCoins/LabelQuestRewardCoins: \"300\"", screens[19]);
        Assert.DoesNotContain("RewardTickets", screens[19]);
        Assert.Contains("UI Root/QuestRewardView/LabelQuestTitle: \"A Special Visitor\"", screens[20]);
        Assert.Contains("UI Root/QuestRewardView/Grid/RewardExp/LabelQuestRewardExp: \"80\"", screens[20]);
        Assert.DoesNotContain("RewardTickets", screens[20]);
        Assert.Contains("UI Root/UnlockPopupView/LabelUnlockItemName: \"Mannequin\"", screens[21]);
        Assert.Contains("QuestCompletedElementView#2/LabelQuestTitle: \"A Special Visitor\"", screens[22]);
        Assert.DoesNotMatch(NoUnexpectedException, first);
        Assert.DoesNotMatch(NoUnexpectedException, third);
        Assert.DoesNotMatch(NoUnexpectedException, fourth);
        Assert.DoesNotMatch(NoUnexpectedException, fifth);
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

    [Fact]
    public void TheTimedVideoOfferShowsOnceItsImagesAreServedAndItsVideoPaysTheOffer()
    {
        var folder = NewFolder();
        foreach (var image in new[] { "offer_icon.png", "more_gems.png", "more_coins.png" })
            HostToolsTests.Bundle(folder, "ads-offer", image + ".bun", "ads_offer/" + image, "png");
        var screen = PlayIn(folder, "run 100", "wait 60 ads_offer/offer_icon.png 3/3", "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/AdsOfferButton", "run 10", "screen",
            "tap UI Root/AdsOfferPanelView/VideoAdsButton", "run 30", "screen", "quit");
        var screens = screen.Split("> screen");

        var offer = Regex.Match(screens[1], "AdsOfferPanelView/Description: \"Watch a video for (\\d+) free (gems|coins)\"");
        Assert.True(offer.Success);
        var wallet = offer.Groups[2].Value == "gems" ? "GemContainer/GemLabel: \"" + (1 + int.Parse(offer.Groups[1].Value)) : "CoinContainer/CoinLabel: \"" + (100 + int.Parse(offer.Groups[1].Value));
        Assert.DoesNotContain("[AdsOfferPanelView]", screens[2]);
        Assert.Contains("StatusBarView/" + wallet + "\"", screens[2]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);

        // Offers a second apart; the story put away, two offers in one session each pay once, show their collect popup and end.
        using (var app = new SQLite.SQLiteConnection(Path.Combine(folder, "data", "LocalData", "SecureDocuments", "StreamingAssets", "app.db")))
            app.Execute("UPDATE ads_offer_type SET show_up_interval = 1");
        const string button = "tap UI Root/MainMenuView/MenuBarRoot/TopRightMenuBar/AdsOfferButton";
        string[] take = [button, "run 10", "screen", "tap UI Root/AdsOfferPanelView/VideoAdsButton", "run 30", "screen",
            "tap UI Root/CollectCurrencyView/CollectButton", "run 10", button, "run 10", "screen", "run 150"];
        screen = PlayIn(folder, After(FirstStory, ["tap " + Quests + "BtnClose", "run 10", .. take, .. take, "quit"]));
        screens = screen.Split("> screen");
        for (var i = 1; i < 7; i += 3)
        {
            offer = Regex.Match(screens[i], "AdsOfferPanelView/Description: \"Watch a video for (\\d+) free (gems|coins)\"");
            var label = "StatusBarView/" + (offer.Groups[2].Value == "gems" ? "GemContainer/GemLabel" : "CoinContainer/CoinLabel") + ": \"(\\d+)\"";
            var paid = int.Parse(Regex.Match(screens[i], label).Groups[1].Value) + int.Parse(offer.Groups[1].Value);
            Assert.Contains("CollectCurrencyView/AmountLabel: \"+" + offer.Groups[1].Value + "\"", screens[i + 1]);
            Assert.Equal(paid.ToString(), Regex.Match(screens[i + 1], label).Groups[1].Value);
            // Collected, the offer is over: its button opens nothing and pays nothing more.
            Assert.DoesNotContain("[AdsOfferPanelView]", screens[i + 2]);
            Assert.Equal(paid.ToString(), Regex.Match(screens[i + 2], label).Groups[1].Value);
        }
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }

    [Fact]
    public void APollFromThePollServerIsShownAndItsAnswerPaysItsRewardButNotAnAnswerOtherThanTheRewardedOne()
    {
        const string poll = "PolljoyUI_16x9(Clone)/";
        var screen = Play("run 60", "tap UI Root/MainMenuView/ToggleCheatButton", "tap GUI/DevManager", "tap GUI/Game Dev Tester", "tap GUI/Polljoy", "run 10", "screen",
            "tap " + poll + "PollMCOption3", "run 10", "tap " + poll + "PollCollectRewardButton", "run 10", "screen",
            "tap " + poll + "PollMCOption1", "run 10", "tap " + poll + "PollCloseButton", "run 10", "screen", "quit");
        var screens = screen.Split("> screen");

        Assert.Contains(poll + "PollQuestion: \"Which look should the boutique carry more of?\"", screens[1]);
        Assert.Contains(poll + "PollMCOption3/PollMCButton3/PollMCLabel3: \"Dresses\"", screens[1]);
        // The answer goes to the poll server, whose reply pays the poll's 2 gems; the next poll follows.
        Assert.Contains("StatusBarView/GemContainer/GemLabel: \"3\"", screens[2]);
        Assert.Contains(poll + "PollMCOption1/PollMCButton1/PollMCLabel1: \"No\"", screens[2]);
        // Its 100 coins are for "Yes" only.
        Assert.DoesNotContain("[Polljoy]", screens[3]);
        Assert.Contains("StatusBarView/CoinContainer/CoinLabel: \"100\"", screens[3]);
        Assert.DoesNotMatch(NoUnexpectedException, screen);
    }
}
