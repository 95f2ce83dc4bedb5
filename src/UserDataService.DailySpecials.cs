/*
 * Player-data setup, quest-event lookup and daily-sale logic for the game, all working on one
 * SQLite connection and the user's stored config. SetupInitialUserData runs once for a new player
 * and writes their starting balances, boutique, default furniture, inventory and first character,
 * in that order. The DailySpecialItems getter is the core of the daily sale. It restores today's
 * picks from config if the stored date matches the server date. Otherwise it draws new picks with
 * a date-seeded random and saves them. The remaining-time, on-sale and pricing helpers all read
 * that set or the stored date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using EvdaFen;
using EvdaFen.Data;
using SellaZo.Models.DB;
using SellaZo.Services;
using SQLite;
using UnityEngine;
using UnityExtensions;
using Object = UnityEngine.Object;
public partial class UserDataService:IDataAccessObject,INotifyPropertyChanged
{
	/// <summary>
	/// True only when the player's level has reached the character's spawn level and the type is
	/// one of the two customer strings; other types such as a player character never count.
	/// </summary>
	private bool IsCustomerAvailable(Character x)
	{
		return UserData.UserLevel >= x.SpawnLevel && (x.CharacterType == "customer" || x.CharacterType == "unique customer");
	}
	
	/// <summary>
	/// Values come from the level 1 config, so starting coins and gems equal its rewards unless an
	/// A/B test in group "B" adds a bonus.
	/// </summary>
	private void SetupInitialUserData()
	{
		LevelConfig levelConfig = GetLevelConfig(1);
	    
	    var isNuxInitCoinPlus = GameController.Instance.ABTestService.IsABTestEnable(ABTestGroup.NUXInitCoin);
        var NUXinitCoinTestGroup = GameController.Instance.ABTestService.GetUserTestGroup(ABTestGroup.NUXInitCoin);
            // The bonus applies only when the test is enabled and the user is in group "B"; every
            // other case gets the plain config reward.
            if(isNuxInitCoinPlus && NUXinitCoinTestGroup == "B")
            {
                UserData.UserCoin = levelConfig.RewardCoin + 7000;
            } else {
                UserData.UserCoin = levelConfig.RewardCoin;
            }
        
        var isInitGemPlus = GameController.Instance.ABTestService.IsABTestEnable(ABTestGroup.NuxInitGem);
        var NuxInitGemGroup = GameController.Instance.ABTestService.GetUserTestGroup(ABTestGroup.NuxInitGem);
        if(isInitGemPlus && NuxInitGemGroup == "B" ) {
            UserData.UserGem = levelConfig.RewardGem + 95;
        } else {
            UserData.UserGem = levelConfig.RewardGem;
        }
        
	    
		UserData.UserKey = INIT_KEY;
		UserData.UserMaxKey = BASE_MAX_KEY;
		// Balances and keys are saved before any slot, boutique or furniture rows are created.
		UserData.Save();

		CreateUserSlotsByLevel(UserData.UserLevel);
		SetupInitialUserSlots();
		int num = 1;
		Boutique boutique = GetBoutique(num);
		if (boutique == null)
		{
		    Debug.Log("firstBoutique");
		}
		// Boutique 1 gets user boutique id 1, and the furniture below relies on that match because
		// it stores df.BoutiqueId as its UserBoutiqueId.
		UserBoutique userBoutique = new UserBoutique
		{
			UserBoutiqueId = 1,
			BoutiqueId = num,
			BoutiqueLevel = 1,
			FloorTileIdGrid = boutique.DefaultFloorTileIdGrid,
			WallpaperIdGrid = boutique.DefaultWallpaperIdGrid,
			RackCapacity = boutique.StartingCapacity,
			TableCapacity = boutique.StartingCapacity
		};
		userBoutique.Create();
		// Rack and table capacity both start at StartingCapacity, so the logged total is twice
		// that value, e.g. 6 when StartingCapacity is 3.
		UserStatLogger.TotalRackTablesCapacity = userBoutique.RackCapacity + userBoutique.TableCapacity;
		var boutiqueDefaultFurnitures = (
		        from x in Connection.Table<BoutiqueDefaultFurniture>()
		        where x.BoutiqueId == 1
		        select x).ToList();
		foreach (var df in boutiqueDefaultFurnitures)
		{
		    var userFurniture = new UserFurniture
		    {
		        FurnitureId = df.FurnitureId,
		        PositionX = df.PositionX,
		        PositionZ = df.PositionZ,
		        RotationY = df.RotationY,
		        FurnitureColorId = df.FurnitureColorId,
		        UserBoutiqueId = df.BoutiqueId
		    };
		    userFurniture.Create();
		    
		    // Placing a default piece also counts it in the inventory. A new FurnitureId gets a
		    // row with quantity 1, and a repeated one is incremented, so two defaults of the same
		    // furniture end at quantity 2.
		    var userFurnitureInventory = Connection.Table<UserFurnitureInventory>()
		        .Where(x => x.FurnitureId == df.FurnitureId)
		        .FirstOrDefault();
			if (userFurnitureInventory == null)
			{
				var item = new UserFurnitureInventory
				{
					FurnitureId = df.FurnitureId,
					Quantity = 1
				};
				item.Create();
				// The in-memory dictionary is updated only when it exists and lacks the key, so an
				// entry already cached is left as it is.
				if (this.UserInventoryDictionary != null && !this.UserInventoryDictionary.ContainsKey(df.FurnitureId))
				{
					this.UserInventoryDictionary.Add(df.FurnitureId, item);
				}
			}
			else
			{
				userFurnitureInventory.Quantity++;
				userFurnitureInventory.Save();
				if (this.UserInventoryDictionary != null && !this.UserInventoryDictionary.ContainsKey(df.FurnitureId))
				{
					this.UserInventoryDictionary.Add(df.FurnitureId, userFurnitureInventory);
				}
			}
		}
		// Character 1 becomes the player's first character. Each item from GetItemListForCharacter
		// is written as worn, using the id that Create assigned to userCharacter.
		Character character = GetCharacter(1);
		UserCharacter userCharacter = new UserCharacter
		{
			CharacterId = character.CharacterId
		};
		userCharacter.Create();
		IList<Item> itemListForCharacter = GetItemListForCharacter(character.CharacterId);
		foreach (Item current in itemListForCharacter)
		{
			UserCharacterWornItem item2 = new UserCharacterWornItem
			{
				UserCharacterId = userCharacter.UserCharacterId,
				ItemId = current.ItemId
			};
			item2.Create();
		}
	}
	
	private static int GetMetaCategoryId(MetaCategory x)
	{
		return x.MetaCategoryId;
	}
	
	private static int GetCategoryId(Category x)
	{
		return x.CategoryId;
	}
	
	/// <summary>
	/// True when any contest's great reward is of type "item" with this id. Only RewardGreatValue
	/// and RewardGreatType are checked.
	/// </summary>
	public bool IsContestRewarditem(UnlockTypeEnum type, int itemId)
	{
		Dictionary<int, Contest> contestDictionary = GameController.Instance.ContestService.ContestDictionary;
		return contestDictionary.Select((KeyValuePair<int, Contest> x) => x.Value)
			.Where((Contest x) => x.RewardGreatValue == itemId && x.RewardGreatType == "item")
			.FirstOrDefault() != null;
	}

	/// <summary>
	/// Built from the whole QuestEvent table on first access and cached, so rows added to the table
	/// later are not seen through this dictionary.
	/// </summary>
	public Dictionary<int, QuestEvent> QuestEvent
	{
		get {
			if (_QuestEvent == null) {
				_QuestEvent = GetQuestEventTable().ToDictionary(x => x.QuestEventId, x => x);
			}
			return _QuestEvent;
		}
	}
	
	public SQLite.ITableQuery<QuestEvent> GetQuestEventTable()
	{
		return Connection.Table<QuestEvent>();
	}
	
	/// <summary>
	/// Returns null for an id that is not in the cached table rather than throwing.
	/// </summary>
	public QuestEvent GetQuestEvent(int id)
	{
		if (QuestEvent.ContainsKey(id)) {
			return QuestEvent[id];
		}
		else {
			return null;
		}
	}
	
	public List<Quest> GetQuestsByQuestEvent(int quest_event_id)
	{
		return GetQuestTable()
			.Where(x => x.QuestEventId == quest_event_id)
			.ToList();
	}
	
	public string DailySpecialDateFormat
	{
		get {
			return dailySpecialDateFormat;
		}
	}

    public bool IsDailySpecialItemAvailable
	{
		get {
			return DailySpecialItems != null && DailySpecialItems.Count > 0;
		}
	}

    public bool IsWaitingToShowDailyPanelForToday
	{
		get {
			return UserConfigService.Instance.GetBool(UserConfigKey.IsWaitingToShowDailyPanelForToday);
		}
		set {
			UserConfigService.Instance.SetBool(UserConfigKey.IsWaitingToShowDailyPanelForToday, value);
		}
	}

    public bool IsWaitingToShowDailyDressupPanelForToday
	{
		get {
			return UserConfigService.Instance.GetBool(UserConfigKey.IsWaitingToShowDailyDressupPanelForToday);
		}
		set {
			UserConfigService.Instance.SetBool(UserConfigKey.IsWaitingToShowDailyDressupPanelForToday, value);
		}
	}

    /// <summary>
    /// Adds a day with AddADay to the stored sale date and subtracts the current time, which is the
    /// server time at game start plus TimeSinceReturn seconds. The result is negative once that
    /// point has passed.
    /// </summary>
    public TimeSpan DailySpecialTimeRemaining
	{
		get {
			string date = UserConfigService.Instance.GetString(UserConfigKey.LastSaleItemDate, string.Empty);
			try {
				DateTime localDate = DateTime.ParseExact(date, dailySpecialDateFormat, CultureInfo.InvariantCulture);
				DateTime dailySpecialDate = localDate.AddADay();
				DateTime currDateTime = EvdaFen.GameTime.StartGameServerTime;
				TimeSpan delta = dailySpecialDate.Subtract(currDateTime.AddSeconds(EvdaFen.GameTime.TimeSinceReturn));
				return delta;
			}
			catch (Exception ex) {
				Debug.LogError(ex.StackTrace);
				return new TimeSpan(0); 
			}
		}
	}

	public Dictionary<int, IDressupObject> DailySpecialItems
	{
		get {
			// The locked and not-ready cases return a fresh empty dictionary without caching it,
			// so a later call can still build the real set.
			if (GameController.Instance.IsDailySpecialLocked) {
				return new Dictionary<int, IDressupObject>();
			}
			if (_DailySpecialItems != null) {
				return _DailySpecialItems;
			}
			if (!EvdaFen.GameTime.IsStartGameServerTimeReady) {
				return new Dictionary<int, IDressupObject>();
			}
			_DailySpecialItems = new Dictionary<int, IDressupObject>();
			string serverDate = EvdaFen.GameTime.StartGameServerTime.ToString(dailySpecialDateFormat);
			string date = UserConfigService.Instance.GetString(UserConfigKey.LastSaleItemDate, string.Empty);
			// Same server date as the saved one: today's set is rebuilt from the stored ids
			// instead of being drawn again. Each id is resolved as a product, then a
			// YouCustomization, then a contest reward item. Ids of 0 and ids that resolve to
			// nothing are skipped.
			if (serverDate == date) {
				ArrayList itemIdList = UserConfigService.Instance.GetArrayList(UserConfigKey.LastSaleItemList, new ArrayList());
				if (itemIdList.Count > 0) {
					foreach (System.Object tempItemId in itemIdList) {
						int itemId = int.Parse(tempItemId.ToString());
						if (itemId == 0) {
							continue;
						}
						IDressupObject dressupObject = GetProductByItemId(itemId);
						if (dressupObject == null) {
							dressupObject = GetYouCustomizationByItemId(itemId);
						}
						if (dressupObject == null && IsContestRewarditem(UnlockTypeEnum.Item, itemId)) {
							DressupViewModel.CurrentlyWornItem wornItem = new DressupViewModel.CurrentlyWornItem();
							wornItem.Item = GetItem(itemId);
							dressupObject = wornItem;
						}
						
						if (dressupObject != null && !_DailySpecialItems.ContainsKey(dressupObject.GetItemId())) {
							_DailySpecialItems.Add(dressupObject.GetItemId(), dressupObject);
						}
					}
					// Returning here bypasses the flags and config writes at the end, so reopening
					// the game on the same day does not reset them.
					return _DailySpecialItems;
				}
			}

			// The seed is the formatted date parsed as an integer, so the format must produce
			// digits only. Any run on the same date with the same candidate list draws the same
			// items.
			int intDate = int.Parse(serverDate);
			System.Random rand = new System.Random(intDate);

			// These queries are lazy and are evaluated only in the else branch further down.
			IEnumerable<IDressupObject> limitTimeProductIEnm = ProductList.Where(x => x.Value.DailyLimitedDate.ToString(dailySpecialDateFormat) == serverDate)
				.Select(x => x.Value);

			IEnumerable<IDressupObject> limitTimeYouCustomizationIEnm = YouCustomizationDict.Where(x => x.Value.DailyLimitedDate.ToString(dailySpecialDateFormat) == serverDate)
				.Select(x => x.Value);

			List<IDressupObject> dressupObjectList = new List<IDressupObject>();
			// A candidate must have a real item id and be unlocked by level. It must also be
			// visible, not yet owned, and outside mystery, quest, quest-event, special-deal/VIP
			// and VIP-level gating. It must never have had a DailyLimitedDate, which the code
			// checks by comparing against DateTime.MinValue's text.
			IEnumerable<IDressupObject> productIEnm = ProductList.Select(x => x.Value)
				.Where(x => x.ItemId > 0 && !IsMysteryItem(x.UnlockType, x.ItemId) && x.UnlockLevel <= UserData.UserLevel && !x.IsHidden && !HasUserUnlockItem(x) && x.UnlockQuestId == 0 && !IsSpecialDealOrVIPItem(UnlockTypeEnum.Item, x.ItemId) && x.QuestEventId == 0 && x.MinVipLevel == 0 && x.DailyLimitedDate.ToString().Equals(DateTime.MinValue.ToString())).ToList();

			IEnumerable<IDressupObject> youCustomizationIEnm = YouCustomizationDict.Select(x => x.Value)
				.Where(x => x.ItemId > 0 && !IsMysteryItem(x.UnlockType, x.ItemId) && x.UnlockLevel <= UserData.UserLevel && !x.IsHidden && !HasUserUnlockItem(x) && x.UnlockQuestId == 0 && !IsSpecialDealOrVIPItem(UnlockTypeEnum.Item, x.ItemId) && x.QuestEventId == 0 && x.MinVipLevel == 0 && x.DailyLimitedDate.ToString().Equals(DateTime.MinValue.ToString()));

			dressupObjectList.AddRange(productIEnm);
			dressupObjectList.AddRange(youCustomizationIEnm);

			// At most 4 picks. Each draw removes the chosen entry, so nothing repeats; with only 2
			// candidates both are taken.
			int reward = dressupObjectList.Count < 4 ? dressupObjectList.Count : 4;

			for (int i = 0; i < reward; i++) {
				int index = rand.Next(0, dressupObjectList.Count);
				if (!_DailySpecialItems.ContainsKey(dressupObjectList[index].GetItemId())) {
					_DailySpecialItems.Add(dressupObjectList[index].GetItemId(), dressupObjectList[index]);
				}
				dressupObjectList.RemoveAt(index);
			}

			// In this mode up to 4 more candidates are drawn. Each one's DailyLimitedDate is
			// stamped with DateTime.UtcNow and saved, so it is no longer undated.
			if (RandomDailyNewItemIfNoItemToday) {
				reward = dressupObjectList.Count < 4 ? dressupObjectList.Count : 4;
				for (int i = 0; i < reward; i++) {
					int index = rand.Next(0, dressupObjectList.Count);
					IDressupObject tempDresupObject = dressupObjectList[index];
					bool success = false;
					if (tempDresupObject is Product) {
						Product randomProduct = ProductList.Select(x => x.Value).Where(x => x.ProductId == tempDresupObject.GetProductId()).FirstOrDefault();
						randomProduct.DailyLimitedDate = DateTime.UtcNow;
						randomProduct.Save();
						success = true;
					} else if (tempDresupObject is YouCustomization) {
						YouCustomization youCustomization = YouCustomizationDict.Select(x => x.Value).Where(x => x.YouCustomizationId == tempDresupObject.SortId).FirstOrDefault();
						youCustomization.DailyLimitedDate = DateTime.UtcNow;
						youCustomization.Save();
						success = true;
					}
					
					// An object that is neither a Product nor a YouCustomization is not added or
					// removed, but the draw still counts toward reward.
					if (success) {
						if (!_DailySpecialItems.ContainsKey(tempDresupObject.GetItemId())) {
							_DailySpecialItems.Add(tempDresupObject.GetItemId(), tempDresupObject);
						}
						dressupObjectList.RemoveAt(index);
					}
				}
			} else {
				// Otherwise the set is topped up with every product and customization whose
				// DailyLimitedDate formats to today's server date.
				foreach (IDressupObject dressupObject in limitTimeProductIEnm) {
					if (!_DailySpecialItems.ContainsKey(dressupObject.GetItemId())) {
						_DailySpecialItems.Add(dressupObject.GetItemId(), dressupObject);
					}
				}
				
				foreach (IDressupObject dressupObject in limitTimeYouCustomizationIEnm) {
					if (!_DailySpecialItems.ContainsKey(dressupObject.GetItemId())) {
						_DailySpecialItems.Add(dressupObject.GetItemId(), dressupObject);
					}
				}
			}
			// Reached only for a newly drawn set. The panels are flagged to show, and the date and
			// item ids are stored so the restore branch above reproduces this set later today.
			IsWaitingToShowDailyPanelForToday = true;
            IsWaitingToShowDailyDressupPanelForToday = true;
			UserConfigService.Instance.SetString(UserConfigKey.LastSaleItemDate, serverDate);
			UserConfigService.Instance.SetArrayList(UserConfigKey.LastSaleItemList, new
				ArrayList(_DailySpecialItems.Select(x => x.Key).ToList()));
			return _DailySpecialItems;
		}
		set {
			_DailySpecialItems = value;
		}
	}

	/// <summary>
	/// True only for members of today's set that have never had a DailyLimitedDate, i.e. plain
	/// random picks rather than dated limited items.
	/// </summary>
	public bool IsDailyOnSaleItem(IDressupObject dressupObject)
	{
		if (DailySpecialItems == null || DailySpecialItems.Count == 0) {
			return false;
		}
		string serverDate = EvdaFen.GameTime.StartGameServerTime.ToString(dailySpecialDateFormat);
		if (IsDailyItem(dressupObject)) {
			if (dressupObject.GetDailyLimitedDate().Equals(DateTime.MinValue)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An undated item is never outdated, and neither is anything while the user is flagged as
	/// cheating. Before server time is known every dated item counts as outdated. After that, only
	/// a date that formats differently from today's server date is outdated.
	/// </summary>
	public bool IsOutDatedDailyTItem(IDressupObject dressupObject)
	{
		if (dressupObject.GetDailyLimitedDate().ToString().Equals(DateTime.MinValue.ToString())) {
			return false;
		}
		if (UserData.IsCheating) {
			return false;
		}
		if (!EvdaFen.GameTime.IsStartGameServerTimeReady) {
			return true;
		}
		string serverDate = EvdaFen.GameTime.StartGameServerTime.ToString(dailySpecialDateFormat);
		if (dressupObject.GetDailyLimitedDate().ToString(dailySpecialDateFormat).Equals(serverDate)) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Reading DailySpecialItems here may build and persist today's set if it does not exist yet.
	/// </summary>
	public bool IsDailyItem(IDressupObject dressupObject)
	{
		if (DailySpecialItems == null) {
			return false;
		}
		if (DailySpecialItems.ContainsKey(dressupObject.GetItemId())) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares formatted dates only, so any time on the server's current day matches.
	/// </summary>
	public bool IsDailyItemForToday(IDressupObject dressupObject)
	{
		if (!EvdaFen.GameTime.IsStartGameServerTimeReady) {
			return false;
		}
		string serverDate = EvdaFen.GameTime.StartGameServerTime.ToString(dailySpecialDateFormat);
		if (dressupObject.GetDailyLimitedDate().ToString(dailySpecialDateFormat) == serverDate) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Seeded by the stored date plus the item id, so an item's discount repeats while the stored
	/// value stays the same. The roll runs from CurrentMaxVIPLevelCap up to 70 and is rounded to a
	/// multiple of 5. Example: 37 gives 7.4, rounded to 7, so 35 and a result of 0.35.
	/// </summary>
	public float GetDiscountPercent(IDressupObject dressupObject)
	{
		int date = UserConfigService.Instance.GetInt(UserConfigKey.LastSaleItemDate, 0);
		System.Random rand = new System.Random(date + dressupObject.GetItemId());
		float percent = rand.Next(CurrentMaxVIPLevelCap, 71);
		percent = (int)(Math.Round(percent / 5.0, MidpointRounding.AwayFromZero) * 5);
		return percent / 100f;
	}

    /// <summary>
    /// An item with both cost fields zero is forced to cost 0. Otherwise the discount is applied
    /// and rounded: a normal cost of 1000 at 0.35 gives 650.
    /// </summary>
    public int GetDailySpecialCost(IDressupObject dressupObject, int normalCost)
	{
		if (dressupObject is Product) {
			Product tempProduct = (Product)dressupObject;
			if (tempProduct.GemDesignCost == 0 && tempProduct.DesignCost == 0) {
				normalCost = 0;
			}
		} else if (dressupObject is YouCustomization) {
			YouCustomization tempYouCustomization = (YouCustomization)dressupObject;
			if (tempYouCustomization.GemCost == 0 && tempYouCustomization.CoinCost == 0) {
				normalCost = 0;
			}
		} else if (dressupObject is Pose) {
			Pose tempPose = (Pose)dressupObject;
			if (tempPose.GemCost == 0 && tempPose.CoinCost == 0) {
				normalCost = 0;
			}
		} else if (dressupObject is Expression) {
			Expression tempExpression = (Expression)dressupObject;
			if (tempExpression.GemCost == 0 && tempExpression.CoinCost == 0) {
				normalCost = 0;
			}
		}
	    return Mathf.RoundToInt(normalCost * (1.0f - GetDiscountPercent(dressupObject)));
	}
}
