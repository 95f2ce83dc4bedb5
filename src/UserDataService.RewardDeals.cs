/*
 * Keeps the player's reward-deal and VIP unlocks, grants their items and furniture, builds tag and
 * bold-markup text, runs the mystery-box pick timer and hands out random ticket bonuses. Unlocked
 * deal ids are loaded lazily from Preferences and written back only by SaveUserRewardDealIdList.
 * Colour and feature tags are read once from the SQLite connection into dictionaries that later
 * lookups reuse. The mystery-box timer gets the server time and moves UserData.NextMysteryBoxDate
 * forward to the next period boundary before it refills picks. Each ticket source has its own
 * cooldown date in UserData, pushed forward by a random number of hours whenever it pays out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Data;
using EvdaFen.IO;
using SellaZo.Models.DB;
using DataSorter = System.Linq.Enumerable;
using System.ComponentModel;
using SellaZo.Services;
using Cirrious.CrossCore;
using System.Collections;
using UnityEngine;


public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged
{

    /// <summary>
    /// Unlocked reward-deal ids, built on first access from the "user_reward_deal_list" preference
    /// and cached for later calls; each stored entry goes through Convert.ToInt32, so a value that
    /// cannot convert throws here.
    /// </summary>
    public List<int> UserRewardDealList
    {
        get
        {
            if (_userRewardDealList == null)
            {
                _userRewardDealList = new List<int>();
                ArrayList res = Preferences.Instance.GetArrayList("user_reward_deal_list", null);

                if (res != null)
                {
                    foreach (var item in res)
                    {
                        _userRewardDealList.Add(Convert.ToInt32(item));
                    }
                    _userRewardDealList.Sort();
                }
            }

            return _userRewardDealList;
        }
    }

    /// <summary>
    /// Reads the property first so the list is loaded before the field is used directly, and skips
    /// duplicate ids. The new id stays in memory until SaveUserRewardDealIdList is called.
    /// </summary>
    public void AddUserRewardDealId(int rewardDealId)
    {
        if (!UserRewardDealList.Contains(rewardDealId))
        {
            _userRewardDealList.Add(rewardDealId);
            _userRewardDealList.Sort();
        }
    }

    public void SaveUserRewardDealIdList()
    {
        ArrayList arrayList = new ArrayList(UserRewardDealList);
        Preferences.Instance.SetArrayList("user_reward_deal_list", arrayList);
        Preferences.Instance.Save();
    }

    /// <summary>
    /// Finds the deal that follows the last (highest) id in the unlocked list. Example with
    /// set ids 10, 20, 30: nothing unlocked gives 10, last 20 gives 30, and last 30 (or an id not
    /// in the sets) gives null. An empty RewardDealSetList makes ElementAt(0) throw.
    /// </summary>
    public RewardDealSet GetNextRewardDeal()
    {

        int lastUnlockId = 0;

        if (UserRewardDealList.Count > 0)
        {
            lastUnlockId = UserRewardDealList.Last();
        }

        if (lastUnlockId == 0)
        {
            return RewardDealSetList.ElementAt(0);
        }

        for (int i = 0; i < RewardDealSetList.Count; i++)
        {
            if (RewardDealSetList.ElementAt(i).RewardDealSetId == lastUnlockId && i < RewardDealSetList.Count - 1)
                return RewardDealSetList.ElementAt(i + 1);
        }

        return null;

    }

    public RewardDealSet GetRewardDealSet(int dealId)
    {
        for (int i = 0; i < RewardDealSetList.Count; i++)
        {   
            if (RewardDealSetList.ElementAt(i).RewardDealSetId == dealId)
            {
                return RewardDealSetList.ElementAt(i);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the content list of the first dictionary key whose RewardDealSetId matches, or null
    /// when no key matches.
    /// </summary>
    public IList<RewardDealSetContent> GetRewardDealContent(int rewardDeadId)
    {
        for (int i = 0; i < FullRewardDealSetDict.Count; i++)
        {
            var item = FullRewardDealSetDict.ElementAt(i);

            if (item.Key.RewardDealSetId == rewardDeadId)
            {
                return FullRewardDealSetDict.ElementAt(i).Value;
            }

        }

        return null;
    }

    /// <summary>
    /// Records and saves the deal id before any contents are granted, so the deal counts as
    /// unlocked even if a later step returns early.
    /// </summary>
    public void UnlockRewardDealContents(RewardDealSet deal)
    {
        if (deal == null)
        {
            Debug.LogError("Reward Deal not found");
            return;
        }


        AddUserRewardDealId(deal.RewardDealSetId);
        SaveUserRewardDealIdList();

        var res = FullRewardDealSetDict[deal];

        if (res == null)
        {
            Debug.LogError("Reward Deal Contents not found, deal id: " + deal.RewardDealSetId);
            return;
        }

        // Non-furniture contents are unlocked and logged only when the player does not have them
        // yet. Furniture goes through the next branch every time, so repeat unlocks still add
        // stock.
        foreach (RewardDealSetContent item in res)
        {
            if (!HasUserUnlockItem(item))
            {


                AddUserUnlockItem(item);

                if (item.ContentTypeName != "furniture")
                    AppDelegate.PurchaseLog.LogToTransactionFile(String.Join(",", new string[] { item.ContentTypeName, "Succeeded", "1", "1", 
                                                                                                    item.ContentId.ToString(), deal.DisplayName }), true);
            }
            // should go to below for any furniture type rather than only the one unlocked now, even the ones are purchased already
            if (item.ContentTypeName == "furniture")
            {
                Furniture furniture = GetFurniture(item.ContentId);

                if (furniture != null)
                {
                    // Adds one inventory unit per Quantity, so a content row with Quantity 3
                    // raises the stock by 3. The log line then gives the added amount and the new
                    // total.
                    for (int i = 0; i < item.Quantity; i++)
                    {
                        IncrementUserFurnitureInventory(furniture.FurnitureId);
                    }

                    AppDelegate.PurchaseLog.LogToTransactionFile(String.Join(",", new string[] { item.ContentTypeName, "Succeeded", item.Quantity + "", 
                                                                                                    GetUserFurnitureInventory(item.ContentId).Quantity.ToString(),
                                                                                                    item.ContentId.ToString(), deal.DisplayName }), true);
                }
            }
            else
            {
                Debug.Log("Unlockable has already unlocked.: " + item.ContentTypeName +" "+item.ContentId);
            }


        }

        // One analytics event per deal, named from the deal id, for example
        // "unlock_reward_deal_20".
        TenjinService.SendEvent("unlock_reward_deal_" + deal.RewardDealSetId, 1);
    }

    /// <summary>
    /// Runs the per-level grant for every config flagged Unlocked; levels above the current VIP
    /// level are skipped inside CheckAndUnlockVIPContent.
    /// </summary>
    public void CheckAndUnlockVIPContents()
    {
        var configs = VIPLevelConfigList;

        foreach (VIPLevelConfig config in configs.Where(x => x.Unlocked == true))
        {
            CheckAndUnlockVIPContent(config.VipLevel);
        }
    }

    /// <summary>
    /// Grants the VIP rewards the player does not have yet for one level. DiffUserVIPRewardItem
    /// yields content rows paired with a quantity, and that quantity drives both the furniture
    /// stock increase and the recorded reward. The level is stored in VIPContentLevel only after
    /// every row has been granted and the bundle download has been requested.
    /// </summary>
    public void CheckAndUnlockVIPContent(int vipLevel)
    {
        int userUnlockVipLevel = UserConfigService.Instance.GetInt(UserConfigKey.VIPContentLevel);

        if (vipLevel > CurrentVIPLevelConfig.VipLevel)
            return;

        var dealContents = DiffUserVIPRewardItem(vipLevel);

        if (dealContents == null)
        {
            Debug.LogError("Deal Contents not found, vip level: " + vipLevel);
            return;
        }

        foreach (var item in dealContents)
        {
            var row = item.Key as SpecialDealContent;

            AddUserUnlockItem(row);

            if (row.UnlockType == "furniture")
            {
                Furniture furniture = GetFurniture(row.UnlockId);

                if (furniture != null)
                {
                    for (int i = 0; i < item.Value; i++)
                    {
                        IncrementUserFurnitureInventory(furniture.FurnitureId);
                    }
                }
            }

            AddUserVIPRewardItem(row.ContentDealId,row.UnlockType, row.UnlockId, item.Value);
        }

        GameController.Instance.OmgBundleUpdateService.DownloadVipItem(vipLevel);

        UserConfigService.Instance.SetInt(UserConfigKey.VIPContentLevel, vipLevel);
    }

    /// <summary>
    /// Counts the VIP-type special-deal contents whose ContentDealId equals the config's VipLevel.
    /// </summary>
    public int GetVIPRewardCount(VIPLevelConfig config)
    {

        var tmp = SpecialDealContentList.Where(x => x.DealContentType == SpecialDealContent.ContentType.VIP && x.ContentDealId == config.VipLevel).ToList();

        if (tmp != null)
        {
            return tmp.Count();
        }

        return 0;
    }



    public event PropertyChangedEventHandler PropertyChanged;



    /// <summary>
    /// Joins each found tag as "#Name " in argument order, for example ids of Red and Blue give
    /// "#Red #Blue ". Unknown ids are dropped, and no match gives an empty string.
    /// </summary>
    public string GetColorTagNames(params int[] ids)
    {
        string result = string.Empty;
        foreach (ColorTag item in GetColorTag(ids))
        {
            result += "#" + item.DisplayName + " ";
        }
        return result;
    }

    /// <summary>
    /// Overwrites the result on every match, so it returns only the display name of the last id
    /// that was found, or an empty string when none was found.
    /// </summary>
    public string GetColorTagNamesWithoutSymbol(params int[] ids)
    {
        string result = string.Empty;
        foreach (ColorTag item in GetColorTag(ids))
        {
            result = item.DisplayName;
        }
        return result;
    }

    /// <summary>
    /// Loads the whole ColorTag table into a dictionary keyed by id the first time it is needed;
    /// later calls and the single-id overload share this cache.
    /// </summary>
    public List<ColorTag> GetColorTag(int[] ids)
    {
        if (_colorTagDict == null)
        {
            _colorTagDict = Connection.Table<ColorTag>().ToDictionary(x => x.ColorTagId);
        }

        List<ColorTag> res = new List<ColorTag>();

        foreach (int id in ids)
        {
            if (_colorTagDict.ContainsKey(id))
            {
                res.Add(_colorTagDict[id]);
            }
        }

        return res;
    }

    public ColorTag GetColorTag(int id)
    {
        if (_colorTagDict == null)
        {
            _colorTagDict = Connection.Table<ColorTag>().ToDictionary(x => x.ColorTagId);
        }
        if (_colorTagDict.ContainsKey(id))
        {
            return _colorTagDict[id];
        }

        return null;
    }

    /// <summary>
    /// Builds a fresh name-keyed dictionary from the table on every call instead of using the
    /// cache; ToDictionary throws if two tags share a DisplayName.
    /// </summary>
    public ColorTag GetColorTagByName(string name)
    {
        Dictionary<string, ColorTag> colorTagDict = Connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
        if (colorTagDict.ContainsKey(name))
        {
            return colorTagDict[name];
        }

        return null;
    }

    /// <summary>
    /// Same "#Name " joining as GetColorTagNames, applied to feature tags.
    /// </summary>
    public string GetFeatureTagNames(params int[] ids)
    {
        string result = string.Empty;
        foreach (FeatureTag item in GetFeatureTag(ids))
        {
            result += "#" + item.DisplayName + " ";
        }
        return result;
    }

    /// <summary>
    /// Keeps only the last matching feature tag's name, like the colour version.
    /// </summary>
    public string GetFeatureTagNamesWithoutSymbol(params int[] ids)
    {
        string result = string.Empty;
        foreach (FeatureTag item in GetFeatureTag(ids))
        {
            result = item.DisplayName;
        }
        return result;
    }

    /// <summary>
    /// Shares the lazily built feature-tag cache with the single-id lookup and GetFeatureByName.
    /// </summary>
    public List<FeatureTag> GetFeatureTag(int[] ids)
    {
        if (_featureTagDict == null)
        {
            _featureTagDict = Connection.Table<FeatureTag>().ToDictionary(x => x.FeatureTagId);
        }

        List<FeatureTag> res = new List<FeatureTag>();

        foreach (int id in ids)
        {
            if (_featureTagDict.ContainsKey(id))
            {
                res.Add(_featureTagDict[id]);
            }
        }

        return res;
    }

    public FeatureTag GetFeatureTag(int id)
    {
        if (_featureTagDict == null)
        {
            _featureTagDict = Connection.Table<FeatureTag>().ToDictionary(x => x.FeatureTagId);
        }
        if (_featureTagDict.ContainsKey(id))
        {
            return _featureTagDict[id];
        }

        return null;
    }

    /// <summary>
    /// Scans the cached feature tags for an exact, case-sensitive name match and returns the first
    /// one, or null.
    /// </summary>
    public FeatureTag GetFeatureByName(string tagName)
    {
        if (_featureTagDict == null)
        {
            _featureTagDict = Connection.Table<FeatureTag>().ToDictionary(x => x.FeatureTagId);
        }

        return _featureTagDict.Values.Where(x => x.DisplayName == tagName).FirstOrDefault();
    }


    /// <summary>
    /// Builds a hashtag string from up to three colour and six feature tag ids, colours first.
    /// Spaces in a name become underscores so that each tag stays one word: "Light Blue" gives
    /// "#Light_Blue ". Ids with no tag are skipped.
    /// </summary>
    public string GenerateFullTagMessage(IAssetTag asset)
    {
        string tags = string.Empty;

        ColorTag colorTag = GetColorTag(asset.ColorTagId1);
        if (colorTag != null)
        {
            tags += string.Format("#{0} ", colorTag.DisplayName.Replace(' ', '_'));
        }

        colorTag = GetColorTag(asset.ColorTagId2);
        if (colorTag != null)
        {
            tags += string.Format("#{0} ", colorTag.DisplayName.Replace(' ', '_'));
        }

        colorTag = GetColorTag(asset.ColorTagId3);
        if (colorTag != null)
        {
            tags += string.Format("#{0} ", colorTag.DisplayName.Replace(' ', '_'));
        }

        FeatureTag featureTag = GetFeatureTag(asset.FeatureTagId1);
        if (featureTag != null)
        {
            tags += string.Format("#{0} ", featureTag.DisplayName.Replace(' ', '_'));
        }

        featureTag = GetFeatureTag(asset.FeatureTagId2);
        if (featureTag != null)
        {
            tags += string.Format("#{0} ", featureTag.DisplayName.Replace(' ', '_'));
        }

        featureTag = GetFeatureTag(asset.FeatureTagId3);
        if (featureTag != null)
        {
            tags += string.Format("#{0} ", featureTag.DisplayName.Replace(' ', '_'));
        }

        featureTag = GetFeatureTag(asset.FeatureTagId4);
        if (featureTag != null)
        {
            tags += string.Format("#{0} ", featureTag.DisplayName.Replace(' ', '_'));
        }

        featureTag = GetFeatureTag(asset.FeatureTagId5);
        if (featureTag != null)
        {
            tags += string.Format("#{0} ", featureTag.DisplayName.Replace(' ', '_'));
        }

        featureTag = GetFeatureTag(asset.FeatureTagId6);
        if (featureTag != null)
        {
            tags += string.Format("#{0} ", featureTag.DisplayName.Replace(' ', '_'));
        }

        return tags;
    }

    /// <summary>
    /// Turns inline markers into [b]…[/b] markup. "/" and "\" are replaced only when the text
    /// contains "/", and "&lt;&lt;" and "&gt;&gt;" only when it contains "&lt;&lt;". Example: "Gain
    /// /Style\ points" gives "Gain [b]Style[/b] points", and with colorCode "ff0000" the result is
    /// "[ff0000]Gain [b]Style[/b] points[-]".
    /// </summary>
    public static string ConvertToBoldText(string text, string colorCode = "")
    {
        //property change text
        if (text.Contains("/"))
            text = text.Replace("/", @"[b]").Replace(@"\", @"[/b]");

        //add symbol text
        if (text.Contains("<<"))
            text = text.Replace("<<", @"[b]").Replace(@">>", @"[/b]");

        if (!string.IsNullOrEmpty(colorCode))
            text = string.Format(@"[{0}]{1}[-]", colorCode, text);

        return text;
    }

    public List<EventNotification> GetEventNotificationList()
    {
        List<EventNotification> list = Connection.Table<EventNotification>().ToList();
        return list;
    }

    /// <summary>
    /// Reports whether any unlocked "item" entry belongs to the category. With ignoreNuxItem set,
    /// an item counts only when it has a product that is not a NUX early item and whose
    /// daily-limited date, compared as a string, equals DateTime.MinValue.
    /// </summary>
    public bool HasUnlockedItemInCategory(int catId,bool ignoreNuxItem = false)
    {
        for (int i = 0; i < UserUnlockItemDict.Count; i++)
        {
            UserUnlockItem item = UserUnlockItemDict.ElementAt(i).Value;

            if (item.UnlockType == "item")
            {
                Item realItem = GetItem(item.UnlockId);

                if (realItem != null)
                {
                    if (realItem.CategoryId == catId)
                    {
                        if (!ignoreNuxItem)
                        {
                            return true;
                        }

                        Product product = GetProductByItemId(realItem.ItemId);
                        if (product != null)
                        {
                            if (!product.IsNUXEarlyItem)
                            {
                                if (product.GetDailyLimitedDate().ToString().Equals(DateTime.MinValue.ToString()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Reports whether any unlocked "furniture" entry resolves to furniture of the given type id.
    /// </summary>
    public bool HasUnlockedFurnitureInCategory(int furnitureTypeId)
    {
        for (int i = 0; i < UserUnlockItemDict.Count; i++)
        {
            UserUnlockItem item = UserUnlockItemDict.ElementAt(i).Value;

            if(item.UnlockType == "furniture")
            {
                var movableFurniture = GetFurniture(item.UnlockId);

                if (movableFurniture != null)
                {
                    if (movableFurniture.FurnitureTypeId == furnitureTypeId)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    #region Mystery Box
    /// <summary>
    /// Config values are parsed once and cached; a negative field means not yet loaded, and
    /// int.Parse throws if the config text is not a number.
    /// </summary>
    private int _MysteryBoxPickBase { get { if (_mysteryBoxPickBase < 0) { _mysteryBoxPickBase = int.Parse(GetGeneralConfigValue(GeneralConfigType.MysteryBoxPickPerPeriodBase)); } return _mysteryBoxPickBase; } }
    private int _MysteryBoxExtraForWeek { get { if (_mysteryBoxExtraForWeek < 0) { _mysteryBoxExtraForWeek = int.Parse(GetGeneralConfigValue(GeneralConfigType.MysteryBoxExtraForWeekend)); } return _mysteryBoxExtraForWeek; } }


    /// <summary>
    /// Picks per period are the base plus the VIP level's extra, plus the weekend extra on Saturday
    /// or Sunday of server-derived time. Example: base 3, VIP extra 1, weekend extra 2 gives 6 on
    /// Saturday and 4 on Wednesday.
    /// </summary>
    public int MaxMysteryPick
    {
        get
        {
            DayOfWeek weekDay = (EvdaFen.GameTime.StartGameServerTime.AddSeconds((EvdaFen.GameTime.TimeSinceReturn))).DayOfWeek;
            return _MysteryBoxPickBase + CurrentVIPLevelConfig.ExtraGachaPick + ((weekDay == DayOfWeek.Saturday || weekDay == DayOfWeek.Sunday) ? _MysteryBoxExtraForWeek : 0);
        }
    }


    /// <summary>
    /// Always resets picks to MaxMysteryPick and saves. With refreshDate the next box date is moved
    /// to now plus one TimePeriod, and the gap since the old date is logged as a "speed_up" update.
    /// </summary>
    public void RefillMysteryPicks(bool refreshDate = false)
    {
        GameController.Instance.Log("RefillMysteryPicks");
        if (refreshDate)
        {
            double passTime = ((EvdaFen.GameTime.StartGameServerTime.AddSeconds((EvdaFen.GameTime.TimeSinceReturn)) - UserData.NextMysteryBoxDate).TotalSeconds);

            UserData.NextMysteryBoxDate = EvdaFen.GameTime.StartGameServerTime.AddSeconds((EvdaFen.GameTime.TimeSinceReturn)).AddHours(MysteryService.TimePeriod);

            Mvx.Resolve<StatisticsService>().LogMysteryUpdateTime("speed_up", EvdaFen.GameTime.StartGameServerTime.AddSeconds((EvdaFen.GameTime.TimeSinceReturn)), UserData.NextMysteryBoxDate, (int)passTime);
        }
        UserData.MysteryBoxPick = MaxMysteryPick;
        UserData.Save();
    }

    /// <summary>
    /// Asks for server time and then either initialises the mystery service (it is waiting, or no
    /// next date has been set) or, once the next date has passed, moves it to the next period
    /// boundary and refills. The callback receives the server time on both paths.
    /// </summary>
    public void CheckAndUpdateNextGachaDate(Action<DateTime> callBack = null)
    {
        GameController.Instance.Log("CheckAndUpdateNextGachaDate next: " + UserData.NextMysteryBoxDate);

        EvdaFen.GameTime.GetServerTime("CheckAndUpdateMystery", serverTime =>
        {
            if (GameController.Instance.MysteryService.WaitingToInitialize || DateTime.MinValue.ToString().Equals(UserData.NextMysteryBoxDate.ToString()))
            {
                GameController.Instance.MysteryService.InitializeMysteryBox();
            }
            else
            {
                double passTime = (serverTime.Subtract(UserData.NextMysteryBoxDate).TotalSeconds);
                GameController.Instance.Log("CheckAndUpdateNextGachaDate finish: " + passTime);
                //successful get mystery box
                if ((int)passTime >= 0)
                {
                    // The remaining time is TimePeriod minus the overshoot modulo TimePeriod.
                    // Example with TimePeriod 4 and 10 hours past due: 10 % 4 = 2, so 2 hours
                    // (7200 s) remain. Exactly 8 hours past gives 4 hours, a full period.
                    int maxSec = (int)(MysteryService.TimePeriod * 3600);

                    TimeSpan passTimeSpan = serverTime - UserData.NextMysteryBoxDate;
                    double calculatedHours = MysteryService.TimePeriod - (passTimeSpan.TotalHours % MysteryService.TimePeriod);
                    int totalSec = (int)(calculatedHours * 3600);

                    GameController.Instance.LogWarning("total hours: " + passTimeSpan.TotalHours + "\ncalculatedHours: " + calculatedHours + "\ntotalSec: " + totalSec + "\npercent: " + (passTimeSpan.TotalHours % MysteryService.TimePeriod));

                    TimeSpan result = new TimeSpan(0, 0, totalSec);
                    GameController.Instance.LogWarning(string.Format("server time: {0}\nNextBoxDate: {1}\n span: {2}\ncalculated: {3}", serverTime, UserData.NextMysteryBoxDate, passTimeSpan, result));

                    if (DateTime.MinValue.ToString().Equals(UserData.NextMysteryBoxDate.ToString()))
                    {

                        GameController.Instance.LogWarning("Initial Gacha Timer");
                        totalSec = maxSec;
                    }

                    // Clamps the wait to at most one full period and turns a zero result into a
                    // full period, so the next date always lies after the server time.
                    if (totalSec == 0)
                    {
                        totalSec = maxSec;
                    }
                    if(totalSec > maxSec)
                    {
                        totalSec = maxSec;
                    }

                    // The extra second places the new date just past the computed boundary.
                    UserData.NextMysteryBoxDate = serverTime.AddSeconds(totalSec + 1);
                    GameController.Instance.LogWarning("set to: " + serverTime.AddSeconds((double)totalSec) + " sec: " + totalSec);

                    RefillMysteryPicks();

                    // Refreshes boxes, passing 9, only after picks are refilled and the new date
                    // is set.
                    GameController.Instance.MysteryService.RefreshBoxes(9);

                    Mvx.Resolve<StatisticsService>().LogMysteryUpdateTime("normal", serverTime, UserData.NextMysteryBoxDate, (int)passTime);

                }
            }
             
            if (callBack != null)
                callBack(serverTime);
        }, false);
    }
    #endregion

    #region Ticket

    /// <summary>
    /// Created once, seeded with the whole seconds elapsed since 1 January of the current UTC year;
    /// all ticket rolls share this instance.
    /// </summary>
    public System.Random Random
    {
        get
        {
            if (_Random == null)
            {
                double tSinceJan1 = (DateTime.UtcNow.Subtract(new DateTime(DateTime.UtcNow.Year, 1, 1)).TotalSeconds);
                _Random = new System.Random((int)tSinceJan1);
            }
            return _Random;
        }
    }

    /// <summary>
    /// Returns 0 while mystery is locked. Otherwise it pays out only once the cooldown date has
    /// passed, then sets the next date 48 to 120 hours ahead (Next's upper bound is exclusive) and
    /// saves before returning.
    /// </summary>
    public int GetTicketFromCleanup()
    {
        if (GameController.Instance.IsMysteryLocked)
            return 0;

        int result = 0;
        if (UserData.NextCleanupTicketDate < UnbiasedTime.Instance.Now(true).ToUniversalTime())
        {
            UserData.NextCleanupTicketDate = UnbiasedTime.Instance.Now(true).ToUniversalTime().AddHours(Random.Next(48, 121)); //2days~5days
            UserData.Save();

            result = Random.Next(1, 2);
        }

        return result;
    }

    /// <summary>
    /// The amount comes entirely from assistTicketBonus for the character, with no cooldown checked
    /// here.
    /// </summary>
    public int GetTicketFromAssist(OmgCharacter c)
    {
        if (GameController.Instance.IsMysteryLocked)
            return 0;
        int result = 0;
        result = assistTicketBonus(c);
        return result;
    }

    /// <summary>
    /// Same cooldown scheme as the cleanup ticket, using its own NextVoteTicketDate.
    /// </summary>
    public int GetTicketFromVote()
    {
        if (GameController.Instance.IsMysteryLocked)
            return 0;

        int result = 0;
        if (UserData.NextVoteTicketDate < UnbiasedTime.Instance.Now(true).ToUniversalTime())
        {
            UserData.NextVoteTicketDate = UnbiasedTime.Instance.Now(true).ToUniversalTime().AddHours(Random.Next(48, 121)); //2days~5days
            UserData.Save();

            result = Random.Next(1, 2);
        }

        return result;
    }

    /// <summary>
    /// Shorter cooldown of 12 to 52 hours, and the payout is 1 or 2 tickets.
    /// </summary>
    public int GetTicketFromSpendGem()
    {
        if (GameController.Instance.IsMysteryLocked)
            return 0;

        int result = 0;
        if (UserData.NextSpendGemTicketDate < UnbiasedTime.Instance.Now(true).ToUniversalTime())
        {
            UserData.NextSpendGemTicketDate = UnbiasedTime.Instance.Now(true).ToUniversalTime().AddHours(Random.Next(12, 53)); //0.5days~2days
            UserData.Save();

            result = Random.Next(1, 3); //1~2
        }

        return result;
    }

    /// <summary>
    /// Reads ItemList only to trigger its lazy loading ahead of use.
    /// </summary>
    private void PreloadSortingList()
    {
        var _ = ItemList;
    }
    #endregion

    /// <summary>
    /// An item counts as mystery content if it belongs to a mystery set or is one of the mystery
    /// service's reward items.
    /// </summary>
    public bool IsMysteryItem(UnlockTypeEnum type, int itemId)
    {
        MysterySet set = GameController.Instance.MysteryService.GetMysterySet(type, itemId);
        if (set != null)   return true;
        return GameController.Instance.MysteryService.IsRewardItem(type,itemId);
    }

    /// <summary>
    /// True when a special-deal content row exists for the type and id; VIP rewards are rows of
    /// this same table.
    /// </summary>
    public bool IsSpecialDealOrVIPItem(UnlockTypeEnum type, int itemId)
    {
        SpecialDealContent set = GetSpecialDealContent(type, itemId);
        if (set != null) return true;
        return false;
    }



}
