/*
 * Adds a developer tester panel to the main menu view model, drawn with Unity's immediate-mode
 * GUILayout, so the whole panel is laid out again on every call to GameDevTester. Each "if
 * (CreateGUIButton(...))" block runs its action when that call returns true, and each text field
 * keeps its typed value between passes because the edited string is assigned back to a field. The
 * actions act directly on shared singletons and services such as GameController.Instance,
 * UserDataService, the contest, quest and furniture services, and DevSingleTon<DevManager>. Some
 * blocks return at once, which ends that pass early and leaves every control below them undrawn
 * for that pass. The smaller methods after GameDevTester are cheat helpers: camera locking, a
 * queued contest winner popup and a quest dialog.
 */
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen;
using EvdaFen.Data;
using UnityEngine;
using SellaZo.Models.DB;
using Cirrious.CrossCore;
using EvdaFen.CustomerService;
using EvdaFen.Services.Iap;
using EvdaFen.Simulation;
using SellaZo.Services;
using EvdaFen.IO;

public partial class MainMenuViewModel : BaseViewModel
{
    /// <summary>
    /// Registers the panel with the developer GUI. GameDevTester is laid out again on every pass,
    /// so everything below is both drawing code and click handling, and the order of the blocks is
    /// the order of the controls on screen.
    /// </summary>
    [DevGUICallBack("Game Dev\nTester", 500, 500) ]
	public void GameDevTester()
	{
		// Builds an IosIapValidator from two literal strings and only logs the bool that its
		// StartValidate callback reports.
		if (CreateGUIButton ("test ios iap")) {
			IosIapValidator ivd = new IosIapValidator ("test", "test1");
			ivd.StartValidate ((bool success) => {
				Debug.Log("success:" +success);
			});

		}

		// Setting LastCloseAdsOfferTime to zero clears the time the ads offer was last closed.
		if (CreateGUIButton ("reset ads offer time ")) {
			GameController.Instance.AdsOfferService.LastCloseAdsOfferTime = 0;
		}

        // Turns the ads offer on and returns, so nothing below this button is drawn in the pass
        // where it was pressed.
        if (CreateGUIButton("show ads offer panel"))
        {
            GameController.Instance.AdsOfferService.EnabledAdsOffer = true;
            return;
        }

        // Logs the reward image path first, then starts a download only when
        // IsRewardImageDownloaded is false; the callback just logs when the download finishes.
        if (CreateGUIButton("Download Ads Offer Background Image"))
        {
            Debug.Log("Ads Offer Background Image: " + GameController.Instance.AdsOfferService.RewardImagePath);
            if (!GameController.Instance.AdsOfferService.IsRewardImageDownloaded())
            {
                GameController.Instance.AdsOfferService.CheckAndDownloadImage(
                    () =>
                    {
                        Debug.Log("Finish Download Ads Offer Background Image");
                    }, AdsOfferService.ImageType.RewardImage);
            }
        }

		// This block and the other "change ads offer to" blocks each set NextOfferType to one
		// OfferType and then return at once, cutting the rest of the panel out of that pass.
		if (CreateGUIButton ("change ads offer to speedup slot")) {
			GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.SpeedupSlot;
			return;
		}

        if (CreateGUIButton("change ads offer to special discount"))
        {
            GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.SpecialDiscount;
            return;
        }

		if (CreateGUIButton ("change ads offer to Profit Increase")) {
			GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.ProfitIncrease;
			return;
		}

        if (CreateGUIButton("change ads offer to Gems"))
        {
            GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.Gems;
            return;
        }

        if (CreateGUIButton("change ads offer to Coin"))
        {
            GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.Cash;
            return;
        }

        if (CreateGUIButton("change ads offer to Ticket"))
        {
            GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.Tickets;
            return;
        }
        
        if (CreateGUIButton("change ads offer to BoostUpTips"))
        {
            GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.BoostUpTips;
            return;
        }

        // Opens the currency collect panel for 10 gems. When it closes, the callback clears
        // IsCollectCurrencyPanelShowing and moves to the popup state. This block does not return,
        // so the panel keeps drawing.
        if (CreateGUIButton("test"))
		{
			CollectCurrencyViewModel.Params parameters = new CollectCurrencyViewModel.Params();
			parameters.CurrencyType = CurrencyType.CURRENCY_GEM.ToString();
			parameters.Amount = 10;

			ShowViewModel<CollectCurrencyViewModel>(parameters, null, (result) =>
			{
				GameController.Instance.IsCollectCurrencyPanelShowing = false;
				StateService.Instance.GoToPopupState();
			});
		}

        if (CreateGUIButton("change ads offer to BoostUpSale"))
        {
            GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.BoostUpSale;
            return;
        }

        // Returns right after asking the application to quit. Inside the Unity editor
        // Application.Quit has no effect.
        if (CreateGUIButton("QuitGame"))
        {
            Application.Quit();
            return;
        }

		// The label shows the current flag and the button below flips it, so the label shows the
		// new value on the next pass.
		GUILayout.Label("White Dressup Background: " + CheatShowWhiteDressupBg);
		if (CreateGUIButton("Change to White Dressup Background"))
		{
			CheatShowWhiteDressupBg = !CheatShowWhiteDressupBg;
		}

		GUILayout.Label("Clear Boutique Id");
		// Text is limited to 50 characters. It goes through ParseInt with 0 as its argument before
		// ClearBoutique receives it.
		_clearBoutiqueId = GUILayout.TextField(_clearBoutiqueId, 50);

		if (CreateGUIButton("Clear Boutique"))
		{
			GameController.Instance.ClearBoutique(_clearBoutiqueId.ParseInt(0));

		}

		GUILayout.Label("contest Id");
		_ContestId = GUILayout.TextField(_ContestId, 50);

		GUILayout.Label("Total Players");
		_TotalPlayers = GUILayout.TextField(_TotalPlayers, 50);

		GUILayout.Label("Ranking");
		_Rank = GUILayout.TextField(_Rank, 50);

		// The score label appears only after "Check contest score" has filled _Score.
		if (!string.IsNullOrEmpty(_Score))
		{
			GUILayout.Label("Score: " + _Score);
		}

		if (CreateGUIButton("Check contest score"))
		{
			// Ranking and TotalUser come from GetFakeContest, and BasePercent comes from the
			// contest whose id is typed in _ContestId. int.Parse throws a FormatException when
			// that field is empty or not numeric.
			UserContest fakeContest = GetFakeContest();
			Contest contest = GameController.Instance.ContestService.GetContest(int.Parse(_ContestId));

			_Score = ContestService.GetScore(fakeContest.Ranking, fakeContest.TotalUser,
				contest.BasePercent).ToString();
		}

		if (CreateGUIButton("wear meta Items"))
		{
			List<Item> itemList = new List<Item>();
			int rainbowPoint = -1;
			int trendSetterPoint = -1;
			string artPiecePath = string.Empty;

			// ResolveMetaStrintoItemIdBeta turns the meta text into an item list. Only itemList is
			// used here; the rainbow point, trend setter point and art piece outputs are ignored.
			GameController.Instance.ContestService.ResolveMetaStrintoItemIdBeta(_ContestMeta, out itemList, out rainbowPoint, out trendSetterPoint, out artPiecePath);

			// The outfit is applied to the character whose CharacterId is 1.
			var character = GameController.Instance.CharacterService.CharacterList.Where(x => x.CharacterId == 1).FirstOrDefault();
			var equipmentController = character.EquipmentController;

			// Order matters: everything is unequipped first, then the parsed items are equipped,
			// heel height is adjusted and JSON items for all cosmetic parts are reloaded. Only
			// then are the equipped items saved as the character's worn items.
			equipmentController.UnequipAllItems(false);
			equipmentController.EquipAllItems(itemList, false);
			equipmentController.AdjustHeelHeight();
			equipmentController.ReloadJsonItems(EvdaFen.Efa.CosmeticPart.All, true);
			UserDataService.SaveUserCharacterWornItems(UserDataService.GetUserCharacterByCharacterId(character.CharacterId), equipmentController.GetEquippedItems());
		}

		GUILayout.Label("contest Meta");

		// The meta field allows up to 50000 characters because it holds a whole meta string, not a
		// short id.
		_ContestMeta = GUILayout.TextField(_ContestMeta, 50000);

		// Computes the same score as "Check contest score", hands it to the quest service for the
		// reward, passes the fake ranking for the top result, and then hides the dev manager.
		if (CreateGUIButton("Fake get contest result"))
		{
			UserContest fakeContest = GetFakeContest();
			Contest contest = GameController.Instance.ContestService.GetContest(int.Parse(_ContestId));

			int score = ContestService.GetScore(fakeContest.Ranking, fakeContest.TotalUser, contest.BasePercent);

			GameController.Instance.QuestService.GetContestReward(contest, score);
			GameController.Instance.QuestService.GetContestTopResult(contest, fakeContest.Ranking);
			DevSingleTon<DevManager>.Instance.visible = false;
		}

		if (CreateGUIButton("Check Video Customer value"))
		{
			// Booleans are wrapped in Unity rich-text color tags, green for true and red for
			// false, so the values stand out when logged one message per line.
			List<string> messages = new List<string>()
			{
				string.Format("EnableVideoOccasion:{0}", GameController.Instance.EableVideoAdByRemote ? "<color=green>true</color>" : "<color=red>false</color>"),
				string.Format("EnableVideoAdFeature:{0}", GameController.Instance.EnableVideoAdFeature ? "<color=green>true</color>" : "<color=red>false</color>"),
				string.Format("CanSpawnVideoAdCustomer:{0}", GameController.Instance.CanSpawnVideoAdCustomer ? "<color=green>true</color>" : "<color=red>false</color>"),
				string.Format("IsSpawningVideoAdCustomer:{0}", GameController.Instance.IsSpawningVideoAdCustomer ? "<color=green>true</color>" : "<color=red>false</color>"),
				string.Format("VideoRequestCountLimit:{0}", GameController.Instance.VideoRequestCountLimit),
				string.Format("VideoAdRequestSecondCount:{0}", GameController.Instance.VideoAdRequestSecondCount),
				string.Format("VideoRequestLevel:{0}", GameController.Instance.VideoRequestLevel),
				string.Format("VideoRequestGemReward:{0}", GameController.Instance.VideoRequestGemReward),
				string.Format("GlobalVideoAdCustomerCount:{0}", UserDataService.GlobalVideoAdCustomerCount),
				string.Format("RewardedVideoAvailable:{0}", UserDataService.RewardedVideoAvailble ? "<color=green>true</color>" : "<color=red>false</color>"),
			};

			for (int i = 0; i < messages.Count; i++)
			{
				Debug.Log(messages[i]);
			}

		}

		if (CreateGUIButton("Reset Daily Ads Limit"))
		{
			// DailyUpdate runs first, so the logged GlobalVideoAdCustomerCount is the value after
			// the reset.
			DailyUpdate ();
			Debug.Log("Reseted Daily Video Ads Customer Limit, new limit: " + UserDataService.GlobalVideoAdCustomerCount);
		}

		GUILayout.Label("FakeServerDate (e.g 20180627)");
		// Date text is capped at 10 characters. The same text becomes GameController's
		// FakeServerTime and the suffix of the "daily_item_" bundle tag that is downloaded.
		fakeServerTime = GUILayout.TextField(fakeServerTime, 10);
		if (CreateGUIButton("Update FakeServerDate"))
		{
			GameController.Instance.FakeServerTime = fakeServerTime;

			GameController.Instance.OmgBundleUpdateService.DownloadBundleByTag(string.Format("daily_item_{0}", fakeServerTime), null);
			// Flips the dev manager's visibility before asking TryShowDailySpecial to run with
			// flags false, false, true.
			DevSingleTon<DevManager>.Instance.visible = !DevSingleTon<DevManager>.Instance.visible;

			TryShowDailySpecial(false, false, true);
		}

		if (CreateGUIButton("Toggle DevManager"))
		{
			DevSingleTon<DevManager>.Instance.visible = !DevSingleTon<DevManager>.Instance.visible;
		}

		if (CreateGUIButton("Toggle Cheat Mode"))
		{
			ToggleCheating();
		}

		if (CreateGUIButton("Cheat refresh Daily Special"))
		{
			TryShowDailySpecial(true, true, true);
			DevSingleTon<DevManager>.Instance.visible = false;
		}

		GUILayout.Label("CheatQuestId");
		// The quest id field holds at most 5 characters. int.Parse throws on empty or non-numeric
		// text before CheatUnlockQuest is reached.
		cheatId = GUILayout.TextField(cheatId, 5);


		if (CreateGUIButton("Cheat Add Quest"))
		{
			GameController.Instance.CheatUnlockQuestId = int.Parse(cheatId);
			CheatUnlockQuest();
		}

		GUILayout.Label("Search By Name/Tag");
		searchStr = GUILayout.TextField(searchStr, 100);
		if (CreateGUIButton("Search Name/Tag in DecorateViewModel (Furniture)"))
		{
			// Passes the search text straight to the decorate view model's furniture search.
			this.DecorateViewModel.OnSearch(searchStr);
		}

		GUILayout.Label("cheat target level");
		level = GUILayout.TextField(level, 5);

		if (CreateGUIButton("Cheat level"))
		{
			int tempLevel = 0;
			// A target that does not parse, or that parses to 0, returns at once. That return also
			// stops the rest of the panel for this pass.
			if (int.TryParse(level, out tempLevel))
			{
				if (tempLevel == 0)
				{
					return;
				}
			}
			else
			{
				return;
			}
			//the total require xp
			int totalXp = 0;
			int currentLevel = UserDataService.UserData.UserLevel;
			// Sums RequireXp for every level above the current one, up to and including the
			// target. For example, current level 3 and target 5 add the RequireXp of levels 4 and
			// 5. A target at or below the current level adds nothing, and EarnXp then gets 0.
			foreach (LevelConfig temp in UserDataService.LevelConfigList.Where
				(x =>  x.UserLevel > currentLevel && x.UserLevel <= tempLevel))
			{
				totalXp += temp.RequireXp;
			}
			UserDataService.EarnXp(totalXp);

            // Reads UserLevel again after EarnXp, so priority bundles are requested for every
            // level from 1 up to the level just reached.
            for (int i = 1; i <= UserDataService.UserData.UserLevel; i++)
            {
				GameController.Instance.OmgBundleUpdateService.DownloadBundlePriority(i);
            }

		}

		if (CreateGUIButton("Show Download progress"))
		{
			// GetDownloadProgress is called with true before GetCalculatingProgress is logged.
			GameController.Instance.OmgBundleUpdateService.GetDownloadProgress(true);
			Debug.Log(GameController.Instance.OmgBundleUpdateService.GetCalculatingProgress());
		}

		GUILayout.Label("Fake Result Contest ID");
		contestIdStr = GUILayout.TextField(contestIdStr, 5);

		// Per the label, the ranking is entered on a scale of N out of 10000. Each of the three
		// fields is capped at 5 characters.
		GUILayout.Label("Fake Result Contest Ranking (N/10000)");
		contestRanking = GUILayout.TextField(contestRanking, 5);

		GUILayout.Label("Fake Result Contest TotalUsers");
		contestTotalUsers = GUILayout.TextField(contestTotalUsers, 5);

		if (CreateGUIButton("Cheat Add Contest Fake Result"))
		{
			// All three fields go through int.Parse, so an empty or non-numeric field throws
			// before any contest data changes.
			int contestId = int.Parse(contestIdStr);
			int ranking = int.Parse(contestRanking);
			int totalUsers = int.Parse(contestTotalUsers);
			Contest contest = GameController.Instance.ContestService.GetContest(contestId);

			// Reuses the user's existing record for this contest, or creates one with the contest
			// id when there is none.
			UserContest userContest = GameController.Instance.ContestService.GetUserContest(contestId);
			if (userContest == null)
			{
				userContest = new UserContest();
				userContest.ContestId = contestId;
				userContest.Create();
			}
			// Fills the record with the typed ranking and total users plus fixed placeholder
			// values, marks it not rewarded and saves it.
			userContest.Ranking = ranking;
			userContest.SubmittedPath = "http://images.example/galleries/7719/fake01-20141017333705.jpg";
			userContest.Rewarded = 0;
			userContest.ServerRecordId = -1000;
			userContest.UserLastUpdate = 1487844929;
			userContest.TotalUser = totalUsers;
			userContest.Save();

			// The record is put into UserContestDictionary only when that contest id is missing,
			// so an existing entry is left as it is.
			if(!GameController.Instance.ContestService.UserContestDictionary.ContainsKey(userContest.ContestId))
			{
				GameController.Instance.ContestService.UserContestDictionary[userContest.ContestId] = userContest;
			}

			// Registers the contest as finished. The log hint points at the F3 button further
			// down, which shows the contest result popup.
			GameController.Instance.ContestService.AddFakeinishedContest(userContest.ContestId);

			Debug.Log("Added Fake Contest Result: " + contestId + " with rank " + ranking);
			Debug.Log("Hints: F3 can test result popup");
		}

		GUILayout.Label("Next MysteryBox Time(sec)");
		_NextBoxTime = GUILayout.TextField(_NextBoxTime, 100);

		if (CreateGUIButton("Update Next Mystery Box Time"))
		{
			// Worked example: 90 typed gives a 90-second TimeSpan, so TimePeriod becomes 0.025
			// hours. The next box date is the game server start time plus TimeSinceReturn plus 90
			// seconds. The cast to int drops any fraction, so 1.7 becomes 1 second.
			float secs = float.Parse(_NextBoxTime);
			TimeSpan ts = new TimeSpan(0, 0, (int)secs);

			MysteryService.TimePeriod = (float)ts.TotalHours;
			UserDataService.UserData.NextMysteryBoxDate = GameTime.StartGameServerTime.AddSeconds(GameTime.TimeSinceReturn + ts.TotalSeconds); 
		}

		if (CreateGUIButton("Count Remove furniture"))
		{
			Debug.Log("Idle Furniture: " + GameController.Instance.FurnitureService.getIdleFurnitureNumber());
		}

		if (CreateGUIButton("Remove All furniture"))
		{
			//fall back shop enter bar
			Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
			Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
			GameController.Instance.FurnitureService.RemoveAllFurniture();
		}

		if (CreateGUIButton("Toggle UI Show/Hide"))
		{
			GameController.Instance.TogglHeaderUI();
		}

		if (CreateGUIButton("Toggle Scene UI Show/Hide"))
		{
			GameController.Instance.ToggleSceneUI();
		}

		if (CreateGUIButton("All furniture to Clean up state"))
		{
			// Puts every furniture view's popover into the CleanUp state.
			foreach (var item in GameController.Instance.FurnitureService.FurnitureViewList)
			{
				item.ViewModel.State = FurnitureViewModel.PopoverState.CleanUp;
			}
		}

		// The button text shows the current successful assist count over the cap, which comes from
		// the VIP level and the level's MaxAssistCap. Pressing the button sets the count to zero.
		if (CreateGUIButton(string.Format("Reset daily assist count - Now: {0}/{1}", UserDataService.UserData.SuccessfulAssistCount, UserDataService.getVipAssistCap(UserDataService.CurrentVIPLevelConfig.VipLevel, UserDataService.CurrentLevelConfig.MaxAssistCap))))
		{
			UserDataService.UserData.SuccessfulAssistCount = 0;
		}

		// This toggle and the next read their flag while the button text is built, so the text
		// shows the state before the click.
		if (CreateGUIButton(string.Format("Toggle shopper request assistance: {0}", GameController.Instance.CharacterService.CheatAssistEnabled ? "ON" : "OFF")))
		{
			GameController.Instance.ToggleShopperAssist();
		}

		if (CreateGUIButton(string.Format("Toggle check assist icon: {0}", GameController.Instance.CharacterService.CheckIconEnabled ? "ON" : "OFF")))
		{
			GameController.Instance.ToggleIconChange();
		}

		GUILayout.Label("Check OccasionId");
		occasionId = GUILayout.TextField(occasionId, 5);

		// The text shows ON whenever CheatOccasionId is not zero. The typed occasion id goes
		// through int.Parse before the toggle.
		if (CreateGUIButton(string.Format("Toggle Check Specific Assist Icon: {0}", GameController.Instance.CheatOccasionId == 0 ? "OFF" : "ON")))
		{
			GameController.Instance.ToggleSpecificIconChange(int.Parse(occasionId));
		}

		if (CreateGUIButton("Check AvailiableSpace in MB"))
		{
			long temp = PlatformFileUtilities.Instance.GetAvailableSpaceInBytes(StoragePath.Instance.CachePath);
			long temp2 = PlatformFileUtilities.Instance.GetAvailableSpaceInBytes(StoragePath.Instance.SecureDocumentPath);
			long temp3 = PlatformFileUtilities.Instance.GetAvailableSpaceInBytes(StoragePath.Instance.StreamingAssetsPath);

			// Bytes are divided by 1e6 and rounded to two places. For example, 1234567890 bytes
			// logs as 1234.57 next to the raw byte count. This is done for the cache, secure
			// document and streaming assets paths.
			double availiableSpaceCachePathMBNeeded = Math.Round(temp / 1e6, 2);
			double availiableSpaceSecureDocumentPathhMBNeeded = Math.Round(temp2 / 1e6, 2);
			double availiableSpaceStreamingAssetsPathMBNeeded = Math.Round(temp3 / 1e6, 2);

			Debug.Log("availiableSpaceCachePathMBNeeded: " + availiableSpaceCachePathMBNeeded + " " + temp);
			Debug.Log("availiableSpaceSecureDocumentPathhMBNeeded: " + availiableSpaceSecureDocumentPathhMBNeeded + " " + temp2);
			Debug.Log("availiableSpaceStreamingAssetsPathMBNeeded: " + availiableSpaceStreamingAssetsPathMBNeeded + " " + temp3);
		}

		if (CreateGUIButton("Add Animation Quest:"))
		{
			// Adds two fixed quest ids through the quest service.
			GameController.Instance.QuestService.AddQuest(4151);
			GameController.Instance.QuestService.AddQuest(4152);
		}

		if (CreateGUIButton("Show new contest popup"))
		{
			// Opens the contest started panel with no parameters. Its callback ignores the
			// IsGoContest result and always calls DoPopup(0).
			ShowViewModel<ContestStartedPanelViewModel>(null, null, IsGoContest =>
				{
					DoPopup(0);
				});
		}

		if (CreateGUIButton("Reset Active Contest"))
		{
			GameController.Instance.ContestRequirementService.RemoveActiveContest();
		}

		if (CreateGUIButton("find item by product id in order panel"))
		{
			findItemInOrderPanel();
		}

		GUILayout.Label("Product Id");
		productId = GUILayout.TextField(productId, 10);

		if (CreateGUIButton("Unlock Product by product id "))
		{
			// Unlocks a product only when the id parses and ProductList has that key. Anything
			// else does nothing.
			int pId = 0;
			if (int.TryParse(productId, out pId))
			{
				if (UserDataService.ProductList.ContainsKey(pId))
				{
					UserDataService.AddUserUnlockItem(UserDataService.ProductList[pId]);
				}
			}
		}

		if (CreateGUIButton("Unlock All Product"))
		{
			// Unlocks every product in ProductList and skips entries whose value is null.
			foreach (var item in UserDataService.ProductList)
			{

				if (item.Value != null)
				{
					UserDataService.AddUserUnlockItem(item.Value);
				}
			}
		}

		if (CreateGUIButton("Cheat Buy Deal"))
		{
			CheatBuyDeal();
		}

		if (CreateGUIButton("Cheat Unlock All Deal"))
		{
			// Logs a reminder about the package download level before unlocking every deal.
			UnityEngine.Debug.Log("Please make sure reach package download level");

			GameController.Instance.SpecialDealService.CheatUnlockAllDeal(true);
		}

		if (CreateGUIButton("TenjinService.IsOrganicUser"))
		{
			bool isOrganic = TenjinService.IsOrganicUser();
			UnityEngine.Debug.Log("IsOrganicUser:" + isOrganic);
		}

		#region Test Voting Key
		if (CreateGUIButton("Add Voting Key"))
		{
			UserDataService.EarnKey(1);
		}

		if (CreateGUIButton("Reduce Voting Key"))
		{
			UserDataService.SpendKey(1);
		}
		#endregion

		if (CreateGUIButton("Reset Gem"))
		{
			// This button and the next set the balance to zero and save UserData straight away.
			UserDataService.UserData.UserGem = 0;
			UserDataService.UserData.Save();
		}

		if (CreateGUIButton("Reset Cash"))
		{
			UserDataService.UserData.UserCoin = 0;
			UserDataService.UserData.Save();
		}

		if (CreateGUIButton("Reduce SoldOutBoosterRemainTime"))
		{
			// Takes half of SellFasterTimePeriodN off the sold-out booster, then refreshes the
			// booster timers. The tips booster button below does the same with TipsTimePeriodN.
			UserDataService.AddSoldOutBoosterTime(-GameController.Instance.SellFasterTimePeriodN / 2);
			UserDataService.UpdateBoosterTimer();
			UnityEngine.Debug.Log("Reduced SoldOutBoosterRemainTime");
		}

		if (CreateGUIButton("Reduce TipsBoosterRemainTime"))
		{
			UserDataService.AddTipsBoosterTime(-GameController.Instance.TipsTimePeriodN / 2);
			UserDataService.UpdateBoosterTimer();
			UnityEngine.Debug.Log("Reduced TipsBoosterRemainTime");
		}

		if (CreateGUIButton("AddCustomer"))
		{
			GameController.Instance.AddCustomer();
		}

		// The button text shows the current camera lock state before the click.
		if (CreateGUIButton(string.Format("Lock Camera : " + (GameController.Instance.IsLockedCamera ? "ON" : "OFF"))))
		{
			ToggleCheatLockCamera();
		}

		if (CreateGUIButton("F2: Show ContestWinner Popup"))
		{
			// Queues the ContestWinner popup but only switches state when CanGoPopupState allows
			// it; otherwise the popup just stays queued. This is the same sequence as
			// CheatShowContestWinnerPopup.
			GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestWinner);
			if (GameController.Instance.CanGoPopupState())
			{
				StateService.Instance.GoToPopupState();
			}
		}
		if (CreateGUIButton("F3: Show ContestResult Popup"))
		{
			CheatShowContestResultPopup();
		}

		if (CreateGUIButton("F4: Show ContestStarted Popup"))
		{
			CheatShowContestStartedPopup();
		}

		if (CreateGUIButton("F6: Show Alert Popup"))
		{
			HackShowAlert(AlertFactory.CreateNoFreeSlotsAlert());
		}

		if (CreateGUIButton("F7: Show SalesReport Popup"))
		{
			CheatShowSalesReportPopup();
		}

			if (CreateGUIButton("Admob request RewardBased Ad"))
			{
				Debug.Log("requestRewardBasedAd called");
				// The same RewardedAdsId is passed for both arguments of requestRewardBasedAd.
				AdsManager.requestRewardBasedAd(EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId, EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId);
			}

			if (CreateGUIButton("Admob show RewardBased Ad"))
			{
				Debug.Log("showRewardBasedAd called");
				Prime31.AdMob.showRewardBasedAd();
			}

		if (CreateGUIButton("Toggle FPS Graph"))
		{
			GameController.Instance.ToggleFPSGraph();
		}

		if (CreateGUIButton("Check Memeory"))
		{
			// Resolves StatisticsService from the Mvx container and logs the float returned by its
			// memory usage call.
			float s = Mvx.Resolve<SellaZo.Services.StatisticsService>().GetMemeoryUsuage();

			Debug.Log("GetMemeoryUsuage: " + s);
		}

	

		if (CreateGUIButton("AdColony ShowV4VC"))
		{
			EvdaFen.Services.Adcolony.IAdColonyService adColonyService;
		
			// TryResolve is used, so nothing happens when no AdColony service is registered.
			// Otherwise it logs whether the V4VC gems zone is available, then logs whether
			// ShowV4VC succeeded.
			if (Mvx.TryResolve<EvdaFen.Services.Adcolony.IAdColonyService>(out adColonyService))
			{
				string zoneId = EvdaFenApplicationDetails.CurrentDetails.AdColonyInfo.V4VCGemsZoneId;

				Debug.Log("IsV4VCAvailable: " + adColonyService.IsV4VCAvailable(zoneId));
				bool success = adColonyService.ShowV4VC(true, zoneId);
				Debug.Log("ShowV4VC success? "+ 
							 success);
			}
		}

		if (CreateGUIButton("Polljoy"))
		{
			// Requests a poll with the app version, current user level, session, time since
			// install, and a paying or non-paying user type from HasUserPay. The service itself is
			// cast to PolljoyDelegate and passed as the callback target.
			var polljoyService = Mvx.Resolve<EvdaFen.Services.Polljoy.IPolljoyService>();

			polljoyService.GetPoll(
				EvdaFenApplicationDetails.CurrentDetails.ApplicationVersion,
				UserDataService.UserData.UserLevel,
				Polljoy.Session,
				PolljoyCore.getTimeSinceInstall(),
				CustomerService.Instance.HasUserPay() ? PJUserType.PJPayUser : PJUserType.PJNonPayUser,
				string.Empty,
				(PolljoyDelegate)polljoyService);
		}

		if (CreateGUIButton("Polljoy Get 1000 Level"))
		{
			
			// Same poll request as above, except the user level is fixed at 1000.
			var polljoyService = Mvx.Resolve<EvdaFen.Services.Polljoy.IPolljoyService>();

			polljoyService.GetPoll(
				EvdaFenApplicationDetails.CurrentDetails.ApplicationVersion,
				1000,
				Polljoy.Session,
				PolljoyCore.getTimeSinceInstall(),
				CustomerService.Instance.HasUserPay() ? PJUserType.PJPayUser : PJUserType.PJNonPayUser,
				string.Empty,
				(PolljoyDelegate)polljoyService);
		}

	}

	/// <summary>
	/// Flips the lock first, then sets panning, zooming and yawing to the opposite of the new
	/// value. Swapping that order would set the permissions from the old value.
	/// </summary>
	public void ToggleCheatLockCamera()
	{
		GameController.Instance.IsLockedCamera = !GameController.Instance.IsLockedCamera;
		CameraController.Instance.AllowPanning = !GameController.Instance.IsLockedCamera;
		CameraController.Instance.AllowZooming = !GameController.Instance.IsLockedCamera;
		CameraController.Instance.AllowYawing = !GameController.Instance.IsLockedCamera;

	}

	public void CheatShowContestWinnerPopup()
	{
		// Queues the ContestWinner popup and moves to the popup state only when CanGoPopupState
		// returns true.
		GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ContestWinner);
		if (GameController.Instance.CanGoPopupState())
		{
			StateService.Instance.GoToPopupState();
		}
	}

	public void CheatShowDialog()
	{
		// Looks up quest 4001. It returns without showing anything when the quest is missing or
		// when UserDataService says its open dialog cannot play. Otherwise it shows that dialog as
		// a single-avatar slide show with AutoSwitchStatusBar turned off.
		int dialogId = 4001;
		var quest = GameController.Instance.QuestService.GetQuest(dialogId);
		if (quest == null || !UserDataService.CanPlayDialog(quest.OpenDialogId))
		{
			return;
		}
		SingleAvatarDialogViewModel.Parameters parameters = new SingleAvatarDialogViewModel.Parameters();
		parameters.SlideShowId = quest.OpenDialogId;
		parameters.AutoSwitchStatusBar = false;

		ShowViewModel<SingleAvatarDialogViewModel>(parameters);
	}
}
