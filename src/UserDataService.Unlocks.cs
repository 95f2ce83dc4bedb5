/*
 * Keeps the player's local game state in SQLite and works out prices and level gates from it.
 * Unlocked items and characters sit in in-memory dictionaries that are loaded on first use and
 * updated together with each database row they add or delete, so checks after startup don't query
 * the database. Poses, expressions and quick-sell tiers are read once and cached for the life of
 * the object, so table changes made later are not seen. Costs are gem or coin amounts, reported
 * through an out flag. Level-requirement maps merge per-table minimums keyed by furniture type or
 * item category.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using EvdaFen.Data;
using SellaZo.Models.DB;


/// <summary>
/// User data source
/// </summary>

public partial class UserDataService : IDataAccessObject
{
	#region UserDesignProduct
	/// <summary>
	/// If an item is either in userunlockitem or has been stocked
	/// </summary>
	/// <param name="productId">Product identifier</param>
	/// <returns><c>true</c>, if user has designed product was hased, <c>false</c> otherwise.</returns>
	public bool HasUserDesignedProduct(int productId)
	{
		// A product id with no Product record counts as not designed. Otherwise it counts as
		// designed if its unlock entry exists or it has been stocked before, so stocking alone is
		// enough.
		var product = GetProduct(productId);
        if (product == null)
        {
            return false;
        }
		return HasUserUnlockItem (UserUnlockItem.GetUnlockType(product.UnlockType), product.UnlockId) || HasStockedBefore(productId);
	}

	/// <summary>
	/// Designs the product, the product is saved into database, as unlock items
	/// </summary>
	/// <param name="product">The product to save.</param>
	public void DesignProduct(Product product)
	{
		//add and cache the unlock object
		AddUserUnlockItem (UserUnlockItem.GetUnlockType(product.UnlockType), product.UnlockId);
		// The counter goes up on every call, even when the unlock entry already existed and the
		// add did nothing.
		UserStatLogger.TotalItemsDesigned++;
	}
	#endregion //UserDesignProduct
	
	#region UserUnlockItem
	public void AddUserUnlockItem(IUnlockableElement element)
	{
		// Turns the element's unlock type into its type string and adds it through the
		// string-keyed overload, so all three overloads share one cache key.
		AddUserUnlockItem (UserUnlockItem.GetUnlockType(element.UnlockType), element.UnlockId);
	}
	
	public bool AddUserUnlockItem(string type, int unlockId)
	{
		// Unknown type strings map to None and are rejected before anything is written, which is
		// the only case that returns false.
		var unlockType = UserUnlockItem.GetUnlockTypeEnum(type);
		if (unlockType == UnlockTypeEnum.None)
			return false;
		
		// The cache key joins type and id, e.g. type "T" with id 12 gives "T_12"; the remove
		// method must build the same format or entries would never match.
		var nKey = string.Format ("{0}_{1}", type, unlockId);
		// Already unlocked: returns true without writing a second row, so callers can't tell a new
		// unlock from an existing one.
		if (UserUnlockItemDict.ContainsKey(nKey))
			return true;

		var obj = new UserUnlockItem () { UnlockType = type, UnlockId = unlockId };
		// The row is written first, then both game-time stamps are set on it, and only then is it
		// cached, so the cache never holds an item that has no row.
		obj.Create ();
		//when create, update ...
		obj.UpdateDressupLastUpdateGameTime ();
		obj.UpdateOrderDecorateLastUpdateGameTime ();

		//also update the dict
		UserUnlockItemDict.Add (nKey, obj);
		
		return true;
	}

	public void RemoveUserUnlockedItem(string type, int unlockId)
	{

		// Same key format as the add path; an absent key leaves both database and cache untouched.
		var nKey = string.Format ("{0}_{1}", type, unlockId);
		
		if (UserUnlockItemDict.ContainsKey(nKey))
		{
			var usrUnlockItem = UserUnlockItemDict[nKey];
			if( usrUnlockItem != null)
				usrUnlockItem.Remove ();
			// The cache entry is dropped even when it held null, so a stale slot can't keep
			// reporting the item as unlocked.
			UserUnlockItemDict.Remove (nKey);
		}
	}

	/// <summary>
	/// Adds the user unlock item.
	/// </summary>
	/// <param name="furniture">Furniture.</param>
	public void AddUserUnlockItem(Furniture furniture)
	{
		// Furniture ids are stored under the furniture unlock type, so they share the item-unlock
		// cache with products and other unlockables.
		AddUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Furniture), furniture.FurnitureId);
	}

	#endregion //UserUnlockItem Methods

    #region UserUnlockCharacter
    
    /// <summary>
    /// Keyed by character id, which is stored as UnlockId; filled once from the UserUnlockCharacter
    /// table on first access.
    /// </summary>
    private IDictionary<int, UserUnlockCharacter> _userUnlockCharacterDict;
    /// <summary>
    /// Gets the user unlocked characters with key
    /// </summary>
    /// <value>The user unlock character dict.</value>
    public IDictionary<int, UserUnlockCharacter> UserUnlockCharacterDict
    {
        get
        {
            if (_userUnlockCharacterDict == null)
            {
                _userUnlockCharacterDict = new Dictionary<int, UserUnlockCharacter>();
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Reset();
                sw.Start();

                // The full-table read runs inside a transaction, which is opened here only when
                // none is already open.
                bool startedTransaction = !this.Connection.IsInTransaction;
                if (startedTransaction)
                {
                    this.Connection.BeginTransaction();
                }


                var userUnlockCharacterList = this.Connection.Table<UserUnlockCharacter>();
                foreach (var userUnlockCharacter in userUnlockCharacterList)
                {
                    var unlockId = userUnlockCharacter.UnlockId;
                    // If two rows share an UnlockId, the first one read is kept and the rest are
                    // ignored, so Add can't throw on a duplicate key.
                    if (!_userUnlockCharacterDict.ContainsKey(unlockId))
                        _userUnlockCharacterDict.Add(unlockId, userUnlockCharacter);
                }
                if (startedTransaction && this.Connection.IsInTransaction)
                {
                    this.Connection.Commit();
                }
                sw.Stop();
            }
            return _userUnlockCharacterDict;
        }
    }

    /// <summary>
    /// Gets the user unlock character by unlock identifier, the unlock id is character id
    /// </summary>
    /// <returns>The user unlock character by unlock identifier.</returns>
    /// <param name="character">Character.</param>
    public UserUnlockCharacter getUserUnlockCharacterByUnlockId(Character character)
    {
        // Checks the unlock first, so a locked character returns null instead of going to the id
        // lookup.
        if (HasUserUnlockCharacter(character))
        {
            return getUserUnlockCharacterByUnlockId(character.CharacterId);
        }
        return null;
    }
    /// <summary>
    /// Gets the user unlock character by unlock identifier, the unlock id is character id
    /// </summary>
    /// <returns>The user unlock character by unlock identifier.</returns>
    /// <param name="UnlockId">Unlock identifier.</param>
    public UserUnlockCharacter getUserUnlockCharacterByUnlockId(int UnlockId)
    {
        var costumeId = UnlockId;
        UserUnlockCharacter customCharacter;
        // Returns null for a character that isn't unlocked; no database query happens here.
        if (UserUnlockCharacterDict.TryGetValue(costumeId, out customCharacter))
            return customCharacter;
        return null;
    }
    /// <summary>
    /// Determines if user has the specified unlocked character
    /// </summary>
    /// <param name="character">Character.</param>
    /// <returns></returns>		
    public bool HasUserUnlockCharacter(Character character)
    {
        return HasUserUnlockCharacter(character.CharacterId);
    }
    /// <summary>
    /// Determines if user unlocked the character
    /// </summary>
    /// <param name="unlockId">Unlock identifier.</param>
    /// <returns><c>true</c> if user unlocked the specified character; otherwise, <c>false</c>.</returns>
    public bool HasUserUnlockCharacter(int unlockId)
    {
        var characterId = unlockId;
        // Reads only the cache, which first loads the whole table if it hasn't been loaded yet.
        return UserUnlockCharacterDict.ContainsKey(characterId);
    }
    public void AddUserUnlockCharacter(Character character)
    {
        AddUserUnlockCharacter(character.CharacterId);
    }
    public bool AddUserUnlockCharacter(int unlockId)
    {
        var characterId = unlockId;

        // Already unlocked returns true with no write, the same as the item-unlock path.
        if (UserUnlockCharacterDict.ContainsKey(characterId))
            return true;

        var obj = new UserUnlockCharacter() { UnlockId = unlockId };
        // A new character row gets state 1 and boutique id 0 right after creation, before it is
        // cached, so later readers always see both fields set.
        obj.Create();
        obj.UpdateState(1);
        obj.UpdateBoutiqueId(0);
        UserUnlockCharacterDict.Add(characterId, obj);

        return true;
    }
    public void RemoveUserUnlockedCharacter(int unlockId)
    {
        var characterId = unlockId;

        if (UserUnlockCharacterDict.ContainsKey(characterId))
        {
            // The database row is deleted before the cache entry, so a character is never missing
            // from the cache while its row still exists.
            var usrUnlockCharater = UserUnlockCharacterDict[characterId];
            if (usrUnlockCharater != null)
                usrUnlockCharater.Remove();
            UserUnlockCharacterDict.Remove(characterId);
        }
    }

    public void UpdateUnlockedCharacterState(int characterId, int state)
    {
        // The character must already be unlocked: the dictionary indexer throws for an absent key,
        // so the null check only covers null values that are stored.
        var userUnlockCharacter = UserUnlockCharacterDict[characterId];
        if (userUnlockCharacter != null)
        {
            userUnlockCharacter.UpdateState(state);
        }
    }

    public void UpdateUnlockedCharacterBoutiqueId(int characterId, int boutiqueId)
    {
        // Same precondition as the state update: the id must be in the unlocked-character cache.
        var userUnlockCharacter = UserUnlockCharacterDict[characterId];
        if (userUnlockCharacter != null)
        {
            userUnlockCharacter.UpdateBoutiqueId(boutiqueId);
        }
    }

    public void UpdateUnlockedCharacterStateEndDate(int characterId, DateTime stateEndDate)
    {
        // Same precondition: the id must be in the unlocked-character cache; the date is stored as
        // given.
        var userUnlockCharacter = UserUnlockCharacterDict[characterId];
        if (userUnlockCharacter != null)
        {
            userUnlockCharacter.UpdateStateEndDate(stateEndDate);
        }
    }

    public void UpdateUnlockedCharacterStateEndDateByDuration(int characterId, float hours)
    {
        var userUnlockCharacter = UserUnlockCharacterDict[characterId];
        if (userUnlockCharacter != null)
        {
            // The end date is local current time plus the given hours, and fractions are allowed,
            // e.g. 1.5 gives ninety minutes from now.
            userUnlockCharacter.UpdateStateEndDate(DateTime.Now.AddHours(hours));
        }
    }

    #endregion

	#region Costs
	/// <summary>
	/// The quick sell list
	/// </summary>
	private IList<QuickSell> _QuickSellList;

	private ITableQuery<QuickSell> GetQuickSellTable ()
	{
		return this.Connection.Table<QuickSell> ();
	}
	
	public IList<QuickSell> QuickSellList {
		get {
			if (_QuickSellList == null) 
			{
				// The tiers are read once in table order; GetQuickSellCost depends on that order.
				_QuickSellList = GetQuickSellTable().ToList ();
			}
			return _QuickSellList;
		}
	}

	public int GetQuickSellCost(int remainingSeconds)
	{
		// The first tier in stored order whose EstimateSecondsLeft is greater than the remaining
		// time sets the price. With tiers of 300 and 3600 seconds, 1000 seconds left skips the
		// first and takes the second tier's gem price.
		foreach (var item in QuickSellList) {
			// The comparison is strict, so remaining time equal to a tier's limit falls to the
			// next tier.
			if(remainingSeconds < item.EstimateSecondsLeft)
				return item.RequiredGem;
		}
		
		//we can not quick sell
		return 999;
	}

	public int GetUnlockItemCost(IDressupObject unlockable, out bool isGemItem)
	{
		if (unlockable is Product) {
			Product element = (Product)unlockable;
			isGemItem = true;
			// Products are always priced in gems: a base of 15, plus a surcharge for levels still
			// to go, plus the design cost. At user level 8 with UnlockLevel 20 and GemDesignCost
			// 5: 200*12/60 = 40, so 15 + 40 + 5 = 60. At or above the unlock level the surcharge
			// is 0.
			return 15 + Mathf.CeilToInt(200f*Math.Max(0, element.UnlockLevel - UserData.UserLevel)/60)+ element.GemDesignCost;
		}
		else if (unlockable is YouCustomization) {
			YouCustomization element = (YouCustomization)unlockable;
			// Once the level is reached, a customization uses gems if it has any gem cost,
			// otherwise coins, and getLookItemCost adjusts the amount for the current VIP level.
			if(UserData.UserLevel >= element.UnlockLevel)
			{
				isGemItem = element.GemCost > 0;
				return isGemItem ? getLookItemCost(CurrentVIPLevelConfig.VipLevel, element.GemCost) : getLookItemCost(CurrentVIPLevelConfig.VipLevel, element.CoinCost);
			}
			isGemItem = true;
			// Below the unlock level the same gem formula as products applies, with GemCost in
			// place of the design cost and no VIP adjustment.
			return 15 + Mathf.CeilToInt(200f*Math.Max(0, element.UnlockLevel - UserData.UserLevel)/60)+ element.GemCost;
		}
		else if (unlockable is ContestRewardItem) {
			ContestRewardItem element = (ContestRewardItem)unlockable;
			var contest = GetContest(element.ContestId);
			// When the contest isn't found, control drops to the fallback at the end of the
			// method, which prices the item at 999 gems.
			if(contest != null){
				isGemItem = contest.UnlockGems > 0;
				return isGemItem ? contest.UnlockGems : contest.UnlockCoins;
			}
		}
		else if (unlockable is Pose) {
			Pose element = (Pose)unlockable;
			// Poses use the same split as customizations but return the raw gem or coin cost with
			// no VIP adjustment.
			if(UserData.UserLevel >= element.UnlockLevel)
			{
				isGemItem = element.GemCost > 0;
				return isGemItem ? element.GemCost : element.CoinCost;
			}
			isGemItem = true;
			return 15 + Mathf.CeilToInt(200f*Math.Max(0, element.UnlockLevel - UserData.UserLevel)/60)+ element.GemCost;
		}
		else if (unlockable is Expression) {
			Expression element = (Expression)unlockable;
			// Expressions are priced exactly like poses.
			if(UserData.UserLevel >= element.UnlockLevel)
			{
				isGemItem = element.GemCost > 0;
				return isGemItem ? element.GemCost : element.CoinCost;
			}
			isGemItem = true;
			return 15 + Mathf.CeilToInt(200f*Math.Max(0, element.UnlockLevel - UserData.UserLevel)/60)+ element.GemCost;
		}
		

		// Any other type, and a contest reward whose contest is missing, ends here in gems.
		isGemItem = true;
		return 999;
	}

	public int GetUnlockItemCost(IDecorationElement unlockable, out bool isGemItem)
	{
		isGemItem = true;
		// Decorations are always priced in gems with a base of 20 and no per-item cost, e.g.
		// unlock level 14 at user level 11 gives 20 + ceil(600/60) = 30.
		return 20 + Mathf.CeilToInt(200f*Math.Max(0, unlockable.UnlockLevel - UserData.UserLevel)/60);
	}
	
	#endregion
	#region MannequinSetting
	private ITableQuery<MannequinSetting> GetMannequinSettingTable ()
	{
		return this.Connection.Table<MannequinSetting> ();
	}
	public List<MannequinSetting> GetMannequinSettingList (int furnitureId)
	{

		// The query runs against the database on every call; nothing is cached.
		return GetMannequinSettingTable().Where (x=>x.FurnitureId == furnitureId).ToList();
	}
	#endregion
	#region UserMannequinWornItem
    /// <summary>
    /// Saves the mannequin wear items.
    /// </summary>
    /// <param name="userFurniture">User furniture.</param>
    /// <param name="newOutfit">New outfit.</param>
    public void SaveUserMannequinWornItems(UserFurniture userFurniture, IEnumerable<Item> newOutfit)
    {
        // The saved outfit is read into an array before the transaction, so the checks below
        // compare against the outfit as it was before any rows are removed.
        var currentSavedOutfit = GetUserMannequinWornItemTable().Where (x=>x.UserFurnitureId == userFurniture.UserFurnitureId).ToArray();
        // Rows whose ItemId is not in the new outfit are the ones to delete; items present in both
        // are kept untouched, so their stored scale and reference fields survive the save.
        var removeItems = currentSavedOutfit.Where (x=>
                                                     newOutfit.FirstOrDefault(y=>y.ItemId == x.ItemId) == null
                                                     ).ToArray();
        // The deletes and inserts run in one transaction, so a failure part-way leaves no
        // half-saved outfit.
        Connection.RunInTransaction (() => {
            //remove item first, to clear duplicated id
            foreach(var item in removeItems)
            {
                item.Remove();
            }
            
            foreach(var item in newOutfit)
            {
                var itemExists = currentSavedOutfit.FirstOrDefault (x=>x.UserFurnitureId == userFurniture.UserFurnitureId && x.ItemId == item.ItemId);
                // Only items that were not already saved get a row, so saving the same outfit
                // twice writes nothing new.
                if(itemExists == null)
                {
                    var unlockType = YouCustomization.GetRelatedUnlockType(item.CategoryName);
                    var unlockId = YouCustomization.GetRelatedUnlockId(unlockType, item.ItemId, 0);
                    // The unlock type and id are derived from the item's category and item id;
                    // when no reference object matches, ReferenceObjId is stored as 0.
                    var refObj = GetRefObjectHasItemId(unlockType, unlockId);
                    var mannequinWornItem = new UserMannequinWornItem()
                    {
                        UserFurnitureId = userFurniture.UserFurnitureId,
                        ItemId = item.ItemId,
                        UnlockId = unlockId,
                        ReferenceObjId = refObj != null ? refObj.ReferenceObjectId : 0,
                        SpriteScaleX = 1.0f,
                        SpriteScaleY = 1.0f,
                        CategoryId = item.CategoryId,
                    };
                    mannequinWornItem.Create();
                }
            }
        });
    }
	#endregion
	#region CLL
	/// <summary>
	/// Gets the user mannequin worn item table.
	/// </summary>
	/// <returns>The user mannequin worn item table.</returns>
	private ITableQuery<UserMannequinWornItem> GetUserMannequinWornItemTable ()
	{
		return this.Connection.Table<UserMannequinWornItem> ();
	}
	/// <summary>
	/// Gets the user mannequin worn item list.
	/// </summary>
	/// <returns>The user mannequin worn item list.</returns>
	/// <param name="userFurnitureId">User furniture identifier.</param>
public IEnumerable<UserMannequinWornItem> GetUserMannequinWornItemList (int userFurnitureId = 0)
	{
		// 0 means no filter and returns worn items for every mannequin.
		if (userFurnitureId == 0)
			return GetUserMannequinWornItemTable ();
		return GetUserMannequinWornItemTable ().Where (x => x.UserFurnitureId == userFurnitureId);
	}
	#endregion
	#region Pose
	private Dictionary<int, Pose> _poseDict;
	public Dictionary<int, Pose> PoseDict {
		get {
			if (_poseDict == null) {
				using (var p = new UnityAutoProfiler("DB-PoseDict", true)) {
					// ToDictionary throws if two poses share a PoseId; the map is built once and
					// kept.
					_poseDict = GetPoseTable ().ToDictionary (o => o.PoseId);
				}
			}
			return _poseDict;
		}
    }
    public ITableQuery <Pose> GetPoseTable ()
	{
		return this.Connection.Table<Pose> ();
	}
	public Pose GetPose (int poseId)
	{
		// Unknown pose ids return null instead of throwing.
		return !PoseDict.ContainsKey(poseId) ? null : PoseDict[poseId];
	}
	#endregion
	#region UserCharacterEquipped
	private ITableQuery<UserCharacterEquipped> UserCharacterEquippedTable ()
	{
		return this.Connection.Table<UserCharacterEquipped> ();
	}
	
	public IEnumerable<UserCharacterEquipped> GetUserCharacterEquipped (UserCharacter userCharacter, UnlockTypeEnum type)
	{
		var type_str = string.Empty;
		// Pose and Expression map to their own EquipType strings, and every other unlock type maps
		// to "item".
		switch (type) {
			case UnlockTypeEnum.Pose:
				type_str = "pose";
				break;
			case UnlockTypeEnum.Expression:
				type_str = "expression";
				break;
			default:
				type_str = "item";
				break;
		}
		// The query is lazy, so each enumeration hits the database again.
		return UserCharacterEquippedTable ().Where (x => x.EquipType == type_str && x.UserCharacterId == userCharacter.UserCharacterId);
	}

	public void SaveUserCharacterPose (UserCharacter userCharacter, Pose pose)
	{
		// Existing pose rows are deleted before the new one is created, so after this call the
		// character has one pose row. The delete and insert are not in a shared transaction.
		RemoveCharacterPose (userCharacter);
		//Save
		var characterEquip = new UserCharacterEquipped ();
		characterEquip.UserCharacterId = userCharacter.UserCharacterId;
		characterEquip.EquipType = "pose";
		characterEquip.EquipId = pose.PoseId;
		characterEquip.Create ();
	}

	public void RemoveCharacterPose (UserCharacter userCharacter)
	{
		// ToList reads all matching rows before any is deleted, so the deletes don't run while the
		// query is still being read.
		var userCharacterPoseList = GetUserCharacterEquipped (userCharacter, UnlockTypeEnum.Pose).ToList ();
		foreach (var userCharacterPose in userCharacterPoseList) {
			userCharacterPose.Remove ();
		}
	}

	public Pose GetUserCharacterEquippedPose (UserCharacter userCharacter)
	{
		if (userCharacter == null)
			return null;
		// Only the first pose row is used; a pose id that is no longer in PoseDict gives null.
		var userCharacterPose = GetUserCharacterEquipped (userCharacter, UnlockTypeEnum.Pose).FirstOrDefault ();
		if (userCharacterPose != null) {
			var targetPose = GetPose (userCharacterPose.EquipId);
			return targetPose;
		}
		return null;

	}
	#endregion
	#region Expression
	private Dictionary<int, Expression> _expressionDict;
	public Dictionary<int, Expression> ExpressionDict {
		get {
			if (_expressionDict == null) {
				// Built once, like the pose map; a duplicate ExpressionId would throw here.
				_expressionDict = GetExpressionTable ().ToDictionary (o => o.ExpressionId);
			}
			return _expressionDict;
		}
    }
    public ITableQuery <Expression> GetExpressionTable ()
	{
		return this.Connection.Table<Expression> ();
	}
	public Expression GetExpression (int expressionId)
	{
		return !ExpressionDict.ContainsKey(expressionId) ? null : ExpressionDict[expressionId];
	}
	
	public void SaveUserCharacterExpression (UserCharacter userCharacter, Expression expression)
	{
		// Same replace pattern as poses: all old expression rows go first, then one new row is
		// written.
		RemoveCharacterExpression (userCharacter);
		//Save
		var characterEquip = new UserCharacterEquipped ();
		characterEquip.UserCharacterId = userCharacter.UserCharacterId;
		characterEquip.EquipType = "expression";
		characterEquip.EquipId = expression.ExpressionId;
		characterEquip.Create ();
	}

	public void RemoveCharacterExpression (UserCharacter userCharacter)
	{
		var userCharacterExpressionList = GetUserCharacterEquipped (userCharacter, UnlockTypeEnum.Expression).ToList ();
		foreach (var userCharacterExpression in userCharacterExpressionList) {
			userCharacterExpression.Remove ();
		}
	}

	public Expression GetUserCharacterEquippedExpression (UserCharacter userCharacter)
	{
		if (userCharacter == null)
			return null;
		// Only the first expression row is used; an id missing from ExpressionDict gives null.
		var userCharacterExpression = GetUserCharacterEquipped (userCharacter, UnlockTypeEnum.Expression).FirstOrDefault ();
		if (userCharacterExpression != null) {
			var targetExpression = GetExpression (userCharacterExpression.EquipId);
			return targetExpression;
		}
		return null;

	}
	#endregion
	#region FurnitureCount
	public int GetFurnitureCountOnMap (int furnitureId)
	{
		// Counts every placed instance of this furniture id in UserFurnitureList, so duplicates
		// each add one.
		return UserFurnitureList.Where (x => x.FurnitureId == furnitureId).Count ();
	}
	#endregion
	#region Dressup
	public bool CanDressup(int categoryId)
	{
		return true;
	}
	/// <summary>
	/// Gets the hide asset level.
	/// </summary>
	/// <value>The hide asset level.</value>
	public int HideAssetLevel
	{
		get{  // return new boutique's level
			// Uses the bundle download level when it is positive and falls back to 15 otherwise.
			return GameController.Instance.BundleDownloadLevel>0 ? GameController.Instance.BundleDownloadLevel : 15;
		}
	}
	
	/// <summary>
	/// Gets the fashion hide level.
	/// </summary>
	/// <returns>The fashion hide level.</returns>
	public int GetFashionHideLevel()
	{
		// Both hide levels are the player's level plus HideAssetLevel, e.g. level 10 with no
		// bundle level gives 25.
		return UserData.UserLevel + this.HideAssetLevel;
	}
	
	/// <summary>
	/// Gets the furniture hide level.
	/// </summary>
	/// <returns>The furniture hide level.</returns>
	public int GetFurnitureHideLevel()
	{
		return UserData.UserLevel + this.HideAssetLevel;
	}
	
	/// <summary>
	/// Get the used trying fashion type id for a given product, because of photoshop override matching rules, for clothing accessories, one product can be aded to multiple trying icons, so we need query this
	/// </summary>
	/// <returns>The trying fashion type identifier.</returns>
	/// <param name="product">Product.</param>
	public int GetTryingFurnitureTypeId(Product product){
		
		// Relies on GetProductBehaviour returning a behaviour for every product; the type id is
		// read without a null check.
		var productBehaviour = GetProductBehaviour(product);
		
		return productBehaviour.TryFurnitureTypeId;
	}
	#endregion
	#region Level Requirement Calculation
	/// <summary>
	/// Gets the furniture type minimum level requirement dict.
	/// </summary>
	/// <returns>The furniture type minimum level requirement dict.</returns>
	public Dictionary<int, int> GetFurnitureTypeMinLevelRequirementDict()
	{
		// Starts from each furniture type's own MinUnlockLevel, then replaces two entries with
		// levels computed from the current boutique's wallpapers and floor tiles.
		var result = FurnitureTypeList.ToDictionary(x=>x.FurnitureTypeId, x=>x.MinUnlockLevel);
		result[(int)AppEnum.BundleType.WALLPAPER] = _getWallpaperMinLevelRequirement(GetWallpaperTableByBoutiqueId(GameController.Instance.CurrentBoutiqueId));
        // An empty floor-tile list gives CurrentMaxLevelCap, which keeps the entry at the highest
        // level instead of failing on Min over nothing.
        result[9] = _getFloorTileMinLevelRequirement(GetFloorTileListByBoutiqueId(GameController.Instance.CurrentBoutiqueId));
		return result;
	}
	
	private int _getFurnitureMinLevelRequirement(IEnumerable<Furniture> furnitures)
	{
		// Returns CurrentMaxLevelCap for an empty set, since Min on an empty sequence would throw.
		return furnitures.Count () == 0 ? CurrentMaxLevelCap : furnitures.Min (x => x.UnlockLevel);
	}
	
	private int _getWallpaperMinLevelRequirement(IEnumerable<Wallpaper> wallpapers)
	{
		return wallpapers.Count() == 0 ? CurrentMaxLevelCap : wallpapers.Min (x => x.UnlockLevel);
	}
	
	private int _getFloorTileMinLevelRequirement(IEnumerable<FloorTile> floortiles)
	{
		return floortiles.Count() == 0 ? CurrentMaxLevelCap : floortiles.Min (x => x.UnlockLevel);
	}
	
	/// <summary>
	/// Gets the product category minimal level requirement dictionary for interface display
	/// </summary>
	/// <returns>The product category minimum level requirement dictionary.</returns>
	public Dictionary<int, int> GetProductCategoryMinLevelRequirementDict()
	{
		var result = new Dictionary<int, int>();
		
		// One row per item category holds the lowest product unlock level among its items; GROUP
		// BY keeps the category ids unique, so Add can't hit a duplicate.
		var reader   = this.Connection.Query ("SELECT item.category_id,min(product.unlock_level) from product , item where item.item_id = product.item_id group by item.category_id", new object[0]);
		foreach (var row in reader) {
			result.Add (((int)row [0]), ((int)row [1]));
		}
		var lookReqDict = GetLookCategoryMinLevelRequirementDict();
		// Customization minimums overwrite product minimums for any category both tables share.
		foreach(var key in lookReqDict.Keys){
			result[key] = lookReqDict[key];
		}
		// Entry 19 holds the lowest pose unlock level, or CurrentMaxLevelCap when no poses are
		// loaded.
		result[19] = PoseDict.Values.Count > 0 ? PoseDict.Values.Min(x=>x.UnlockLevel) : CurrentMaxLevelCap;
		return result;
	}
	/// <summary>
	/// Gets the look category minimal level requirement dictionary for interface display
	/// </summary>
	/// <returns>The look category minimal level requirement dictionary.</returns>
	public Dictionary<int, int> GetLookCategoryMinLevelRequirementDict()
	{
		var result = new Dictionary<int, int>();
		
		// Same grouping as the product query, but over customization unlock levels.
		var reader   = this.Connection.Query ("SELECT item.category_id,min(you_customization.unlock_level) from you_customization , item where item.item_id = you_customization.item_id group by item.category_id", new object[0]);
		foreach (var row in reader) {
			result.Add (((int)row [0]), ((int)row [1]));
		}

		return result;
	}
	
	#endregion
}
