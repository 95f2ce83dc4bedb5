/*
 * Serves player and game-content data for the mall game from the sqlite connection, mostly through
 * lazily built dictionaries that load a table on first access and then answer lookups from memory.
 * Ad offers are chosen by a weighted random draw over cached offer contents. Booster timers store
 * absolute expiry points on the GameTime clock and derive remaining seconds from them, and offline
 * play advances GameTime and re-evaluates every slot. VIP and special-deal rewards are matched to
 * unlock records through string keys built from type and id, and IsLocked combines those records
 * with quest, mystery, event, level and VIP checks. None of these caches is cleared by this code
 * once built.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Data;
using EvdaFen.IO;
using SellaZo.Models.DB;
using SellaZo.Services;
using EvdaFen;
using SQLite;

public partial class UserDataService : IDataAccessObject, System.ComponentModel.INotifyPropertyChanged
{

	/// <summary>
	/// Picks one AdsOfferContent of the given type by weighted random draw, then rolls a reward
	/// amount within its range. Each matching entry is stored with the running total of RandomRate,
	/// so rates 2, 3 and 5 are stored as 2, 5 and 10. A roll of 1..10 then lands on the first entry
	/// whose total reaches it: 1-2 picks the first, 3-5 the second and 6-10 the third. Returns 0 if
	/// the chosen id has no content.
	/// </summary>
	private int generateNextOfferRewardAmount(int type)
	{

		Dictionary<int, int> rangeDic = new Dictionary<int, int>();

		int temp = 0;
		for (int i = 0 ; i < AdOfferContentDict.Count ; i++)
		{
			if (AdOfferContentDict.ElementAt(i).Value.Type == type)
			{
				temp += AdOfferContentDict.ElementAt(i).Value.RandomRate;
				rangeDic.Add(AdOfferContentDict.ElementAt(i).Key, temp);
			}
		}
		rangeDic.OrderBy( x => x.Value);

		System.Random r = new System.Random();
		// Inclusive roll from 1 to the total weight; the upper bound of Next is exclusive, hence
		// the +1.
		int randomRange = r.Next(1, temp + 1);

		bool found = false;
		int finalKey = 0;
		// The linear scan relies on the stored totals rising in insertion order; a roll of 4 with
		// totals 2, 5 and 10 stops at index 1.
		while (found == false)
		{
			if (randomRange <= rangeDic.ElementAt(finalKey).Value)
			{
				found = true;
			} else {
				finalKey++;
			}
		}

		int adsOfferId = rangeDic.ElementAt(finalKey).Key;
		AdsOfferContent adsOfferContent = null;
		AdOfferContentDict.TryGetValue(adsOfferId, out adsOfferContent);
		if (adsOfferContent != null)
		{
			// Fixed rewards skip the roll; otherwise both min and max are reachable, so a range of
			// 10..20 gives 11 possible amounts.
			if (adsOfferContent.RewardMin == adsOfferContent.RewardMax)
			{
				return adsOfferContent.RewardMax;
			}
			else
			{
				return r.Next(adsOfferContent.RewardMin,adsOfferContent.RewardMax + 1);
			}
		}

		return 0;
	}

	/// <summary>
	/// Offer types keyed by Type, loaded from the table on first read; if several rows share a
	/// Type, only the first is kept.
	/// </summary>
	private IDictionary<int, AdsOfferType> _AdOfferTypeDict;
	public IDictionary<int, AdsOfferType> AdOfferTypeDict
	{
		get
		{
			if (_AdOfferTypeDict == null)
			{
				_AdOfferTypeDict = new Dictionary<int, AdsOfferType>();
				IList<AdsOfferType> adsOfferTypes = Connection.Table<AdsOfferType>().ToList();
				foreach (var adsOfferType in adsOfferTypes)
				{
					int id = adsOfferType.Type;
					if (!_AdOfferTypeDict.ContainsKey(id)) _AdOfferTypeDict.Add(id, adsOfferType);
				}
			}

			return _AdOfferTypeDict;
		}
	}

	/// <summary>
	/// Maps each offer type to the running total of RandomRate up to and including it, in
	/// dictionary order, for a weighted draw over types. Rates 4 and 6 give totals 4 and 10, so a
	/// roll of 1..10 selects the first type on 1-4 and the second on 5-10.
	/// </summary>
	private IDictionary<int, int> _AdOfferTypeRandomRateDict;
	public IDictionary<int, int> AdOfferTypeRandomRateDict
	{
		get
		{
			if (_AdOfferTypeRandomRateDict == null)
			{
				_AdOfferTypeRandomRateDict = new Dictionary<int, int>();
				int temp = 0;
				for (int i = 0 ; i < AdOfferTypeDict.Count ; i++)
				{
					temp += AdOfferTypeDict.ElementAt(i).Value.RandomRate;
					int id = AdOfferTypeDict.ElementAt(i).Key;
					if (!_AdOfferTypeRandomRateDict.ContainsKey(id)) _AdOfferTypeRandomRateDict.Add(id, temp);
                }
			}
			
			return _AdOfferTypeRandomRateDict;
		}
	}

	/// <summary>
	/// Offer contents keyed by AdsOfferContentId, loaded once, with duplicate ids keeping the first
	/// row; generateNextOfferRewardAmount draws from this cache.
	/// </summary>
	private IDictionary<int, AdsOfferContent> _AdOfferContentDict;
	public IDictionary<int, AdsOfferContent> AdOfferContentDict
	{
		get
		{
			if (_AdOfferContentDict == null)
			{
				_AdOfferContentDict = new Dictionary<int, AdsOfferContent>();
				IList<AdsOfferContent> adsOfferContents = Connection.Table<AdsOfferContent>().ToList();
				foreach (var adsOfferContent in adsOfferContents)
				{
					int id = adsOfferContent.AdsOfferContentId;
					if (!_AdOfferContentDict.ContainsKey(id)) _AdOfferContentDict.Add(id, adsOfferContent);
				}
			}
			
			return _AdOfferContentDict;
		}
	}


	private bool _RewardedVideoAvailble = false;
	/// <summary>
	/// Raises a change notification on every assignment, even when the value is unchanged, unlike
	/// the booster properties below.
	/// </summary>
	public bool RewardedVideoAvailble
	{
		get
		{
			return _RewardedVideoAvailble;
		}

		set
		{
			_RewardedVideoAvailble = value;
			this.RaisePropertyChanged("RewardedVideoAvailble", PropertyChanged);
		}
	}

	/// <summary>
	/// -1 marks a value not yet read from Preferences; the setter writes through and saves
	/// immediately.
	/// </summary>
	private int _GlobalVideoAdCustomerCount = -1;
	public int GlobalVideoAdCustomerCount
	{
		get
		{
			if (_GlobalVideoAdCustomerCount == -1)
			{
				_GlobalVideoAdCustomerCount = Preferences.Instance.GetInt("GlobalVideoAdCustomerCount");
			}

			return _GlobalVideoAdCustomerCount;
		}

		set
		{
			_GlobalVideoAdCustomerCount = value;
			Preferences.Instance.SetInt("GlobalVideoAdCustomerCount", value);
			Preferences.Instance.Save();
		}
	}
	
	/// <summary>
	/// Returns the SlideshowId of the first slideshow whose Code matches, or -1 when none does.
	/// </summary>
	public int GetSlideShowIdByCode(string code)
	{
		int result = -1;
		Slideshow slideShow = _Connection.Table<Slideshow>().Where(x => x.Code == code).FirstOrDefault();
		if (slideShow != null)
		{
			result = slideShow.SlideshowId;
		}
		
		return result;
	}

	private int _SoldOutBoosterRemainTime;
	/// <summary>
	/// Remaining whole seconds of the sold-out booster, set by UpdateBoosterTimer; because of the
	/// equality guard, listeners are notified only when the whole-second value changes.
	/// </summary>
	public int SoldOutBoosterRemainTime
	{
		get{ return _SoldOutBoosterRemainTime; }
		set { 
			if (_SoldOutBoosterRemainTime == value)  return;
			_SoldOutBoosterRemainTime = value;
			this.RaisePropertyChanged ("SoldOutBoosterRemainTime", PropertyChanged);
		}
	}
	
	private int _TipsBoosterRemainTime;
	public int TipsBoosterRemainTime
	{
		get{ return _TipsBoosterRemainTime; }
		set { 
			if (_TipsBoosterRemainTime == value)  return;
			_TipsBoosterRemainTime = value;
			this.RaisePropertyChanged ("TipsBoosterRemainTime", PropertyChanged);
		}
	}

	/// <summary>
	/// Absolute GameTime at which the tips booster ends, persisted through UserConfigService; -1
	/// means not yet loaded, so a stored value of -1 would be re-read on every get.
	/// </summary>
	private float _TipsBoosterTime = -1;
	public float TipsBoosterTime
	{
		get
		{
			if (_TipsBoosterTime == -1)
			{
				_TipsBoosterTime = UserConfigService.Instance.GetFloat(UserConfigKey.TipsBoosterTime);
			}
			
			return _TipsBoosterTime;
		}
		set
		{
			_TipsBoosterTime = value;
			UserConfigService.Instance.SetFloat(UserConfigKey.TipsBoosterTime, value);
		}
	}

	private float _SoldOutBoosterTime = -1 ;
	public float SoldOutBoosterTime
	{
		get 
		{
			if (_SoldOutBoosterTime == -1)
			{
				_SoldOutBoosterTime = UserConfigService.Instance.GetFloat(UserConfigKey.SoldOutBoosterTime);
			}
			
			return _SoldOutBoosterTime;
		}
		set
		{
			_SoldOutBoosterTime = value;
			UserConfigService.Instance.SetFloat(UserConfigKey.SoldOutBoosterTime, value);
		}
	}
	
	/// <summary>
	/// Total booster time ever added through AddSoldOutBoosterTime, kept separately from the expiry
	/// point; nothing here subtracts from it.
	/// </summary>
	private float _UnuseSoldOutBoosterTime = -1 ;
	public float UnuseSoldOutBoosterTime
	{
		get 
		{
			if (_UnuseSoldOutBoosterTime == -1)
			{
				_UnuseSoldOutBoosterTime = UserConfigService.Instance.GetFloat(UserConfigKey.UnuseSoldOutBoosterTime);
			}
			
			return _UnuseSoldOutBoosterTime;
		}
		set
		{
			_UnuseSoldOutBoosterTime = value;
			UserConfigService.Instance.SetFloat(UserConfigKey.UnuseSoldOutBoosterTime, value);
		}
	}

	/// <summary>
	/// Converts the stored expiry points into remaining seconds, clamped at zero and truncated: an
	/// expiry of 130.7 at GameTime 100 gives 30, and any expiry already passed gives 0.
	/// </summary>
	public void UpdateBoosterTimer()
	{
		TipsBoosterRemainTime = Math.Max(0,(int)(TipsBoosterTime - GameTime));
		SoldOutBoosterRemainTime = Math.Max(0,(int)(SoldOutBoosterTime - GameTime));
	}
	
	/// <summary>
	/// Extends the tips booster, restarting an expired booster from now and lengthening an active
	/// one. With GameTime 100 and 60 seconds added, an expiry of 90 becomes 160 while an expiry of
	/// 130 becomes 190, so leftover time is kept and time already past is not credited.
	/// </summary>
	public void AddTipsBoosterTime(float time)
	{
		if (TipsBoosterTime <= GameTime)
		{
			TipsBoosterTime = GameTime + time;
		}
		else
		{
			TipsBoosterTime += time;
		}
	}
	
	public void AddSoldOutBoosterTime(float time)
	{
		if (SoldOutBoosterTime <= GameTime)
		{
			SoldOutBoosterTime = GameTime + time;
		}
		else
		{
			SoldOutBoosterTime += time;
		}
		
		// Counts every addition, whether or not the booster was already running.
		UnuseSoldOutBoosterTime += time;
	}

	/// <summary>
	/// Records the current GameTime and a UTC sign-out moment taken from UnbiasedTime, then
	/// persists both with a single Save.
	/// </summary>
	public void SaveGameTime()
	{
		UserData.GameTime = (float)GameTime;

		UserData.SignOutTime = UnbiasedTime.Instance.Now().ToUniversalTime();

		UserData.Save();
	}
	
	/// <summary>
	/// Sets GameTime to the given value, adds offlineSeconds to the running total kept under
	/// user_boutique_offline, then runs UpdateSlotState for every slot.
	/// </summary>
	public void OfflineGameCalculations( float time ,  float offlineSeconds)
	{
		GameTime = time;
		float user_boutique_offline = UserConfigService.Instance.GetFloat(UserConfigKey.user_boutique_offline);
		UserConfigService.Instance.SetFloat(UserConfigKey.user_boutique_offline, user_boutique_offline + offlineSeconds);
		
		// Iterates a copy so the loop is unaffected if UserSlotList changes while slots are
		// updated.
		UserSlot[] userSlots = UserSlotList.ToArray();
		foreach ( var userSlot in userSlots )
		{
			UpdateSlotState(userSlot);
		}
	}
	
	/// <summary>
	/// Slides per slideshow id, filled on first request; an id with no rows caches an empty list,
	/// and negative ids may hold lists placed by AddSlideListForCrossPromo.
	/// </summary>
	private Dictionary<int, List<Slide>> _slideShowDictionary = new Dictionary<int, List<Slide>>();
	public List<Slide> GetSlideListBySlideshowId(int sid)
	{
		if(!_slideShowDictionary.ContainsKey(sid))
		{
			_slideShowDictionary[sid] = GetSlideFromDBBySlideshowId(sid);
		}
		return _slideShowDictionary[sid];
	}

	private List<Slide> GetSlideFromDBBySlideshowId(int sid)
	{
		// Slides come back sorted by their order column, which is quoted in backticks because
		// order is an SQL keyword; the ? placeholder binds sid.
		string sql = "SELECT * FROM slide WHERE slideshow_id = ? ORDER BY `order` ASC";
		
		return Connection.Query<Slide>(sql, sid);
	}
	
	//用于ipad crosspromo 保证view crosspromo时候暂时的customerslide能够通过下面放置到_slideShowDictionary
	public void AddSlideListForCrossPromo(int sid, List<Slide> l)
	{
		// Only negative ids are stored, so these lists cannot replace a cached database slideshow
		// under a non-negative id; calls with other ids do nothing.
		if(sid < 0)
		{
			_slideShowDictionary[sid] = l;
		}
	}
	




	/// <summary>
	/// Returns a query over the Quest table, from which QuestDictionary builds its cache.
	/// </summary>
	public ITableQuery<Quest> GetQuestTable()
	{
		return Connection.Table<Quest>();
	}

	/// <summary>
	/// Quests keyed by QuestId, built once on first access; GetQuest and HasQuest read only this
	/// cache, so quest rows added later are not seen.
	/// </summary>
	private Dictionary<int, Quest> _questDictionary = null;
	public Dictionary<int, Quest> QuestDictionary
	{
		get
		{
			if (_questDictionary == null) {
				_questDictionary = GetQuestTable().ToDictionary(x => x.QuestId);
			}

			return _questDictionary;
		}
	}

	public Quest GetQuest(int questId)
	{
		return QuestDictionary.ContainsKey (questId) ? QuestDictionary [questId] : null;
	}

	public bool HasQuest(int questId)
	{
		return QuestDictionary.ContainsKey (questId);
	}

	public ITableQuery<Task> GetTaskTable()
	{
		return Connection.Table<Task>();
	}

	/// <summary>
	/// Tasks keyed by TaskId, built once on first access and read by GetTask and HasTask.
	/// </summary>
	private Dictionary<int, Task> _taskDictionary = null;
	private Dictionary<int, Task> TaskDictionary
	{
		get
		{
			if (_taskDictionary == null) {
				_taskDictionary = GetTaskTable().ToDictionary(x => x.TaskId);
			}
			
			return _taskDictionary;
		}
	}

	/// <summary>
	/// The player's task rows keyed by TaskId, holding one entry per task and built once on first
	/// access.
	/// </summary>
	private Dictionary<int, UserTask> _userTaskDictionary = null;
	public Dictionary<int, UserTask> UserTaskDictionary
	{
		get
		{
			if (_userTaskDictionary == null) {
				_userTaskDictionary = GetUserTaskTable().ToDictionary(x => x.TaskId);
			}
			
			return _userTaskDictionary;
		}
	}
	
	/// <summary>
	/// Returns null rather than throwing for an unknown id.
	/// </summary>
	public Task GetTask(int taskId)
	{
		return TaskDictionary.ContainsKey (taskId) ? TaskDictionary [taskId] : null;
	}

	public bool HasTask(int taskId)
	{
		return TaskDictionary.ContainsKey (taskId);
	}

	public ITableQuery<QuestPrerequisite> GetQuestPrerequisiteTable()
	{
		return Connection.Table<QuestPrerequisite>();
	}

	public ITableQuery<UserQuest> GetUserQuestTable()
	{
		return Connection.Table<UserQuest>();
	}

	public ITableQuery<UserTask> GetUserTaskTable()
	{
		return Connection.Table<UserTask>();
	}

	public ITableQuery<Achievement> GetAchievementTable()
	{
		return Connection.Table<Achievement>();
	}
	
	public ITableQuery<GeneralConfig> GetGeneralConfigTable()
	{
		return Connection.Table<GeneralConfig>();
	}
	
	public ITableQuery<AppLibrary3DLayerConflict> GetAppLibrary3DLayerConflictTable()
	{
		return Connection.Table<AppLibrary3DLayerConflict>();
	}

	/// <summary>
	/// Created on first read; assigning null makes the next read create a new logger.
	/// </summary>
	private UserStatLogger _userStatLogger = null;
	public UserStatLogger UserStatLogger
	{
		get
		{
			if (_userStatLogger == null) {
				_userStatLogger = new UserStatLogger ();
			}

			return _userStatLogger;
		}
		set
		{
			_userStatLogger = value;
		}
	}
	
	/// <summary>
	/// VIP reward records keyed as VIPLevel_ItemType_ItemId, so level 3, type furniture and id 12
	/// give 3_furniture_12. The load runs once inside a profiler scope and keeps the first row for
	/// duplicate keys.
	/// </summary>
	private IDictionary<string, UserVIPRewardItem> _UserVIPRewardItemDict;
	public IDictionary<string, UserVIPRewardItem> UserVIPRewardItemDict
	{
		get
		{
            if (_UserVIPRewardItemDict == null)
            {
                using (new UnityAutoProfiler("DB-UserVIPReward", true)) {
                    _UserVIPRewardItemDict = new Dictionary<string, UserVIPRewardItem>();
                    IList<UserVIPRewardItem> rewardItems = Connection.Table<UserVIPRewardItem>().ToList();
                    foreach (var rewardItem in rewardItems)
                    {
                        string id = string.Format("{0}_{1}_{2}", rewardItem.VIPLevel,rewardItem.ItemType,rewardItem.ItemId);
                        if (!_UserVIPRewardItemDict.ContainsKey(id)) _UserVIPRewardItemDict.Add(id, rewardItem);
                    }
                }
			}
			
			return _UserVIPRewardItemDict;
		}
	}

	/// <summary>
	/// Adds quantity to the record for the key, creating and caching a new row the first time and
	/// saving the existing row otherwise, so the cache and table stay in step. Adding 2 and then 3
	/// for the same key leaves ItemQuantity at 5.
	/// </summary>
	private void AddUserVIPRewardItem(int vipLevel,string type,int itemId, int quantity)
	{
		string id = string.Format("{0}_{1}_{2}", vipLevel,type,itemId);
		if (!UserVIPRewardItemDict.ContainsKey(id))
		{
			var item = new UserVIPRewardItem{VIPLevel=vipLevel,ItemType=type,ItemId=itemId,ItemQuantity=quantity};
			item.Create();
			UserVIPRewardItemDict.Add(id, item);
		}
		else
		{
			UserVIPRewardItemDict[id].ItemQuantity += quantity;
			UserVIPRewardItemDict[id].Save();
		}
	}

	/// <summary>
	/// Returns how many of this VIP content item have been recorded, or 0 for non-VIP content or
	/// when no record exists. The key puts ContentDealId in the VIP level position, matching how
	/// DiffUserVIPRewardItem selects contents by ContentDealId.
	/// </summary>
	private int GetUserVIPRewardItemQuantity(SpecialDealContent c)
	{
		if (c.DealContentType != SpecialDealContent.ContentType.VIP)
		{
			return 0;
		}
		
		string id = string.Format("{0}_{1}_{2}", c.ContentDealId,c.UnlockType,c.UnlockId);
		if (!UserVIPRewardItemDict.ContainsKey(id))
		{
			return 0;
		}
		
		return UserVIPRewardItemDict[id].ItemQuantity;
	}

	/// <summary>
	/// Lists what the player is still owed for a VIP level. Each non-furniture content not yet
	/// unlocked counts 1, and each furniture content counts its Quantity minus the recorded
	/// quantity when that is positive. Furniture with Quantity 5 and 2 recorded gives 3, while 5
	/// recorded leaves it out. Furniture whose id has no Furniture row is skipped.
	/// </summary>
	public Dictionary<SpecialDealContent,int> DiffUserVIPRewardItem(int vipLevel)
	{
		Dictionary<SpecialDealContent,int> diffRewardItems = new Dictionary<SpecialDealContent, int>();
		var vip = GetVIPLevelConfig(vipLevel);
		List<SpecialDealContent> vipItemsForCurrentLevel = SpecialDealContentList.Where(x=>x.DealContentType==SpecialDealContent.ContentType.VIP && x.ContentDealId == vipLevel).ToList();
		if (vipItemsForCurrentLevel != null)
		{
			foreach(SpecialDealContent c in vipItemsForCurrentLevel)
			{
				if (!HasUserUnlockItem(c) && c.UnlockType != "furniture")
				{
					diffRewardItems.Add(c,1);
				}

				else if(c.UnlockType == "furniture")
				{
					var f = GetFurniture(c.UnlockId);
					if (f!=null)
					{
						string id = string.Format("{0}_{1}_{2}", c.ContentDealId,c.UnlockType,c.UnlockId);
						int diffFurnitureItemQuantity =c.Quantity - GetUserVIPRewardItemQuantity(c);
						if (diffFurnitureItemQuantity>0)
						{
							diffRewardItems.Add(c,diffFurnitureItemQuantity);
						}
					}
				}
			}
		}

		return diffRewardItems;
	}

	/// <summary>
	/// Returns the first special-deal content whose UnlockId and type string match, or null when
	/// none does.
	/// </summary>
	public SpecialDealContent GetSpecialDealContent(UnlockTypeEnum unlockType, int id)
	{
		SpecialDealContent specialDealContent = SpecialDealContentList.FirstOrDefault(x => x.UnlockId == id && x.UnlockType == UserUnlockItem.GetUnlockType(unlockType));
		return specialDealContent;
	}
	
	/// <summary>
	/// Grants the contents of every special deal bought at least once: each content not yet
	/// unlocked gets an unlock record, and furniture also adds Quantity units to inventory and
	/// writes a comma-separated line to the purchase log. Contents for which HasUserUnlockItem
	/// already reports an unlock are skipped.
	/// </summary>
	public void CheckAndUnlockSpecialDealItems()
	{
		// Loads the player's special deals, keyed by SpecialDealId, on first use.
		if (_userSpecialDealDict == null)
		{
			_userSpecialDealDict = Connection.Table<UserSpecialDeal>().ToDictionary(x => x.SpecialDealId);
		}
		foreach (KeyValuePair<int, UserSpecialDeal> specialDealPair in _userSpecialDealDict)
		{
			if (specialDealPair.Value.BoughtQty > 0)
			{
				IList<SpecialDealContent> specialDealContents = GetSpecialDealContent(specialDealPair.Key);
				if (specialDealContents != null)
				{
					foreach (SpecialDealContent c in specialDealContents)
					{
						if (!HasUserUnlockItem(c))
						{
							AddUserUnlockItem(c);
							if (c.UnlockType == "furniture")
							{
								Furniture f = GetFurniture(c.UnlockId);
								if (f != null)
								{
									// One increment per unit, so a Quantity of 3 adds three pieces
									// of furniture to inventory.
									for (int i = 0 ; i < c.Quantity ; i++)
									{
										IncrementUserFurnitureInventory(f.FurnitureId);
									}
									// Logs the type, the status, the granted quantity, the
									// resulting inventory quantity, the id and the deal's Sku, in
									// that order.
									AppDelegate.PurchaseLog.LogToTransactionFile(string.Join(",",new string[]{c.UnlockType,"Succeeded",c.Quantity.ToString(),GetUserFurnitureInventory(c.UnlockId).Quantity.ToString(),c.UnlockId.ToString(), this.GetSpecialDeal(specialDealPair.Value.SpecialDealId).Sku}),true);
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Checks run in a fixed order and the first that applies decides. An unlock record always
	/// unlocks, and a quest-gated item is unlocked only when its quest exists and is finished or
	/// rewarded, regardless of level or VIP. Mystery reward or content items and items of an
	/// unavailable quest event stay locked. Any other item is locked if its unlock level exceeds
	/// the user level or its minimum VIP level exceeds the current one, so a level 5 item is locked
	/// for a level 4 user.
	/// </summary>
	public bool IsLocked(IDressupObject dressupObject)
	{
		if (HasUserUnlockItem(dressupObject)) return false;
		
		if (dressupObject.GetUnlockQuestId()>0)
		{
			bool b = false;
			var q = GameController.Instance.QuestService.GetQuest(dressupObject.GetUnlockQuestId());
			b = q != null && (q.IsFinished() || q.IsRewarded()) ? false : true;
			return b;
		}

		if ( (GameController.Instance.MysteryService.IsRewardItem(UnlockTypeEnum.Item,dressupObject.GetItemId()))
		    ||
		    (GameController.Instance.MysteryService.IsMysteryContentItem(dressupObject.GetItemId())) )
		{
			return true;
		}

		if (dressupObject.GetQuestEventId()>0 && !GameController.Instance.QuestService.IsQuestEventAvaliable(dressupObject.GetQuestEventId()))
		{
			return true;
		}
		
		bool isVipItemLocked = false;
		// A minimum VIP level of 0 or less means there is no VIP requirement.
		if (dressupObject.GetMinVipLevel()>0 && dressupObject.GetMinVipLevel() > CurrentVIPLevelConfig.VipLevel)
		{
			isVipItemLocked = true;
		}

		return ( dressupObject.GetUnlockLevel() > UserData.UserLevel || isVipItemLocked ) ? true : false;
	}

	/// <summary>
	/// Unlock records keyed as UnlockType_UnlockId. Loading runs inside a transaction begun here
	/// unless one is already open. While reading, either stored time is reset when it equals
	/// DateTime.MinValue or lies later than the current UTC time.
	/// </summary>
	private IDictionary<string, UserUnlockItem> _userUnlockItemDict;
    public IDictionary<string, UserUnlockItem> UserUnlockItemDict
    {
        get
        {
            if (_userUnlockItemDict == null)
            {
                _userUnlockItemDict = new Dictionary<string, UserUnlockItem>();

                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Reset();
                stopWatch.Start();

                bool startedTransaction = !Connection.IsInTransaction;
                if (startedTransaction)
                {
                    Connection.BeginTransaction();
                }

                var userUnlockItems = Connection.Table<UserUnlockItem>();
                foreach (UserUnlockItem item in userUnlockItems)
                {
                    // This key format matches the one built by HasUserUnlockItem and
                    // getUserUnlockItemByUnlockId.
                    string id = string.Format("{0}_{1}", item.UnlockType, item.UnlockId);
				
                    if (!_userUnlockItemDict.ContainsKey(id)) _userUnlockItemDict.Add(id, item);
    
                    //fix products whose DressupLastUpdateGameTime is DateTime.MinValue;
                    if (item.DressupLastUpdateGameTime == DateTime.MinValue)
                     { 
                        item.UpdateDressupLastUpdateGameTime();
                     }
                     else if (item.DressupLastUpdateGameTime > DateTime.UtcNow)
                     {
                         item.UpdateDressupLastUpdateGameTime();
                     }
                     
                    //fix for OrderDecorateLastUpdateGameTime is DateTime.MinValue;
                    if(item.OrderDecorateLastUpdateGameTime == DateTime.MinValue)
                    {
                        item.UpdateOrderDecorateLastUpdateGameTime();
                    }
                    else if (item.OrderDecorateLastUpdateGameTime > DateTime.UtcNow)
                    {
                        item.UpdateOrderDecorateLastUpdateGameTime();
                    }
                 }
                 
                 if (startedTransaction && Connection.IsInTransaction)
                 {
                     Connection.Commit();
                 }
				
                 stopWatch.Stop();
            }
            return _userUnlockItemDict;
        }
    }
	
	/// <summary>
	/// Returns the unlock record for the element, or null when the element has none.
	/// </summary>
	public UserUnlockItem getUserUnlockItemByUnlockId(IDressupObject element)
	{
		if(HasUserUnlockItem(element))
		{
			return getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(element.UnlockType),element.UnlockId);
		}
		return null;
	}

	public UserUnlockItem getUserUnlockItemByUnlockId(string type, int UnlockId)
	{
		string id = string.Format("{0}_{1}", type, UnlockId);
		UserUnlockItem item;
		if (UserUnlockItemDict.TryGetValue(id, out item))
		{
			return item;
		}
		return null;
	}

	/// <summary>
	/// Undefined unlock types never count as unlocked; other types are converted to their string
	/// name to build the key.
	/// </summary>
	public bool HasUserUnlockItem( IUnlockableElement element )
	{
		if (element.UnlockType == UnlockTypeEnum.Undefined) return false;
		
		return HasUserUnlockItem(UserUnlockItem.GetUnlockType(element.UnlockType), element.UnlockId);
	}

	/// <summary>
	/// The furniture, wallpaper and floor tile overloads map the object's own id to the matching
	/// unlock type.
	/// </summary>
	public bool HasUserUnlockItem( Furniture furniture )
	{
		return HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Furniture), furniture.FurnitureId);
	}
	
	public bool HasUserUnlockItem( Wallpaper wallpaper )
	{
		return HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Wallpaper), wallpaper.WallpaperId);
	}
	
	public bool HasUserUnlockItem( FloorTile floortile )
	{
		return HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.FloorTile), floortile.FloorTileId);
	}

	/// <summary>
	/// Builds the UnlockType_UnlockId key, so type furniture and id 12 give furniture_12, and
	/// checks the cache, which loads on first use.
	/// </summary>
	public bool HasUserUnlockItem(string type, int unlockId)
	{
		string id = string.Format("{0}_{1}", type, unlockId);
		return UserUnlockItemDict.ContainsKey(id);
	}
}
