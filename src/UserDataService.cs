/*
 * Loads catalogue tables into cached dictionaries on thread-pool work items, and waits for them,
 * before the game reads those tables. It seeds the player's database on first launch, re-times
 * chosen event and duration quests once each, and answers product, customization, config and
 * preload-asset lookups from those caches. StartThreadedPreInit queues the loads, and the
 * WaitThreadInit methods block until each batch finishes. Most lookups read a lazily built cache
 * that is filled on first access, whether that access comes from a pool thread or a caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvdaFen;
using EvdaFen.IO;
using Amib.Threading;
using System.Linq.Expressions;
using System.Linq;
using SellaZo.Models.DB;
using SQLite;
using UnityEngine;
using Action = System.Action;
using Debug = UnityEngine.Debug;
using System.Diagnostics;
using EvdaFen.Data;

public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged{

	/// <summary>
	/// Each work item reads a lazy property only to force its cache to be built on a pool thread,
	/// and the value is thrown away. The profiler scopes close as soon as QueueWorkItem returns, so
	/// they time the queuing and not the load. WaitThreadInit2 waits on the handles collected in
	/// ThreadWork2.
	/// </summary>
	private void PreInitThreadWork2() 
	{
		using(new UnityAutoProfiler("DB-E02"))
		{
			using(new UnityAutoProfiler("DB-01"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = ProductListByCategory;
				}));		
			}
			using(new UnityAutoProfiler("DB-03"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = YouCustomizationListByCategory;
				}));
			}
			using(new UnityAutoProfiler("DB-05"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = YouCustomizationDict;
				}));
			}
			using(new UnityAutoProfiler("DB-07"))
			{	ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = ProductList;
				}));
			}
			using(new UnityAutoProfiler("DB-08"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = ProductBehaviourList;
				}));
			}
			using(new UnityAutoProfiler("DB-10"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = PropsList;
				}));
			}
			using(new UnityAutoProfiler("DB-11"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = CharacterItemList;
				}));
			}
			using(new UnityAutoProfiler("DB-13"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = OccasionDictionary;
				}));
			}
			using(new UnityAutoProfiler("DB-18"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = MetaCategoryList;
				}));
			}
			using(new UnityAutoProfiler("DB-19"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = CategoryList;
				}));
			}
			using(new UnityAutoProfiler("DB-20"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = SlideBGList;
				}));
			}
			using(new UnityAutoProfiler("DB-21"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = ExpandBoutiqueList;
				}));
			}
			using(new UnityAutoProfiler("DB-23"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = TaskDictionary;
				}));
			}
			using(new UnityAutoProfiler("DB-27"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = PoseDict;
				}));
			}
			using(new UnityAutoProfiler("DB-28"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = ExpressionDict;
				}));
			}
			using(new UnityAutoProfiler("DB-29"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						var shouldIgnore = QuestEvent;
				}));
			}
			using(new UnityAutoProfiler("DB-30"))
			{
				ThreadWork2.Add(STP.QueueWorkItem(() => {
						PreloadSortingList();
				}));		
			}
		}
	}

	private void PreInitThreadWork3()
	{
		using(new UnityAutoProfiler("nothing"))
		{
		}
		using(new UnityAutoProfiler("DB-E03"))
		{
			// This runs on STP2 rather than STP, and HackFixQuestData blocks that worker until
			// QuestWork finishes.
			ThreadWork3.Add(STP2.QueueWorkItem(() => {
					HackFixQuestData();
			}));
		}
	}

	/// <summary>
	/// Returns false without changes when this event's flag is already set, unless force is true.
	/// It returns true after a pass, and the flag is set even if no quest matched, so the pass runs
	/// once per event id.
	/// </summary>
	public bool UDS_HackRestartQuestEvent(int questEventId, bool force = false)
	{
		if (UserConfigService.Instance.GetBool("restarted_quest_event_first_included_finish" + questEventId) && !force)
		{
			return false;
		}

		var questList = GetQuestsByQuestEvent(questEventId);
		foreach (var oq in questList)
		{
			// Quests the player has no row for are skipped, so only quests already started are
			// re-timed.
			var uq = GetUserQuestTable().Where(x => x.QuestId == oq.QuestId).FirstOrDefault();
			if(uq != null)
			{
				// Finished or rewarded quests keep their state and only get a new end time.
				// Outdated quests also go back to new_quest so they can be played again.
				if (uq.State == "finished" || uq.State == "rewarded") 
				{
					if(oq.IsQuestEvent)
					{
						// End time is the session start plus the quest span plus the game time and
						// paused time so far. For example, a 10:00 UTC start, a 2-day span, 600 s
						// of game time and 60 s paused give 2 days and 10:11.
						uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(oq.QuestEventTimeSpan).AddSeconds (EvdaFen.GameTime.Time).AddSeconds(EvdaFen.GameTime.TotalPausedGameTimeWithinSession);
						uq.Save();
					}
				}else if (uq.State == "outdated")
				{
					if(oq.IsQuestEvent)
					{
						uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(oq.QuestEventTimeSpan).AddSeconds (EvdaFen.GameTime.Time).AddSeconds(EvdaFen.GameTime.TotalPausedGameTimeWithinSession);
						uq.State = "new_quest";
						uq.Save();
					}
				}
			}
		}

		UserConfigService.Instance.SetBool("restarted_quest_event_first_included_finish"+questEventId,true);
		return true;
	}

	/// <summary>
	/// Unlike the event version, the flag is set only when the player has a row for the quest and
	/// no exception occurs. Without a row it returns true without setting the flag, so a later call
	/// tries again.
	/// </summary>
	public bool UDS_HackRestartQuestDuration(int questId, bool force = false)
	{
		if (UserConfigService.Instance.GetBool("restarted_duration_quest_first_" + questId) && !force)
		{
			return false;
		}
		var oq = GetQuest (questId);
		
		var uq = GetUserQuestTable().Where(x => x.QuestId == oq.QuestId).FirstOrDefault();
		if (uq != null)
		{
			try
			{
				if (UserConfigService.Instance.GetBool("restarted_duration_quest_first_" + questId) && !force)
				{
					return false;
				}
				if (uq != null) {
					if (uq.State == "outdated") {
						if (oq.IsDurationQuest) {
							// Only outdated duration quests are restarted, with the end time built
							// the same way as for event quests but from DurationTimeSpan.
							uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add (oq.DurationTimeSpan).AddSeconds (EvdaFen.GameTime.Time).AddSeconds (EvdaFen.GameTime.TotalPausedGameTimeWithinSession);
							uq.State = "new_quest";
							uq.Save();
						}
					}
				}
				UserConfigService.Instance.SetBool("restarted_duration_quest_first_"+questId,true);
			}
			catch(Exception e)
			{
				// A failure is logged and swallowed, the flag stays unset and the method still
				// returns true.
				Debug.LogException(e);
			}

		}

		return true;
	}

	public void HackFixQuestData()
	{
		// The user quest table must be loaded before quests are re-timed, so this waits for
		// QuestWork first. The fixed ids below are each guarded by their own flag, so repeated
		// calls change nothing.
		SmartThreadPool.WaitAll(this.QuestWork.ToArray());

		UDS_HackRestartQuestEvent(23);
		UDS_HackRestartQuestEvent(8);
		UDS_HackRestartQuestDuration(6225);
		UDS_HackRestartQuestDuration(6364);

	}

	public void StartThreadedPreInit() 
	{
		Debug.Log("User data service start pre init");
		using(new UnityAutoProfiler("DB-AllDICTS"))
		{
			PreInitThreadWork1();
			PreInitThreadWork2();
			PreInitThreadWork3();
			
			// On first launch there is no saved user data yet, so the user-database load is
			// skipped until TimeIndependentFirstLaunchSetup has seeded it.
			if(!UserData.IsFirstLaunch)
			{
				PreInitThreadWorkUserDatabase();
			}

		}
	}

	/// <summary>
	/// Blocks the caller until every item in ThreadWork has finished and logs the wait in
	/// milliseconds. It only covers items queued before the call.
	/// </summary>
	public void WaitThreadInit() 
	{
		var timer = new Stopwatch();
		timer.Start();
		SmartThreadPool.WaitAll(this.ThreadWork.ToArray());
		timer.Stop();
		Debug.Log("Waited1:"+timer.ElapsedMilliseconds);
	}
	public void WaitThreadInit2() 
	{
		var timer = new Stopwatch();
		timer.Start();
		SmartThreadPool.WaitAll(this.ThreadWork2.ToArray());
		timer.Stop();
		Debug.Log("Waited2:"+timer.ElapsedMilliseconds);
	}

	public void WaitThreadInit3() 
	{
		var timer = new Stopwatch();
		timer.Start();
		SmartThreadPool.WaitAll(this.ThreadWork3.ToArray());
		timer.Stop();
		Debug.Log("Waited3:"+timer.ElapsedMilliseconds);
	}

	
	#region Setup methods
	public void Init()
	{
		// Queuing returns at once, so the steps below may read tables while the pool is still
		// loading them.
		StartThreadedPreInit();

		//Create temporary missing TUI unlocks
		if (UserUnlockCharacterDict.Count() == 0) {
			// Character unlocks are only created when the player has none at all. A customer
			// qualifies once the user level reaches its spawn level, so level 5 unlocks characters
			// with SpawnLevel 3 but not 6.
			foreach (Character tmpChar in from x in CharacterList where UserData.UserLevel >= x.SpawnLevel && (x.CharacterType == "customer" || x.CharacterType == "unique customer") select x) {
				if (getUserUnlockCharacterByUnlockId(tmpChar.CharacterId) == null) {
					AddUserUnlockCharacter(tmpChar);
					if (tmpChar.StartDeactivated) {
						UpdateUnlockedCharacterState(tmpChar.CharacterId, UserUnlockCharacter.DEACTIVATED);
					} else {
						UpdateUnlockedCharacterState(tmpChar.CharacterId, UserUnlockCharacter.ACTIVATED);
					}
					UpdateUnlockedCharacterBoutiqueId(tmpChar.CharacterId, tmpChar.BoutiqueId);
					// DateTime.MinValue is used as the end date for the new unlock state.
					UpdateUnlockedCharacterStateEndDate(tmpChar.CharacterId, DateTime.MinValue);
				}
			}
		}

		// Counts are reset only when no task has SuccessAssistTaskCount 0. Counts {2, 5} become
		// {0, 0}, {0, 3} are left alone, and an empty table changes nothing.
		if (GetUserTaskTable().Where(x => x.SuccessAssistTaskCount == 0).Count() == 0) {
			UserTask[] userTasks = GetUserTaskTable().ToArray();
			foreach (UserTask userTask in userTasks) {
				userTask.SuccessAssistTaskCount = 0;
				userTask.Save();
			}
		}

		if(UserData.IsFirstLaunch)
		{
			// IsFirstLaunch is not cleared here, so this seeding runs again on every Init until
			// TimeDependentFirstLaunchSetup saves the flag as false.
			TimeIndependentFirstLaunchSetup();
		}

		if(string.IsNullOrEmpty(UserData.DeviceId))
		{
			// DeviceId is written only when it is empty, so an existing id is never replaced.
			UserData.DeviceId = EvdaFen.SystemInfo.DeviceUniqueIdentifier;
		}

		IsInited = true;
	}

	private void TimeIndependentFirstLaunchSetup()
	{
		Debug.Log("TimeIndependentFirstLaunchSetup");
		// All seeding runs in one SQLite-net transaction, so an exception in any step rolls back
		// every step.
		Connection.RunInTransaction(() =>
		{
			SetupInitialUserSlots();
			SetupMansion();
			SetupRichieRichString();

			SetupPurr();

			SetupInitialPurrMissions();
			SetupInitialCharacters();
			SetupInitialQuests();
			SetupTitles();
			SetupInitialMiniStoreItems();
			SetupBoutiques();
			SetupRequestWorkReward();

			SetupStartUpUpnlockedItems();
		});
		// The first-install version is stored outside the transaction and only after it commits.
		UserConfigService.Instance.SetString(UserConfigKey.first_install_version, EvdaFenApplicationDetails.CurrentDetails.ApplicationVersion);
	}

	public void TimeDependentFirstLaunchSetup()
	{
		UserData.IsFirstLaunch = false;
		UserData.Save();
	}

	public void SetupInitialUserSlots()
	{
	}
	#endregion

	public static string TimeLimitedLabel {
		get { 
			string tmpStr = Preferences.Instance.GetString(UserConfigKey.AssetIconLabel);
			// A null or empty preference falls back to the built-in label.
			if (string.IsNullOrEmpty(tmpStr)) {
				return "Going\nSoon";
			} else {
				return tmpStr;
			}
		}
	}


	#region IAP / SKU

	private IList<GeneralConfig> GeneralConfigList {
		get { 
			// The config table is read once and kept, so later changes to the table are not seen
			// by this list.
			if (_GeneralConfigList == null) {
				return _GeneralConfigList = GetGeneralConfigTable().ToList();
			} else {
				return _GeneralConfigList;
			}
		}
	}

	public string GetGeneralConfigValue(GeneralConfigType type) {
		// Keys are matched against the enum member's name, and the first matching row wins.
		GeneralConfig tmpGeneralConfig = GeneralConfigList.Where(y => y.Key.Equals(type.ToString())).FirstOrDefault();;
		if (tmpGeneralConfig == null) {
			Debug.LogError("Cannot Get Config: " + type.ToString());
			// A missing key is logged, and callers get an empty string instead of null.
			return String.Empty;
		}
		return tmpGeneralConfig.Value;
	}
	
	#endregion
	
	public List<BundleDownloadInfo> BundleDownloadInfoList {
		get { 
			if(_BundleDownloadInfoList == null)
			{
				// Loaded once on first access and then served from memory.
				_BundleDownloadInfoList = Connection.Table<BundleDownloadInfo>().ToList();
			}
			return _BundleDownloadInfoList;
		}
	}
	
	#region U2W Assets Methods
	public List<string> GetPreloadAssetList()
	{
		// The HashSet removes repeated file names, so each asset file is listed once. The list
		// order is the set's enumeration order.
		var result = new HashSet<string>();
		
		#region Furniture
		foreach(UserFurniture ufur in UserFurnitureList)
		{
			if(ufur.Product != null)
			{
				Item iteminDB3 = GetItem(ufur.Product.ItemId);
				if (iteminDB3 == null) continue;
				string file = iteminDB3.EfaFileName;
				if(result.Contains(file)) continue;
				result.Add(file);
			}
		}
		#endregion
		
		#region Slots
		foreach(UserSlot uslot in UserSlotList)
		{
			// ProductId 0 means the slot holds nothing, and a product or item that cannot be found
			// is also skipped.
			if(uslot.ProductId == 0) continue;
			Product pd = GetProduct(uslot.ProductId);
			
			if(pd == null) 
				continue;
			
			Item _item = GetItem(pd.ItemId);
			if(_item == null) continue;
			string file = _item.EfaFileName;
			
			if(result.Contains(file)) continue;
			result.Add(file);
		}
		#endregion
		
		#region Clothes

		var userCharacterWornItemList = GetUserCharacterWornItemTable().ToList();
		foreach(var tmpUserCharacterWornItem in userCharacterWornItemList)
		{
			Item temItem = GetItem(tmpUserCharacterWornItem.ItemId);
			
			// Worn items count only when their asset type is "efa", and category 13 is left out.
			if(temItem == null || temItem.AssetType != "efa" || temItem.CategoryId == 13) continue;
			
			string file = temItem.EfaFileName;
			if(result.Contains(file)) continue;
			
			result.Add(file);
		}
		#endregion

		return result.ToList();
	}

	#endregion

	#region YouCustomization

	public List<YouCustomization> GetYouCustomizationList()
	{
		return Connection.Query<YouCustomization>("select * from you_customization");
	}

	public ITableQuery<YouCustomization> GetYouCustomizationTable()
	{
		return Connection.Table<YouCustomization>();
	}
	#endregion


	#region Product

	/// <summary>
	/// The first call loads the whole product table through ProductList, and an unknown id returns
	/// null.
	/// </summary>
	public Product GetProduct(int productId)
	{
		Product value;
		if (!ProductList.TryGetValue(productId, out value))
			return null;
		return value;
	}

	public ITableQuery<Product> GetProductTable()
	{
		return Connection.Table<Product>();
	}
	
	/// <summary>
	/// Each brand's list is built on first request from three queries appended together, then
	/// cached. Callers get the cached list itself, so changing it changes later results.
	/// </summary>
	public List<Product> GetProductListByBrand(int brandId)
	{
		// optimize by caching Brands
		if (!_productListByBrand.ContainsKey(brandId))
		{
			var conn = Connection;
			if (conn == null)
			{
				Debug.LogException(new Exception("NullReferenceException:conn is null GetProductListByBrand(caught)"));
			}
			if (_productListByBrand == null)
			{
				Debug.LogException(new Exception("NullReferenceException:GetProductListByBrand is null GetProductListByBrand(caught)"));
			}
			_productListByBrand.Add(brandId,
									conn.Query<Product>(
										string.Format("SELECT * FROM product WHERE item_id IN (SELECT item.item_id FROM item, brand WHERE item.brand_id = {0});", brandId)));
			_productListByBrand[brandId].AddRange(conn.Query<Product>(
										string.Format("SELECT * FROM product WHERE category_id = 70 AND brand_id = {0};", brandId)));

			// The beauty categories are queried as one IN list of their ids. With ids 40 and 42,
			// category 41 is not included.
			var tempList = CategoryList
											.Where(x => x.Value.UITabGroupEnum == CategoryUITabGroupEnum.BEAUTY)
											.Select(x => x.Key)
											.ToList();
																	
			if (tempList.Count > 0)
				_productListByBrand[brandId].AddRange(conn.Query<Product>(
										string.Format("SELECT * FROM product WHERE category_id IN ({1}) AND brand_id = {0};", 
													brandId,
													string.Join(",", tempList.Select(x => x.ToString()).ToArray()))));
		}
		return _productListByBrand[brandId];
	}

	/// <summary>
	/// This getter only makes sure the dictionary exists and adds no entries. The pre-init work
	/// item that reads it therefore just creates it.
	/// </summary>
	private IDictionary<int, List<Product>> ProductListByCategory 
	{
		get 
		{
			if (_productListByCategory == null) 
				_productListByCategory = new Dictionary<int, List<Product>>();

			return _productListByCategory;
		}
	}

	/// <summary>
	/// Built once on first access from products with a minimum VIP level above 0, and keyed by item
	/// id rather than product id.
	/// </summary>
	public IDictionary<int, Product> VipShopProductList 
	{
		get 
		{
			if (this._vipShopProductList == null) 
			{
				this._vipShopProductList = new Dictionary<int, Product>();
				
				foreach(var p in this.ProductList)
				{
					if(p.Value.GetMinVipLevel() > 0)
					{
						this._vipShopProductList.Add(p.Value.GetItemId(), p.Value);						
					}
				}
			}
			
			return this._vipShopProductList;
		}
	}

	/// <summary>
	/// Filters every cached product on each enumeration, because the query is lazy and nothing is
	/// cached.
	/// </summary>
	public IEnumerable<Product> GetProductListByCategory(int categoryId)
	{
		return ProductList.Values.Where(x => x.CategoryId == categoryId);
	}
	#endregion

	#region YouCustomization

	private IDictionary<int, List<YouCustomization>> YouCustomizationListByCategory 
	{
		get 
		{
			if (_youCustomtizationListByCategory == null) 
				_youCustomtizationListByCategory = new Dictionary<int, List<YouCustomization>>();

			return _youCustomtizationListByCategory;
		}
	}
	
	public IDictionary<int, YouCustomization> VipShopYouCustomizationList 
	{
		get 
		{
			if (_vipShopYouCustomizationList == null) 
			{
				_vipShopYouCustomizationList = new Dictionary<int, YouCustomization>();
				
				foreach(var p in YouCustomizationDict)
				{
					if(p.Value.GetMinVipLevel() > 0)
					{
						_vipShopYouCustomizationList.Add(p.Value.GetItemId(), p.Value);						
					}
				}
			}
			
			return _vipShopYouCustomizationList;
		}
	}

	/// <summary>
	/// Each category is queried once. An empty result is cached too, so that category is never
	/// queried again.
	/// </summary>
	public IEnumerable<YouCustomization> GetYouCustomizationListByCategory(int categoryId)
	{
		if (!YouCustomizationListByCategory.ContainsKey(categoryId))
		{
			YouCustomizationListByCategory.Add(categoryId, 
				Connection.Query<YouCustomization>(
				string.Format("SELECT * FROM you_customization WHERE item_id IN (SELECT item.item_id FROM item, category WHERE item.category_id = {0} );", categoryId)));
		}
		return YouCustomizationListByCategory[categoryId];
	}
	#endregion


	/// <summary>
	/// The item-id index is built on first use only from products with ItemId above 0, so an item
	/// id of 0 or below always returns null. Any exception in the lookup also returns null.
	/// </summary>
	public Product GetProductByItemId(int itemId)
	{
		if(ProductListByItemKey == null)
		{
			GameController.Instance.StartProfile("ProductListByItemKey");
			ProductListByItemKey = ProductList.Values.Where(x => x.ItemId > 0).ToDictionary(x => x.ItemId);
			GameController.Instance.EndProfile("ProductListByItemKey");
		}
		
		try
		{
			if(ProductListByItemKey.ContainsKey(itemId))
			{
				return ProductListByItemKey[itemId];
			}
			else
			{
				return null;
			}
		}
		catch(Exception)
		{
			return null;
		}
	}
	
	/// <summary>
	/// Uses the ItemId-keyed dictionary, while GetYouCustomization uses the
	/// YouCustomizationId-keyed one. The two ids are not interchangeable.
	/// </summary>
	public YouCustomization GetYouCustomizationByItemId(int itemId)
	{
		if (YouCustomizationByIdDict.ContainsKey(itemId))
		{
			return YouCustomizationByIdDict[itemId];
		}
		return null;
	}

	public YouCustomization GetYouCustomization(int youCustId)
	{
		if (YouCustomizationDict.ContainsKey(youCustId))

			return YouCustomizationDict[youCustId];
						
		return null;
	}

	public IDictionary<int, YouCustomization> YouCustomizationDict
	{
		get
		{
			if (_youCustomizationDict == null)
			{
				using(new UnityAutoProfiler("DB-YouCustomization"))
				{
				// Here the profiler wraps the real table load, so it measures the time to build
				// the dictionary.
				_youCustomizationDict = GetYouCustomizationTable().ToDictionary(x => x.YouCustomizationId);
				}
			}
			return _youCustomizationDict;
		}
	}
	
	public IDictionary<int, YouCustomization> YouCustomizationByIdDict
	{
		get
		{
			if (_youCustomizationByIdDict == null)
			{
				using(new UnityAutoProfiler("DB-YouCustomizationByID-Dict"))
				{
					_youCustomizationByIdDict = GetYouCustomizationList().ToDictionary(x => x.ItemId);
				}
			}
			return _youCustomizationByIdDict;
		}
	}

	public IDictionary<int, Product> ProductList
	{
		get
		{
			if (_ProductList == null)
			{
				using(new UnityAutoProfiler("DB-ProductListToDict"))
				{
				// The whole product table is keyed by ProductId, and GetProduct,
				// GetProductByItemId and VipShopProductList all derive from it.
				_ProductList = GetProductTable().ToDictionary(x => x.ProductId);
				}
			}
			return _ProductList;
		}
	}
}
