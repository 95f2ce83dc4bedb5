// Mystery boxes and mystery sets (GameController.MysteryService). A mystery set is a collection
// of things (its contents) with a reward for completing it; the player's unlocked sets are the
// user_mystery_set rows. The boxes (user_mystery_box) are refilled every TimePeriod hours; a box
// gets its reward type, content and amount when refilled and pays them when opened.
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Data;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class MysteryService : MvxNotifyPropertyChanged
    {
        /// <summary>The states of a player's set (UserMysterySet.State).</summary>
        public static class UserMysterySetState
        {
            public const string NEWS = "news";
            public const string PROGRESS = "progress";
            public const string FINISH = "finish";
            public const string READY = "ready";
            public const string HIDDEN = "hidden";
            public const string NONE = "none";
            public const string OUTDATE = "outdate";
            public const string REWARD = "reward";
        }

        /// <summary>Hours between two refills of the boxes.</summary>
        public static double TimePeriod = 4;

        private readonly UserDataService _userDataService;
        private List<MysterySet> _mysterySetList;
        private List<MysterySetContent> _contentList;

        /// <summary>Gems for one refill of the boxes before the period is over.</summary>
        public int MysteryBoxRefreshGemCost = 10;

        /// <summary>Gems one ticket costs when tickets are bought with gems.</summary>
        public const int GemsPerTicket = 1;

        /// <summary>Draws the order in which unpicked boxes are shown.</summary>
        public readonly System.Random Random = new System.Random();

        /// <summary>True until InitializeMysteryBox has given the player the first boxes.</summary>
        public bool WaitingToInitialize { get; private set; }

        public MysteryService(UserDataService userDataService)
        {
            _userDataService = userDataService;
            WaitingToInitialize = userDataService.UserData.NextMysteryBoxDate == DateTime.MinValue;
        }

        private List<MysterySet> MysterySetList
        {
            get { return _mysterySetList ?? (_mysterySetList = _userDataService.Connection.Table<MysterySet>().ToList()); }
        }

        private List<MysterySetContent> ContentList
        {
            get { return _contentList ?? (_contentList = _userDataService.Connection.Table<MysterySetContent>().ToList()); }
        }

        /// <summary>The sets the player has unlocked, each with the player's row for it.</summary>
        public Dictionary<MysterySet, UserMysterySet> UnlockedMysterySet
        {
            get
            {
                var dict = new Dictionary<MysterySet, UserMysterySet>();
                foreach (UserMysterySet userSet in _userDataService.Connection.Table<UserMysterySet>().ToList())
                {
                    MysterySet set = MysterySetList.FirstOrDefault(x => x.MysterySetId == userSet.MysterySetId);
                    if (set != null && !dict.ContainsKey(set))
                    {
                        dict.Add(set, userSet);
                    }
                }
                return dict;
            }
        }

        /// <summary>The set the thing is a content of; null when it is in none.</summary>
        public MysterySet GetMysterySet(UnlockTypeEnum type, int id)
        {
            MysterySetContent content = ContentList.FirstOrDefault(x => x.ContentId == id && UserUnlockItem.GetUnlockTypeEnum(x.ContentTypeName) == type);
            return content == null ? null : MysterySetList.FirstOrDefault(x => x.MysterySetId == content.MysterySetId);
        }

        /// <summary>Whether the thing is the reward of completing a set.</summary>
        public bool IsRewardItem(UnlockTypeEnum type, int id)
        {
            return MysterySetList.Any(x => x.RewardContentId == id && UserUnlockItem.GetUnlockTypeEnum(x.RewardContentTypeName) == type);
        }

        public bool IsMysteryContentItem(int itemId)
        {
            return GetMysterySet(UnlockTypeEnum.Item, itemId) != null;
        }

        /// <summary>
        /// The first boxes: unlocks the sets the player's level and quests allow (their bundles
        /// downloaded), starts the refill period, fills the picks and the boxes.
        /// </summary>
        public void InitializeMysteryBox()
        {
            var unlocked = UnlockedMysterySet;
            foreach (MysterySet set in MysterySetList.Where(x => !unlocked.ContainsKey(x)
                && x.IsLevelUnlocked(_userDataService) && x.IsQuestUnlocked(GameController.Instance.QuestService)))
            {
                var userSet = new UserMysterySet { MysterySetId = set.MysterySetId, State = UserMysterySetState.NEWS };
                userSet.Create();
                GameController.Instance.OmgBundleUpdateService.DownloadMysterySet(set.MysterySetId);
            }
            _userDataService.RefillMysteryPicks(true);
            RefreshBoxes(9);
            WaitingToInitialize = false;
        }

        /// <summary>What a box of each currency, ticket and XP reward type pays.</summary>
        public static readonly Dictionary<string, int> CurrencyAmounts = new Dictionary<string, int>
        {
            { MysteryBoxRewardType.LowCash, 50 },
            { MysteryBoxRewardType.MediumCash, 150 },
            { MysteryBoxRewardType.HighCash, 400 },
            { MysteryBoxRewardType.LowGem, 1 },
            { MysteryBoxRewardType.HighGem, 3 },
            { MysteryBoxRewardType.Ticket, 1 },
            { MysteryBoxRewardType.XP, 20 },
        };

        /// <summary>
        /// Replaces the player's boxes with count closed ones, each of a reward type drawn by
        /// weight among the types that have something to give, with its content and amount.
        /// </summary>
        public void RefreshBoxes(int count)
        {
            _userDataService.Connection.DeleteAll<UserMysteryBox>();
            List<MysteryBoxRewardType> types = _userDataService.Connection.Table<MysteryBoxRewardType>().Where(x => x.Weight > 0).ToList()
                .Where(x => CurrencyAmounts.ContainsKey(x.Name) || GetCandidates(x.Name).Count > 0).ToList();
            int totalWeight = types.Sum(x => x.Weight);
            for (int i = 0; i < count && totalWeight > 0; i++)
            {
                int roll = UnityEngine.Random.Range(0, totalWeight);
                MysteryBoxRewardType type = types.First(x => (roll -= x.Weight) < 0);
                var box = new UserMysteryBox { ContentTypeName = type.Name, State = UserMysteryBox.BoxState.CLOSE };
                box.Create();
                GenerateRewardItem(box);
            }
        }

        /// <summary>The contents of the player's sets of the type that the player does not own yet.</summary>
        private List<MysterySetContent> GetCandidates(string contentTypeName)
        {
            return UnlockedMysterySet.Keys
                .SelectMany(set => FullMysterySetDict[set])
                .Where(x => x.ContentTypeName == contentTypeName && !IsContentUnlocked(x)).ToList();
        }

        public MysterySet GetMysterySetById(int mysterySetId)
        {
            return MysterySetList.FirstOrDefault(x => x.MysterySetId == mysterySetId);
        }

        public MysterySet GetMysterySet(UserMysterySet userMysterySet)
        {
            return GetMysterySetById(userMysterySet.MysterySetId);
        }

        /// <summary>The set a box's content belongs to; null when it is in none.</summary>
        public MysterySet GetMysterySet(UserMysteryBox box)
        {
            return GetMysterySet(UserUnlockItem.GetUnlockTypeEnum(box.ContentTypeName), box.ContentId);
        }

        /// <summary>Every set with its contents.</summary>
        public Dictionary<MysterySet, List<MysterySetContent>> FullMysterySetDict
        {
            get
            {
                if (_fullMysterySetDict == null)
                {
                    _fullMysterySetDict = MysterySetList.ToDictionary(set => set, set => ContentList.Where(x => x.MysterySetId == set.MysterySetId).ToList());
                }
                return _fullMysterySetDict;
            }
        }
        private Dictionary<MysterySet, List<MysterySetContent>> _fullMysterySetDict;

        public List<UserMysterySet> UserMysterySetList
        {
            get { return _userDataService.Connection.Table<UserMysterySet>().ToList(); }
        }

        public List<UserMysteryBox> UserMysteryBoxList
        {
            get { return _userDataService.Connection.Table<UserMysteryBox>().ToList(); }
        }

        /// <summary>The ids of the player's sets not seen yet.</summary>
        public List<int> NewMysterySetCount
        {
            get { return UserMysterySetList.Where(x => x.State == UserMysterySetState.NEWS).Select(x => x.MysterySetId).ToList(); }
        }

        public void SetMysterySetState(UserMysterySet userMysterySet, string state)
        {
            userMysterySet.State = state;
            userMysterySet.Save();
            RaisePropertyChanged(() => NewMysterySetCount);
        }

        public void SetBoxState(UserMysteryBox box, string state)
        {
            box.State = state;
            box.Save();
        }

        public bool IsMysteryRewardOrContentItem(UnlockTypeEnum type, int id)
        {
            return GetMysterySet(type, id) != null || IsRewardItem(type, id);
        }

        private bool IsContentUnlocked(MysterySetContent content)
        {
            return _userDataService.HasUserUnlockItem(content.ContentTypeName, content.ContentId);
        }

        public int GetUnlockedItemCount(MysterySet set)
        {
            List<MysterySetContent> contents;
            return FullMysterySetDict.TryGetValue(set, out contents) ? contents.Count(IsContentUnlocked) : 0;
        }

        public bool HasUnlockedAllItems(MysterySet set)
        {
            List<MysterySetContent> contents;
            return FullMysterySetDict.TryGetValue(set, out contents) && contents.All(IsContentUnlocked);
        }

        /// <summary>
        /// Gives the player a content of a set. When this completes the set, the player's set is
        /// finished (its reward waits for the set to be opened) and returned; otherwise null.
        /// </summary>
        public UserMysterySet AddMysterySetContentItem(MysterySetContent content)
        {
            _userDataService.AddUserUnlockItem(content.ContentTypeName, content.ContentId);
            MysterySet set = GetMysterySetById(content.MysterySetId);
            if (set == null || !HasUnlockedAllItems(set))
            {
                return null;
            }
            UserMysterySet userSet = UserMysterySetList.FirstOrDefault(x => x.MysterySetId == set.MysterySetId);
            if (userSet != null && userSet.State != UserMysterySetState.REWARD)
            {
                SetMysterySetState(userSet, UserMysterySetState.FINISH);
            }
            return userSet;
        }

        /// <summary>True once the player owns any content of any set.</summary>
        public bool IsUnlockFirstItem
        {
            get { return ContentList.Any(IsContentUnlocked); }
        }

        public bool HasMysteryBoxPickLeft
        {
            get { return _userDataService.UserData.MysteryBoxPick > 0; }
        }

        /// <summary>The time until the boxes are refilled.</summary>
        public TimeSpan RefreshRemainTime
        {
            get
            {
                DateTime now = EvdaFen.GameTime.StartGameServerTime.AddSeconds(EvdaFen.GameTime.TimeSinceReturn);
                TimeSpan left = _userDataService.UserData.NextMysteryBoxDate - now;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        /// <summary>The gems worth the amount of the currency.</summary>
        public int GetGemAmount(CurrencyType type, int amount)
        {
            return type == CurrencyType.CURRENCY_TICKET ? amount * GemsPerTicket : amount;
        }

        /// <summary>Buys amount of the to-currency with the from-currency (gems for tickets).</summary>
        public void ConvertCurrency(CurrencyType from, CurrencyType to, int amount, Action<bool> callback)
        {
            GameController.Instance.SpendCurrency(from, GetGemAmount(to, amount), success =>
            {
                if (success && to == CurrencyType.CURRENCY_TICKET)
                {
                    _userDataService.EarnTicket(amount);
                }
                if (callback != null)
                {
                    callback(success);
                }
            });
        }

        /// <summary>Whether a time-limited set's time is over (the set's end, or its duration since the player got it).</summary>
        public bool IsLimitSetOutdated(MysterySet set)
        {
            DateTime now = EvdaFen.GameTime.StartGameServerTime.AddSeconds(EvdaFen.GameTime.TimeSinceReturn);
            if (set.IsTimeLimitSet && now > set.EndTime)
            {
                return true;
            }
            UserMysterySet userSet = UserMysterySetList.FirstOrDefault(x => x.MysterySetId == set.MysterySetId);
            return set.IsDurationSet && userSet != null && now > userSet.EndTime;
        }

        /// <summary>Unlocks the sets the player's level and quests now allow (all of them when cheating) and downloads their bundles.</summary>
        public void UpdateAvailableMysterySet(bool isCheating)
        {
            var unlocked = UnlockedMysterySet;
            foreach (MysterySet set in MysterySetList.Where(x => !unlocked.ContainsKey(x)
                && (isCheating || (x.IsLevelUnlocked(_userDataService) && x.IsQuestUnlocked(GameController.Instance.QuestService)))))
            {
                var userSet = new UserMysterySet { MysterySetId = set.MysterySetId, State = UserMysterySetState.NEWS };
                if (set.IsDurationSet)
                {
                    userSet.EndTime = EvdaFen.GameTime.StartGameServerTime.AddSeconds(EvdaFen.GameTime.TimeSinceReturn).Add(set.DurationTimeSpan);
                }
                userSet.Create();
                GameController.Instance.OmgBundleUpdateService.DownloadMysterySet(set.MysterySetId);
            }
            RaisePropertyChanged(() => NewMysterySetCount);
        }

        /// <summary>
        /// Gives a box its content, once: a thing of its reward type from the player's sets, or
        /// the amount its currency type pays.
        /// </summary>
        public void GenerateRewardItem(UserMysteryBox box)
        {
            if (box.ContentId > 0 || box.Amount > 0)
            {
                return;
            }
            if (CurrencyAmounts.ContainsKey(box.ContentTypeName))
            {
                box.Amount = CurrencyAmounts[box.ContentTypeName];
            }
            else
            {
                var candidates = GetCandidates(box.ContentTypeName);
                if (candidates.Count > 0)
                {
                    MysterySetContent content = candidates[Random.Next(candidates.Count)];
                    box.ContentId = content.ContentId;
                    box.Amount = Math.Max(1, content.Quantity);
                }
            }
            box.Save();
        }

        /// <summary>
        /// Opens a box: uses a pick unless free, pays its currency or gives its content (a set
        /// whose contents are then all owned is ready for its reward) and marks it opened.
        /// </summary>
        public void OpenMysteryBox(UserMysteryBox box, bool free)
        {
            if (!free)
            {
                _userDataService.UserData.MysteryBoxPick = Math.Max(0, _userDataService.UserData.MysteryBoxPick - 1);
                _userDataService.UserData.Save();
            }
            GenerateRewardItem(box);
            switch (box.RewardType)
            {
                case MysteryBoxTypeEnum.LowCash:
                case MysteryBoxTypeEnum.MediumCash:
                case MysteryBoxTypeEnum.HighCash:
                    _userDataService.EarnCoin(box.Amount, TransactionPlace.MYSTERY_BOX);
                    break;
                case MysteryBoxTypeEnum.LowGem:
                case MysteryBoxTypeEnum.HighGem:
                    _userDataService.EarnGem(box.Amount, TransactionPlace.MYSTERY_BOX);
                    break;
                case MysteryBoxTypeEnum.Ticket:
                    _userDataService.EarnTicket(box.Amount, TransactionPlace.MYSTERY_BOX);
                    break;
                case MysteryBoxTypeEnum.XP:
                    _userDataService.EarnXp(box.Amount);
                    break;
                default:
                    MysterySetContent content = ContentList.FirstOrDefault(x => x.ContentTypeName == box.ContentTypeName && x.ContentId == box.ContentId);
                    UserMysterySet userSet = content == null ? null : AddMysterySetContentItem(content);
                    if (userSet != null && (userSet.State == UserMysterySetState.PROGRESS || userSet.State == UserMysterySetState.NEWS))
                    {
                        SetMysterySetState(userSet, UserMysterySetState.READY);
                    }
                    break;
            }
            SetBoxState(box, UserMysteryBox.BoxState.OPEN);
        }
    }
}
