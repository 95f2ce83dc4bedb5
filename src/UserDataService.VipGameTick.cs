/*
 * Provides cached database lookups, VIP percentage adjustments, random assist rewards, key/value
 * user settings, boutique expansion lookups and a per-tick game clock. Reference tables are read
 * lazily from Connection into private fields the first time they are needed, and later lookups use
 * those cached copies. The VIP helpers scale a base value by a percentage taken from the VIP
 * config for the given level. GameTick is called with the current game time on every tick. It
 * updates GameTime, spawns customers, runs online sales, sends retention events and drives the
 * ad-offer countdowns. When a countdown reaches zero, it calls generateNextAdsOffer to fill the
 * shared AdsOfferService fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using SQLite;
using EvdaFen.Data;
using UnityExtensions;
using Cirrious.CrossCore;
using SellaZo.Services;

public partial class UserDataService: IDataAccessObject, System.ComponentModel.INotifyPropertyChanged  {
    #region UserFloorTileInventory
    /// <summary>
    /// Never returns null: a missing tile id gets a new zero-quantity row, which is persisted with
    /// Create and added to the cached list, so the next call finds it.
    /// </summary>
    public UserFloorTileInventory GetUserFloorTileInventory(int floorTileId)
	{
        UserFloorTileInventory SelectedUserFloorTileInventory = UserFloorTileInventoryList.FirstOrDefault(x=> x.FloorTileId == floorTileId);

        if (SelectedUserFloorTileInventory == null)
        {
            SelectedUserFloorTileInventory = new UserFloorTileInventory() { FloorTileId = floorTileId, Quantity = 0 };
            SelectedUserFloorTileInventory.Create();
            UserFloorTileInventoryList.Add(SelectedUserFloorTileInventory);
        }
        return SelectedUserFloorTileInventory;
    }
    private SQLite.ITableQuery<UserFloorTileInventory> GetUserFloorTileInventoryTable()
	{
		return Connection.Table<UserFloorTileInventory>();
	}
	/// <summary>
	/// Copies the whole table into memory on first access; rows written to the database by other
	/// paths afterwards are not picked up by this list.
	/// </summary>
	private IList<UserFloorTileInventory> UserFloorTileInventoryList {
		get { 
			if (_userFloorTileInventoryList == null) {
				_userFloorTileInventoryList = new List<UserFloorTileInventory>(GetUserFloorTileInventoryTable());
			}
			return _userFloorTileInventoryList;
		}
	}
	#endregion
	#region FurniturType
	/// <summary>
	/// Returns null for an unknown id; the list is loaded once and then cached.
	/// </summary>
	public FurnitureType GetFurnitureType(int furnitureTypeId)
	{
		return FurnitureTypeList.FirstOrDefault(x => x.FurnitureTypeId == furnitureTypeId);
	}
	public SQLite.ITableQuery<FurnitureType> GetFurnitureTypeTable()
	{
		return Connection.Table<FurnitureType>();
	}
	public IList<FurnitureType> FurnitureTypeList {
		get {
			if (_furnitureTypeList == null) {
				_furnitureTypeList = GetFurnitureTypeTable().ToList();
			}
			return _furnitureTypeList;
		}
	}
    #endregion
    #region Furniture

    /// <summary>
    /// The filter runs through the table query, and Min is then taken over the unlock levels of
    /// furniture sharing both the quest and the type.
    /// </summary>
    public int FurnitureMinLevel(int unlockQuestId, int furnitureTypeId)
    {
        var query = Connection.Table<Furniture>()
            .Where(x => x.UnlockQuestId == unlockQuestId
                   && x.FurnitureTypeId == furnitureTypeId);
        return query.Min(x => x.UnlockLevel);
    }
    #endregion

    #region Contest
    public ITableQuery<Contest> GetContestTable()
    {
        return Connection.Table<Contest>();
    }
    public ITableQuery<UserContest> GetUserContestTable()
    {
        return Connection.Table<UserContest>();
    }
    /// <summary>
    /// The caller supplies a complete SQL statement; the result rows are mapped onto Contest.
    /// </summary>
    public List<Contest> GetContestbyQuery(string query)
    {
        return Connection.Query<Contest>(query);
    }
    
    /// <summary>
    /// Not cached: each call queries the database and returns null when the id is absent.
    /// </summary>
    public Contest GetContest(int contestId)
    {
        return GetContestTable().Where(x => x.ContestId == contestId).FirstOrDefault();
    }
    #endregion

    #region Slot
    /// <summary>
    /// Calls GetSlot for each user slot holding the product, so only slots in the current boutique
    /// count.
    /// </summary>
    public bool HasProductInSlot(int productId)
    {
        return UserSlotList
            .Where(x => x.ProductId == productId && GetSlot(x.SlotId).BoutiqueId == GameController.Instance.CurrentBoutiqueId).Count() > 0;
    }
    #endregion

    #region VIP
    /// <summary>
    /// True only when the given config's level is strictly above the current VIP level; an equal
    /// level gives false.
    /// </summary>
    public bool IsVIPLevelReached(VIPLevelConfig config)
    {
        return config.VipLevel > CurrentVIPLevelConfig.VipLevel;
    }
    public int getVipOrderTime(int vipLevel, int originTime)
    {
        // Reduces by a percentage and rounds half away from zero, e.g. originTime 45 with
        // FasterOrderTime 10 gives 45 * 0.9 = 40.5, which becomes 41.
        int bonus = (int)Math.Round(originTime * ((100.0 - (double)GetVIPLevelConfig(vipLevel).FasterOrderTime) / 100.0), 0, MidpointRounding.AwayFromZero);
        bool isABTestEnabled = GameController.Instance.ABTestService.IsABTestEnable(ABTestGroup.NUXFirstOrderTime);
        var groupId = GameController.Instance.ABTestService.GetUserTestGroup(ABTestGroup.NUXFirstOrderTime);
        // In test group B, on first launch and within the first 120 seconds of GameTime, the VIP
        // result is replaced by a fixed 5 and firstOrderDone is set.
        if (isABTestEnabled && groupId == "B")
        {
            if (GameController.Instance.MainMenuViewModel.isFirstLaunch)
            {
                if (GameTime <= 120)
                {
                    bonus = 5;
                    firstOrderDone = true;
                }
            }
        }
        return bonus;
    }

    /// <summary>
    /// Increases by a percentage, e.g. originGem 100 with IAPCurrencyBought 10 gives 110; a value
    /// of 0 returns the input unchanged.
    /// </summary>
    public int getVipIapBonus(int vipLevel, int originGem)
    {
        int bonus = (int)Math.Round(originGem * ((100.0 + (double)GetVIPLevelConfig(vipLevel).IAPCurrencyBought) / 100.0), 0, MidpointRounding.AwayFromZero);

        return bonus;
    }

    /// <summary>
    /// Reduces by a percentage, e.g. cost 250 with DesignPrice 10 gives 225; a value of 100 makes
    /// the item free.
    /// </summary>
    public int getDesignCost(int vipLevel, int originCost)
    {
        int reducedPrice = (int)Math.Round(originCost * ((100.0 - (double)GetVIPLevelConfig(vipLevel).DesignPrice) / 100.0), 0, MidpointRounding.AwayFromZero);

        return reducedPrice;
    }

    public int getLookItemCost(int vipLevel, int originCost)
    {
        int reducedPrice = (int)Math.Round(originCost * ((100.0 - (double)GetVIPLevelConfig(vipLevel).LookItemPrices) / 100.0), 0, MidpointRounding.AwayFromZero);

        return reducedPrice;
    }

    public int cleaupCoinsBonus(int vipLevel, int originBonus)
    {
        int bonus = (int)Math.Round(originBonus * ((100.0 + (double)GetVIPLevelConfig(vipLevel).CleanupBonus) / 100.0), 0, MidpointRounding.AwayFromZero);

        return bonus;
    }

    /// <summary>
    /// Unlike the other helpers it is not rounded, e.g. 60 with FasterAssist 25 gives exactly 45.
    /// </summary>
    public float getVipAssistTime(int vipLevel, float originTime)
    {
        float bonus = (float)(originTime * ((100.0 - (double)GetVIPLevelConfig(vipLevel).FasterAssist) / 100.0));

        return bonus;
    }

    /// <summary>
    /// Rounds half away from zero, e.g. cap 5 with MoreAssist 30 gives 6.5, which becomes 7.
    /// </summary>
    public int getVipAssistCap(int vipLevel, int originCap)
    {
        int bonus = (int)Math.Round(originCap * ((100.0 + (double)GetVIPLevelConfig(vipLevel).MoreAssist) / 100.0), 0, MidpointRounding.AwayFromZero);

        return bonus;
    }

    /// <summary>
    /// Draws a float between 0 and factor * (a + b * level / 60). Because b is a float, level / 60
    /// is not truncated, e.g. level 30 with both factors 1 gives a maximum of 10 + 40 = 50. The
    /// result is at least 1, since rolls that round to 0 are raised to 1.
    /// </summary>
    public int assistCoinsBonus(OmgCharacter c)
    {
        float a = 10; //slot service a
        float b = 80;  //slot service b
        int bonus;

        // The zero multiplier makes the roll always 0, so characters on an assist task always
        // receive exactly 1 coin.
        if (c.AssistTask)
        {
            bonus = (int)Math.Round(0 * UnityEngine.Random.Range(0, c.AssistMode.OccasionRewardfactor * c.RewardFactor * (a + b * UserData.UserLevel / 60)), 0, MidpointRounding.AwayFromZero);
        }
        else
        {
            bonus = (int)Math.Round(UnityEngine.Random.Range(0, c.AssistMode.OccasionRewardfactor * c.RewardFactor * (a + b * UserData.UserLevel / 60)), 0, MidpointRounding.AwayFromZero);
        }

        if (bonus > 0)
        {
            return bonus;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// At level 60 with factors of 1 the maximum is 1.5, so rolls round to 0, 1 or 2, and 0 is then
    /// lifted to 1.
    /// </summary>
    public int assistGemBonus(OmgCharacter c)
    {
        float a = 0.3f; //slot service a
        float b = 1.2f;  //slot service b

        int bonus = (int)Math.Round(UnityEngine.Random.Range(0, c.AssistMode.OccasionRewardfactor * c.RewardFactor * (a + b * UserData.UserLevel / 60)), 0, MidpointRounding.AwayFromZero);
        if (bonus > 0)
        {
            return bonus;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Same formula as the coin reward with a = 2 and b = 10, giving a maximum of 12 at level 60
    /// when both factors are 1.
    /// </summary>
    public int assistXPBonus(OmgCharacter c)
    {
        float a = 2f; //slot service a
        float b = 10f;  //slot service b

        int bonus = (int)Math.Round(UnityEngine.Random.Range(0, c.AssistMode.OccasionRewardfactor * c.RewardFactor * (a + b * UserData.UserLevel / 60)), 0, MidpointRounding.AwayFromZero);
        if (bonus > 0)
        {
            return bonus;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Ignores OccasionRewardfactor. At level 60 with RewardFactor 1 the maximum is 0.5, so nearly
    /// every roll rounds to 0 and the method returns 1.
    /// </summary>
    public int assistTicketBonus(OmgCharacter c)
    {
        float a = 0.2f; //slot service a
        float b = 0.3f;  //slot service b

        int bonus = (int)Math.Round(UnityEngine.Random.Range(0, c.RewardFactor * 1.0f * (a + b * UserData.UserLevel / 60)), 0, MidpointRounding.AwayFromZero);
        if (bonus > 0)
        {
            return bonus;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Increases by the SoldBonus percentage, with the same rounding as the other VIP helpers.
    /// </summary>
    public int soldBonus(int vipLevel, int originBonus)
    {
        int bonus = (int)Math.Round(originBonus * ((100.0 + (double)GetVIPLevelConfig(vipLevel).SoldBonus) / 100.0), 0, MidpointRounding.AwayFromZero);

        return bonus;
    }

    /// <summary>
    /// The following discount helpers share the reduce-by-percentage pattern, each reading its own
    /// VIP config column.
    /// </summary>
    public int getTileWallPrice(int vipLevel, int originCost)
    {
        int reducedPrice = (int)Math.Round(originCost * ((100.0 - (double)GetVIPLevelConfig(vipLevel).TileWallPrices) / 100.0), 0, MidpointRounding.AwayFromZero);

        return reducedPrice;
    }

    public int getVipFurniturePrice(int vipLevel, int originCost)
    {
        int reducedPrice = (int)Math.Round(originCost * ((100.0 - (double)GetVIPLevelConfig(vipLevel).FurniturePrices) / 100.0), 0, MidpointRounding.AwayFromZero);

        return reducedPrice;
    }

    public int getVipQuestXP(int vipLevel, int originQuestXP)
    {
        int bonus = (int)Math.Round(originQuestXP * ((100.0 + (double)GetVIPLevelConfig(vipLevel).QuestReward_XP) / 100.0), 0, MidpointRounding.AwayFromZero);

        return bonus;
    }

    public int getVipUpgradeCapacityCost(int vipLevel, int originCost)
    {
        int reducedPrice = (int)Math.Round(originCost * ((100.0 - (double)GetVIPLevelConfig(vipLevel).RackTableCapacityPrices) / 100.0), 0, MidpointRounding.AwayFromZero);

        return reducedPrice;
    }
    #endregion

    #region UserConfig
    /// <summary>
    /// Returns null when there is no connection; both config accessors treat that as "nothing
    /// stored".
    /// </summary>
    public ITableQuery<UserConfig> GetUserConfigTable()
    {
        if (Connection != null)
        {
            return Connection.Table<UserConfig>();
        }
        return null;
    }

    /// <summary>
    /// A missing key and a stored empty value both give an empty string, so the caller cannot tell
    /// them apart.
    /// </summary>
    public string GetUserConfigValue(string key)
    {
        string result = string.Empty;
        var table = GetUserConfigTable();
        if (table == null)
        {
            return string.Empty;
        }
        var ucfg = table.FirstOrDefault(x => x.Key == key);
        if (ucfg != null)
        {
            result = ucfg.Value;
        }
        return result;
    }

    /// <summary>
    /// Without a connection the value is dropped silently; otherwise an existing row is updated, or
    /// a new one is created for an unknown key.
    /// </summary>
    public void SetUserConfig(string key, string value)
    {
        var table = GetUserConfigTable();
        if (table == null)
        {
            return;
        }
        var ucfg = table.FirstOrDefault(x => x.Key == key);
        if (ucfg == null)
        {
            ucfg = new UserConfig();
            ucfg.Key = key;
        }

        ucfg.Value = value;

        // Save is used both for new rows and for updated ones.
        ucfg.Save();
    }
    #endregion

    #region ExpandBoutique
    private SQLite.ITableQuery<ExpandBoutique> GetExpandBoutiqueTable()
    {
        return Connection.Table<ExpandBoutique>();
    }
    /// <summary>
    /// Keyed by ExpandBoutiqueId, so a duplicate id in the table makes ToDictionary throw during
    /// the first load. The profiler scope only wraps that first load.
    /// </summary>
    public IDictionary<int, ExpandBoutique> ExpandBoutiqueList
    {
        get
        {
            if (_ExpandBoutiqueList == null)
            {
                using (new UnityAutoProfiler("BD-Expand boutique list", true))
                {
                    _ExpandBoutiqueList = (GetExpandBoutiqueTable())
                        .ToDictionary(x => x.ExpandBoutiqueId, x => x);
                }
            }
            return _ExpandBoutiqueList;
        }
    }

    /// <summary>
    /// Ordered by ascending level, so Last gives the highest level; HasNextExpandBoutiqueLevel and
    /// GetMaxLevelBoutiqueByBoutiqueId depend on this order.
    /// </summary>
    public List<ExpandBoutique> GetExpandBoutiqueByBoutiqueId(int boutiqueId)
    {
        var query = ExpandBoutiqueList.
            Select(x => x.Value)
            .Where(x => x.BoutiqueId == boutiqueId)
            .OrderBy(x => x.BoutiqueLevel);
        return query.ToList();
    }

    /// <summary>
    /// When nothing matches, FirstOrDefault yields a default key/value pair rather than null, and
    /// the method then returns null.
    /// </summary>
    public ExpandBoutique GetExpandBoutique(int boutiqueId, int boutiqueLevel)
    {
        var result = ExpandBoutiqueList
            .Where(x => x.Value.BoutiqueId == boutiqueId && x.Value.BoutiqueLevel == boutiqueLevel)
            .FirstOrDefault();

        if (!result.IsTNull())
        {
            return result.Value;
        }
        return null;
    }

    /// <summary>
    /// False when the boutique has no expansion rows or its current level equals the highest one.
    /// For example, with levels 1 to 3, current level 2 gives true and 3 gives false.
    /// GetUserBoutiqueByBoutiqueId must return a user boutique, because its level is read.
    /// </summary>
    public bool HasNextExpandBoutiqueLevel(int boutiqueId)
    {
        var currentBoutique = GetUserBoutiqueByBoutiqueId(boutiqueId);
        var expandBoutiqueList = GetExpandBoutiqueByBoutiqueId(boutiqueId);
        if (expandBoutiqueList == null || expandBoutiqueList.Count == 0)
        {
            return false;
        }
        var maxBoutiqueLevel = expandBoutiqueList.Last().BoutiqueLevel;
        if (maxBoutiqueLevel == currentBoutique.BoutiqueLevel)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Looks for exactly current level + 1, so a gap in the level numbers yields null even when
    /// higher levels exist.
    /// </summary>
    public ExpandBoutique GetNextLevelBoutiqueByBoutiqueId(int boutiqueId)
    {
        ExpandBoutique result = null;
        if (HasNextExpandBoutiqueLevel(boutiqueId))
        {
            var ub = GetUserBoutiqueByBoutiqueId(boutiqueId);
            var ExpandBoutiqueList = GetExpandBoutiqueByBoutiqueId(boutiqueId);
            result = ExpandBoutiqueList.Where(x => x.BoutiqueLevel == ub.BoutiqueLevel + 1).FirstOrDefault();
        }

        return result;
    }

    /// <summary>
    /// Null when the boutique has no expansion rows.
    /// </summary>
    public ExpandBoutique GetMaxLevelBoutiqueByBoutiqueId(int boutiqueId)
    {
        ExpandBoutique result = null;
        var ExpandBoutiqueList = GetExpandBoutiqueByBoutiqueId(boutiqueId);
        result = ExpandBoutiqueList.LastOrDefault();

        return result;
    }

    /// <summary>
    /// Unlocked once the user level is at least UnlockLevel; a null entry counts as locked.
    /// </summary>
    public bool HasExpandBoutiqueUnlocked(ExpandBoutique eb)
    {
        if (eb == null)
        {
            return false;
        }
        if (UserData.UserLevel >= eb.UnlockLevel)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region CountryCodeBundle
    /// <summary>
    /// Falls back to 15 for countries missing from the table; the table is queried on every call.
    /// </summary>
    public int GetCountryCodeBundleLevel(string countryCode)
    {
        int result = 15;
        var selectedCCBL = Connection.Table<CountryBundleLevel>().Where(x => x.CountryCode == countryCode).FirstOrDefault();
        if (selectedCCBL != null)
        {
            result = selectedCCBL.BundleLevelAhead;
        }
        return result;
    }

    #endregion

    #region GameTime
    /// <summary>
    /// Set only by GameTick; getVipOrderTime reads it to detect the first 120 seconds.
    /// </summary>
    public float GameTime { get; private set; }

    /// <summary>
    /// Seconds between spawns, e.g. 4 customers per minute gives 15. A rate of 0 gives an infinite
    /// interval under float division, so no further customer spawns.
    /// </summary>
    private float _getSpawnInterval()
    {
        float customersPerMinute = GetLevelConfig(UserData.UserLevel).CustomersPerMinute;
        return 60 / customersPerMinute;
    }

    public float GetOnlineSellTimeInterval()
    {
        return 3 * 60; //every three minutes
    }
    public bool IsInitedGameTime { get; private set; }
    /// <summary>
    /// Order matters: GameTime is set first so that every later step uses the new value. The init
    /// flag is captured before it is set, so steps on the very first tick can tell it apart.
    /// </summary>
    public void GameTick(float currentGameTime)
    {
        bool original = IsInitedGameTime;
        this.GameTime = currentGameTime;
        if (!original)
        {
            GameController.Instance.Log("Inited GameTime: " + GameTime);
            IsInitedGameTime = true;
        }

        if (!IsSpawningCustomer)
        {
            // The first customer spawns at once. After that, a new one spawns when the interval
            // plus the extra timer has passed, e.g. 15 + 5 means 20 seconds after the last spawn.
            if (!LastCustomerSpawnTime.HasValue || GameTime - LastCustomerSpawnTime >= _getSpawnInterval() + GameController.Instance.SpwanCustomerExtraTimer)
            {
                IsSpawningCustomer = true;
                GameController.Instance.AddCustomer();
                LastCustomerSpawnTime = GameTime;
                IsSpawningCustomer = false;
            }
        }
        // On the first tick the sale timestamp is only recorded, so the first OnlineRemoveAsset
        // call happens one full interval of 180 seconds later.
        if (!LastOnlineSellTime.HasValue || GameTime - LastOnlineSellTime >= this.GetOnlineSellTimeInterval())
        {
            this.LastOnlineSellTime = GameTime; //set first for thread safe, may be not thread safe
            if (original)
            {
                GameController.Instance.FurnitureService.OnlineRemoveAsset(this.GetOnlineSellTimeInterval());
            }
        }

        // Retention events are sent only during the first 1200 seconds of GameTime, at most once
        // per 60 seconds.
        int leastPayTime = 20 * 60; //平均付费时间
        int statInterval = 1 * 60;  //多久打一次阶段性点
        if (GameTime <= leastPayTime)
        {
            if (!LastNUXStatSendTime.HasValue || GameTime - LastNUXStatSendTime.Value >= statInterval)
            {
                LastNUXStatSendTime = GameTime;
                // The time is truncated before division, e.g. GameTime 125.7 gives 125 / 60 = 2,
                // so the event is numbered 2.
                int customEventNum = (int)GameTime / statInterval;
                TenjinService.SendEvent("NUXStilalive_" + customEventNum, 1);
                Mvx.Resolve<StatisticsService>().LogNUXStillAlive(customEventNum);
            }
        }

        //发一次消息刷新一次booster提示
        UpdateBoosterTimer();
        //AD Offer

        //1.using adsoffer feature or not
        if (!GameController.Instance.AdsOfferService.EnabledAdsOffer)
        {
            // Both ad timers drop by 1 per tick rather than by elapsed seconds.
            if (GameController.Instance.MainMenuViewModel != null)
            {
                //2.if you have see next ad offer view, time is 0
                if (GameController.Instance.MainMenuViewModel.NextAdsOfferRemainingGameTime == 0)
                {
                    //3.and you don't generatingadoffer
                    if (!GameController.Instance.AdsOfferService.GeneratingAdsOffer)
                    {
                        // A failed generation leaves the countdown at 0, so generation is retried
                        // on the next tick.
                        var generateResult = generateNextAdsOffer();
                        //if generate ads offer valid,reset ads offer's remaining time
                        if (generateResult)
                        {
                            // AdsOfferTimeInterval was just set by generateNextAdsOffer, so the
                            // new offer's own show-up interval, multiplied by
                            // CurrentMaxVIPLevelCap, sets the wait before the next one.
                            GameController.Instance.MainMenuViewModel.NextAdsOfferRemainingGameTime = GameController.Instance.AdsOfferService.AdsOfferTimeInterval * CurrentMaxVIPLevelCap;
                            GameController.Instance.MainMenuViewModel.HasAdsOffer();
                        }
                    }
                }
                else
                {
                    GameController.Instance.MainMenuViewModel.NextAdsOfferRemainingGameTime -= 1;
                }
            }
        }
        else
        {
            // At zero the offer is reset and its panel closed, unless a reward is being fetched;
            // in that case nothing happens until GettingAdsReward clears.
            if (!GameController.Instance.AdsOfferService.GettingAdsReward && GameController.Instance.MainMenuViewModel.AdsOfferRemainingGameTime == 0)
            {
                //timer out force to quit ads offer view
                GameController.Instance.AdsOfferService.ResetOffer();
                if (GameController.Instance.CurrentAdsOfferPanelViewModel != null)
                {
                    GameController.Instance.CurrentAdsOfferPanelViewModel.ForceQuit();
                }
            }
            else if (GameController.Instance.MainMenuViewModel.AdsOfferRemainingGameTime > 0)
            {
                GameController.Instance.MainMenuViewModel.AdsOfferRemainingGameTime -= 1;
            }
        }
    }

    /// <summary>
    /// Picks an offer type by weight, with the dictionary values read as ascending cumulative
    /// thresholds. The last value is the maximum, and the first entry whose threshold is at least
    /// the roll wins. For example, with thresholds 30, 60 and 100 for keys 1, 2 and 4, a roll of 45
    /// selects key 2. It returns false when no offer could be built.
    /// </summary>
    private bool generateNextAdsOffer()
    {
        //1.generate next ads offer
        //1.1 order the AdOfferTypeRate by random rate
        AdOfferTypeRandomRateDict.OrderBy(x => x.Value);
        var count = AdOfferTypeRandomRateDict.Count();
        if (count > 0)
        {
            //1.2 calculate the random rate max number
            var maxRate = AdOfferTypeRandomRateDict.ElementAt(count - 1).Value;
            //1.3 random a number
            var random = new System.Random();
            // The upper bound of Next is exclusive, so the roll falls between 1 and maxRate
            // inclusive. A new Random is seeded on each call.
            var randomNumber = random.Next(1, maxRate + 1);

            //1.4 test which offertype is selected
            bool hasFound = false;
            int index = 0;
            while (!hasFound)
            {
                if (randomNumber <= AdOfferTypeRandomRateDict.ElementAt(index).Value)
                {
                    hasFound = true;
                    break;
                }
                else
                {
                    index++;
                }
            }
            var selectedAdOfferTypeKV = AdOfferTypeRandomRateDict.ElementAt(index);
            var nextAdOfferTypeId = selectedAdOfferTypeKV.Key;
            //2.assign properties to current adoffer service instance
            #region offer type
            switch (nextAdOfferTypeId)
            {
                // Only the currency offers (2, 3 and 4) set a reward type and amount. A zero
                // amount abandons the offer before the interval and description fields are
                // written.
                case 1:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.SpeedupSlot;
                    break;
                case 2:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.Gems;
                    GameController.Instance.AdsOfferService.RewardType = AdsOfferService.CurrencyRewardType.Gems;
                    GameController.Instance.AdsOfferService.RewardAmount = generateNextOfferRewardAmount(nextAdOfferTypeId);
                    if (GameController.Instance.AdsOfferService.RewardAmount == 0)
                    {
                        //if the reward value is zero, skip this ads offer
                        return false;
                    }
                    break;
                case 3:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.Tickets;
                    GameController.Instance.AdsOfferService.RewardType = AdsOfferService.CurrencyRewardType.Tickets;
                    GameController.Instance.AdsOfferService.RewardAmount = generateNextOfferRewardAmount(nextAdOfferTypeId);
                    if (GameController.Instance.AdsOfferService.RewardAmount == 0)
                    {
                        //if the reward value is zero, skip this ads offer
                        return false;
                    }
                    break;
                case 4:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.Cash;
                    GameController.Instance.AdsOfferService.RewardType = AdsOfferService.CurrencyRewardType.Cash;
                    GameController.Instance.AdsOfferService.RewardAmount = generateNextOfferRewardAmount(nextAdOfferTypeId);
                    if (GameController.Instance.AdsOfferService.RewardAmount == 0)
                    {
                        //if the reward value is zero, skip this ads offer
                        return false;
                    }
                    break;
                case 5:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.BoostUpTips;
                    break;
                case 6:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.BoostUpSale;
                    break;
                case 7:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.ProfitIncrease;
                    break;
                case 8:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.SpecialDiscount;
                    break;
                // Unknown type ids fall back to SpeedupSlot.
                default:
                    GameController.Instance.AdsOfferService.NextOfferType = AdsOfferService.OfferType.SpeedupSlot;
                    break;
            }
            #endregion
            #region offer title,description,showup/duration time
            AdsOfferType aot;
            // If the id has no AdsOfferType entry, aot stays null, and the first member access
            // below throws into the catch, which returns false.
            AdOfferTypeDict.TryGetValue(nextAdOfferTypeId, out aot);
            //2.1 assign name
            try
            {
                //2.2 assign description 
                //it should use AdsOfferType's description
                GameController.Instance.AdsOfferService.RewardName = aot.Name;
                // These values are read back by GameTick, when it resets the next-offer countdown
                // and the offer display time.
                GameController.Instance.AdsOfferService.AdsOfferTimeInterval = aot.ShowUpInterval;                
                GameController.Instance.AdsOfferService.AdsOfferShowDuration = aot.ShowUpDuration;
                //if ads offer's description already contains description,incorporate these two descriptions in new description
                if (!aot.Description.Contains("{0}"))
                    GameController.Instance.AdsOfferService.Description = aot.Description;
                else
                {
                    //else assign a new description
                    var description = aot.Description;
                    // Inserts the reward amount, e.g. "Get {0} gems" with an amount of 20 becomes
                    // "Get 20 gems".
                    description = description.Replace("{0}", GameController.Instance.AdsOfferService.RewardAmount.ToString());
                    GameController.Instance.AdsOfferService.Description = description;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            } 
            #endregion
        }
        else
        {
            //can't generate next ads offer, because AdOfferTypeRate's count is zero.
            return false;
        }
    }
    #endregion
}
