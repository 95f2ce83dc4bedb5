/*
 * The members of UserDataService that the other UserDataService files use and do not declare: the
 * first-launch seeding steps Init runs (TimeIndependentFirstLaunchSetup), the contest result
 * refresh, the reference object lookup for a mannequin's worn item, and the call that hands the
 * service its database.
 * Seeding steps named after content the tables do not hold (mansion, titles, mini store, purr,
 * work-request rewards) have nothing to seed here and do nothing.
 */
using System;
using System.Linq;
using EvdaFen.Data;
using SellaZo.Models.DB;

public partial class UserDataService
{
	/// <summary>
	/// Called by the start code once the DatabaseManager is connected: this service and the
	/// models' Save/Create/Remove (IDataAccessObjectExtensionMethods) both work on its connection.
	/// Work the fake connection queued before this point runs now.
	/// </summary>
	public void ConnectDatabase(ISQLiteDatabaseManager databaseManager)
	{
		IDataAccessObjectExtensionMethods.Connection = databaseManager.Connection;
		Connection = databaseManager.Connection;
	}

	/// <summary>
	/// The first boutique with its starting wallet, keys, slots, default furniture and first
	/// character (SetupInitialUserData).
	/// </summary>
	private void SetupBoutiques()
	{
		SetupInitialUserData();
	}

	/// <summary>
	/// Staff whose unlock level the player has reached work in their boutique from the start.
	/// Customers are unlocked by Init.
	/// </summary>
	private void SetupInitialCharacters()
	{
		foreach (Character staff in CharacterList.Where(x => x.CharacterType == "staff" && x.UnlockLevel <= UserData.UserLevel).ToList())
		{
			if (getUserUnlockCharacterByUnlockId(staff.CharacterId) == null)
			{
				AddUserUnlockCharacter(staff);
				UpdateUnlockedCharacterState(staff.CharacterId, UserUnlockCharacter.ACTIVATED);
				UpdateUnlockedCharacterBoutiqueId(staff.CharacterId, staff.BoutiqueId);
			}
		}
	}

	/// <summary>
	/// The first quest is added by QuestService when it preloads a profile that lacks it
	/// (QuestService.FirstQuestId), so there is nothing to write here.
	/// </summary>
	private void SetupInitialQuests()
	{
	}

	private void SetupStartUpUpnlockedItems()
	{
	}

	private void SetupTitles()
	{
	}

	private void SetupInitialMiniStoreItems()
	{
	}

	private void SetupRequestWorkReward()
	{
	}

	private void SetupMansion()
	{
	}

	private void SetupRichieRichString()
	{
	}

	private void SetupPurr()
	{
	}

	private void SetupInitialPurrMissions()
	{
	}

	/// <summary>
	/// Asks the contest server for the player's result in a contest and the top ten (through
	/// ContestService); the callback gets the player's entry with its ranking, and fails without one.
	/// </summary>
	public void UpdateContestAndTopTen(string clubId, int contestId, int page, bool includeTopTen, Action<bool, UserContest> callback)
	{
		ContestService contestService = GameController.Instance.ContestService;
		Contest contest = contestService.GetContest(contestId);
		if (contest == null)
		{
			callback(false, null);
			return;
		}
		contestService.UpdateContestAndTopTen(contest, (success, errorCode) =>
		{
			UserContest userContest = contestService.GetUserContest(contestId);
			callback(success && userContest != null, userContest);
		});
	}

	/// <summary>The catalogue entry a worn item is sold as.</summary>
	public class ReferenceObject
	{
		public int ReferenceObjectId;
	}

	/// <summary>
	/// The product (or, for an item, the look customization) that unlocks the given item or prop;
	/// null when none does.
	/// </summary>
	public ReferenceObject GetRefObjectHasItemId(string unlockType, int unlockId)
	{
		if (unlockType == UserUnlockItem.Item)
		{
			Product product = ProductList.Values.FirstOrDefault(x => x.ItemId == unlockId);
			if (product != null)
			{
				return new ReferenceObject { ReferenceObjectId = product.ProductId };
			}
			YouCustomization look = YouCustomizationByIdDict.Values.FirstOrDefault(x => x.ItemId == unlockId);
			if (look != null)
			{
				return new ReferenceObject { ReferenceObjectId = look.YouCustomizationId };
			}
		}
		else if (unlockType == UserUnlockItem.Prop)
		{
			Product product = ProductList.Values.FirstOrDefault(x => x.PropsId == unlockId);
			if (product != null)
			{
				return new ReferenceObject { ReferenceObjectId = product.ProductId };
			}
		}
		return null;
	}
}
