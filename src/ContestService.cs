// The fashion and boutique contests (GameController.ContestService): the client of the game's
// contest server (ProjectPath.CONTEST_SERVER_PATH), which answers the contests' times, takes
// entries and votes and ranks them; the contests are the game's contest table's, the player's
// entries the user_contest rows of the save.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using EvdaFen.Data;
using EvdaFen.IO;
using BestHTTP;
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
    /// Reads an entry's meta: "itemId,itemId,...;poseId;expressionId;key". Missing parts give no
    /// items, -1 and an empty key.
    /// </summary>
    public void ResolveMetaStrintoItemIdBeta(string meta, out List<Item> equippedItem, out int poseId, out int expressionId, out string key)
    {
        equippedItem = new List<Item>();
        poseId = -1;
        expressionId = -1;
        key = string.Empty;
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
        if (parts.Length > 1) int.TryParse(parts[1], out poseId);
        if (parts.Length > 2) int.TryParse(parts[2], out expressionId);
        if (parts.Length > 3) key = parts[3];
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

    /// <summary>The newest contest the player can still enter; null when there is none or contests are locked at the player's level.</summary>
    public Contest NewestEnterableContest
    {
        get
        {
            if (!_userDataService.IsContestUnlocked)
                return null;
            return GetEnterList().Where(x => !HasJoinContest(x.ContestId)).OrderByDescending(x => x.StartTimestamp).FirstOrDefault();
        }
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

    /// <summary>The contests in their voting time: the entries are closed, and the voting hours after them are not over.</summary>
    public List<Contest> GetVoteList()
    {
        int now = ServerTime;
        return ContestDictionary.Values.Where(x => x.EndTimestamp <= now && VotingEndTimestamp(x) > now).ToList();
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
    /// Whether the player's result earns the reward: the participant's coins from the contest's
    /// participant percent, the good one (gems) from its good percent, the great one (the item)
    /// from its great percent.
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
                return score >= contest.GoodResultPercent;
            case RewardType.Coin:
                return score >= contest.ParticipantResultPercent;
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

    /// <summary>The meta of the outfit being worn: "items;pose;expression;key" as ResolveMetaStrintoItemIdBeta reads them, the key being the player's id (the top ten's names are by it).</summary>
    public string GetCurrentDressingMeta()
    {
        var manager = GameController.Instance.MainMenuViewModel.DressupViewModel._dressupManager as DressupViewModel.CharacterDressupManager;
        if (manager == null)
        {
            return string.Empty;
        }
        List<Item> worn = manager.GetCurrentWornItemList(true);
        UserCharacter userCharacter = _userDataService.GetUserCharacterByCharacterId(manager.Character.CharacterId);
        Pose pose = _userDataService.GetUserCharacterEquippedPose(userCharacter);
        Expression expression = _userDataService.GetUserCharacterEquippedExpression(userCharacter);
        return string.Join(",", worn.Select(x => x.ItemId.ToString()).ToArray()) + ";" + (pose != null ? pose.PoseId : -1) + ";" + (expression != null ? expression.ExpressionId : -1) + ";" + DynamoDBService.UserId;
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

    // ---------- Server calls: form posts to the contest server, answered in JSON. ----------

    /// <summary>The error code of a call the server did not answer (0 is "time over", -1 "not enough keys", -2 a server error).</summary>
    public const int ErrorNoConnection = -3;

    /// <summary>Posts the fields to the game server's action; the callback gets the decoded JSON answer, null when none came.</summary>
    public static void ServerPost(string action, Dictionary<string, string> fields, Action<object> callback)
    {
        var request = new HTTPRequest(new Uri(ProjectPath.CONTEST_SERVER_PATH + action), HTTPMethods.Post, (req, response) =>
            callback(response != null && response.IsSuccess ? MiniJSON.jsonDecode(response.DataAsText) : null));
        foreach (KeyValuePair<string, string> field in fields)
        {
            request.AddField(field.Key, field.Value);
        }
        request.Send();
    }

    private Dictionary<string, string> ContestFields(Contest contest)
    {
        return new Dictionary<string, string> { { "contest_id", contest.ContestId.ToString() }, { "user_id", DynamoDBService.UserId } };
    }

    private static int ToInt(object value)
    {
        return value == null ? 0 : (int)Convert.ToDouble(value);
    }

    /// <summary>Fetches the contests and their times from the server; the contests themselves are the game's contest table's.</summary>
    public void InitUpdate(Action<bool, int> callback)
    {
        IsContestServiceReady = false;
        ServerPost("contests", new Dictionary<string, string>(), answer =>
        {
            ArrayList list = answer as ArrayList;
            if (list == null)
            {
                callback(false, ErrorNoConnection);
                return;
            }
            ContestDictionary.Clear();
            foreach (Hashtable row in list)
            {
                Contest contest = _userDataService.GetContest(ToInt(row["contest_id"]));
                if (contest == null)
                    continue;
                contest.StartTimestamp = ToInt(row["start"]);
                contest.EndTimestamp = ToInt(row["end"]);
                contest.StartTime = new DateTime(1970, 1, 1).AddSeconds(contest.StartTimestamp);
                contest.EndTime = new DateTime(1970, 1, 1).AddSeconds(contest.EndTimestamp);
                // A background downloaded earlier (by its bundle tag) marks the fresh row.
                contest.IsContestBGDownloaded = GameController.Instance.OmgBundleUpdateService.IsContestBgDownloaded(contest);
                ContestDictionary[contest.ContestId] = contest;
            }
            callback(true, 0);
        });
    }

    /// <summary>
    /// Fetches the results of the finished contests the player entered and has not been rewarded
    /// for, and queues their result popups.
    /// </summary>
    public void CheckContestFinishedAndNotRewardYet()
    {
        InitUpdate((success, errorCode) =>
        {
            foreach (Contest contest in JoinedFinishContest.Where(x => GetUserContest(x.ContestId).Rewarded == 0))
            {
                Contest finished = contest;
                UpdateContestAndTopTen(finished, (ok, code) =>
                {
                    if (ok && !ContestResultPopupDataQueue.Any(x => x.Contest.ContestId == finished.ContestId))
                    {
                        UserContest userContest = GetUserContest(finished.ContestId);
                        TopTenData winner = GetTopTenList(finished).FirstOrDefault();
                        var data = new ResultPopupData
                        {
                            Contest = finished,
                            UserContest = userContest,
                            WinnerData = winner,
                            Score = GetScore(userContest.Ranking, userContest.TotalUser, finished.BasePercent),
                            IsGemRewarded = CanShowGoodGreatRewardInResult(finished, (int)RewardType.Gem),
                            IsCoinRewarded = CanShowGoodGreatRewardInResult(finished, (int)RewardType.Coin),
                            IsItemRewarded = CanShowGoodGreatRewardInResult(finished, (int)RewardType.Item),
                            RewardItem = _userDataService.GetItem(finished.RewardGreatValue),
                        };
                        // The popup is queued once both the entry's and the winner's images have loaded.
                        LoadImageAsyncEnumerator(userContest.ServerRecordId, userContest.SubmittedPath, (rid, loaded, raw) => data.UserSubmittedImageRaw = raw).MoveNext();
                        if (winner != null)
                            LoadImageAsyncEnumerator(winner.RecordId, winner.ImagePath, (rid, loaded, raw) => data.WinnerImageRaw = raw).MoveNext();
                        if (data.UserSubmittedImageRaw != null && (winner == null || data.WinnerImageRaw != null))
                            ContestResultPopupDataQueue.Add(data);
                    }
                });
            }
        });
    }

    /// <summary>Fetches the player's ranking and the top ten of the contest; the ranking is saved with the entry.</summary>
    public void UpdateContestAndTopTen(Contest contest, Action<bool, int> callback, bool byCheat = false)
    {
        ServerPost("result", ContestFields(contest), answer =>
        {
            Hashtable result = answer as Hashtable;
            if (result == null)
            {
                callback(false, ErrorNoConnection);
                return;
            }
            var topTen = new List<TopTenData>();
            var names = new Dictionary<string, string>();
            foreach (Hashtable entry in (ArrayList)result["top"])
            {
                topTen.Add(new TopTenData { RecordId = ToInt(entry["record_id"]), ImagePath = ProjectPath.CONTEST_SERVER_PATH + "image/" + ToInt(entry["record_id"]), Score = ToInt(entry["votes"]), Rank = topTen.Count + 1, Meta = entry["meta"] as string });
                names[(string)entry["user_id"]] = entry["name"] as string;
            }
            _topTenByContestId[contest.ContestId] = topTen;
            TopTenUserIdByContestId[contest.ContestId] = names;
            UserContest userContest = GetUserContest(contest.ContestId);
            if (userContest != null && ToInt(result["ranking"]) > 0)
            {
                userContest.Ranking = ToInt(result["ranking"]);
                userContest.TotalUser = ToInt(result["total_user"]);
                userContest.Save();
            }
            callback(true, 0);
        });
    }

    /// <summary>
    /// Pays the result's rewards once, as the result popup shows them: the participant's coins
    /// when the score reaches the participant percent, the gems of the player's rank tier when it
    /// reaches the good percent, the award
    /// item (or its gems) when it reaches the great percent; marks the entry rewarded and counts
    /// it for the quests.
    /// </summary>
    public void GetReward(Contest contest, Action<bool, int> callback)
    {
        UserContest userContest = GetUserContest(contest.ContestId);
        if (userContest == null || userContest.Rewarded != 0)
        {
            callback(false, -2);
            return;
        }
        int score = GetScore(userContest.Ranking, userContest.TotalUser, contest.BasePercent);
        if (CanShowGoodGreatRewardInResult(contest, (int)RewardType.Coin))
        {
            _userDataService.EarnCoin(GetParticipantRewardBasedOnLevel(contest.RewardParticipantValue), TransactionPlace.CHALLENGE);
        }
        if (CanShowGoodGreatRewardInResult(contest, (int)RewardType.Gem))
        {
            int rank = userContest.Ranking;
            _userDataService.EarnGem(rank <= contest.TopHighValue ? contest.TopHighGems : rank <= contest.TopMidValue ? contest.TopMidGems
                : rank <= contest.TopLowValue ? contest.TopLowGems : contest.RewardGoodValue, TransactionPlace.CHALLENGE);
        }
        if (CanShowGoodGreatRewardInResult(contest, (int)RewardType.Item))
        {
            if (contest.RewardGreatType == Contest.RewardeGemText)
                _userDataService.EarnGem(contest.RewardGreatValue, TransactionPlace.CHALLENGE);
            else if (contest.GetRewardItem(_userDataService) != null)
                _userDataService.AddUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item), contest.RewardGreatValue);
        }
        userContest.Rewarded = 1;
        userContest.Save();
        GameController.Instance.QuestService.GetContestReward(contest, score);
        GameController.Instance.QuestService.GetContestTopResult(contest, userContest.Ranking);
        callback(true, 0);
    }

    /// <summary>Asks the server for two other players' entries to vote on, then loads their images.</summary>
    public void GetVotingList(Contest contest, Action<int, byte[], int, byte[]> onLoaded, Action<int> onError, Action onCancel, bool byCheat, bool isDemo, Action<int, byte[]> onImageReady)
    {
        ServerPost("vote_pair", ContestFields(contest), answer =>
        {
            ArrayList pair = answer as ArrayList;
            if (pair == null || pair.Count < 2)
            {
                onError(pair == null ? ErrorNoConnection : -2);
                return;
            }
            int first = ToInt(((Hashtable)pair[0])["record_id"]), second = ToInt(((Hashtable)pair[1])["record_id"]);
            byte[] firstImage = Convert.FromBase64String(((Hashtable)pair[0])["image"] as string ?? "");
            byte[] secondImage = Convert.FromBase64String(((Hashtable)pair[1])["image"] as string ?? "");
            onLoaded(first, firstImage, second, secondImage);
            if (onImageReady != null)
            {
                onImageReady(first, firstImage);
                onImageReady(second, secondImage);
            }
        });
    }

    /// <summary>Sends a vote; onDone gets both entries' record id, ratio and rank as text.</summary>
    public void Vote(Contest contest, int winnerRecordId, int loserRecordId, Action<Hashtable, Hashtable, bool> onDone, Action<int> onError, bool byCheat = false, bool isDemo = false)
    {
        Dictionary<string, string> fields = ContestFields(contest);
        fields["winner"] = winnerRecordId.ToString();
        fields["loser"] = loserRecordId.ToString();
        ServerPost("vote", fields, answer =>
        {
            Hashtable result = answer as Hashtable;
            if (result == null)
            {
                onError(ErrorNoConnection);
                return;
            }
            UserContest userContest = GetUserContest(contest.ContestId);
            if (userContest != null)
            {
                userContest.VotedCount++;
                userContest.Save();
            }
            int total = Math.Max(1, ToInt(result["total_user"]));
            onDone(VoteData((Hashtable)result["winner"], total), VoteData((Hashtable)result["loser"], total), GetContestEnterRemainingTimeSecs(contest) <= 0 && AllFinishContestList.Contains(contest));
        });
    }

    /// <summary>An entry's record id, rank, and ratio: the share of the entries ranked at or above it, in percent.</summary>
    private static Hashtable VoteData(Hashtable entry, int total)
    {
        int rank = ToInt(entry["rank"]);
        return new Hashtable { { "record_id", ToInt(entry["record_id"]).ToString() }, { "ratio", (rank * 100 / total).ToString() }, { "rank", rank.ToString() } };
    }

    /// <summary>Skips a pair: nothing is counted; onDone gets the first entry and both ratios as zero.</summary>
    public void SkipVote(Contest contest, int winnerRecordId, int loserRecordId, Action<int, int, int, bool> onDone, Action<int> onError, bool byCheat = false, bool isDemo = false)
    {
        onDone(winnerRecordId, 0, 0, false);
    }

    /// <summary>
    /// Sends an entry: the snapshot and the worn look's meta. False, with code -1, when the player
    /// lacks the contest's keys; the keys are spent and the entry saved once the server took it.
    /// </summary>
    public bool SubmitSnapshot(Contest contest, Texture2D snapshot, bool isForInstagram, Action<bool, int> callback)
    {
        if (!_userDataService.CanSpendKey(contest.ReqKey))
        {
            callback(false, -1);
            return false;
        }
        if (GetContestEnterRemainingTimeSecs(contest) <= 0)
        {
            callback(false, 0);
            return false;
        }
        Submit(contest, snapshot == null ? string.Empty : Convert.ToBase64String(snapshot.EncodeToJPG()), contest.ReqKey, callback);
        return true;
    }

    /// <summary>Sends the entry with its image (base64) and the look's meta; the keys are spent and the entry saved once the server took it.</summary>
    private void Submit(Contest contest, string image, int keys, Action<bool, int> callback)
    {
        string meta = contest.IsBoutiqueContest ? string.Empty : GetCurrentDressingMeta();
        Dictionary<string, string> fields = ContestFields(contest);
        fields["meta"] = meta;
        fields["image"] = image;
        ServerPost("submit", fields, answer =>
        {
            Hashtable result = answer as Hashtable;
            if (result == null)
            {
                callback(false, ErrorNoConnection);
                return;
            }
            _userDataService.SpendKey(keys);
            UserContest userContest = GetUserContest(contest.ContestId);
            if (userContest == null)
            {
                userContest = new UserContest { ContestId = contest.ContestId };
                userContest.Create();
                UserContestDictionary[contest.ContestId] = userContest;
            }
            userContest.SubmittedCount++;
            userContest.ServerRecordId = ToInt(result["record_id"]);
            userContest.SubmittedPath = ProjectPath.CONTEST_SERVER_PATH + "image/" + userContest.ServerRecordId;
            userContest.Meta = meta;
            userContest.UserLastUpdate = ServerTime;
            userContest.Save();
            // The look's items, pose and expression count as used in this contest (their countdown in the dress-up).
            List<Item> worn;
            int poseId, expressionId;
            string key;
            ResolveMetaStrintoItemIdBeta(meta, out worn, out poseId, out expressionId, out key);
            List<UserUnlockItem> used = worn.Select(x => _userDataService.getUserUnlockItemByUnlockId(UserUnlockItem.Item, x.ItemId)).ToList();
            used.Add(_userDataService.getUserUnlockItemByUnlockId(UserUnlockItem.Pose, poseId));
            used.Add(_userDataService.getUserUnlockItemByUnlockId(UserUnlockItem.Expression, expressionId));
            foreach (UserUnlockItem unlock in used.Where(x => x != null))
            {
                unlock.UpdateSubmitedGameTimeAndCount(contest.ContestId);
            }
            callback(true, 0);
        });
    }

    /// <summary>Cheat: sends the entry without spending keys.</summary>
    public void CheatSubmitSnapshot(Contest contest, byte[] imageData, Action<bool, int> callback)
    {
        Submit(contest, Convert.ToBase64String(imageData), 0, callback);
    }

    /// <summary>Cheat: the server clears the contest's votes, so its voting starts again.</summary>
    public void CheatResetVoting(Contest contest, Action<bool> callback)
    {
        ServerPost("cheat_reset_voting", ContestFields(contest), answer =>
        {
            if (callback != null) callback(answer != null);
        });
    }

    /// <summary>Cheat: the server ranks the player's entry first, then the top ten is fetched again.</summary>
    public void CheatResultTop10(Contest contest)
    {
        ServerPost("cheat_top10", ContestFields(contest), answer =>
        {
            Debug.Log("ContestService.CheatResultTop10: " + (answer != null ? "entry ranked first" : "no entry"));
            UpdateContestAndTopTen(contest, (ok, code) => { }, true);
        });
    }

    /// <summary>Cheat: takes back the keys the contests cost: the keys are full again.</summary>
    public void CheatResetKey()
    {
        _userDataService.EarnKey(_userDataService.UserData.UserMaxKey);
    }

    /// <summary>Uploads an image for sharing; the callback gets the image's URL.</summary>
    public void UploadImage(Texture2D texture, string uploadDate, bool isFashion, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string> { { "user_id", DynamoDBService.UserId }, { "date", uploadDate }, { "image", Convert.ToBase64String(texture.EncodeToJPG()) } };
        ServerPost("upload", fields, answer =>
        {
            Hashtable result = answer as Hashtable;
            if (callback != null) callback(result != null, result != null ? ProjectPath.CONTEST_SERVER_PATH + "image/" + result["image"] : string.Empty);
        });
    }

    /// <summary>Loads an entry's image from its URL; the callback gets the record id, success and the bytes.</summary>
    public static IEnumerator LoadImageAsyncEnumerator(int recordId, string imagePath, Action<int, bool, byte[]> callback)
    {
        var request = new HTTPRequest(new Uri(imagePath), (req, response) =>
        {
            if (callback != null) callback(recordId, response != null && response.IsSuccess, response != null ? response.Data : null);
        });
        request.Send();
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

}
