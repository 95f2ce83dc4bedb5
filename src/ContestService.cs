// The fashion and boutique contests (GameController.ContestService). The contests come from the
// game's server, which this build never reaches, so the contest list stays empty; the player's
// entries are the user_contest rows of the save.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using EvdaFen.Data;
using EvdaFen.IO;
using EvdaFen.Services.SaveToGallery;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

public class ContestService
{
    private readonly UserDataService _userDataService;

    /// <summary>The contests known from the server, by id.</summary>
    public Dictionary<int, Contest> ContestDictionary = new Dictionary<int, Contest>();

    /// <summary>The player's entries, by contest id.</summary>
    public Dictionary<int, UserContest> UserContestDictionary = new Dictionary<int, UserContest>();

    /// <summary>The rewards of a result: the good reward is paid in gems or coins, the great one is an item.</summary>
    public enum RewardType
    {
        Gem = 0,
        Item = 1,
        Coin = 2
    }

    /// <summary>One of the ten best entries of a contest.</summary>
    public class TopTenData
    {
        public int RecordId;
        public string ImagePath;
        public int Score;
        public int Rank;
        public string Meta;
    }

    /// <summary>What the result and winner popups show.</summary>
    public class ResultPopupData
    {
        public Contest Contest;
        public UserContest UserContest;
        public TopTenData WinnerData;
        public int Score;
        public bool IsGemRewarded;
        public bool IsCoinRewarded;
        public bool IsItemRewarded;
        public Item RewardItem;
        public byte[] UserSubmittedImageRaw;
        public byte[] WinnerImageRaw;
    }

    private const string ContestShowedIdKey = "contest_showed_ids";
    private const string ContestSelectedIdKey = "contest_selected_ids";

    /// <summary>Sizes of the fashion (portrait) and boutique (landscape) snapshots.</summary>
    public static Vector2 FashionSnapshotSize = new Vector2(640, 960);
    public static Vector2 BoutiqueSnapshotSize = new Vector2(960, 640);

    public static bool FashionContestShownToday;
    public static bool BoutiqueContestShownToday;

    /// <summary>How long an item worn in a submitted entry stays counted as used.</summary>
    public TimeSpan MaxDressupObjCountdownTime = TimeSpan.FromDays(3);
    public TimeSpan ZeroTime = TimeSpan.Zero;

    /// <summary>True while the boutique is being photographed for a contest entry.</summary>
    public bool IsSnapshotBoutique;

    /// <summary>True once the contests have been fetched from the server and shown.</summary>
    public bool IsContestServiceReady { get; set; }

    public List<ResultPopupData> ContestResultPopupDataQueue = new List<ResultPopupData>();
    public List<ResultPopupData> ContestWinneropupDataQueue = new List<ResultPopupData>();

    /// <summary>Contests whose item bundles have been downloaded.</summary>
    public List<int> DownloadedContestId = new List<int>();

    /// <summary>Cheat mode: the contests picked by id to be shown instead of the server's.</summary>
    public List<int> CheatContestIds = new List<int>();
    public List<Contest> CheatContestList = new List<Contest>();

    /// <summary>Per contest, the user names of the top-ten entries by their meta.</summary>
    public Dictionary<int, Dictionary<string, string>> TopTenUserIdByContestId = new Dictionary<int, Dictionary<string, string>>();

    private readonly Dictionary<int, List<TopTenData>> _topTenByContestId = new Dictionary<int, List<TopTenData>>();
    private readonly List<int> _fakeFinishedContestIds = new List<int>();
    private List<int> _contestShowedIdList;
    private List<int> _contestSelectedIdList;
    private List<GlobalGroup> _globalGroupTypeList;

    public ContestService(UserDataService userDataService)
    {
        _userDataService = userDataService;
        foreach (UserContest userContest in _userDataService.Connection.Table<UserContest>().ToList())
        {
            UserContestDictionary[userContest.ContestId] = userContest;
        }
    }

    /// <summary>The contests open now for at least the given number of seconds more.</summary>
    public List<Contest> GetEnterList(int remainingSeconds = 0)
    {
        DateTime now = DateTime.UtcNow;
        return ContestDictionary.Values.Where(x => x.StartTime <= now && x.EndTime > now.AddSeconds(remainingSeconds)).ToList();
    }

    /// <summary>Whether the player has submitted an entry to the contest.</summary>
    public bool HasJoinContest(int contestId)
    {
        UserContest userContest;
        return UserContestDictionary.TryGetValue(contestId, out userContest) && userContest.SubmittedCount > 0;
    }

    /// <summary>
    /// The result in percent: the contest's base percent for taking part, plus the rest in the
    /// share of the players ranked below the player.
    /// </summary>
    public static int GetScore(int ranking, int totalUser, int basePercent)
    {
        if (ranking <= 0 || totalUser <= 0)
        {
            return basePercent;
        }
        int score = basePercent + (100 - basePercent) * Math.Max(0, totalUser - ranking) / totalUser;
        return Mathf.Clamp(score, 0, 100);
    }

    /// <summary>
    /// Reads an entry's meta: "itemId,itemId,...;userContestId;boardId;uploadPhotoURL". Missing
    /// parts give no items, -1 and an empty URL.
    /// </summary>
    public void ResolveMetaStrintoItemIdBeta(string meta, out List<Item> equippedItem, out int userContestId, out int boardId, out string uploadPhotoURL)
    {
        equippedItem = new List<Item>();
        userContestId = -1;
        boardId = -1;
        uploadPhotoURL = string.Empty;
        if (string.IsNullOrEmpty(meta))
        {
            return;
        }
        string[] parts = meta.Split(';');
        foreach (string id in parts[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int itemId;
            Item item = int.TryParse(id, out itemId) ? _userDataService.GetItem(itemId) : null;
            if (item != null)
            {
                equippedItem.Add(item);
            }
        }
        if (parts.Length > 1) int.TryParse(parts[1], out userContestId);
        if (parts.Length > 2) int.TryParse(parts[2], out boardId);
        if (parts.Length > 3) uploadPhotoURL = parts[3];
    }

    /// <summary>The server's time as seconds since 1970 (UTC).</summary>
    public int ServerTime
    {
        get
        {
            DateTime now = EvdaFen.GameTime.IsStartGameServerTimeReady
                ? EvdaFen.GameTime.StartGameServerTime.AddSeconds(EvdaFen.GameTime.TimeSinceReturn)
                : DateTime.UtcNow;
            return (int)(now - new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }

    private static int VotingEndTimestamp(Contest contest)
    {
        return contest.EndTimestamp + contest.MaxVotingHours * 3600;
    }

    public Contest GetContest(int contestId)
    {
        Contest contest;
        if (ContestDictionary.TryGetValue(contestId, out contest))
        {
            return contest;
        }
        return CheatContestList.FirstOrDefault(x => x.ContestId == contestId);
    }

    public UserContest GetUserContest(int contestId)
    {
        UserContest userContest;
        return UserContestDictionary.TryGetValue(contestId, out userContest) ? userContest : null;
    }

    /// <summary>The newest contest the player can still enter; null when there is none.</summary>
    public Contest NewestEnterableContest
    {
        get { return GetEnterList().Where(x => !HasJoinContest(x.ContestId)).OrderByDescending(x => x.StartTimestamp).FirstOrDefault(); }
    }

    public bool CanJoinContest
    {
        get { return NewestEnterableContest != null; }
    }

    /// <summary>The contests open now that the player has not entered yet.</summary>
    public int GetCanEnterCount()
    {
        return GetEnterList().Count(x => !HasJoinContest(x.ContestId));
    }

    /// <summary>The contests in their voting time: started, and the voting hours after the entries are not over.</summary>
    public List<Contest> GetVoteList()
    {
        int now = ServerTime;
        return ContestDictionary.Values.Where(x => x.StartTimestamp <= now && VotingEndTimestamp(x) > now).ToList();
    }

    /// <summary>The contests that have not started yet.</summary>
    public List<Contest> GetAllFurtureContestsList()
    {
        int now = ServerTime;
        return ContestDictionary.Values.Where(x => x.StartTimestamp > now).ToList();
    }

    /// <summary>The contests whose voting is over (and those finished by cheat), newest last.</summary>
    public List<Contest> AllFinishContestList
    {
        get
        {
            int now = ServerTime;
            return ContestDictionary.Values
                .Where(x => VotingEndTimestamp(x) <= now || _fakeFinishedContestIds.Contains(x.ContestId))
                .OrderBy(x => x.EndTimestamp).ToList();
        }
    }

    /// <summary>The finished contests the player entered.</summary>
    public List<Contest> JoinedFinishContest
    {
        get { return AllFinishContestList.Where(x => HasJoinContest(x.ContestId)).ToList(); }
    }

    /// <summary>Forgets the player's entry to the contest, in the save too.</summary>
    public void RemoveUserContest(int contestId)
    {
        UserContest userContest = GetUserContest(contestId);
        if (userContest != null)
        {
            UserContestDictionary.Remove(contestId);
            userContest.Remove();
        }
    }

    public void AddFakeinishedContest(int contestId)
    {
        if (!_fakeFinishedContestIds.Contains(contestId))
        {
            _fakeFinishedContestIds.Add(contestId);
        }
    }

    /// <summary>Finished contests the player entered and has not collected the reward of.</summary>
    public int GetUncollectedConestCount()
    {
        return JoinedFinishContest.Count(x => GetUserContest(x.ContestId).Rewarded == 0);
    }

    public int GetContestEnterRemainingTimeSecs(Contest contest)
    {
        return Math.Max(0, contest.EndTimestamp - ServerTime);
    }

    /// <summary>The entry time left as "hh:mm:ss" (hours may pass 24).</summary>
    public string GetContestEnterRemainingTime(Contest contest)
    {
        return StringFormat.HoursMinutesSeconds(TimeSpan.FromSeconds(GetContestEnterRemainingTimeSecs(contest)));
    }

    public int GetContestVotingHours(Contest contest)
    {
        return contest.MaxVotingHours;
    }

    /// <summary>The coins for taking part: the contest's value for each level of the player.</summary>
    public int GetParticipantRewardBasedOnLevel(int rewardParticipantValue)
    {
        return rewardParticipantValue * Math.Max(1, _userDataService.UserData.UserLevel);
    }

    /// <summary>
    /// Whether the player's result earns the reward: the good one (gems or coins) from the
    /// contest's good percent, the great one (the item) from its great percent.
    /// </summary>
    public bool CanShowGoodGreatRewardInResult(Contest contest, int rewardType)
    {
        UserContest userContest = GetUserContest(contest.ContestId);
        if (userContest == null)
        {
            return false;
        }
        int score = GetScore(userContest.Ranking, userContest.TotalUser, contest.BasePercent);
        switch ((RewardType)rewardType)
        {
            case RewardType.Gem:
            case RewardType.Coin:
                return score >= contest.GoodResultPercent;
            case RewardType.Item:
                return score >= contest.GreatResultPercent;
        }
        return false;
    }

    public List<TopTenData> GetTopTenList(Contest contest)
    {
        List<TopTenData> list;
        return _topTenByContestId.TryGetValue(contest.ContestId, out list) ? list : new List<TopTenData>();
    }

    /// <summary>The global groups (app.db) shown in the contest view.</summary>
    public List<GlobalGroup> GlobalGroupTypeList
    {
        get { return _globalGroupTypeList ?? (_globalGroupTypeList = _userDataService.Connection.Table<GlobalGroup>().ToList()); }
    }

    /// <summary>The meta of the outfit being worn: the dress-up's worn item ids, as ResolveMetaStrintoItemIdBeta reads them.</summary>
    public string GetCurrentDressingMeta()
    {
        var manager = GameController.Instance.MainMenuViewModel.DressupViewModel._dressupManager as DressupViewModel.CharacterDressupManager;
        if (manager == null)
        {
            return string.Empty;
        }
        List<Item> worn = manager.GetCurrentWornItemList();
        return string.Join(",", worn.Select(x => x.ItemId.ToString()).ToArray());
    }

    /// <summary>Time left before a submitted item can be submitted again; none for an item the player has not unlocked.</summary>
    public TimeSpan DressupObjectTimeRemaining(UserUnlockItem userUnlockItem)
    {
        if (userUnlockItem == null)
            return ZeroTime;
        TimeSpan left = userUnlockItem.LastSubmitedGameTime + MaxDressupObjCountdownTime - DateTime.Now;
        return left > ZeroTime ? left : ZeroTime;
    }

    public List<int> ContestShowedIdList
    {
        get { return _contestShowedIdList ?? (_contestShowedIdList = LoadIdList(ContestShowedIdKey)); }
    }

    public List<int> ContestSelectedIdList
    {
        get { return _contestSelectedIdList ?? (_contestSelectedIdList = LoadIdList(ContestSelectedIdKey)); }
    }

    public void AddContestShowedId(int contestId)
    {
        if (!ContestShowedIdList.Contains(contestId)) ContestShowedIdList.Add(contestId);
    }

    public void AddContestSelectedId(int contestId)
    {
        if (!ContestSelectedIdList.Contains(contestId)) ContestSelectedIdList.Add(contestId);
    }

    public void SaveContestShowedIdList()
    {
        SaveIdList(ContestShowedIdKey, ContestShowedIdList);
    }

    public void SaveContestSelectedIdList()
    {
        SaveIdList(ContestSelectedIdKey, ContestSelectedIdList);
    }

    private static List<int> LoadIdList(string key)
    {
        string value = Preferences.Instance.HasKey(key) ? Preferences.Instance.GetString(key) : string.Empty;
        var list = new List<int>();
        foreach (string id in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int contestId;
            if (int.TryParse(id, out contestId)) list.Add(contestId);
        }
        return list;
    }

    private static void SaveIdList(string key, List<int> list)
    {
        Preferences.Instance.SetString(key, string.Join(",", list.Select(x => x.ToString()).ToArray()));
        Preferences.Instance.Save();
    }

    // ---------- Server calls: the contest server is not reachable, so each one fails as offline. ----------

    /// <summary>Fetches the contests and the player's entries from the server.</summary>
    public void InitUpdate(Action<bool, int> callback)
    {
        IsContestServiceReady = false;
        Offline("InitUpdate", callback);
    }

    /// <summary>Looks for finished contests the player entered and has not been rewarded for (needs the server's results).</summary>
    public void CheckContestFinishedAndNotRewardYet()
    {
        Debug.Log("ContestService.CheckContestFinishedAndNotRewardYet: offline, no results");
    }

    public void UpdateContestAndTopTen(Contest contest, Action<bool, int> callback, bool byCheat = false)
    {
        Offline("UpdateContestAndTopTen", callback);
    }

    public void GetReward(Contest contest, Action<bool, int> callback)
    {
        Offline("GetReward", callback);
    }

    public void GetVotingList(Contest contest, Action<int, byte[], int, byte[]> onLoaded, Action<int> onError, Action onCancel, bool byCheat, bool isDemo, Action<int, byte[]> onImageReady)
    {
        Debug.Log("ContestService.GetVotingList: offline");
        if (onError != null) onError(-1);
    }

    public void Vote(Contest contest, int winnerRecordId, int loserRecordId, Action<Hashtable, Hashtable, bool> onDone, Action<int> onError, bool byCheat = false, bool isDemo = false)
    {
        Debug.Log("ContestService.Vote: offline");
        if (onError != null) onError(-1);
    }

    public void SkipVote(Contest contest, int winnerRecordId, int loserRecordId, Action<int, int, int, bool> onDone, Action<int> onError, bool byCheat = false, bool isDemo = false)
    {
        Debug.Log("ContestService.SkipVote: offline");
        if (onError != null) onError(-1);
    }

    /// <summary>Sends an entry; false when it could not be sent.</summary>
    public bool SubmitSnapshot(Contest contest, Texture2D snapshot, bool isForInstagram, Action<bool, int> callback)
    {
        Offline("SubmitSnapshot", callback);
        return false;
    }

    public void CheatSubmitSnapshot(Contest contest, byte[] imageData, Action<bool, int> callback)
    {
        Offline("CheatSubmitSnapshot", callback);
    }

    public void CheatResetVoting(Contest contest, Action<bool> callback)
    {
        Debug.Log("ContestService.CheatResetVoting: offline");
        if (callback != null) callback(false);
    }

    public void CheatResultTop10(Contest contest)
    {
        Debug.Log("ContestService.CheatResultTop10: offline");
    }

    /// <summary>Cheat: takes back the keys the contests cost.</summary>
    public void CheatResetKey()
    {
        Debug.Log("ContestService.CheatResetKey: offline");
    }

    /// <summary>Uploads an image for sharing; the callback gets the image's URL.</summary>
    public void UploadImage(Texture2D texture, string uploadDate, bool isFashion, Action<bool, string> callback)
    {
        Debug.Log("ContestService.UploadImage: offline");
        if (callback != null) callback(false, string.Empty);
    }

    /// <summary>Loads an entry's image from its URL; the callback gets the record id, success and the bytes.</summary>
    public static IEnumerator LoadImageAsyncEnumerator(int recordId, string imagePath, Action<int, bool, byte[]> callback)
    {
        Debug.Log("ContestService.LoadImageAsyncEnumerator: offline, " + imagePath);
        if (callback != null) callback(recordId, false, null);
        yield break;
    }

    public List<Contest> GetCheatAllContestList()
    {
        return CheatContestList.ToList();
    }

    public List<Contest> GetCheatSpecificContestList()
    {
        return CheatContestList.Where(x => CheatContestIds.Contains(x.ContestId)).ToList();
    }

    public List<Contest> GetCheatFashionContestList()
    {
        return CheatContestList.Where(x => !x.IsBoutiqueContest).ToList();
    }

    public List<Contest> GetCheatBoutiqueContestList()
    {
        return CheatContestList.Where(x => x.IsBoutiqueContest).ToList();
    }

    /// <summary>Saves a contest result's image to the device's photos.</summary>
    public void SaveToGallery(Contest contest, byte[] imageData)
    {
        SaveImage("contest_" + contest.ContestId + ".jpg", imageData);
    }

    /// <summary>Saves a dress-up snapshot to the device's photos, on a black background unless transparent.</summary>
    public void SaveToGallery(Texture2D snapshot, Texture2D snapshotWithBlackBg, bool transparent, Action<bool> callback)
    {
        Texture2D texture = transparent || snapshotWithBlackBg == null ? snapshot : snapshotWithBlackBg;
        bool success = texture != null && SaveImage("snapshot_" + DateTime.Now.Ticks + ".png", texture.EncodeToPNG());
        if (callback != null) callback(success);
    }

    private static bool SaveImage(string fileName, byte[] data)
    {
        ISaveToGalleryService gallery;
        if (data == null || !Mvx.TryResolve<ISaveToGalleryService>(out gallery))
        {
            return false;
        }
        string path = Path.Combine(Application.persistentDataPath, fileName);
        File.WriteAllBytes(path, data);
        gallery.SaveImageToPhotoAlbum(path);
        return true;
    }

    private static void Offline(string call, Action<bool, int> callback)
    {
        Debug.Log("ContestService." + call + ": offline");
        if (callback != null) callback(false, -1);
    }
}
