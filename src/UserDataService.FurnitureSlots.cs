/*
 * Keeps lazily filled in-memory caches of the game's static tables (furniture, colours,
 * wallpapers, boutiques, slots) and the player's own rows, and routes every change through both
 * the cache and the database row. Each cache property loads its table on first access and then
 * returns the same collection, so other methods and callers share and mutate one instance. User
 * slots tie the pieces together: a slot gets a product and a receive time, its state is recomputed
 * from the game clock, and the first order and first stocking of each product are recorded in a
 * per-product row. Purchases and unlocks also bump counters on UserStatLogger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore;
using EvdaFen.Data;
using SellaZo.Models.DB;
using SellaZo.Services;
using SQLite;
using UnityEngine;
using UnityExtensions;

public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged
{
	#region Database

	#region Furniture

	public IDictionary<int, Furniture> FurnitureDict
	{
		// Built once: every furniture row is keyed by FurnitureId, and each one gets its colours
		// from the FurnitureColorList cache. Two rows with the same FurnitureId would make
		// ToDictionary throw.
		get {
			if (_FurnitureDict == null) {
				_FurnitureDict = GetFurnitureTable().ToDictionary(x => x.FurnitureId);
				foreach (Furniture f in _FurnitureDict.Values) {
					f.FurnitureColorList = GetFurnitureColorList(f).ToList();
				}
			}

			return _FurnitureDict;
		}
	}

	public ITableQuery<Furniture> GetFurnitureByType(int furnitureTypeId)
	{
		// Queries the table directly each call rather than the cached FurnitureDict, so it returns
		// fresh rows that are distinct objects from the cached ones.
		return GetFurnitureTable().Where(x => x.FurnitureTypeId == furnitureTypeId);
	}

	#endregion

	#region UserFurniture

	/// <summary>
	/// Gets a <see cref="UserFurniture"/> by userFurnitureId
	/// </summary>
	/// <param name="userFurnitureId">The UserFurniture's id</param>
	public UserFurniture GetUserFurniture(int userFurnitureId)
	{
		// Searches the cached list, so furniture added through AddFurniture is found without a
		// database read; returns null when no id matches.
		return UserFurnitureList.FirstOrDefault(x => x.UserFurnitureId == userFurnitureId);
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	private ITableQuery<UserFurniture> GetUserFurnitureTable()
	{
		return Connection.Table<UserFurniture>();
	}

    /// <summary>
    ///     All the UserFurniture that the user has bought before, including used-up furniture
    /// </summary>
    public List<UserFurniture> UserFurnitureList
    {
        get
        {
            if (_UserFurnitureList == null)
            {
                using (new UnityAutoProfiler("DB-UserFurnitureList", true))
                {
                    // On first load each row is linked to its Furniture and Product objects
                    // through GetFurniture and GetProduct, so callers can read
                    // userFurniture.Furniture without another lookup.
                    _UserFurnitureList = new List<UserFurniture>(
                        GetUserFurnitureTable().Do(x =>
                        {
                            x.Furniture = GetFurniture(x.FurnitureId);
                            x.Product = GetProduct(x.ProductId);
                        }));
                }
            }
            return _UserFurnitureList;
        }
    }
    /// <summary>
    /// 根据BoutiqueId获取UserFurnitureList
    /// </summary>
    /// <param name="BoutiqueId"></param>
    public List<UserFurniture> GetUserFurnitureListByBoutiqueId(int BoutiqueId)
    {
        // Filters the cached list, so the result reflects in-memory adds and removes; an unknown
        // id yields an empty list, not null.
        List<UserFurniture> imp = UserFurnitureList.Where(x => x.UserBoutiqueId == BoutiqueId).ToList();
        return imp;
    }
    #endregion
    #region Buying furniture

    public Reward GetFurnitureReward(Furniture furniture)
	{
		bool isCrossGame;
		// The same price number is charged in one currency only: when isCrossGame comes back true
		// it becomes a gem cost, otherwise a coin cost. For example, a price of 500 with
		// isCrossGame false gives 500 coins and 0 gems.
		int num = GetFurniturePrice(furniture.FurnitureId, out isCrossGame);

		return new Reward {
			BuyFurnitureCoinCost = isCrossGame ? 0 : num,
			BuyFurnitureGemCost = isCrossGame ? num : 0,
			BuyFurnitureXpGain = furniture.XpGain
		};
	}

	public void BuyFurniture(UserFurniture userFurniture)
	{
		// userFurniture.Furniture must already be set, because its FurnitureId is read to raise
		// the owned count before the row itself is created.
		var furniture = userFurniture.Furniture;

		// increment the amount of furnitures by 1
		IncrementUserFurnitureInventory(furniture.FurnitureId);

		AddFurniture(userFurniture);
	}

	public void AddFurniture(UserFurniture userFurniture)
	{
		// The row is written to the database first and then added to the cache once, so calling
		// this twice with the same object leaves one list entry.
		userFurniture.Create();
		if(!UserFurnitureList.Contains(userFurniture))
        {
			UserFurnitureList.Add(userFurniture);
		}
	}

	#endregion

	public void RemoveFurniture(UserFurniture userFurniture)
	{
		// Both ids are read before the row is removed and are then used to look up the furniture
		// type and any worn items.
		var userFurnitureId = userFurniture.UserFurnitureId;
		var furnitureId = userFurniture.FurnitureId;

        // The object is taken out of the cache as well as the database, so later GetUserFurniture
        // calls no longer find it.
        UserFurnitureList.Remove(userFurniture);
		userFurniture.Remove();

		// delete the items worn by the mannequin
		var furniture = GetFurniture(furnitureId);
		if (furniture != null && furniture.FurnitureTypeId == 11) {
			var wornItems = GetUserMannequinWornItemList(userFurnitureId).ToList();
			foreach (var wornItem in wornItems) {
				wornItem.Remove();
			}
		}
	}

	#region Wallpaper

	public Wallpaper GetWallpaper(int wallpaperId)
	{
		// Reads through the cached list; returns null for an unknown id.
		return WallpaperList.FirstOrDefault(x => x.WallpaperId == wallpaperId);
	}

	// Shouldn't be used
	public IList<Wallpaper> WallpaperList
	{
		get {
			if (_WallpaperList == null) {
				_WallpaperList = new List<Wallpaper>(GetWallpaperTable());
			}

			return _WallpaperList;
		}
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	public ITableQuery<Wallpaper> GetWallpaperTable()
	{
		return Connection.Table<Wallpaper>();
	}

    /// <summary>
    /// temporay func ,just for boutique online and offline show
    /// </summary>
    /// <param name="boutiqueId"></param>
    public List<Wallpaper> GetWallpaperTableByBoutiqueId(int boutiqueId)
    {
        // Rows with BoutiqueId 0 are returned for every boutique, together with the rows for the
        // requested boutique.
        List<Wallpaper> list = GetWallpaperTable().Where((x) => x.BoutiqueId == 0 || x.BoutiqueId == boutiqueId).ToList();
        return list;
    }

	public UserWallpaperInventory GetUserWallpaperInventory(int wallpaperId)
	{
		// No cache here: every call queries the inventory table and returns null when the
		// wallpaper has no row.
		return GetUserWallpaperInventoryTable().FirstOrDefault(x => x.WallpaperId == wallpaperId);
	}

	public ITableQuery<UserWallpaperInventory> GetUserWallpaperInventoryTable()
	{
		return Connection.Table<UserWallpaperInventory>();
	}

	#endregion
	#region Boutique
    /// <summary>
    /// 获取精品屋静态数据
    /// </summary>
    /// <param name="boutiqueId"></param>
    public Boutique GetBoutique(int boutiqueId)
    {
        // Static boutique data comes from the cached BoutiqueList; null when the id is unknown.
        return BoutiqueList.FirstOrDefault((x) => x.BoutiqueId == boutiqueId);
    }
    /// <summary>
    /// 获取用户数据
    /// </summary>
    /// <param name="boutiqueId"></param>
    public UserBoutique GetUserBoutiqueByBoutiqueId(int boutiqueId)
    {
        UserBoutique imp = UserBoutiqueList.FirstOrDefault((x) => x.BoutiqueId == boutiqueId);
        return imp;
    }

    public void CreateUserBoutique(int boutiqueId)
    {
        // Creating is idempotent: a boutique that already has a user row is left untouched.
        if (GetUserBoutiqueByBoutiqueId(boutiqueId) != null)
        {
            return;
        }
        Boutique boutique = GetBoutique(boutiqueId);
        // A new boutique starts at level 1 with its default floor and wallpaper grids, and both
        // rack and table capacity set to StartingCapacity.
        UserBoutique userBoutique  = new UserBoutique()
        {
            BoutiqueId = boutiqueId,
            BoutiqueLevel = 1,
            FloorTileIdGrid = boutique.DefaultFloorTileIdGrid,
            WallpaperIdGrid = boutique.DefaultWallpaperIdGrid,
            RackCapacity = boutique.StartingCapacity,
            TableCapacity = boutique.StartingCapacity
        };
        userBoutique.Create();
        UserBoutiqueList.Add(userBoutique);
        // The stat grows by twice the starting capacity, e.g. a StartingCapacity of 4 adds 8.
        UserStatLogger.TotalRackTablesCapacity += userBoutique.RackCapacity + userBoutique.TableCapacity;
    }

    public void BoutiqueLevelUp(int boutiqueId,int to = 0)
    {
      
       // The boutique must already have a user row, since the result is used without a null check.
       UserBoutique data =  GetUserBoutiqueByBoutiqueId(boutiqueId);
       // A target of 0 means one level up (level 3 becomes 4); any other value is set as is (to =
       // 5 makes it 5, even from a higher level).
       if (to == 0)
       {
            data.BoutiqueLevel += 1;
        }
        else
        {
            data.BoutiqueLevel = to;
        }
        data.Save();
    }

	// Shouldn't be used
	public IList<Boutique> BoutiqueList
	{
		get {
			if (_BoutiqueList == null) {
				_BoutiqueList = new List<Boutique>(GetBoutiqueTable());
			}

			return _BoutiqueList;
		}
	}

	public IList<UserBoutique> UserBoutiqueList
	{
		get {
			if (_UserBoutiqueList == null) {
				_UserBoutiqueList = new List<UserBoutique>(GetUserBoutiqueTable());
			}

			return _UserBoutiqueList;
		}
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	public ITableQuery<Boutique> GetBoutiqueTable()
	{
		return Connection.Table<Boutique>();
	}

	public ITableQuery<UserBoutique> GetUserBoutiqueTable()
	{
		return Connection.Table<UserBoutique>();
	}


	#endregion

	#region UserFurnitureInventory

	public UserFurnitureInventory GetUserFurnitureInventory(int furnitureId)
	{
		// A missing entry is created on demand as a zero-quantity row in both the database and the
		// dictionary, so this never returns null.
		if (!UserInventoryDictionary.ContainsKey(furnitureId)) {
			var userInventory = new UserFurnitureInventory {
				FurnitureId = furnitureId,
				Quantity = 0
			};
			userInventory.Create();
			UserInventoryDictionary.Add(furnitureId, userInventory);
		}

		return UserInventoryDictionary[furnitureId];
	}

	public void IncrementUserFurnitureInventory(int furnitureId)
	{
		var userInventory = GetUserFurnitureInventory(furnitureId);
		// On the first purchase the quantity goes from the freshly created 0 to 1 before it is
		// saved.
		userInventory.Quantity++;

		userInventory.Save();
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	private ITableQuery<UserFurnitureInventory> GetUserFurnitureInventoryTable()
	{
		return Connection.Table<UserFurnitureInventory>();
	}

	// This is the object reference, not just a reference to the underlying row in the database
	private Dictionary<int, UserFurnitureInventory> UserInventoryDictionary
	{
		get {
			if (_userInventoryDictionary == null) {
				// Keyed by FurnitureId, so a duplicate inventory row for the same furniture would
				// make ToDictionary throw.
				_userInventoryDictionary = GetUserFurnitureInventoryTable().ToDictionary(x => x.FurnitureId);
			}

			return _userInventoryDictionary;
		}
	}

	#endregion

	#region FurnitureColor

	public IEnumerable<FurnitureColor> GetFurnitureColorList(Furniture furniture)
	{
		// Filters the whole cached colour list on each call, with no per-furniture index.
		return FurnitureColorList.Where(x => x.FurnitureId == furniture.FurnitureId);
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	public ITableQuery<FurnitureColor> GetFurnitureColorTable()
	{
		return Connection.Table<FurnitureColor>();
	}

	// Shouldn't be used
	public IList<FurnitureColor> FurnitureColorList
	{
		get {
			if (_FurnitureColorList == null) {
				_FurnitureColorList = new List<FurnitureColor>(GetFurnitureColorTable());
			}

			return _FurnitureColorList;
		}
	}

	public FurnitureColor GetFurnitureColor(int furnitureColorId)
	{
		return FurnitureColorList.FirstOrDefault(x => x.FurnitureColorId == furnitureColorId);
	}

	public FurnitureColor GetDefaultFurnitureColor(int furnitureId)
	{
		// The default colour is simply the first colour row for that furniture in table order;
		// null if it has none.
		return FurnitureColorList.FirstOrDefault(x => x.FurnitureId == furnitureId);
	}

	#endregion
	#region Slot

	public Slot GetSlot(int slotId)
	{
		return SlotList.FirstOrDefault(x => x.SlotId == slotId);
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	public ITableQuery<Slot> GetSlotTable()
	{
		return Connection.Table<Slot>();
	}

	/// <summary>
	///     Only reference this, hence only GetSlotId
	/// </summary>
	public IList<Slot> SlotList
	{
		get {
			if (_SlotList == null) {
				_SlotList = new List<Slot>(GetSlotTable());
			}

			return _SlotList;
		}
	}

	public void CreateUserSlotsByLevel(int level)
	{
        // Only slots whose UnlockLevel is at or below the player's current level are considered.
        List<Slot> list = SlotList.Where(x =>x.UnlockLevel <= UserData.UserLevel).ToList();

		foreach (var s in list) {
			// A slot with neither a gem nor a coin unlock cost is created already open; any slot
			// with a cost starts locked.
			var payReward = s.UnlockGemCost == 0 && s.UnlockCoinCost == 0;

			CreateUserSlot(s.SlotId, !payReward);
		}
	}

	private void CreateUserSlot(int slotId, bool isLocked)
	{
		// Existing user slots are skipped, so this can run repeatedly.
		if (GetUserSlot(slotId) != null) {
			return;
		}

		var slot = GetSlot(slotId);
		if (slot != null) {
			var userSlot = new UserSlot {
				SlotId = slotId,
				ProductId = 0,
				ReceiveTime = 0,
				RequiresPurchasing = isLocked,
				Slot = slot,
			};
            // The slot is added to the observable cache before it is written, and its state is
            // computed last from the finished object.
            UserSlotList.Add(userSlot);
            userSlot.Create();
			UpdateSlotState(userSlot);
		}
	}

	public UserSlot GetUserSlot(int slotId)
	{
		return UserSlotList.FirstOrDefault(x => x.SlotId == slotId);
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	private ITableQuery<UserSlot> GetUserSlotTable()
	{
		return Connection.Table<UserSlot>();
	}

	/// <summary>
	///     For CRUD operation only, not for referencing/fetching read data
	/// </summary>
	public ObservableCollection<UserSlot> UserSlotList
	{
		get {
			if (_UserSlotList == null) {
                using (new UnityAutoProfiler("DB-UserSlotList", true))
                {
                    // Three passes run on each row in order: link the static Slot, compute the
                    // state, then clear the slot if its product no longer exists. The state pass
                    // needs the Slot link in place, and CheckSlotProduct recomputes the state
                    // itself when it clears a slot.
                    _UserSlotList = new ObservableCollection<UserSlot>(GetUserSlotTable().Do(x => {
                        x.Slot = GetSlot(x.SlotId);
                    }).Do(x => {
                        UpdateSlotState(x);
                    }).Do(x => {
                        CheckSlotProduct(x);
                    }));
                }
			}

			return _UserSlotList;
		}
	}

	public Boutique GetBoutiqueBySlotId(int slotId)
	{
		// Takes the first matching static slot and reads its BoutiqueId.
		var boutiqueId = SlotList.Where(x => x.SlotId == slotId).FirstOrDefault().BoutiqueId;
		var boutique = GetBoutique(boutiqueId);
		return boutique;
	}

	public List<UserSlot> GetSlotListByBoutiqueId(int boutiqueId)
	{
        if(UserSlotList == null)
        {
            Debug.Log("why null");
            return new List<UserSlot>();
        }
        List<UserSlot> slotList = new List<UserSlot>();
        // User slots whose Slot link is null are skipped; if the query still fails, the catch logs
        // the ids of such slots and the method returns an empty list.
        try
        {
            slotList = UserSlotList.Where(x => x.Slot != null && x.Slot.BoutiqueId == boutiqueId).ToList();
        } catch (Exception)
        {
            foreach(var item in UserSlotList)
            {
                if (item.Slot == null)
                {
                    Debug.LogFormat("<color=red>slot id : {0}</color>",item.SlotId);

                }
            }
        }
		
		return slotList;
	}

	private void CheckSlotProduct(UserSlot userSlot)
	{
		// Only occupied slots are checked; a product id that GetProduct no longer resolves empties
		// the slot.
		if (userSlot.ProductId > 0) {
			var product = GetProduct(userSlot.ProductId);
			if (product == null) {
                RemoveAsset(userSlot);
			}
		}
	}
    public void UpdateSlotState (UserSlot userSlot)
    {
        userSlot.SlotState = GetSlotState(userSlot);
    }
	public void AddAsset(UserSlot userSlot, Product asset)
	{
        // The receive time is the current game time plus an order time that getVipOrderTime works
        // out from the VIP level and the product's OrderTime.
        userSlot.ReceiveTime = GameTime + getVipOrderTime(CurrentVIPLevelConfig.VipLevel, asset.OrderTime);
        userSlot.ProductId = asset.ProductId;
        userSlot.Save();
        UpdateSlotState(userSlot);
        UserStatLogger.TotalOrderCount += 1;
        // The first order of a product creates its UserProduct with FirstOrderTime set to now and
        // no rack time; later orders leave it unchanged.
        if (GetUserAsset(asset.ProductId) == null)
        {
            CreateUserAsset(asset.ProductId, GameTime);
        }
    }
	public void RemoveAsset(UserSlot userSlot)
	{
		// Clearing both fields makes GetSlotState return Empty, unless the slot still requires
		// purchasing.
		userSlot.ReceiveTime = 0;
        userSlot.ProductId = 0;
        userSlot.Save();
        UpdateSlotState(userSlot);
    }


	private SlotState GetSlotState(UserSlot userSlot)
	{
		// current time after receive time, => is ready
		// if this slot requires to be bought / activated, use alternative dialog when this slot is pressed

		if (userSlot.RequiresPurchasing) {
			return SlotState.RequiresPurchasing;
		}

		// Once the receive time has passed, the slot reports IsReady, but an IsStocking state set
		// earlier is kept. For example, with ReceiveTime 100 and GameTime 120 the slot reads
		// IsReady unless it was already IsStocking.
		if (userSlot.ProductId > 0 && userSlot.ReceiveTime <= GameTime) {
			if (userSlot.SlotState == SlotState.IsStocking) {
				return SlotState.IsStocking;
			}
			return SlotState.IsReady;
		}

		if (userSlot.ProductId > 0) {
			return SlotState.IsFilled;
		}

		return SlotState.Empty;
	}

	/// <summary>
    /// 获取倒计时
    /// </summary>
    /// <param name="userSlot"></param>
	public float GetSlotRemainingTime(UserSlot userSlot)
	{
		// Never negative: with ReceiveTime 150 and GameTime 100 it gives 50, and once the time has
		// passed it gives 0.
		return Math.Max(0, userSlot.ReceiveTime - GameTime);
	}

	public int RushSlotGemCost(UserSlot userSlot)
	{
		// The remaining time is truncated toward zero before pricing, so 37.8 seconds is priced as
		// 37.
		var remainingTimeSeconds = (int) GetSlotRemainingTime(userSlot);

		return GetRushSlotCost(remainingTimeSeconds);
	}

	public void RushSlot(UserSlot userSlot)
	{
		// Setting the receive time to now, together with the state update, makes an occupied slot
		// report ready at once.
		userSlot.ReceiveTime = GameTime;
		userSlot.Save();
		UpdateSlotState(userSlot);
	}
	/// <summary>
	/// 减掉second的等待时间
	/// </summary>
	/// <param name="userSlot"></param>
	/// <param name="Second"></param>
	public void SpeedUpSlot(UserSlot userSlot, int Second)
	{
		// Moves the receive time earlier; with ReceiveTime 200 and Second 60 it becomes 140, and
		// the recomputed state turns ready if GameTime is already at least 140.
		userSlot.ReceiveTime -= Second;
		userSlot.Save();
		UpdateSlotState(userSlot);
	}

    public void UnlockSlot(UserSlot userSlot)
	{
		userSlot.RequiresPurchasing = false;
		userSlot.Save();
		UpdateSlotState(userSlot);
        UserStatLogger.TotalBoughtSlot += 1;
        // Only boutique ids 1 to 6 have their own counters; any other id raises just
        // TotalBoughtSlot.
        if (userSlot.Slot.BoutiqueId == 1) {
            UserStatLogger.SlotsBoutique1++;
        }
        if (userSlot.Slot.BoutiqueId == 2) {
            UserStatLogger.SlotsBoutique2++;
        }
        if (userSlot.Slot.BoutiqueId == 3) {
            UserStatLogger.SlotsBoutique3++;
        }
        if (userSlot.Slot.BoutiqueId == 4) {
            UserStatLogger.SlotsBoutique4++;
        }
        if (userSlot.Slot.BoutiqueId == 5) {
            UserStatLogger.SlotsBoutique5++;
        }
        if (userSlot.Slot.BoutiqueId == 6) {
            UserStatLogger.SlotsBoutique6++;
        }
        OmgGoogleAnalyticsService.Instance.LogRetentionModel("UnlockSlot");
    }
#endregion
#region Asset

	public void CreateUserAsset(int AssetId, float firstOrderTime)
	{
		var rackUserAsset = new UserProduct {
			ProductId = AssetId,
			FirstOrderTime = firstOrderTime,
			FirstRackTime = 0,
		};
		rackUserAsset.Create();
		// Dictionary.Add throws if the product is already present, which is why AddAsset checks
		// GetUserAsset before calling this.
		UserAssetDict.Add(AssetId, rackUserAsset);
	}

	public UserProduct GetUserAsset(int assetId)
	{
		UserProduct outAsset;
		// TryGetValue leaves outAsset null when the product has never been ordered.
		UserAssetDict.TryGetValue(assetId, out outAsset);
		return outAsset;
	}

	/// <summary>
	///     A reference to the underlying row of data in the database only, not the object memory
	/// </summary>
	private ITableQuery<UserProduct> GetUserAssetTable()
	{
		return Connection.Table<UserProduct>();
	}

	public IDictionary<int, UserProduct> UserAssetDict
	{
		get {
			if (_UserAssetDict == null) {
                using (new UnityAutoProfiler("DB-UserAssetDict", true)) 
                {
                    // Each loaded row is checked first, and the stored row is deleted when its
                    // product no longer exists; the dictionary is keyed by ProductId.
                    _UserAssetDict = GetUserAssetTable().Do(x => {
                        CheckUserProduct(x);
                    }).ToDictionary(x => x.ProductId);
                }
			}

			return _UserAssetDict;
		}
	}

	private void CheckUserProduct(UserProduct userProduct)
	{
		if (userProduct.ProductId > 0) {
			var product = GetProduct(userProduct.ProductId);
			if (product == null) {
				userProduct.Remove();
			}
		}
	}

	public void UpdateFirstStockTime(int assetId)
	{
		var userAsset = GetUserAsset(assetId);
		if (userAsset == null) {
			Debug.LogError("userAsset is null. Should not happen.");
			return;
		}

		// A FirstRackTime of 0 means never stocked, so only the first stocking is recorded and
		// later calls keep the original time.
		if (userAsset.FirstRackTime == 0) {
			userAsset.FirstRackTime = GameTime;
			userAsset.Update();
		}
	}

	public bool HasStockedBefore(int assetId)
	{
		var userAsset = GetUserAsset(assetId);
		if (userAsset == null) {
			return false;
		}
		// Reads the same marker that UpdateFirstStockTime writes: a product that was never
		// ordered, or ordered but never stocked, gives false.
		if (userAsset.FirstRackTime == 0) {
			return false;
		}

		return true;
	}

	#endregion

	#endregion

	#region UserData
    private UserData GetUserData()
    {
        // Reads the first UserData row of the table.
        return Connection.Table<UserData>().First();
    }
	public UserData UserData
	{
		get {
			if (_UserData == null) {
				_UserData = GetUserData();
			}

			return _UserData;
		}
	}

	/// <summary>
	/// 重置userdata的缓存
	/// </summary>
	public void ResetUserData()
	{
		// Clearing the cache makes the next UserData access read the row from the database again.
		_UserData = null;
	}

    #endregion

    #region Unlock Contents

    public bool IsAssetTagInfoUnlocked
    {
        get
        {
            return true;
        }
    }

    public bool IsContestUnlocked
    {
        get
        {
            // Follows the cached UserData, so a level change shows only if that cached object is
            // updated or ResetUserData is called.
            return UserData.UserLevel >= ContestUnlockLevel;
        }
    }
    #endregion

    #region Statistics

    /// <summary>
	///     Add xp in statistics
	/// </summary>
	public void EarnXp(int xpGainAmount, StatisticsService.TransactionSubType subType,
		StatisticsService.TransactionSubSubType subSubType, int assetId = 0, string assetName = "", int qty = 0,
		string location = "")
	{
		// The amount is applied through the single-argument EarnXp first, then logged as an xp_in
		// transaction through the StatisticsService resolved from Mvx.
		EarnXp(xpGainAmount);
		// Log statistics
		Mvx.Resolve<StatisticsService>()
			.LogTransaction(
				StatisticsService.TransactionType.xp_in, 
				subType, 
				subSubType, 
				xpGainAmount, 
				assetId,
				assetName, 
				qty, 
				location
			);
	}

	#endregion
}
