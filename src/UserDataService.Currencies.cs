/*
 * Tracks a player's progress and currencies and serves game settings tables that are cached from
 * the local SQLite database. Experience, VIP points, coins, gems, keys and tickets are changed on
 * the shared UserData record. Each change is saved and reported to Tenjin, and coin, gem and VIP
 * changes are also written to a transaction file log. EarnXp can carry over into several level-ups
 * at once, and each level-up goes back through EarnCoin and EarnGem for its rewards. Level, VIP,
 * category, brand, furniture-limit, rush-slot and floor-tile settings are read from their tables
 * on first access, kept in memory and never reloaded.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using EvdaFen.Data;
using SellaZo.Models.DB;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.CrossCore;
using SellaZo;
using SellaZo.Services;

public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged
{
    #region VIP

    /// <summary>
    /// RequireXp is the experience needed to leave a level, so the loop keeps levelling up while
    /// the balance covers it. For example, at level 3 with RequireXp 100 and 80 XP, earning 250
    /// gives 330. That leaves 230 at level 4, and if level 4 needs 150, it leaves 80 at level 5. A
    /// config must exist for the user's current level, because currentLevel.RequireXp is read
    /// before any null check.
    /// </summary>
    public void EarnXp(int amount)
    {
        UserData.UserXp += amount;
        var currentLevel = this.GetLevelConfig(UserData.UserLevel);
        while (UserData.UserXp >= currentLevel.RequireXp)
        {
            // Kept so the timing and analytics calls below can name the level that was just left.
            var originalUserLevel = UserData.UserLevel;

            var nextLevel = this.GetLevelConfig(UserData.UserLevel + 1);
            // Stops at the last configured level or at CurrentMaxLevelCap, and holds XP at the
            // full requirement instead of carrying over.
            if(nextLevel == null || UserData.UserLevel == CurrentMaxLevelCap)
            {
                //為了Exp progress bar不要歸0.
                UserData.UserXp = currentLevel.RequireXp;
                break;
            }

            // Only the leftover after paying for the current level carries into the next one.
            UserData.UserXp -= currentLevel.RequireXp;

            var userLevel = ++UserData.UserLevel;
            if(userLevel == 71)
            {
                //避免最後一個nextlevel錯誤
                UserData.UserXp = 1;
            }
            
            // Rewards go through EarnCoin, which adds to the balance, counts profit, saves and
            // writes its own Tenjin event and coin log. The statistics and Google Analytics calls
            // here are logged in addition to that.
            if(nextLevel.RewardCoin > 0 )
            {
                EarnCoin(nextLevel.RewardCoin, TransactionPlace.LEVEL_UP);
				Mvx.Resolve<StatisticsService>().LogTransaction(
					global::SellaZo.Services.StatisticsService.TransactionType.coins_in,
					global::SellaZo.Services.StatisticsService.TransactionSubType.level_up,
					global::SellaZo.Services.StatisticsService.TransactionSubSubType.none,
					nextLevel.RewardCoin
					);

				SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("LevelUp", UserData.UserLevel, nextLevel.RewardCoin);
            }
            
            if(nextLevel.RewardGem > 0 )
            {
                EarnGem(nextLevel.RewardGem, TransactionPlace.LEVEL_UP);
				Mvx.Resolve<StatisticsService>().LogTransaction(
					global::SellaZo.Services.StatisticsService.TransactionType.gems_in,
					global::SellaZo.Services.StatisticsService.TransactionSubType.level_up,
					global::SellaZo.Services.StatisticsService.TransactionSubSubType.none,
					nextLevel.RewardGem                     
					);

				SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogEconomyGemInEvent("LevelUp", UserData.UserLevel, nextLevel.RewardGem);
            }
            
            // Unlock new slots
            CreateUserSlotsByLevel(UserData.UserLevel);
            Mvx.Resolve<StatisticsService>().LogLevelUp();

            // The next pass of the loop compares against the requirement of the new level.
            currentLevel = GetLevelConfig(UserData.UserLevel);

            // Closes the timing interval for the level that was left, and the block below opens
            // one for the new level with the same GameTime clock.
            SellaZo.Services.OmgGoogleAnalyticsService.Instance.FinishTimingInterval(string.Format("Level_{0}", originalUserLevel), GameTime);

            if (nextLevel != null)
            {
                global::GameController.Instance.OmgGooglePlayGameServices.UnlockLevelUpAchievement(userLevel);
                global::SellaZo.Services.OmgGoogleAnalyticsService.Instance.StartTimingInterval(string.Format("Level_{0}", nextLevel.UserLevel), GameTime);
            }

            // The new level is pushed to the DynamoDB profile as a string on every level-up, not
            // once at the end.
            DynamoDBService.MyUserProfile.user_level = userLevel.ToString();
            DynamoDBService.UpdateUserLevel();

            SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogTimingInterval("LevelUp", string.Format("Level_{0}", originalUserLevel), string.Format("Level_{0}", originalUserLevel));
            SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogRetentionModel("Level_Reach");
        }

        // One final save covers the XP change. Each reward call has already saved on its own.
        UserData.Save();
    }

    /// <summary>
    /// The VIP level only ever rises here. It changes when the tier derived from the new point
    /// total is above the stored one, so a negative amount lowers the points but not the tier.
    /// </summary>
    public void EarnVIP_Pt(int amount, TransactionPlace transactionPlace = TransactionPlace.IAP)
    {
        UserData.UserVIP_Pt += amount;

        var vipLevelConfig = GetVIP_LevelConfigByPoint(UserData.UserVIP_Pt);

        if (vipLevelConfig.VipLevel > CurrentVIPLevelConfig.VipLevel)
        {
            UserData.UserVIP_Level = vipLevelConfig.VipLevel;

            SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogRetentionModel("VIP_Reach");
            SellaZo.Services.OmgGoogleAnalyticsService.Instance.LogEventLevel("VIP_Levelup", "VIP_LEVEL_" + vipLevelConfig.VipLevel);
            TenjinService.SendEvent("VIP_Levelup", UserData.UserVIP_Level);
        }

        // Runs after the tier update so the key cap reads the new tier's extra keys.
        UpdateUserMaxKeys();

        // VIP content unlocking is skipped until IsInitVipComplete is set. Points are still saved
        // either way.
        if (IsInitVipComplete)
        {
            CheckAndUnlockVIPContents();
        }
        UserData.Save();

        // Only positive amounts are logged. The CSV record holds the amount, the place, the new
        // point total and the VIP level.
        if(amount > 0)
        {
            AppDelegate.VipPointLog.LogToTransactionFile(
                string.Join(",",
                amount.ToString(),
                transactionPlace.ToString(),
                UserData.UserVIP_Pt.ToString(),
                CurrentVIPLevelConfig.VipLevel.ToString()), 
                true
            );
        }
    }

    public void UpdateUserMaxKeys()
    {
        // The cap is recomputed but the current key count is not trimmed to it. EarnKey clamps
        // only when keys are added.
        UserData.UserMaxKey = BASE_MAX_KEY + CurrentVIPLevelConfig.UserExtraMaxKeys;
    }

    #endregion

    /// <summary>
    /// Unlike BuyCoin, this also adds to UserStatLogger.TotalProfitCoins, so earned coins count as
    /// profit and bought coins do not. The Tenjin event name holds the place name and level, for
    /// example coin_in_LEVEL_UP_lv5.
    /// </summary>
    public void EarnCoin(int amount, TransactionPlace tp = TransactionPlace.NONE)
    {
        UserData.UserCoin += amount;
        UserStatLogger.TotalProfitCoins += amount;

        UserData.Save();

        TenjinService.SendEvent("coin_in_" + tp + "_lv" + UserData.UserLevel, amount);

        // The transaction record is coin,in,amount,place,new balance.
        AppDelegate.CoinLog.LogToTransactionFile(
                string.Join(",",
                "coin",
                "in",
                amount.ToString(),
                tp.ToString(),
                UserData.UserCoin.ToString()), 
                true
            );
    }

    /// <summary>
    /// Works like EarnCoin but for gems: it adds to TotalProfitGem, and BuyGem does not.
    /// </summary>
    public void EarnGem(int amount, TransactionPlace tp = TransactionPlace.NONE)
    {
        UserData.UserGem += amount;
        UserStatLogger.TotalProfitGem += amount;

        UserData.Save();

        TenjinService.SendEvent("gem_in_" + tp + "_lv" + UserData.UserLevel, amount);

        AppDelegate.GemLog.LogToTransactionFile(
                string.Join(",",
                "gem",
                "in",
                amount.ToString(),
                tp.ToString(),
                UserData.UserGem.ToString()), 
                true
            );
    }

    /// <summary>
    /// Same balance change, save, Tenjin event and log record as EarnCoin, but without the profit
    /// statistic.
    /// </summary>
    public void BuyCoin(int amount, TransactionPlace tp = TransactionPlace.NONE)
    {
        UserData.UserCoin += amount;

        UserData.Save();

        TenjinService.SendEvent("coin_in_" + tp + "_lv" + UserData.UserLevel, amount);

        AppDelegate.CoinLog.LogToTransactionFile(
                string.Join(",",
                "coin",
                "in",
                amount.ToString(),
                tp.ToString(),
                UserData.UserCoin.ToString()),
                true
            );
    }

    /// <summary>
    /// Same as EarnGem without adding to TotalProfitGem.
    /// </summary>
    public void BuyGem(int amount, TransactionPlace tp = TransactionPlace.NONE)
    {
        UserData.UserGem += amount;

        UserData.Save();

        TenjinService.SendEvent("gem_in_" + tp + "_lv" + UserData.UserLevel, amount);

        AppDelegate.GemLog.LogToTransactionFile(
                string.Join(",",
                "gem",
                "in",
                amount.ToString(),
                tp.ToString(),
                UserData.UserGem.ToString()),
                true
            );
    }

    /// <summary>
    /// The balance is not checked or clamped here, unlike SpendKey and SpendTicket. CanSpendCoin is
    /// the check available before calling.
    /// </summary>
    public void SpendCoin(int amount , TransactionPlace tp = TransactionPlace.NONE , string meta = "")
    {
        UserData.UserCoin -= amount;

        UserData.Save();

        // A non-empty meta is added to the event name after an underscore, so different uses in
        // the same place are reported under separate names.
        if (meta == string.Empty)
        {
            TenjinService.SendEvent("coin_out_" + tp + "_lv" + UserData.UserLevel, amount);
        }
        else
        {
            TenjinService.SendEvent("coin_out_" + tp + "_lv" + UserData.UserLevel + "_" + meta, amount);
        }

        AppDelegate.CoinLog.LogToTransactionFile(
                string.Join(",",
                "coin",
                "out",
                amount.ToString(),
                tp.ToString(),
                UserData.UserCoin.ToString()),
                true
            );
    }

    /// <summary>
    /// Works like SpendCoin but for gems, with no balance check or clamp. CanSpendGem is the
    /// matching check.
    /// </summary>
    public void SpendGem(int amount, TransactionPlace tp = TransactionPlace.NONE, string meta = "")
    {
        UserData.UserGem -= amount;

        UserData.Save();

        if (meta == string.Empty)
        {
            TenjinService.SendEvent("gem_out_" + tp + "_lv" + UserData.UserLevel, amount);
        }
        else
        {
            TenjinService.SendEvent("gem_out_" + tp + "_lv" + UserData.UserLevel + "_" + meta, amount);
        }

        AppDelegate.GemLog.LogToTransactionFile(
                string.Join(",",
                "gem",
                "out",
                amount.ToString(),
                tp.ToString(),
                UserData.UserGem.ToString()),
                true
            );
    }

    /// <summary>
    /// Spending exactly the whole balance is allowed. A negative amount always passes.
    /// </summary>
    public bool CanSpendCoin(int amount)
    {
        return amount <= UserData.UserCoin;
    }

    public bool CanSpendGem(int amount)
    {
        return amount <= UserData.UserGem;
    }

    public bool CanSpendKey(int amount)
    {
        return amount <= UserData.UserKey;
    }

    public bool CanSpendTicket(int amount)
    {
        return amount <= UserData.UserTicket;
    }

    /// <summary>
    /// Clamps at zero and saves, with no analytics event or transaction log.
    /// </summary>
    public void SpendKey(int amount)
    {
        UserData.UserKey -= amount;
        if (UserData.UserKey < 0)
        {
            UserData.UserKey = 0;
        }

        UserData.Save();
    }

    /// <summary>
    /// Clamps to UserMaxKey. For example, with a cap of 5 and 4 keys, earning 3 leaves 5.
    /// </summary>
    public void EarnKey(int amount)
    {
        UserData.UserKey += amount;
        if (UserData.UserKey > UserData.UserMaxKey)
        {
            UserData.UserKey = UserData.UserMaxKey;
        }

        UserData.Save();
    }

    /// <summary>
    /// Tickets have no upper bound and no transaction log, only the Tenjin event.
    /// </summary>
    public void EarnTicket(int amount, TransactionPlace tp = TransactionPlace.NONE)
    {
        UserData.UserTicket += amount;

        UserData.Save();

        TenjinService.SendEvent("ticket_in_" + tp + "_lv" + UserData.UserLevel, amount);
    }

    /// <summary>
    /// Clamps at zero, but the Tenjin event reports the requested amount, not the number actually
    /// removed.
    /// </summary>
    public void SpendTicket(int amount , TransactionPlace tp = TransactionPlace.NONE)
    {
        UserData.UserTicket -= amount;
        if (UserData.UserTicket < 0)
        {
            UserData.UserTicket = 0;
        }

        UserData.Save();

        TenjinService.SendEvent("ticket_out_" + tp + "_lv" + UserData.UserLevel, amount);
    }

    #region sorting param

    public SortParm SortingParm
    {
        get
        {
            return _SortingParm;
        }

        // Every assignment raises PropertyChanged, even when the value is unchanged, so bound
        // views refresh each time.
        set
        {
            _SortingParm = value; this.RaisePropertyChanged(() => SortingParm, PropertyChanged);
        }
    }

    public FilterParm DressupFilterParm
    {
        get
        {
            return _DressupFilterParm;
        }

        set
        {
            _DressupFilterParm = value; this.RaisePropertyChanged(() => DressupFilterParm, PropertyChanged);
        }
    }

    public FilterParm OrderFilterParm
    {
        get
        {
            return _OrderFilterParm;
        }

        set
        {
            _OrderFilterParm = value; this.RaisePropertyChanged(() => OrderFilterParm, PropertyChanged);
        }
    }

    public FilterParm DecoFilterParm
    {
        get
        {
            return _DecoFilterParm;
        }

        set
        {
            _DecoFilterParm = value; this.RaisePropertyChanged(() => DecoFilterParm, PropertyChanged);
        }
    }

    #endregion

    public LevelConfig CurrentLevelConfig
    {
        get
        {
            // Looked up again on each read, so it follows UserLevel changes. It is null when the
            // level has no config.
            return GetLevelConfig(UserData.UserLevel);
        }
    }

    public VIPLevelConfig CurrentVIPLevelConfig
    {
        get
        {
            // Goes through GetVIPLevelConfig, so a level above the table falls back to the highest
            // configured tier.
            return GetVIPLevelConfig(UserData.UserVIP_Level);
        }
    }

    public LevelConfig GetLevelConfig(int userLevel)
    {
        // Linear search of the cached list. The first match wins, and null is returned when the
        // level is missing.
        return LevelConfigList.FirstOrDefault(x => x.UserLevel == userLevel);
    }

    public VIPLevelConfig GetVIPLevelConfig(int userVIPLevel)
    {
        var vipLevelConfig = VIPLevelConfigList.FirstOrDefault(x => x.VipLevel == userVIPLevel);

        // Only positive levels fall back to the highest VipLevel. A missing level 0 returns null,
        // or when the table is empty.
        if (vipLevelConfig == null && userVIPLevel > 0)
        {
            vipLevelConfig = VIPLevelConfigList.OrderBy(x => x.VipLevel).LastOrDefault();
        }

        return vipLevelConfig;
    }

    /// <summary>
    /// Walks the unlocked tiers in ascending RequirePoints and moves to a tier when the points
    /// reach the previous tier's RequirePoints. For example, with tiers 0, 1 and 2 needing 100, 500
    /// and 2000, a total of 600 passes 100 and 500 and gives tier 2. The highest tier's own
    /// RequirePoints is never checked, and tier 0 is returned when nothing is passed.
    /// </summary>
    public VIPLevelConfig GetVIP_LevelConfigByPoint(int userVIPPoint)
    {
        var defaultLevel = GetVIPLevelConfig(0);

        VIPLevelConfig nextVipLevel = null;

        foreach (var vipLevelConfig in VIPLevelConfigList.Where(x => x.Unlocked == true).OrderBy(x => x.RequirePoints))
        {
            if (nextVipLevel != null)
            {
                if (userVIPPoint >= nextVipLevel.RequirePoints)
                {
                    defaultLevel = vipLevelConfig;
                }
            }

            nextVipLevel = vipLevelConfig;
        }

        return defaultLevel;
    }

    #region LevelConfig

    private ITableQuery<LevelConfig> GetLevelConfigTable()
    {
        return Connection.Table<LevelConfig>();
    }

    private ITableQuery<VIPLevelConfig> GetVIP_LevelConfigTable()
    {
        return Connection.Table<VIPLevelConfig>();
    }

    public IList<LevelConfig> LevelConfigList
    {
        get
        {
            // Loaded from the database on first access and kept. Later changes to the table are
            // not seen.
            if (_LevelConfigList == null)
            {
                _LevelConfigList = new List<LevelConfig>(GetLevelConfigTable());
            }

            return _LevelConfigList;
        }
    }

    public IList<VIPLevelConfig> VIPLevelConfigList
    {
        get
        {
            if (_VIP_LevelConfigList == null)
            {
                _VIP_LevelConfigList = new List<VIPLevelConfig>(GetVIP_LevelConfigTable());
            }

            return _VIP_LevelConfigList;
        }
    }

    #endregion

    #region MetaCategory

    private ITableQuery<MetaCategory> GetMetaCategoryTable()
    {
        return Connection.Table<MetaCategory>();
    }

    public MetaCategory GetMetaCategory(int metaCategoryId)
    {
        MetaCategory metaCategory;
        if (MetaCategoryList.TryGetValue(metaCategoryId, out metaCategory))
        {
            return metaCategory;
        }
        else
        {
            return null;
        }
    }

    public IDictionary<int, MetaCategory> MetaCategoryList
    {
        get
        {
            if (_MetaCategoryList == null)
            {
                // ToDictionary throws on a duplicate MetaCategoryId. Lookups go by key, so the
                // ordering does not affect GetMetaCategory.
                _MetaCategoryList = GetMetaCategoryTable().OrderBy(x => x.MetaCategoryId).ToDictionary(x => x.MetaCategoryId);
            }

            return _MetaCategoryList;
        }
    }

    #endregion

    #region Category

    private ITableQuery<Category> GetCategoryTable()
    {
        return Connection.Table<Category>();
    }

    public Category GetCategory(int categoryId)
    {
        Category category;
        if (CategoryList.TryGetValue(categoryId, out category))
        {
            return category;
        }
        else
        {
            return null;
        }
    }

    public IDictionary<int, Category> CategoryList
    {
        get
        {
            if (_CategoryList == null)
            {
                // The profiler scope covers only the first load, because later reads return the
                // cached dictionary.
                using (new UnityAutoProfiler("DB-CataegoryList"))
                {
                    // Keyed by CategoryId. Duplicate ids throw during this first load.
                    _CategoryList = GetCategoryTable().OrderBy(x => x.Order).ToDictionary(x => x.CategoryId);
                }
            }

            return _CategoryList;
        }
    }

    #endregion

    #region SlideBG

    private ITableQuery<SlideBG> GetSlideBGTable()
    {
        return Connection.Table<SlideBG>();
    }

    public SlideBG GetSlideBG(int slideBGId)
    {
        SlideBG slideBG = null;
        if (SlideBGList.TryGetValue(slideBGId, out slideBG))
        {
            return slideBG;
        }
        else
        {
            return null;
        }
    }

    public IDictionary<int, SlideBG> SlideBGList
    {
        get
        {
            if (_SlideBGList == null)
            {
                _SlideBGList = GetSlideBGTable().ToDictionary(x => x.SlideBGId);
            }

            return _SlideBGList;
        }
    }

    #endregion

    #region Brand
    private ITableQuery<Brand> GetBrandTable()
    {
        // The ordering is applied in the query, so BrandList, and therefore the first-match search
        // in GetBrand, follows Order.
        return Connection.Table<Brand>().OrderBy(x => x.Order);
    }

    public Brand GetBrand(int brandId)
    {
        return BrandList.Where(x => x.BrandId == brandId).FirstOrDefault();
    }

    public IList<Brand> BrandList
    {
        get
        {
            if (_BrandList == null)
            {
                _BrandList = new List<Brand>(GetBrandTable());
            }

            return _BrandList;
        }
    }

    #endregion

	#region Manufacturer
	private ITableQuery<Manufacturer> GetManufacturerTable()
	{
		return Connection.Table<Manufacturer>();
	}

	public Manufacturer GetManufacturer(int manufacturerId)
	{
		return ManufacturerList.Where(x => x.ManufacturerId == manufacturerId).FirstOrDefault();
	}

	public IList<Manufacturer> ManufacturerList
	{
		get
		{
			if (_manufacturerList == null)
			{
				_manufacturerList = new List<Manufacturer>(GetManufacturerTable());
			}

			return _manufacturerList;
		}
	}
	#endregion

    #region FurnitureLevelLimit

    public FurnitureLevelLimit GetFurnitureLevelLimit(Furniture furniture)
    {
        return GetFurnitureLevelLimit(furniture, UserData.UserLevel);
    }

    /// <summary>
    /// Uses the row for this furniture at exactly this level, otherwise its row with the highest
    /// UserLevel. For example, with rows at levels 5 and 10, level 7 gets the level 10 row. It
    /// returns null when the furniture has no rows.
    /// </summary>
    public FurnitureLevelLimit GetFurnitureLevelLimit(Furniture furniture, int userLevel)
    {
        var levelLimit = FurnitureLevelLimitList
                .Where(x => (x.FurnitureId == furniture.FurnitureId) && x.UserLevel == userLevel)
                .FirstOrDefault();

        if(levelLimit == null)
        {
            foreach (var x in FurnitureLevelLimitList)
            {
                if (x.FurnitureId == furniture.FurnitureId)
                {
                    if (levelLimit == null || x.UserLevel > levelLimit.UserLevel)
                    {
                        levelLimit = x;
                    }
                }
            }
        }

        return levelLimit;
    }

    /// <summary>
    /// True when any row exists for the furniture, whatever its level.
    /// </summary>
    public bool HasFurnitureLevelLimit(Furniture furniture)
    {
        return FurnitureLevelLimitList
                .Any(x => (x.FurnitureId == furniture.FurnitureId));
    }

    private ITableQuery<FurnitureLevelLimit> GetFurnitureLevelLimitTable()
    {
        return Connection.Table<FurnitureLevelLimit>();
    }

    public IList<FurnitureLevelLimit> FurnitureLevelLimitList
    {
        get
        {
            if (_FurnitureLevelLimitList == null)
            {
                _FurnitureLevelLimitList = new List<FurnitureLevelLimit>(GetFurnitureLevelLimitTable());
            }

            return _FurnitureLevelLimitList;
        }
    }

    #endregion

    #region RushSlotList

    private ITableQuery<RushSlot> GetRushSlotTable()
    {
        return Connection.Table<RushSlot>();
    }

    public IList<RushSlot> RushSlotList
    {
        get
        {
            if (_rushSlotList == null)
            {
                _rushSlotList = new List<RushSlot>(GetRushSlotTable());
            }

            return _rushSlotList;
        }
    }

    /// <summary>
    /// Uses the first row in table order whose SecondsLeft is above the remaining time, so the
    /// result depends on the stored row order. For example, with rows of 60 seconds for 1 gem and
    /// 300 seconds for 3 gems, 120 seconds costs 3. When no row matches, including an empty table,
    /// 999 is returned.
    /// </summary>
    public int GetRushSlotCost(int remainingSeconds)
    {
        foreach (var rushSlotConfig in RushSlotList)
        {
            if (remainingSeconds < rushSlotConfig.SecondsLeft)
            {
                return rushSlotConfig.RequiredGem;
            }
        }

        return 999;
    }

    #endregion

    #region FloorTile

    public FloorTile GetFloorTile(int floorTileId)
    {
        return FloorTileList.FirstOrDefault(x => x.FloorTileId == floorTileId);
    }

    public ITableQuery<FloorTile> GetFloorTileTable()
    {
        return Connection.Table<FloorTile>();
    }

    /// <summary>
    /// Queries the database on every call instead of using FloorTileList. The boutique id is bound
    /// to the ? parameter, and rows are ordered by tile_order.
    /// </summary>
    public List<FloorTile> GetFloorTileListByBoutiqueId(int boutiqueId)
    {
        string query = "SELECT * FROM floor_tile WHERE boutique_id = ? ORDER BY tile_order ASC";
        return Connection.Query<FloorTile>(query, boutiqueId); 
    }
    
    public IList<FloorTile> FloorTileList
    {
        get
        {
            if (_floorTileList == null)
            {
                _floorTileList = new List<FloorTile>(GetFloorTileTable());
            }

            return _floorTileList;
        }
    }
    #endregion
}
