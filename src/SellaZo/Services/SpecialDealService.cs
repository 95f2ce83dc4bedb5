/*
 * Loads every stored special deal into a catalogue, works out which ones the player may see,
 * activates them with a countdown, and retires them once they are bought or have expired. The
 * constructor wraps each stored deal in an OmgSpecialDeal and restores deals that are still
 * running into ActiveDeals. Session start, level-ups and quest completions then rebuild
 * _eligibleDealPool through _updateEligibleDeals before passing chosen deals to _createActiveDeal.
 * _nextTimeup caches the earliest stop time, so CheckDealStatus can be polled cheaply and calls
 * UpdateActiveDeals only once a deal has run out. The file also keeps lists of shown deal ids in
 * Preferences and downloads deal images on a shared low-priority thread pool from a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Data;
using EvdaFen.IO;
using EvdaFen.Services.SaveToGallery;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class SpecialDealService : MvxNotifyPropertyChanged
    {
        private UserDataService _userDataService;
        private QuestService _questService;
        /// <summary>
        /// Lazily filled from Preferences by ShowDealIdList; stays null until that getter first
        /// runs.
        /// </summary>
        private List<int> _showDealIdList;
        private List<int> _showDealIconIdList;

        /// <summary>
        /// Earliest StopDateTime among ActiveDeals. DateTime.MinValue means nothing is pending, and
        /// CheckDealStatus treats it that way.
        /// </summary>
        private DateTime _nextTimeup;

        private Dictionary<int, string> _dealUrlDict;
        private Dictionary<int, bool> _dealEnableUrlDict;
        private Dictionary<int, int> _dealUrlVersionDict;
        /// <summary>
        /// Static, so one pool is shared by every instance and by the static image loader; it is
        /// created on first use through STP.
        /// </summary>
        private static Amib.Threading.SmartThreadPool _stp;

        private ISaveToGalleryService _galleryService;

        /// <summary>
        /// The three lists must exist before the loop and before _initActiveDeals, because both of
        /// those read or fill them.
        /// </summary>
        public SpecialDealService(UserDataService userDataService, QuestService questService)
        {
            _userDataService = userDataService;
            _questService = questService;

            this.ActiveDeals = new List<OmgSpecialDeal>();
            this._eligibleDealPool = new List<OmgSpecialDeal>();
            this._omgSpecialDealList = new List<OmgSpecialDeal>();

            IList<SpecialDeal> specialDeals = this.UserDataService.GetSpecialDeals();
            foreach(SpecialDeal aSpecialDeal in specialDeals)
            {
                UserSpecialDeal userDeal  = _userDataService.GetUserSpecialDeal(aSpecialDeal.SpecialDealId);

                // Each catalogue entry wraps the stored deal together with its content from
                // UserDataService; the list keeps the order GetSpecialDeals returned.
                this._omgSpecialDealList.Add(new OmgSpecialDeal(this.UserDataService, aSpecialDeal, this.UserDataService.GetSpecialDealContent(aSpecialDeal.SpecialDealId)));
            }

            // Restores deals already running from an earlier run; this needs _omgSpecialDealList
            // to be fully built first.
            this._initActiveDeals();
        }

        public UserDataService UserDataService { get { return _userDataService; } }
        public IList<OmgSpecialDeal> ActiveDeals { get; protected set; }

        /// <summary>
        /// Linear scan of ActiveDeals by id; it returns false when the list is empty.
        /// </summary>
        public bool IsActiveDeal(int dealId)
        {
            foreach(OmgSpecialDeal deal in ActiveDeals)
            {
                if (deal.SpecialDealId == dealId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Built on first access from the "show_deal_list" preference. Stored entries are plain
        /// objects in an ArrayList, so each one goes through Convert.ToInt32. A missing preference
        /// gives an empty list.
        /// </summary>
        public List<int> ShowDealIdList {
            get
            {
                if (_showDealIdList == null)
                {
                    _showDealIdList = new List<int>();
                    var list = Preferences.Instance.GetArrayList("show_deal_list");
                    if (list != null)
                    {
                        foreach (var id in list)
                        {
                            _showDealIdList.Add(Convert.ToInt32(id));
                        }
                    }
                }
                return _showDealIdList;
            }
        }

        /// <summary>
        /// Goes through the ShowDealIdList getter first so that _showDealIdList is loaded before
        /// the field is used directly. Duplicates are ignored, and nothing is written to disk until
        /// SaveShowDealIdList is called.
        /// </summary>
        public void AddShowDealId(int dealId)
        {
            if(ShowDealIdList.Contains(dealId) == false)
            {
                _showDealIdList.Add(dealId);
            }
        }

        /// <summary>
        /// Copies the ids into an ArrayList for Preferences and saves right away, overwriting the
        /// whole stored list.
        /// </summary>
        public void SaveShowDealIdList()
        {
            var list = new ArrayList(ShowDealIdList);
            Preferences.Instance.SetArrayList("show_deal_list", list);
            Preferences.Instance.Save();
        }

        /// <summary>
        /// Same lazy load as ShowDealIdList, but from the separate "show_deal_icon_list" preference
        /// key.
        /// </summary>
        public List<int> ShowDealIconIdList {
            get
            {
                if (_showDealIconIdList == null)
                {
                    _showDealIconIdList = new List<int>();
                    var list = Preferences.Instance.GetArrayList("show_deal_icon_list");
                    if (list != null)
                    {
                        foreach (var id in list)
                        {
                            _showDealIconIdList.Add(Convert.ToInt32(id));
                        }
                    }
                }
                return _showDealIconIdList;
            }
        }

        /// <summary>
        /// As with AddShowDealId, the getter call makes sure the field is loaded; the change stays
        /// in memory until SaveShowDealIconIdList.
        /// </summary>
        public void AddShowDealIconId(int dealId)
        {
            if (ShowDealIconIdList.Contains(dealId) == false)
            {
                _showDealIconIdList.Add(dealId);
            }
        }

        public void SaveShowDealIconIdList()
        {
            var list = new ArrayList(ShowDealIconIdList);
            Preferences.Instance.SetArrayList("show_deal_icon_list", list);
            Preferences.Instance.Save();
        }

        /// <summary>
        /// Deals that passed the last _updateEligibleDeals check. The method clears and refills
        /// this list on every call, and the cheat methods add to it directly.
        /// </summary>
        protected IList<OmgSpecialDeal> _eligibleDealPool { get; set; }
        /// <summary>
        /// The full catalogue built in the constructor. Every other list in this class holds
        /// references taken from it, so Contains and Remove compare by reference.
        /// </summary>
        protected IList<OmgSpecialDeal> _omgSpecialDealList { get; set; }

        public int ActiveDealCount { get { return ActiveDeals.Count; } }

        /// <summary>
        /// Every time comparison in this class uses this UTC value from UnbiasedTime, so stored
        /// stop times and seasonal bounds are compared in the same frame.
        /// </summary>
        public DateTime GetCurrentTime()
        {
            return UnbiasedTime.Instance.Now(true).ToUniversalTime();
        }

        public bool IsShowingPopup { get; set; }

        /// <summary>
        /// A deal counts if it was bought, if it is seasonal and its season ends after now, or if
        /// it has been shown at least once. The checks run in that order, and each deal is added at
        /// most once.
        /// </summary>
        public List<int> GetBoughtOrSeenSepcialDeals()
        {
            List<int> dealIds = new List<int>();
            for(int i=0; i<this._omgSpecialDealList.Count; i++)
            {
                OmgSpecialDeal aSpecialDeal = this._omgSpecialDealList[i];
                if(aSpecialDeal.UserSpecialDeal.BoughtQty > 0)
                {
                    dealIds.Add(aSpecialDeal.SpecialDealId);
                }
                else if (aSpecialDeal.IsSeasonalDeal && aSpecialDeal.SeasonalEndTime > GetCurrentTime())
                {
                    dealIds.Add(aSpecialDeal.SpecialDealId);
                }
                else if (aSpecialDeal.UserSpecialDeal.TotalSeen > 0)
                {
                    dealIds.Add(aSpecialDeal.SpecialDealId);
                }
            }
            return dealIds;
        }

        /// <summary>
        /// Marks the deal as seen and sets its stop time. Example: at 10:00 with
        /// TotalCountdownSeconds 7200 the stop time is 12:00, but if the season ends at 11:00 it is
        /// capped to 11:00. The state is saved before the deal goes into ActiveDeals.
        /// </summary>
        protected void _createActiveDeal(OmgSpecialDeal omgSpecialDeal)
        {
            omgSpecialDeal.UserSpecialDeal.LastSeenDate = this.GetCurrentTime();
            omgSpecialDeal.UserSpecialDeal.TotalSeen += 1;

            var dateNow = this.GetCurrentTime();
            var newEstimTime = dateNow.AddSeconds(omgSpecialDeal.TotalCountdownSeconds);

            // A MinValue SeasonalEndTime is skipped here; otherwise every countdown would be
            // capped to the minimum date.
            if (omgSpecialDeal.IsSeasonalDeal && omgSpecialDeal.SeasonalEndTime != DateTime.MinValue)
            {
                if(newEstimTime >= omgSpecialDeal.SeasonalEndTime)
                {
                    newEstimTime = omgSpecialDeal.SeasonalEndTime;
                }
            }

            omgSpecialDeal.UserSpecialDeal.StopDateTime = newEstimTime;
            omgSpecialDeal.UserSpecialDeal.Save();
            // Inserting at index 0 keeps the newest deal first, which GetNextDeal and
            // moveActiveDealToTop rely on for ordering.
            this.ActiveDeals.Insert(0, omgSpecialDeal);
            this.RaisePropertyChanged(() => this.ActiveDealCount);

            // Starts the content download at activation time, whether or not it is already
            // present.
            GameController.Instance.OmgBundleUpdateService.DownloadSpecialDeal(omgSpecialDeal.SpecialDealId);

            OmgGoogleAnalyticsService.Instance.LogSpecialDealWithLevel("ShowDeal", omgSpecialDeal.SpecialDealId, this.UserDataService.UserData.UserLevel);
        }

        /// <summary>
        /// If the same id appears more than once, the last match is the one moved. The method
        /// returns false when the deal is not active, and then nothing changes.
        /// </summary>
        public bool moveActiveDealToTop(SpecialDeal specialDeal)
        {
            if (ActiveDeals != null)
            {
                OmgSpecialDeal findDeal = null;
                foreach (OmgSpecialDeal aDeal in ActiveDeals)
                {
                    if (aDeal.SpecialDealId == specialDeal.SpecialDealId)
                    {
                        findDeal = aDeal;
                    }
                }

                if (findDeal != null)
                {
                    ActiveDeals.Remove(findDeal);
                    ActiveDeals.Insert(0, findDeal);
                    return true;
                }
            }
            return false;
        }
        public void OnLevelUp(int level)
        {
            bool showPopup = false;
            // Only deals whose MinBundleLevel equals the new level are candidates, so deals from
            // lower levels are not reconsidered here.
            List<OmgSpecialDeal> levelUpDeals = this._omgSpecialDealList.Where(x => x.SpecialDealInfo.MinBundleLevel == level).ToList();
            if (levelUpDeals != null && levelUpDeals.Count > 0)
            {
                // The pool is rebuilt before the Contains checks so that eligibility reflects the
                // new level, the current quests and the current ActiveDeals.
                this._updateEligibleDeals();
                foreach(var aDeal in levelUpDeals)
                {
                    if (this._eligibleDealPool.Contains(aDeal) && !this.ActiveDeals.Contains(aDeal))
                    {
                        this._createActiveDeal(aDeal);
                        showPopup = true;
                    }
                }

                // At most one popup is queued, however many deals were activated.
                if(showPopup == true)
                {
                    GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
                }
            }
        }

        public void OnQuestComplete(int questId)
        {
            bool showPopup = false;
            // Same flow as OnLevelUp, but the candidates are the deals triggered by the completed
            // quest.
            List<OmgSpecialDeal> levelUpDeals = this._omgSpecialDealList.Where(x => x.TriggerQuestId == questId).ToList();
            if (levelUpDeals != null && levelUpDeals.Count > 0)
            {
                this._updateEligibleDeals();
                foreach (var aDeal in levelUpDeals)
                {
                    if (this._eligibleDealPool.Contains(aDeal) && !this.ActiveDeals.Contains(aDeal))
                    {
                        this._createActiveDeal(aDeal);
                        showPopup = true;
                    }
                }

                if (showPopup == true)
                {
                    GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
                }
            }
        }

        /// <summary>
        /// The id comes from GameController.CheatUnlockDealId. The deal is added straight into the
        /// pool and activated, skipping the checks in _updateEligibleDeals. With showInactive
        /// false, deals already bought are left alone.
        /// </summary>
        public void CheatUnlockDeal(bool showInactive, int[] OnlyUnlockEarlyDealIds = null)
        {
            bool showPopup = false;
            OmgSpecialDeal unlockDeal = this._omgSpecialDealList.Where(x => x.SpecialDealId == GameController.Instance.CheatUnlockDealId).FirstOrDefault();
            if(unlockDeal != null)
            {
                if (showInactive == false && unlockDeal.UserSpecialDeal.BoughtQty >= 1)
                    return;

                // When a filter array is given, only ids listed in it may be unlocked.
                if (OnlyUnlockEarlyDealIds != null && !OnlyUnlockEarlyDealIds.Contains(unlockDeal.SpecialDealId))
                    return;

                // A deal already in the pool is not activated again.
                if(this._eligibleDealPool.Contains(unlockDeal) == false)
                {
                    this._eligibleDealPool.Add(unlockDeal);
                    if(this.ActiveDeals.Contains(unlockDeal) == false)
                    {
                        this._createActiveDeal(unlockDeal);
                    }    
                }
            }

            if (showPopup == true)
            {
                GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
            }
        }

        /// <summary>
        /// Applies the single-deal cheat rules to every catalogue entry; entries that fail a filter
        /// are skipped instead of ending the loop.
        /// </summary>
        public void CheatUnlockAllDeal(bool showInactive, int[] OnlyUnlockEarlyDealIds = null)
        {
            bool showPopup = false;

            foreach (OmgSpecialDeal aSpecialDeal in this._omgSpecialDealList)
            {
                if (aSpecialDeal != null)
                {
                    if (showInactive == false && aSpecialDeal.UserSpecialDeal.BoughtQty >= 1)
                        continue;

                    if (OnlyUnlockEarlyDealIds != null && !OnlyUnlockEarlyDealIds.Contains(aSpecialDeal.SpecialDealId))
                        continue;

                    if (this._eligibleDealPool.Contains(aSpecialDeal) == false)
                    {
                        this._eligibleDealPool.Add(aSpecialDeal);
                        if (this.ActiveDeals.Contains(aSpecialDeal) == false)
                        {
                            this._createActiveDeal(aSpecialDeal);
                        }
                    }
                }
            }

            if (showPopup == true)
            {
                GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
            }
        }

        /// <summary>
        /// Picks at most one new deal for each session. Each downloaded eligible deal is kept when
        /// a uniform roll in [0, 1] is at most its InsertChance, so a chance of 0.25 passes about
        /// one session in four. One survivor is then chosen at random and activated.
        /// </summary>
        public void OnStartSession()
        {
            _updateEligibleDeals();

            List<OmgSpecialDeal> selectedForSession = new List<OmgSpecialDeal>();
            foreach(OmgSpecialDeal aSpecialDeal in this._eligibleDealPool)
            {
                // Deals whose content is not downloaded yet are left out of this session;
                // _updateEligibleDeals has already queued their download.
                if (GameController.Instance.OmgBundleUpdateService.IsSpecialDealDownloaded(aSpecialDeal) == false)
                    continue;

                float random = UnityEngine.Random.Range(0f, 1f);

                if (random <= aSpecialDeal.InsertChance)
                {
                    selectedForSession.Add(aSpecialDeal);
                }
            }

            if(selectedForSession.Count > 0)
            {
                OmgSpecialDeal createOmgSpecialDeal = selectedForSession.GetRandomElement();
                _createActiveDeal(createOmgSpecialDeal);
            }

            // Runs after the new activation so that seasonal deals, the new one included, have
            // their stop time set to the season end.
            _updateSessionDealsEndtime();

            if (GameController.Instance.ShowAllDealEarlyForReview)
            {
                // The review unlock applies only with the new bundle service or at user level 4
                // and above, and it never unlocks deals that were already bought.
                if (GameController.Instance.OmgBundleUpdateService.UseNewBundleUpdateService || this.UserDataService.UserData.UserLevel >= 4)
                {
                    GameController.Instance.SpecialDealService.CheatUnlockAllDeal(false, GameController.Instance.UnlockEarlyDealIds);
                }
            }
        }

        /// <summary>
        /// Two passes are used because ActiveDeals cannot be changed while it is being enumerated.
        /// Bought or expired deals are collected first, then removed, and each one gets
        /// InvokeOnClosed.
        /// </summary>
        public void UpdateActiveDeals()
        {
            List<OmgSpecialDeal> releaseActiveDeals = new List<OmgSpecialDeal>();
            foreach(OmgSpecialDeal anSpecialDeals in this.ActiveDeals)
            {
                if(anSpecialDeals.UserSpecialDeal.BoughtQty > 0 || GetCurrentTime() >= anSpecialDeals.UserSpecialDeal.StopDateTime)
                {
                    releaseActiveDeals.Add(anSpecialDeals);
                }
            }
            
            foreach(OmgSpecialDeal anSpecialDeal in releaseActiveDeals)
            {
                ActiveDeals.Remove(anSpecialDeal);
                var aSpecialDeal = anSpecialDeal as OmgSpecialDeal;
                if (aSpecialDeal != null)
                {
                    aSpecialDeal.InvokeOnClosed();
                }
            }

            if (releaseActiveDeals.Count > 0)
            {
                this.RaisePropertyChanged(() => this.ActiveDealCount);
            }

            // Recomputes the earliest stop time among the remaining deals, or MinValue when none
            // are left, which turns CheckDealStatus off.
            if (ActiveDeals.Count > 0)
            {
                _nextTimeup = this.ActiveDeals.Min(x => x.UserSpecialDeal.StopDateTime);
            }
            else
            {
                _nextTimeup = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Cheap enough to poll often: the full rescan runs only once the earliest known stop time
        /// has passed.
        /// </summary>
        public void CheckDealStatus()
        {
            if (_nextTimeup != DateTime.MinValue && _nextTimeup <= GetCurrentTime())
            {
                UpdateActiveDeals();
            }
        }

        /// <summary>
        /// Restores deals that have a saved stop time and were not bought. A seasonal deal is
        /// restored as soon as its season has started, even after its own countdown has passed; any
        /// other deal only before its stop time.
        /// </summary>
        protected void _initActiveDeals()
        {
            List<OmgSpecialDeal> pickableDeals = new List<OmgSpecialDeal>();
            foreach(OmgSpecialDeal aSpecialDeal in this._omgSpecialDealList)
            {
                if(aSpecialDeal.UserSpecialDeal.StopDateTime != DateTime.MinValue)
                {
                    if (aSpecialDeal.IsSeasonalDeal)
                    {
                        if (aSpecialDeal.SeasonalStartTime != DateTime.MinValue && GetCurrentTime() >= aSpecialDeal.SeasonalStartTime && aSpecialDeal.UserSpecialDeal.BoughtQty == 0)
                        {
                            pickableDeals.Add(aSpecialDeal);
                            continue;
                        }
                    }

                    if (GetCurrentTime() < aSpecialDeal.UserSpecialDeal.StopDateTime && aSpecialDeal.UserSpecialDeal.BoughtQty == 0)
                    {
                        pickableDeals.Add(aSpecialDeal);
                    }
                }
            }

            // Drawing random elements and removing them shuffles the restored deals into
            // ActiveDeals, tracking the smallest stop time as it goes.
            while (pickableDeals.Count > 0)
            {
                OmgSpecialDeal anOmgSpecialDeal = pickableDeals.GetRandomElement();
                ActiveDeals.Add(anOmgSpecialDeal);
                if (this._nextTimeup == DateTime.MinValue || anOmgSpecialDeal.UserSpecialDeal.StopDateTime < this._nextTimeup)
                    this._nextTimeup = anOmgSpecialDeal.UserSpecialDeal.StopDateTime;
                pickableDeals.Remove(anOmgSpecialDeal);
            }
            this.RaisePropertyChanged(() => this.ActiveDealCount);
        }

        /// <summary>
        /// Sets each active seasonal deal to run until its season ends and saves only the deals
        /// that changed. Any exception is logged, so session start continues.
        /// </summary>
        protected void _updateSessionDealsEndtime()
        {
            try
            {
                foreach (OmgSpecialDeal aDeal in ActiveDeals)
                {
                    if (aDeal.IsSeasonalDeal && aDeal.UserSpecialDeal.StopDateTime != aDeal.SeasonalEndTime && aDeal.SeasonalEndTime != DateTime.MinValue)
                    {
                        aDeal.UserSpecialDeal.StopDateTime = aDeal.SeasonalEndTime;
                        aDeal.UserSpecialDeal.Save();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Rebuilds the pool from scratch. Active and bought deals are excluded first, and the
        /// later checks each skip with continue, so a deal is added only after passing every test
        /// that applies to it.
        /// </summary>
        protected void _updateEligibleDeals()
        {
            this._eligibleDealPool.Clear();

            foreach (OmgSpecialDeal aSpecialDeal in this._omgSpecialDealList)
            {
                if (this.ActiveDeals.Contains(aSpecialDeal) == true)
                {
                    continue;
                }

                if (aSpecialDeal.UserSpecialDeal.BoughtQty > 0)
                {
                    continue;
                }

                // With VariableM set, a deal whose stop time passed earlier on the current UTC day
                // is held back until the next day. Example: it expired at 09:00 and it is now
                // 15:00 on the same date, so it is skipped.
                if (aSpecialDeal.SpecialDealInfo.VariableM > 0 && aSpecialDeal.UserSpecialDeal.StopDateTime != DateTime.MinValue
                    && GetCurrentTime() >= aSpecialDeal.UserSpecialDeal.StopDateTime)
                {
                    DateTime stopTime = aSpecialDeal.UserSpecialDeal.StopDateTime;
                    if (stopTime.Date == GetCurrentTime().Date)
                    {
                        continue;
                    }
                }

                // With VariableN set, the deal is dropped once TotalSeen reaches the deal's
                // VariableN value.
                if (aSpecialDeal.SpecialDealInfo.VariableN > 0 && aSpecialDeal.UserSpecialDeal.TotalSeen >= aSpecialDeal.VariableN)
                {
                    continue;
                }

                // Deals with a MinBundleLevel of 999 or more never enter the pool.
                if (aSpecialDeal.SpecialDealInfo.MinBundleLevel < 999)
                {
                    if (aSpecialDeal.IsSeasonalDeal)
                    {
                        // Seasonal deals need the player to be within one level of
                        // SeasonalMinLevel and the current time inside the season. A season with
                        // both bounds at MinValue counts as always open.
                        if (this.UserDataService.UserData.UserLevel + 1 >= aSpecialDeal.SpecialDealInfo.SeasonalMinLevel)
                        {
                            if ((GetCurrentTime() >= aSpecialDeal.SeasonalStartTime && GetCurrentTime() <= aSpecialDeal.SeasonalEndTime) ||
                                (aSpecialDeal.SeasonalStartTime == DateTime.MinValue && aSpecialDeal.SeasonalEndTime == DateTime.MinValue))
                            {
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // A deal with a trigger quest is judged by that quest's data; a deal without
                    // one falls to the level-only branch below.
                    Quest anQuest = this._questService.GetQuestRaw(aSpecialDeal.TriggerQuestId);
                    if (anQuest != null)
                    {
                        // An expired time-limited quest, a required level of 999 or more, or a
                        // level more than one above the player's each excludes the deal.
                        if (anQuest.IsTimeLimitQuest && anQuest.EndTime < GetCurrentTime())
                            continue;

                        if (anQuest.RequiredLevel >= 999 || anQuest.RequiredLevel > this.UserDataService.UserData.UserLevel + 1)
                            continue;

                        if (aSpecialDeal.SpecialDealInfo.MinBundleLevel > this.UserDataService.UserData.UserLevel + 1)
                            continue;

                        var anQ = this._questService.GetQuest(aSpecialDeal.TriggerQuestId);
                        // The deal joins the pool only after its trigger quest is rewarded, but
                        // its download below starts either way.
                        if (anQ != null && anQ.IsRewarded() == true)
                        {
                            _eligibleDealPool.Add(aSpecialDeal);
                        }

                        if (GameController.Instance.OmgBundleUpdateService.IsSpecialDealDownloaded(aSpecialDeal) == false)
                        {
                            DownloadSpecialDeal(aSpecialDeal.SpecialDealId, false);
                        }
                    }
                    else
                    {
                        // With the new bundle service, a deal up to one level above the player is
                        // downloaded early and skipped until it is ready. Example: at level 5 a
                        // MinBundleLevel 6 deal starts downloading, then the check below still
                        // skips it because 6 > 5.
                        if (aSpecialDeal.SpecialDealInfo.MinBundleLevel <= this.UserDataService.UserData.UserLevel + 1 &&
                            GameController.Instance.OmgBundleUpdateService.UseNewBundleUpdateService == true)
                        {
                            if (GameController.Instance.OmgBundleUpdateService.IsSpecialDealDownloaded(aSpecialDeal) == false)
                            {
                                DownloadSpecialDeal(aSpecialDeal.SpecialDealId, false);
                                continue;
                            }
                        }

                        if (aSpecialDeal.SpecialDealInfo.MinBundleLevel > this.UserDataService.UserData.UserLevel)
                            continue;

                        _eligibleDealPool.Add(aSpecialDeal);
                    }
                }
            }
       }

        /// <summary>
        /// Runs the download on a lowest-priority background thread. When the flag is true, the
        /// completion callback runs OnStartSession back on the main thread; every caller in this
        /// class passes false.
        /// </summary>
        void DownloadSpecialDeal(int specialDealId, bool needUpdateEligibleDead = false)
        {
            ThreadService.StartThread(string.Empty, delegate ()
            {
                GameController.Instance.OmgBundleUpdateService.DownloadSpecialDeal(specialDealId, () =>
                {
                    if (needUpdateEligibleDead)
                    {
                        UIThreadDispatcher.Instance.ExecuteOnMainThread(OnStartSession);
                    }
                });
            }, Amib.Threading.WorkItemPriority.Lowest);
        }

        /// <summary>
        /// Cycles through ActiveDeals with wrap-around. Example with 3 deals: going forward from
        /// index 2 gives 0, and going back from 0 gives -1, which is reset to 2. If currentDeal is
        /// not active, IndexOf returns -1, so forward gives index 0 and backward gives the last
        /// deal.
        /// </summary>
        public OmgSpecialDeal GetNextDeal(OmgSpecialDeal currentDeal, bool isNextDeal)
        {
            if (this.ActiveDeals.Count == 0)
                return null;

            int index = ActiveDeals.IndexOf(currentDeal);

            if (isNextDeal)
                index = (index + 1) % this.ActiveDeals.Count();
            else
            {
                index = (index - 1) % this.ActiveDeals.Count();

                if (index < 0)
                    index = this.ActiveDeals.Count() - 1;
            }

            currentDeal = this.ActiveDeals[index];
            return currentDeal;
        }

        /// <summary>
        /// Returns the first catalogue deal for the quest, or null if none exists.
        /// </summary>
        public OmgSpecialDeal GetSpecialDealByQuestId(int questId)
        {
            return this._omgSpecialDealList.Where(x => x.TriggerQuestId == questId).FirstOrDefault();
        }

        /// <summary>
        /// Always returns a list, empty when no deal uses the quest.
        /// </summary>
        public List<OmgSpecialDeal> GetSpecialDealsByQuestId(int questId)
        {
            var specialDeals = _omgSpecialDealList.Where(x => x.TriggerQuestId == questId);
            if (specialDeals.Count() > 0)
            {
                return specialDeals.ToList();
            }

            return new List<OmgSpecialDeal>();
        }

        /// <summary>
        /// Does not wrap around: going back from the first deal gives index -1, the indexer throws,
        /// and the catch returns currentDeal unchanged.
        /// </summary>
        public OmgSpecialDeal GetPreviousDeal(OmgSpecialDeal currentDeal)
        {
            if (this.ActiveDeals.Count == 0)
                return null;

            int index = ActiveDeals.IndexOf(currentDeal);

            index = (index - 1) % this.ActiveDeals.Count();
            try
            {
                currentDeal = this.ActiveDeals[index];
                return currentDeal;
            }
            catch (Exception)
            {
                return currentDeal;
            }
        }

        /// <summary>
        /// This dictionary and the two below are created on first access and then shared by every
        /// caller.
        /// </summary>
        public Dictionary<int, string> DealUrlDict
        {
            get
            {
                if (_dealUrlDict == null)
                {
                    _dealUrlDict = new Dictionary<int, string>();
                }
                return _dealUrlDict;
            }
        }

        public Dictionary<int, bool> DealEnableUrlDict
        {
            get
            {
                if (_dealEnableUrlDict == null)
                {
                    _dealEnableUrlDict = new Dictionary<int, bool>();
                }
                return _dealEnableUrlDict;
            }
        }

        public Dictionary<int, int> DealUrlVersionDict
        {
            get
            {
                if (_dealUrlVersionDict == null)
                {
                    _dealUrlVersionDict = new Dictionary<int, int>();
                }
                return _dealUrlVersionDict;
            }
        }

        /// <summary>
        /// Pool of one to four lowest-priority worker threads with a 10-second idle timeout.
        /// Exceptions from work items go to the Unity log.
        /// </summary>
        private static Amib.Threading.SmartThreadPool STP
        {
            get
            {
                if (_stp == null)
                {
                    _stp = new Amib.Threading.SmartThreadPool(new Amib.Threading.STPStartInfo()
                    {
                        IdleTimeout = 10000,
                        MaxWorkerThreads = 4,
                        MinWorkerThreads = 1,
                        ThreadPriority = System.Threading.ThreadPriority.Lowest,
                    });
                    _stp.ExceptionDelegate += UnityEngine.Debug.LogException;
                }
                return _stp;
            }
        }

        /// <summary>
        /// Resolved from the MvvmCross container once and then cached.
        /// </summary>
        public ISaveToGalleryService GalleryService
        {
            get
            {
                if (_galleryService == null)
                    _galleryService = Cirrious.CrossCore.Mvx.Resolve<ISaveToGalleryService>();

                return _galleryService;
            }
        }

        /// <summary>
        /// Writes the bytes to a temporary file named after the deal id and version and passes its
        /// path to the callback. A failure while writing propagates to the caller, but any
        /// exception thrown by the callback is swallowed.
        /// </summary>
        public void SaveToGallery(int dealId, int version, byte[] rawData, System.Action<string> callback)
        {
            string path = StoragePath.Instance.GetTemporaryPath($"specialdeal_{dealId}_{version}.jpg");
            System.IO.File.WriteAllBytes(path, rawData);
            try
            {  
                callback(path);
            }
            catch (System.Exception)
            {

            }
        }


        /// <summary>
        /// Meant to run as a coroutine. An empty path ends the enumeration without calling the
        /// callback; otherwise the callback runs exactly once at the end.
        /// </summary>
        public static System.Collections.IEnumerator LoadImageAsyncEnumerator(string path, System.Action<bool, byte[]> callback)
        {
            if (string.IsNullOrEmpty(path))
                yield break;

            var timer = System.Diagnostics.Stopwatch.StartNew();


            // load remote version
            System.Exception httpe = null;
            var ms = new System.IO.MemoryStream();
            // Up to 50 failed attempts are allowed. Each OnError decrements the counter, and the
            // loop ends once an attempt finishes without error or the counter reaches zero.
            int retryCount = 50;
            bool breakout = false;
            int HttpStatusCode = 0;
            bool Complete = false;
            while (breakout == false)
            {
                bool Error = false;
                HttpStatusCode = 0;
                var httpfiledownloader = new EvdaFen.Net.FileDownloader.HTTPRequestFileDownloader(path, ms);
                httpfiledownloader.OnComplete += (theobj) =>
                {
                };
                httpfiledownloader.OnError += (theobj, exc) =>
                {
                    Error = true;
                    retryCount--;
                };
                // The download runs on the shared pool while the coroutine yields once per frame
                // until the work item finishes or is cancelled.
                var res = STP.QueueWorkItem(() =>
                {
                    httpfiledownloader.Download();
                });

                while (res.IsCompleted == false && res.IsCanceled == false)
                    yield return null;

                HttpStatusCode = httpfiledownloader.HTTPStatusCode;

                if (!Error || retryCount == 0)
                {
                    breakout = true;
                }
                // A full body, with a length equal to a positive TotalLength, ends the loop at
                // once. A status from 300 to 599 is logged and ends the loop without retrying.
                if (ms.Length == httpfiledownloader.TotalLength && httpfiledownloader.TotalLength > 0)
                {
                    Complete = true;
                    break;
                }
                if (httpfiledownloader.HTTPStatusCode >= 300 && httpfiledownloader.HTTPStatusCode <= 599)
                {
                    Debug.LogException(new System.Exception("ContestService::LoadImageAsyncEnumerator::Path : " + path));
                    break;
                }
            }

            timer.Stop();

            System.Exception exc2;

            // The result is a failure when nothing was received or the last status was above 299.
            // Otherwise the callback gets the stream's bytes.
            if (ms.Length == 0 || HttpStatusCode > 299)
            {
                exc2 = (new System.Exception("ContestService::Failed Loading Image:" + path + ":" + ms.Length + ":" + HttpStatusCode + ":" + retryCount));
                Debug.LogException(exc2);
                callback(false, null);
            }
            else
            {
                callback(true, ms.ToArray());
            }
            ms.Close();
        }

    }
}
