/*
 * Turns each game situation into an Alert value. Every public factory passes a fixed title and
 * message, sometimes with caller values joined in, to Make, which fills the four text properties
 * of a new Alert. The factories keep no state and share only the Ok constant, so calls may come in
 * any order and each returns a fresh object. Factories that pass only a title and message get an
 * OK confirm text and a null cancel text. Those that also pass a cancel text ask the player to
 * choose.
 */
using Cirrious.MvvmCross.Plugins.UserInteraction;

/// <summary>
/// Builds every pop-up the game shows through ShowAlert: a title, a message, the confirm button's
/// text and, for a choice, the cancel button's text. Callers give what the confirm button does
/// (and what declining does); the close button always declines.
/// </summary>
public static class AlertFactory
{
	/// <summary>
	/// The confirm text of every alert that names none of its own; changing it relabels all of
	/// those at once.
	/// </summary>
	private const string Ok = "OK";

	/// <summary>
	/// With the default arguments, the alert has a confirm text of Ok and a null CancelText. Only
	/// factories that pass a fourth argument get a cancel label.
	/// </summary>
	private static Alert Make(string title, string message, string confirmText = Ok, string cancelText = null)
	{
		// A new object on every call, so a caller changing the returned Alert leaves later alerts
		// untouched.
		return new Alert
		{
			Title = title,
			Message = message,
			ConfirmText = confirmText,
			CancelText = cancelText,
		};
	}

	#region Custom

	/// <summary>
	/// isCloseBtnVisible asks for an alert that can only be confirmed; the close button of the
	/// alert view is always there in this build (Alert has no switch for it), and closing
	/// declines.
	/// </summary>
	public static Alert Create(string title, string message, bool isCloseBtnVisible = true, string confirmText = Ok)
	{
		// confirmText has the same default as in Make, so Create(t, m) and CreateCustomAlert(t, m)
		// give alerts with equal texts.
		return Make(title, message, confirmText);
	}

	public static Alert CreateCustomAlert(string title, string message)
	{
		return Make(title, message);
	}

	public static Alert CreateComingSoonAlert()
	{
		return Make("Coming Soon", "This feature is coming soon. Stay tuned!");
	}

	public static Alert CreateSorryResetAlert()
	{
		return Make("Sorry", "Something went wrong and your progress had to be reset.");
	}

	public static Alert CreateCheatRestrictionAlert()
	{
		return Make("Not Available", "This feature is not available on a modified game.");
	}

	#endregion

	#region Network and services

	public static Alert CreateNetworkProblemAlert(string errorCode = "")
	{
		// A null or empty errorCode leaves the code out, so the message never ends in empty
		// parentheses. For example, errorCode "E12" ends it with " (E12)".
		return Make("Network Problem", string.IsNullOrEmpty(errorCode)
			? "Unable to connect. Please check your connection and try again."
			: "Unable to connect. Please check your connection and try again. (" + errorCode + ")");
	}

	public static Alert CreateConnectionFailedAlert(string errorCode)
	{
		// Here errorCode is joined without a check. Concatenation treats null as an empty string,
		// so a null or empty code ends the message with " ()".
		return Make("Connection Failed", "Unable to download the game's content. Please check your connection. (" + errorCode + ")");
	}

	public static Alert CreateGooglePlayServicesFailLoginAlert()
	{
		return Make("Google Play Games", "Unable to sign in to Google Play Games. Please try again later.");
	}

	public static Alert CreateSignedOutAlert()
	{
		return Make("Google Play Games", "You are signed out of Google Play Games.");
	}

	public static Alert CreateAskNotificationAlert()
	{
		// Confirm reads "Allow" and cancel "Not Now"; the caller's decline action therefore
		// answers both Not Now and the close button.
		return Make("Notifications", "Allow notifications so we can tell you when your boutique needs you?", "Allow", "Not Now");
	}

	public static Alert CreateCrossPromoteResetedAlert()
	{
		return Make("Cross Promotion", "The cross promotion has been reset.");
	}

	public static Alert CreatePurchaseFailedAlert()
	{
		return Make("Purchase Failed", "Your purchase could not be completed. You have not been charged.");
	}

	public static Alert CreatSpecialDealNotAvailableAlert()
	{
		return Make("Deal Not Available", "This deal is not available now. Check back for more deals later!");
	}

	#endregion

	#region Video ads

	public static Alert CreateVideoAdsNotReadyAlert()
	{
		return Make("No Video Available", "There is no video available right now. Please try again later.");
	}

	public static Alert CreateVideoAdsNotInterntAlert()
	{
		return Make("No Internet", "Videos need an internet connection. Please connect and try again.");
	}

	public static Alert CreateBuyVideoAdsItemWithGemAlert(int gems)
	{
		// gems is written into the text as a number. For example, 25 gives "Get this item for 25
		// gems instead?", with Buy to confirm and Cancel to decline.
		return Make("No Video Available", "There is no video right now. Get this item for " + gems + " gems instead?", "Buy", "Cancel");
	}

	#endregion

	#region Locked items

	public static Alert CreateLockedByQuestPopup(string questTitle)
	{
		return Make("Locked", "Complete the quest \"" + questTitle + "\" to unlock this.");
	}

	public static Alert CreateQuestItemLockedPopup(string itemName, string questTitle, int questLevel)
	{
		// For example, ("Red Dress", "Gala", 5) gives "Red Dress unlocks with the quest "Gala" at
		// level 5.".
		return Make("Locked", itemName + " unlocks with the quest \"" + questTitle + "\" at level " + questLevel + ".");
	}

	public static Alert CreateQuestEventItemLockedPopup()
	{
		return Make("Locked", "This item is a reward of a quest event.");
	}

	public static Alert CreateCollectionLockedByQuestPopup(string questTitle)
	{
		return Make("Locked", "Complete the quest \"" + questTitle + "\" to unlock this collection.");
	}

	public static Alert CreateOccasionLockedByQuestPopup(string questTitle, string occasionName)
	{
		return Make("Locked", "Complete the quest \"" + questTitle + "\" to unlock the occasion " + occasionName + ".");
	}

	public static Alert CreateCollectionItemLockedAlert(string itemName, string collectionName)
	{
		// It has the same message as CreateCollectionItemLockedPopup, but the confirm button reads
		// "View" instead of OK.
		return Make("Collection Item", itemName + " is part of the " + collectionName + " collection. Open mystery boxes to collect it!", "View");
	}

	public static Alert CreateCollectionItemLockedPopup(string itemName, string collectionName)
	{
		return Make("Collection Item", itemName + " is part of the " + collectionName + " collection. Open mystery boxes to collect it!");
	}

	public static Alert CreateCollectionRewardLockedAlert(string itemName, string collectionName)
	{
		// Its confirm button reads "View" as well; only the message differs from the collection
		// item alert.
		return Make("Collection Reward", itemName + " is the reward for completing the " + collectionName + " collection.", "View");
	}

	public static Alert CreateBundleItemLockedAlert(string itemName, string dealName)
	{
		// It pairs with CreateBundleDealItemLockedPopup: the same text, with "View Deal" instead
		// of OK on the confirm button.
		return Make("Deal Item", itemName + " comes with the " + dealName + " deal.", "View Deal");
	}

	public static Alert CreateBundleDealItemLockedPopup(string itemName, string dealName)
	{
		return Make("Deal Item", itemName + " comes with the " + dealName + " deal.");
	}

	public static Alert CreateRewardDealItemLockedAlert(string itemName, string rewardSetName)
	{
		return Make("Reward Item", itemName + " is a reward of " + rewardSetName + ". Buy deals to collect it!");
	}

	public static Alert CreateVIPItemLockedAlert(string itemName, string bundleName, int vipLevel)
	{
		// vipLevel is written as a plain number. For example, ("Gown", "Gold Pack", 3) gives "Gown
		// comes with the Gold Pack of VIP level 3.".
		return Make("VIP Item", itemName + " comes with the " + bundleName + " of VIP level " + vipLevel + ".");
	}

	public static Alert CreateLockedVipItem(string itemName, int vipLevel)
	{
		return Make("VIP Item", itemName + " is for VIP level " + vipLevel + " and above.");
	}

	public static Alert CreateUnlockInVipAlert(int vipLevel)
	{
		// Unlike CreateLockedVipItem, it names no item, and its confirm button reads "View VIP".
		return Make("VIP Item", "Reach VIP level " + vipLevel + " to unlock this item.", "View VIP");
	}

	public static Alert CreateVIPLockedAlert(string vipLevelName)
	{
		return Make("VIP Locked", "Reach " + vipLevelName + " to unlock these rewards.");
	}

	public static Alert CreateVIP0Alert()
	{
		return Make("VIP", "Make any purchase to become a VIP and unlock exclusive items!");
	}

	public static Alert CreateNoVipShopItemsAlert()
	{
		return Make("VIP Shop", "There are no VIP shop items to show right now.");
	}

	public static Alert CreateDailyLimitedItemLockedAlert(string itemName)
	{
		return Make("Daily Special", itemName + " was a daily special item and is not available now.");
	}

	public static Alert CreateLimitedEditionItemLockedPopup(string itemName, string brandName)
	{
		return Make("Limited Edition", itemName + " is a limited edition item of " + brandName + ".");
	}

	public static Alert CreateLimitedEditionLookItemLockedPopup(string itemName)
	{
		return Make("Limited Edition", itemName + " is a limited edition look item.");
	}

	public static Alert CreateSpecialItemLockedAlert(string itemName)
	{
		return Make("Special Item", itemName + " is a special item and cannot be bought.");
	}

	public static Alert CreateHighLevelItemLocked(string itemName)
	{
		return Make("Locked", itemName + " unlocks at a higher level.");
	}

	public static Alert CreateNUXItemNotselectedAlert()
	{
		// Confirm means leave without a pick and cancel means stay. The caller's confirm action
		// should therefore carry out the leaving.
		return Make("Nothing Picked", "You haven't picked an item for your staff yet. Leave anyway?", "Leave", "Stay");
	}

	#endregion

	#region Boutique, furniture, slots

	public static Alert CreateNoFreeSlotsAlert()
	{
		return Make("No Free Slots", "All your order slots are busy. Wait for an order to finish or buy another slot.");
	}

	public static Alert CreateNoFurnitureAlert(int soldFurnitureTypeId1, int soldFurnitureTypeId2, int tryFurnitureTypeId)
	{
		// The try-on text is chosen only when tryFurnitureTypeId is above zero and
		// soldFurnitureTypeId1 is zero or below. For example, (0, x, 3) gives the try-on text,
		// while (2, x, 3) or (0, x, 0) give the display text. Both cases confirm with "Decorate".
		return Make("No Furniture", tryFurnitureTypeId > 0 && soldFurnitureTypeId1 <= 0
			? "Shoppers need somewhere to try this item on. Place the right furniture to sell it!"
			: "You need furniture to display this item. Place some to sell it!", "Decorate");
	}

	public static Alert CreateNoFreeFurnitureAlert(int soldFurnitureTypeId1, int soldFurnitureTypeId2)
	{
		return Make("No Free Furniture", "All the furniture that can display this item is full. Place more to sell it!", "Decorate");
	}

	public static Alert CreateFurnitureNotFreeAlert()
	{
		return Make("Furniture Busy", "This furniture is in use. Try again when it is free.");
	}

	public static Alert CreateStaffCannotReachAlert()
	{
		return Make("Can't Reach", "Your staff can't reach this furniture. Move things out of the way.");
	}

	public static Alert CreateStaffCannotReachCharacterAlert()
	{
		return Make("Can't Reach", "Your staff can't reach this shopper. Move things out of the way.");
	}

	public static Alert CreateConfirmRemoveFurnitureAlert()
	{
		// A two-button choice: confirm removes the furniture and cancel keeps it. The caller
		// supplies both actions.
		return Make("Remove Furniture", "This furniture still has items on sale. Remove it anyway?", "Remove", "Cancel");
	}

	public static Alert CreateRemoveAllFurnitureAlert(int idleFurnitureCount)
	{
		// The count is written as given. For example, 4 gives "Put away all 4 idle furniture?",
		// and 0 or 1 read the same way with no plural change.
		return Make("Remove All", "Put away all " + idleFurnitureCount + " idle furniture?", "Remove All", "Cancel");
	}

	public static Alert CreateBoutiqueLockedAlert(string boutiqueName)
	{
		return Make("Boutique Locked", boutiqueName + " is locked.");
	}

	public static Alert CreateBoutiqueDownloadingAlert(string boutiqueName)
	{
		return Make("Downloading", boutiqueName + " is still downloading. Please try again in a moment.");
	}

	public static Alert CreateBoutiqueSnapshotSavedAlert()
	{
		return Make("Saved", "Your boutique snapshot has been saved.");
	}

	public static Alert CreatePortfolioSavedAlert()
	{
		return Make("Saved", "Your look has been saved to your portfolio.");
	}

	#endregion

	#region Mystery box

	public static Alert CreateMysteryBoxRefreshAlert(string timeLeft, int gemCost)
	{
		// timeLeft is inserted as already formatted by the caller, and gemCost as a number. For
		// example, ("1h 20m", 10) gives "...arrive in 1h 20m. Refresh now for 10 gems?".
		return Make("New Boxes", "New mystery boxes arrive in " + timeLeft + ". Refresh now for " + gemCost + " gems?", "Refresh", "Cancel");
	}

	public static Alert CreateMysteryBoxTimerAlert()
	{
		return Make("Mystery Boxes", "You have opened all your boxes. New ones arrive when the timer runs out.");
	}

	#endregion

	#region Contests

	public static Alert CreateNoContestCanEnter()
	{
		return Make("Contests", "There are no contests you can enter right now.");
	}

	public static Alert CreateContestKeyNotEnoughAlert()
	{
		return Make("Not Enough Keys", "You need more keys to enter this contest. Vote in contests to earn keys!");
	}

	public static Alert CreateContestKeyNotEnoughWithRedirectAlert()
	{
		// Its message is identical to CreateContestKeyNotEnoughAlert; only the confirm text "Vote"
		// differs.
		return Make("Not Enough Keys", "You need more keys to enter this contest. Vote in contests to earn keys!", "Vote");
	}

	public static Alert CreateContestNoSnapShotAlert()
	{
		return Make("No Snapshot", "Take a snapshot before you enter the contest.");
	}

	public static Alert CreateContestSubmitedAlert(string enterTimeLeft, int votingHours)
	{
		// For example, ("2h", 24) gives "Entries close in 2h, then voting lasts 24 hours.". The
		// word "hours" is fixed, so a value of 1 still reads "1 hours".
		return Make("Submitted", "Your entry is in! Entries close in " + enterTimeLeft + ", then voting lasts " + votingHours + " hours.");
	}

	public static Alert CreateContestTimeoverAlert()
	{
		return Make("Time's Up", "This contest is no longer taking entries.");
	}

	public static Alert CreateContestServerExpectionAlert()
	{
		return Make("Contest", "The contest server had a problem. Please try again later.");
	}

	public static Alert CreateContestDownloadingAlert()
	{
		return Make("Downloading", "The contest is still downloading. Please try again in a moment.");
	}

	public static Alert CreateContestNoVotingAlert()
	{
		return Make("Voting", "There is nothing to vote on right now.");
	}

	public static Alert CreateContestVoteNotReadyAlert()
	{
		return Make("Voting", "Voting is not ready yet. Please try again later.");
	}

	public static Alert CreateContestVoteCompletedAlert()
	{
		return Make("Voting", "You have voted on every entry. Thanks for voting!");
	}

	public static Alert CreateContestResultNoneJoinedAlert()
	{
		return Make("Results", "You have not entered any contest with results yet.");
	}

	public static Alert CreateContestResultNotJoinedAlert()
	{
		return Make("Results", "You did not enter this contest.");
	}

	public static Alert CreateContestResultSavedAlert()
	{
		// It shares the "Saved" title with the snapshot and portfolio alerts, so only the message
		// tells them apart.
		return Make("Saved", "The contest result has been saved.");
	}

	#endregion
}
