/*
 * Keeps the player's quests and tasks in memory and moves them through their states as game events
 * arrive. Preload has to run first. It builds the lookup dictionaries from the quest, task and
 * prerequisite tables, then rebuilds runtime quest and task objects from the saved user rows;
 * DoPreload2ndStage then adds the first quest and rechecks saved quests. Each event handler walks
 * the task ids indexed under one task type, raises or recounts FulfillCount, and passes the
 * affected quest ids to CheckQuestFinishAndAddNewQuest. That method finishes quests, queues reward
 * popups and, through CheckAddNewQuest and AddQuest, unlocks quests that list a finished quest as
 * prerequisite.
 */
namespace SellaZo.Services
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using EvdaFen.IO;
    using EvdaFen.Data;
    using SellaZo.Models.DB;
    using EvdaFen.Threading;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.ViewModels;
    using EvdaFen;
    using Cirrious.CrossCore.Core;

    public class QuestService : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Quest id that DoPreload2ndStage asks AddQuest to add on every start. AddQuest does not
        /// pick this id as _newQuestId, so adding it never sets the new-quest highlight by itself.
        /// </summary>
        public const int FirstQuestId = 4001;
        public const int DummyNUXQuestId = 6465;
        public const int CustomerFeedbackQuestId = 4075;
        public static bool ShowRewardIcon = false;
        /// <summary>
        /// First-in, first-out list of quest ids that reached the finished state and wait for their
        /// reward popup. SetQuestFinish and ForceFinishQuest enqueue ids.
        /// CheckQuestFinishedAndNotRewardYet enqueues saved finished rows that are not already
        /// queued. DequeueFinishedQuest hands the ids out one at a time in the order they finished.
        /// </summary>
        private Queue<int> _finishedQuestIdList = new Queue<int>();
        private UserDataService _userDataService;

        /// <summary>
        /// Quest id to the ids of its prerequisite rows, built in Preload. CheckCanAddNewQuest
        /// treats a quest with no entry here as having no prerequisites at all, so it can be added
        /// as soon as level, VIP and day checks pass.
        /// </summary>
        private Dictionary<int, List<int>> _questToPrereqDictionary;

        /// <summary>
        /// Reverse index built from quest-type prerequisite rows: the key is the quest named in
        /// PreValue and the list holds the quests that depend on it. Example: a prerequisite row
        /// with QuestId 4002 and PreValue 4001 puts 4002 in the list under key 4001.
        /// CheckAddNewQuest then looks at that list when 4001 finishes.
        /// </summary>
        private Dictionary<int, List<int>> _questTriggerPrereqQuestDictionary;

        /// <summary>
        /// Prerequisite rows by their own id. A row with a repeated id overwrites the earlier one
        /// here, while _questToPrereqDictionary may then list that id twice.
        /// </summary>
        private Dictionary<int, SellaZo.Models.DB.QuestPrerequisite> _prereqDictionary;

        /// <summary>
        /// Quest id to its task ids, in the order the task table returns them. A quest with no
        /// entry or an empty list gets created by AddQuest and Preload only when the user is
        /// cheating or the game runs in the editor.
        /// </summary>
        private Dictionary<int, List<int>> _questToTaskDictionary;
        /// <summary>
        /// Quest definitions by id. Preload points this at the user data service's own dictionary
        /// rather than a new one, so both services see the same entries.
        /// </summary>
        private Dictionary<int, SellaZo.Models.DB.Quest> _questDictionary;
        /// <summary>
        /// Task definitions by task id, filled in Preload. UpdateTaskBeforeCreate and
        /// AddOmgTaskToDictionary read the TaskType and Variable fields from here.
        /// </summary>
        private Dictionary<int, SellaZo.Models.DB.Task> _taskDictionary;

        /// <summary>
        /// Runtime quest objects keyed by quest id, holding in-progress, finished, rewarded and
        /// outdated quests alike. AddQuest returns early for an id already present, so an entry
        /// here, even an outdated one, stops the quest from being added again.
        /// </summary>
        private Dictionary<int, OmgQuest> _omgQuestDictionary;
        /// <summary>
        /// Runtime task objects keyed by task id, filled only through AddOmgTaskToDictionary. When
        /// two loaded quests list the same task id, the first object stored is the one that every
        /// event handler updates.
        /// </summary>
        public Dictionary<int, OmgTask> _omgTaskDictionary;
        /// <summary>
        /// Index from integer task type to the ids of tasks the event handlers still evaluate. Each
        /// handler walks one list and afterwards calls UpdateTaskTypeList to drop the ids that
        /// finished. Tasks AddQuest finds already complete are never put here.
        /// </summary>
        private Dictionary<int, List<int>> _taskTypeToOmgTask;
        /// <summary>
        /// Ids of quests the player can currently work on, in the order they were added. Finished,
        /// rewarded and outdated quests stay out of it. SetQuestFinish and RemoveQuestFromDB remove
        /// ids, and GetAvailCharacterThumbnail reads the first id.
        /// </summary>
        public List<int> _availQuest;

        /// <summary>
        /// Quests grouped by QuestEventId, in the order they were loaded or added. AddQuest uses it
        /// through GetOutdatedOrActiveQuestEventQuest, so later quests of one event reuse the end
        /// time of an earlier one.
        /// </summary>
        private Dictionary<int, List<OmgQuest>> _questEventDictionary;

        private Dictionary<int, int> _questShopperDictionary;

        /// <summary>
        /// Optional callback invoked with the quest id each time SetQuestFinish or ForceFinishQuest
        /// marks a quest finished. A null value is checked and skipped.
        /// </summary>
        public System.Action<int> CrossPromoFinishQuest;

        /// <summary>
        /// Stores only the user data service. The lookup dictionaries stay null until Preload
        /// assigns them, so Preload has to run before any method that reads them.
        /// </summary>
        public QuestService(UserDataService userDataService)
        {
            HasQuestToAddWaitingForServerTime = false;
            _userDataService = userDataService;
        }

        public UserDataService UserDataService
        {
            get { return _userDataService; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later additions and removals and any
        /// change they make affects this service too.
        /// </summary>
        public List<int> AvailQuestIdList
        {
            get { return _availQuest; }
        }

        /// <summary>
        /// Specific for 1st Deposit quest. The first deposit quest shows a specific popup after user deposited the IAP
        /// Otherwise, there might be conflict when the "Level Up Notification" from IAP Level Up Notificaiton is shown right after the first deposit quest popup 
        /// </summary>
        /// <returns></returns>
        private int _autoStartQuestId;
        /// <summary>
        /// Zero means no quest is registered; ResetAutoStartQuestId returns the value to zero and
        /// RegisterAutoStartQuestId overwrites any earlier id.
        /// </summary>
        public int GetAutoStartQuestId()
        {
            return _autoStartQuestId;
        }

        public void RegisterAutoStartQuestId(int questId)
        {
            _autoStartQuestId = questId;
        }

        public void ResetAutoStartQuestId()
        {
            _autoStartQuestId = 0;
        }

        /// <summary>
        /// Invoked directly at the end of AddQuest's queued work, for normally added quests and for
        /// quests stored as outdated. A handler has to be attached before quests are added.
        /// </summary>
        public event Action<OmgQuest> OnQuestAdded;
        /// <summary>
        /// Invoked directly from SetQuestFinish and ForceFinishQuest after the quest row is saved
        /// as finished. A handler has to be attached before quests can finish.
        /// </summary>
        public event Action<OmgQuest> OnQuestCompleted;
        /// <summary>
        /// Set to true by CheckCanAddNewQuest when it refused a quest with a day window only
        /// because server time was not ready. It is set back to false on a later check that runs
        /// once server time is ready, which tells callers whether unlocking should be retried.
        /// </summary>
        public bool HasQuestToAddWaitingForServerTime { get; private set; }

        /// <summary>
        /// Builds an unsaved quest definition with required level 1 and unlock type "none"; every
        /// other field keeps its default value.
        /// </summary>
        private SellaZo.Models.DB.Quest CreateFakeQuest(int questId, string testName)
        {
            SellaZo.Models.DB.Quest q = new SellaZo.Models.DB.Quest();
            q.QuestId = questId;
            q.Title = testName;
            q.RequiredLevel = 1;
            q.UnlockType = "none";

            return q;
        }

        /// <summary>
        /// Builds an unsaved task definition. The optional arguments map one to one onto the
        /// Variable fields. VariableS defaults to the string "0", which the tag-matching code
        /// throughout this class reads as "no tag filter".
        /// </summary>
        private SellaZo.Models.DB.Task CreateFakeTask(int questId, int taskId, string testName, string type, int c = 0, int d = 0, int x = 0, int y = 0, string s = "0", int n = 0, int z = 0)
        {
            SellaZo.Models.DB.Task t = new SellaZo.Models.DB.Task();
            t.QuestId = questId;
            t.Description = testName;
            t.TaskId = taskId;
            t.TaskType = type;
            t.VariableC = c;
            t.VariableD = d;
            t.VariableX = x;
            t.VariableY = y;
            t.VariableS = s;
            t.VariableN = n;
            t.VariableZ = z;
            return t;
        }

        /// <summary>
        /// Loads all quest state for the session and has to run once before any other member. It
        /// first resets end times for a fixed list of quests and waits on the user data service. It
        /// then rebuilds every lookup dictionary from the tables and turns saved user quest rows
        /// into runtime objects. Rows whose quest no longer exists, or whose StartTime is still
        /// ahead in game time, are deleted at the end.
        /// </summary>
        public void Preload()
        {
            using (new UnityAutoProfiler("QSPreload1", true))
            {
                // Fixed quest ids passed through HackResetQuestEndTime. That method records a flag
                // per id once it reopens an outdated row, so each id is reopened at most once
                // unless forced.
                List<int> questIds = new List<int>()
                {
                    6570,
                    6571,
                    6572,
                    6573,
                    6574,
                    6575,
                    6576,
                    6577,
                    6578,
                    6579,
                    6580,
                    6581,
                    6582,
                    6583,
                    6584,
                    6585,
                    6586,
                    6587,
                    6588,
                    6589,
                    6590,
                    6591,
                    6592,
                    6593,
                    6594,
                    6595,
                    6596,
                    6597,
                    6598,
                    6599,
                    6624,
                    6625,
                    6626,
                    6627,
                    6628,
                    6632,
                    6710,
                    6711,
                    6712,
                    6713,
                    6714,
                    6715,
                    6703,
                    6704,
                    6723,
                    6724,
                    6725,
                    6726,
                    6727,
                    6728,
                    6729,
                    6730,
                    6731,
                    6732,
                    6733,
                    6734,
                    6736,
                    6737,
                    6738,
                    6739,
                    6740,
                    6859,
                    6860,
                    6861,
                    6862,
                    6863,
                    6864,
                    6867,
                    6868,
                    6869,
                    6870,
                    6871,
                    6872,
                    6873,
                };

                for (var i = 0; i < questIds.Count; ++i)
                {
                    HackResetQuestEndTime(questIds[i]);
                }

                // Called after the end-time resets and before QuestDictionary and the
                // prerequisite, task and user quest tables are read in the blocks below.
                this.UserDataService.WaitThreadInit3();
            }

            using (new UnityAutoProfiler("QSPreload2", true))
            {
                // Every index is replaced with a new instance rather than cleared, so calling
                // Preload again discards the previous state instead of merging into it.
                _questEventDictionary = new Dictionary<int, List<OmgQuest>>();
                _questDictionary = _userDataService.QuestDictionary;
                _questTriggerPrereqQuestDictionary = new Dictionary<int, List<int>>();
                _prereqDictionary = new Dictionary<int, SellaZo.Models.DB.QuestPrerequisite>();
                _questToPrereqDictionary = new Dictionary<int, List<int>>();
                _questShopperDictionary = new Dictionary<int, int>();
                // Prerequisite rows are loaded into memory once here. CheckCanAddNewQuest later
                // works only from the dictionaries built here and does not query the table again.
                List<SellaZo.Models.DB.QuestPrerequisite> allPrereq = _userDataService.GetQuestPrerequisiteTable().ToList();
                foreach (SellaZo.Models.DB.QuestPrerequisite prereq in allPrereq)
                {
                    // A repeated prerequisite id overwrites the earlier row here, but both copies
                    // are still appended to the quest's list below.
                    _prereqDictionary[prereq.QuestPrerequisiteId] = prereq;

                    if (!_questToPrereqDictionary.ContainsKey(prereq.QuestId))
                    {
                        _questToPrereqDictionary[prereq.QuestId] = new List<int>();
                    }
                    _questToPrereqDictionary[prereq.QuestId].Add(prereq.QuestPrerequisiteId);

                    // Only quest-type prerequisites go into the reverse index. Rows of other types
                    // are stored, but CheckCanAddNewQuest does not evaluate them, so they never
                    // block a quest.
                    if (prereq.IsTypeQuest())
                    {
                        if (!_questTriggerPrereqQuestDictionary.ContainsKey(prereq.PreValue))
                        {
                            _questTriggerPrereqQuestDictionary[prereq.PreValue] = new List<int>();
                        }
                        _questTriggerPrereqQuestDictionary[prereq.PreValue].Add(prereq.QuestId);
                    }
                }
            }

            using (new UnityAutoProfiler("QSPreload3", true))
            {
                _omgTaskDictionary = new Dictionary<int, OmgTask>();
                _taskTypeToOmgTask = new Dictionary<int, List<int>>();
                _taskDictionary = new Dictionary<int, SellaZo.Models.DB.Task>();
                _questToTaskDictionary = new Dictionary<int, List<int>>();

                // Task rows are indexed twice: per quest in table order, and by task id. A
                // repeated task id keeps the last row in _taskDictionary but appears twice in its
                // quest's list.
                List<SellaZo.Models.DB.Task> allTasks = _userDataService.GetTaskTable().ToList();
                foreach (SellaZo.Models.DB.Task currentTask in allTasks)
                {
                    if (!_questToTaskDictionary.ContainsKey(currentTask.QuestId))
                    {
                        _questToTaskDictionary[currentTask.QuestId] = new List<int>();
                    }
                    _questToTaskDictionary[currentTask.QuestId].Add(currentTask.TaskId);
                    _taskDictionary[currentTask.TaskId] = currentTask;
                }
            }

            {
                // Rows to delete are collected during the walk and removed after it finishes.
                List<SellaZo.Models.DB.UserQuest> outdatedQuest = new List<SellaZo.Models.DB.UserQuest>();
                using (new UnityAutoProfiler("QSPreload4", true))
                {
                    // Live dictionary owned by the user data service. Task rows created below are
                    // added to it, so a later quest that shares a task id finds the row instead of
                    // creating a second one.
                    Dictionary<int, UserTask> localUserTaskDictionary = _userDataService.UserTaskDictionary;
                    _availQuest = new List<int>();
                    _omgQuestDictionary = new Dictionary<int, OmgQuest>();

                    // build user quest cache at this point...
                    SellaZo.Models.DB.UserQuest[] userQuests = _userDataService.GetUserQuestTable().ToArray();
                    // Rows are processed in table order. When two rows have the same QuestId, only
                    // the first becomes the runtime quest, because of the ContainsKey check
                    // further down.
                    foreach (SellaZo.Models.DB.UserQuest uq in userQuests)
                    {
                        // check if the quest still exist in the db
                        OmgQuest createdQuest = null;
                        // A saved row is kept only if its quest definition still exists and
                        // IsTriggerQuestReady says the quest's StartTime has passed. Anything else
                        // is queued in outdatedQuest and deleted after the loop.
                        if (_questDictionary.ContainsKey(uq.QuestId) && IsTriggerQuestReady(_questDictionary[uq.QuestId]))
                        {
                            #region Parsing Rewarded(s) and Finished(s)
                            // Closed quests get a runtime object with a null task list. No tasks
                            // are built or indexed for them and they stay out of _availQuest.
                            // CheckQuestFinish then sees them only through its
                            // finished-but-not-rewarded branch.
                            if (uq.State == "finished" || uq.State == "rewarded" || uq.State == "outdated")
                            {
                                // build the data structure
                                createdQuest = new OmgQuest(uq, _questDictionary[uq.QuestId], null);
                            }
                            #endregion
                            #region Parsing InProgress
                            else if ((_questToTaskDictionary.ContainsKey(uq.QuestId) && _questToTaskDictionary[uq.QuestId].Count > 0) || (this.UserDataService.UserData.IsCheating || UnityEngine.Application.isEditor))
                            {
                                // Reached for every other state when the quest has tasks, or when
                                // the user is cheating or in the editor. In that second case a
                                // quest with no tasks gets an empty task list.
                                List<int> taskIds = _questToTaskDictionary.ContainsKey(uq.QuestId) ? _questToTaskDictionary[uq.QuestId] : new List<int>();
                                List<OmgTask> createdTasks = new List<OmgTask>();
                                foreach (int taskId in taskIds)
                                {
                                    if (_taskDictionary.ContainsKey(taskId))
                                    {
                                        // A task with no saved row gets one in the started state.
                                        // UpdateTaskBeforeCreate fills FulfillCount from the
                                        // current game state, and may mark it finished, before
                                        // Create inserts the row. That way the inserted row
                                        // already holds the computed values.
                                        if (!localUserTaskDictionary.ContainsKey(taskId))
                                        {
                                            SellaZo.Models.DB.UserTask userTask = new SellaZo.Models.DB.UserTask();
                                            userTask.TaskId = taskId;
                                            userTask.State = "started";
                                            userTask.SuccessAssistTaskCount = 0;
                                            bool needUpdateMapMode = UpdateTaskBeforeCreate(_taskDictionary[taskId], userTask);
                                            userTask.Create();
                                            localUserTaskDictionary.Add(userTask.TaskId, userTask);
                                        }

                                        // Built for every task id found in the definitions,
                                        // whether its row was just created or already existed. Ids
                                        // missing from _taskDictionary are skipped, so the quest
                                        // simply has fewer tasks.
                                        OmgTask createdTask = new OmgTask(_taskDictionary[taskId], _questDictionary[uq.QuestId], localUserTaskDictionary[taskId]);
                                        createdTasks.Add(createdTask);
                                        AddOmgTaskToDictionary(createdTask);
                                    }
                                }
                                createdQuest = new OmgQuest(uq, _questDictionary[uq.QuestId], createdTasks);
                                // Time-limited, duration and event quests whose saved end time has
                                // passed are marked outdated and saved. The continue keeps them
                                // out of _availQuest and _omgQuestDictionary for this session.
                                if (createdQuest.QuestInfo.IsTimeLimitQuest || createdQuest.QuestInfo.IsDurationQuest || createdQuest.QuestInfo.IsQuestEvent)
                                {
                                    if (IsTimeOutdated(uq.EndTime))
                                    {
                                        OmgGoogleAnalyticsService.Instance.LogEvent("TimeQuest", createdQuest.QuestInfo.Title, "TimeQuestOutdated", 1);
                                        createdQuest.UserQuest.State = "outdated";
                                        createdQuest.UserQuest.Save();
                                        continue;
                                    }
                                }

                                // realtime updatable time limit quest
                                if (createdQuest.QuestInfo.IsTimeLimitQuest && createdQuest.QuestInfo.EndTime != createdQuest.UserQuest.EndTime)
                                {
                                    // For time-limit quests the definition's EndTime wins over the
                                    // saved one. Example: the row holds an earlier deadline and
                                    // the definition now holds a later one, so the row is
                                    // rewritten with the later deadline and saved.
                                    GameController.Instance.LogWarning("update end time to: " + createdQuest.QuestInfo.EndTime);
                                    createdQuest.UserQuest.EndTime = createdQuest.QuestInfo.EndTime;
                                    createdQuest.UserQuest.Save();
                                }
                                // Only in-progress quests that were not found outdated reach
                                // _availQuest here; closed states never do.
                                _availQuest.Add(uq.QuestId);
                            }
                            #endregion
                            // The first runtime object for a quest id is kept; later rows with the
                            // same id do not replace it.
                            if (createdQuest != null && !_omgQuestDictionary.ContainsKey(uq.QuestId))
                            {
                                _omgQuestDictionary[uq.QuestId] = createdQuest;

                                // Event quests are grouped by event id so AddQuest can copy their
                                // end time to later quests of the same event.
                                if (createdQuest.QuestInfo.IsQuestEvent)
                                {
                                    AddQuestEventToDictionary(createdQuest);
                                }
                            }
                        }
                        else
                        {
                            // remove outdated stuff here...
                            outdatedQuest.Add(uq);
                        }
                    }
                }

                using (new UnityAutoProfiler("QSPreload5", true))
                {
                }

                using (new UnityAutoProfiler("QSPreload6", true))
                {
                }

                // Deletes the rows of quests that no longer exist or whose start time has not
                // arrived. AddQuest can create them again later.
                for (int i = 0; i < outdatedQuest.Count; ++i)
                {
                    outdatedQuest[i].Remove();
                }
            }
        }

        /// <summary>
        /// Second start-up step, run after Preload. It asks AddQuest for the first quest, then
        /// passes every saved quest id to the completion check so that quests whose tasks are
        /// already done are finished and their follow-ups unlocked.
        /// </summary>
        public void DoPreload2ndStage()
        {
            AddQuest(FirstQuestId); // it checks the first quest id is in the dictionary

            // check quest finition
            SellaZo.Models.DB.UserQuest[] userQuests = _userDataService.GetUserQuestTable().ToArray();
            // Uses the default goToPopupState true, so if a quest finishes here the game can move
            // to the popup state when CanGoPopupState allows it.
            CheckQuestFinishAndAddNewQuest(userQuests.Select(x => { return x.QuestId; }).ToList());
        }

        #region local method
        /// <summary>
        /// Registers a task under its id and appends it to its integer task type list. An id
        /// already present is left alone, so the first object stays the one events update. The
        /// caller has to make sure the id is in _taskDictionary; both callers check that first.
        /// </summary>
        private void AddOmgTaskToDictionary(OmgTask t)
        {
            if (!_omgTaskDictionary.ContainsKey(t.GetTaskId()))
            {
                _omgTaskDictionary[t.GetTaskId()] = t;
                if (!_taskTypeToOmgTask.ContainsKey(_taskDictionary[t.GetTaskId()].GetTaskTypeIntValue()))
                {
                    _taskTypeToOmgTask[_taskDictionary[t.GetTaskId()].GetTaskTypeIntValue()] = new List<int>();
                }
                _taskTypeToOmgTask[_taskDictionary[t.GetTaskId()].GetTaskTypeIntValue()].Add(t.GetTaskId());
            }
        }

        /// <summary>
        /// Returns the runtime quest, or null when the id was never loaded or added or was removed
        /// by RemoveQuestFromDB.
        /// </summary>
        public OmgQuest GetQuest(int questId)
        {
            if (_omgQuestDictionary.ContainsKey(questId))
            {
                return _omgQuestDictionary[questId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the definition row, or null for an id that is not in the quest table.
        /// </summary>
        public SellaZo.Models.DB.Quest GetQuestRaw(int questId)
        {
            if (_questDictionary.ContainsKey(questId))
            {
                return _questDictionary[questId];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Collects finished and rewarded quests; outdated ones are not counted. The order follows
        /// dictionary enumeration, not finish time.
        /// </summary>
        public List<OmgQuest> GetCompletedQuest()
        {
            List<OmgQuest> completedQuests = new List<OmgQuest>();
            foreach (KeyValuePair<int, OmgQuest> q in _omgQuestDictionary)
            {
                if (q.Value.UserQuest.State == "rewarded" || q.Value.UserQuest.State == "finished")
                {
                    completedQuests.Add(q.Value);
                }
            }

            return completedQuests;
        }

        #endregion

        #region New Quest Indicator State

        /// <summary>
        /// Backing fields for the menu indicator; both setters below raise change notifications for
        /// data binding.
        /// </summary>
        private bool _showNewQuestIndicator = false;
        private string _questStateText = "";

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change, so bound views refresh each time.
        /// </summary>
        public bool ShowNewQuestIndicator
        {
            get { return _showNewQuestIndicator; }
            set
            {
                _showNewQuestIndicator = value;
                this.RaisePropertyChanged(() => ShowNewQuestIndicator);
            }
        }

        /// <summary>
        /// Values assigned in this class are "new" and "progress"; RefreshNewQuestIndicator leaves
        /// the text unchanged when it hides the indicator.
        /// </summary>
        public string QuestStateText
        {
            get { return _questStateText; }
            set
            {
                _questStateText = value;
                this.RaisePropertyChanged(() => QuestStateText);
                // MainMenuView reads the text when ShowNewQuestIndicator changes, so that is raised too.
                this.RaisePropertyChanged(() => ShowNewQuestIndicator);
            }
        }

        #endregion

        /// <summary>
        /// Id of the quest to highlight as newly added, with zero meaning none. AddQuest sets it
        /// only while it is zero, and GetNewQuestId clears it once that quest leaves _availQuest.
        /// </summary>
        private int _newQuestId = 0;
        public void SetNewQuestId(int id) { _newQuestId = id; }
        /// <summary>
        /// Creates the user quest row and any missing task rows for a quest and registers the
        /// runtime objects. All of this is queued on the main thread, so the call returns at once
        /// and nothing changes until the queued work runs. forceOutdated lets an already expired
        /// quest go through the normal available path. forceTimeTrigger adds a time-triggered quest
        /// before its start time.
        /// </summary>
        public void AddQuest(int questId, bool forceOutdated = false, bool forceTimeTrigger = false)
        {
            // need to update cache accordingly (local function for thread)
            int tempQuestId = questId;
            UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
            {
                // Checked when the queued work runs, not when AddQuest is called. A second queued
                // call for an id that the first call already stored returns here.
                if (_omgQuestDictionary.ContainsKey(tempQuestId))
                {
                    return;
                }
                // not to add daily quest unless it is assigned to subgroup B
                if (GameController.Instance.DailyQuestIds.ContainsKey(questId) && GameController.Instance.IsDailyQuestABTest && Preferences.Instance.GetString(UserConfigKey.DailyQuestGroup) == "B")
                {
                    // While the daily quest test is on, players whose stored daily quest group is
                    // "B" do not get daily quest ids; the id is logged and dropped.
                    Debug.LogWarning("Dont unlock Daily Quest:" + questId);
                    return;
                }
                // Quests without tasks are added only for cheating users or in the editor.
                // Otherwise nothing is written and OnQuestAdded is not raised.
                if (this.UserDataService.UserData.IsCheating || UnityEngine.Application.isEditor || (_questToTaskDictionary.ContainsKey(tempQuestId) && _questToTaskDictionary[tempQuestId].Count > 0))
                {
                    // An existing saved row for this id is only logged; the code below still
                    // creates another row.
                    if (_userDataService.GetUserQuestTable().Where(x => x.QuestId == tempQuestId).FirstOrDefault() != null)
                    {
                        StatisticsService.LogAddQuestAlreadyExist(tempQuestId);
                    }

                    // The row writes for the quest run inside one database transaction. A return
                    // inside the lambda only ends the transaction body: the statistics call and
                    // the event check after it still run.
                    _userDataService.Connection.RunInTransaction(() =>
                    {
                        // create all tasks
                        List<int> taskIds = _questToTaskDictionary.ContainsKey(tempQuestId) ? _questToTaskDictionary[tempQuestId] : new List<int>();
                        List<OmgTask> createdTasks = new List<OmgTask>();
                        int autoUpdateTask = 0;
                        // For each task: a task already in _omgTaskDictionary, shared with a
                        // loaded quest, is reused as it is. Otherwise its saved row is looked up
                        // or created, then reset and recounted.
                        foreach (int taskId in taskIds)
                        {
                            if (_taskDictionary.ContainsKey(taskId))
                            {
                                if (!_omgTaskDictionary.ContainsKey(taskId))
                                {
                                    SellaZo.Models.DB.Task taskInfo = _taskDictionary[taskId];

                                    // Scans the user task table for a leftover row with this task
                                    // id, so a quest that is added again reuses its old task row
                                    // rather than inserting a second one.
                                    SellaZo.Models.DB.UserTask userTask = _userDataService.GetUserTaskTable().FirstOrDefault(x => x.TaskId == taskId);
                                    if (userTask == null)
                                    {
                                        userTask = new SellaZo.Models.DB.UserTask();
                                        userTask.TaskId = taskId;
                                        userTask.Create();
                                    }

                                    // Any earlier progress on a reused row is discarded: state
                                    // goes back to started and the count to zero before the
                                    // recount.
                                    userTask.State = "started";
                                    userTask.FulfillCount = 0;

                                    // update it once in case some task is in the fullfill
                                    bool needUpdateMapMode = UpdateTaskBeforeCreate(taskInfo, userTask);
                                    // The new task object wraps the row after
                                    // UpdateTaskBeforeCreate has filled FulfillCount and possibly
                                    // set the finished state.
                                    OmgTask createdTask = new OmgTask(_taskDictionary[taskId], _questDictionary[tempQuestId], userTask);
                                    createdTasks.Add(createdTask);
                                    // A task that UpdateTaskBeforeCreate found already complete
                                    // stays in the quest's task list, but it is left out of
                                    // _omgTaskDictionary and the type index, so later events never
                                    // re-evaluate it. autoUpdateTask only counts such tasks.
                                    if (!needUpdateMapMode)
                                    {
                                        AddOmgTaskToDictionary(createdTask);
                                    }
                                    else
                                    {
                                        autoUpdateTask += 1;
                                    }
                                    // Saved after the recount, so the row holds the computed
                                    // FulfillCount and state.
                                    userTask.Save();
                                }
                                else
                                {
                                    // A shared task keeps its current progress; the new quest's
                                    // list points at the same object.
                                    OmgTask existTask = _omgTaskDictionary[taskId];
                                    createdTasks.Add(existTask);
                                }
                            }
                        }

                        // add user quest
                        SellaZo.Models.DB.Quest qpp = _questDictionary[tempQuestId];
                        // A time-triggered quest whose StartTime is still ahead returns here
                        // without a user quest row or a dictionary entry, so a later unlock check
                        // can add it once the start time passes. Any task rows written above are
                        // kept.
                        if (!forceTimeTrigger && qpp.IsTimeTriggeredQuest && !IsTriggerQuestReady(qpp))
                        {
                            return;
                        }
                        // Rows start as new_quest with EndTime DateTime.MinValue. That value stays
                        // for quests with no time rule, and IsTimeOutdated would treat it as
                        // already past.
                        string defaultState = "new_quest";
                        SellaZo.Models.DB.UserQuest uq = new SellaZo.Models.DB.UserQuest();
                        uq.QuestId = tempQuestId;
                        uq.State = defaultState;
                        uq.EndTime = DateTime.MinValue;
                        // Branch order matters: a time-limit quest already past its EndTime
                        // becomes outdated before the duration and event branches are tried. The
                        // last branch sets the deadline for time-limit quests that are still
                        // running.
                        if (qpp.IsTimeLimitQuest && IsTimeOutdated(qpp.EndTime))
                        {
                            uq.State = "outdated";
                        }
                        else if (qpp.IsDurationQuest)
                        {
                            OmgGoogleAnalyticsService.Instance.LogEvent("TimeQuest", qpp.Title, "TimeQuestStart", 1);
                            // End time = session start in UTC + the quest's duration + elapsed
                            // game seconds + seconds paused within the session, which is now plus
                            // the duration. Example: start 10:00, 600 s elapsed, 60 s paused and a
                            // 2-hour duration give 12:11.
                            uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(qpp.DurationTimeSpan).AddSeconds(EvdaFen.GameTime.Time).AddSeconds(EvdaFen.GameTime.TotalPausedGameTimeWithinSession);
                        }
                        else if (qpp.IsQuestEvent)
                        {
                            // Quests sharing a QuestEventId share one deadline. With no earlier
                            // quest of the event, the end time is now plus QuestEventTimeSpan.
                            // Otherwise the end time of the quest
                            // GetOutdatedOrActiveQuestEventQuest picks is copied, along with its
                            // outdated state.
                            OmgQuest oq = GetOutdatedOrActiveQuestEventQuest(qpp.QuestEventId);
                            if (oq == null)
                            {
                                uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(qpp.QuestEventTimeSpan).AddSeconds(EvdaFen.GameTime.Time);
                            }
                            else
                            {
                                uq.EndTime = oq.UserQuest.EndTime;
                                if (oq.IsOutdated())
                                {
                                    uq.State = "outdated";
                                }
                            }
                        }
                        else if (qpp.IsTimeLimitQuest)
                        {
                            // The definition's fixed EndTime becomes the row's deadline; the
                            // quest's StartTime plays no part here.
                            if (IsTimeOutdated(qpp.EndTime))
                            {
                                uq.State = "outdated";
                            }
                            else
                            {
                                OmgGoogleAnalyticsService.Instance.LogEvent("TimeQuest", qpp.Title, "TimeQuestStart", 1);
                                // start time shall be ignored...
                                uq.EndTime = qpp.EndTime;
                            }
                        }
                        // The row is inserted only now, after its state and end time are final.
                        uq.Create();
                        OmgQuest oq1 = new OmgQuest(uq, _questDictionary[uq.QuestId], createdTasks);
                        // Marked new so RefreshNewQuestIndicator shows the "new" indicator.
                        // UpdateLastUpdateGameTime stamps when the quest last changed.
                        oq1.IsNew = true;
                        oq1.UpdateLastUpdateGameTime();
                        // Event quests are grouped even when they start outdated, so later quests
                        // of the same event find them and inherit the outdated state.
                        if (oq1.QuestInfo.IsQuestEvent)
                        {
                            AddQuestEventToDictionary(oq1);
                        }
                        // Without forceOutdated, an outdated quest is stored in
                        // _omgQuestDictionary so it is not added again. It skips _availQuest, the
                        // indicator and the completion check.
                        if (!forceOutdated && uq.State == "outdated")
                        {
                            _omgQuestDictionary[uq.QuestId] = oq1;
                            OmgGoogleAnalyticsService.Instance.LogEvent("TimeQuest", qpp.Title, "TimeQuestOutdated", 1);
                            return;
                        }
                        // Setting QuestStateText also raises a change for ShowNewQuestIndicator,
                        // so the view reads both.
                        ShowNewQuestIndicator = true;
                        QuestStateText = "new";
                        _availQuest.Add(uq.QuestId);

                        if (!_omgQuestDictionary.ContainsKey(uq.QuestId))
                        {
                            _omgQuestDictionary.Add(uq.QuestId, oq1);
                        }
                        else
                        {
                            _omgQuestDictionary[uq.QuestId] = oq1;
                        }

                        // Example: adding 4001 leaves _newQuestId at 0; adding quest A next sets
                        // it to A, and adding B after that keeps A until ResetNewQuest or
                        // GetNewQuestId clears it.
                        if (tempQuestId != QuestService.FirstQuestId && _newQuestId == 0)
                        {
                            _newQuestId = tempQuestId;
                        }

                        // The new quest is checked right away with popups off, because
                        // UpdateTaskBeforeCreate may already have finished all of its tasks.
                        List<int> checkQuestIdList = new List<int>();
                        checkQuestIdList.Add(tempQuestId);
                        CheckQuestFinishAndAddNewQuest(checkQuestIdList, false);
                    });

                    // extra segment for statistics db
                    StatisticsService.LogNewQuestAvailable(tempQuestId);

                    // OnQuestAdded fires for any quest the transaction left in the dictionary,
                    // outdated ones included. It does not fire when the time-trigger check
                    // returned early, though the statistic above was still logged.
                    if (_omgQuestDictionary.ContainsKey(tempQuestId))
                    {
                        OnQuestAdded(_omgQuestDictionary[tempQuestId]);
                    }
                }
            });
        }

        /// <summary>
        /// Exising quest maybe completed when the quest is added,
        /// e.g. quest is set to condition staock 100 products, after adding, it may already 150 products there
        /// </summary>
        public void CheckExistingQuestComplete()
        {
            // Recounts every started task from the current game state with UpdateTaskBeforeCreate.
            // That method changes FulfillCount and State in memory only. Each quest with a task
            // that turned finished is listed once and passed on with popups allowed.
            // CheckQuestFinish then saves the rows that reached their targets.
            List<int> progressList = new List<int>();
            foreach (KeyValuePair<int, OmgTask> q in _omgTaskDictionary)
            {
                if (q.Value.UserTask.State == "started")
                {
                    if ((UpdateTaskBeforeCreate(q.Value.TaskInfo, q.Value.UserTask)) && !progressList.Contains(q.Value.QuestInfo.QuestId))
                    {
                        progressList.Add(q.Value.QuestInfo.QuestId);
                    }
                }
            }
            if (progressList.Count > 0)
            {
                CheckQuestFinishAndAddNewQuest(progressList);
            }
        }

        /// <summary>
        /// True once the quest's StartTime is at or before now, where now is session start plus
        /// elapsed GameTime.Time seconds; paused time is not added here. Example: StartTime 12:00
        /// and session start 11:00: after 3,000 s now is 11:50, so it returns false; after 3,600 s
        /// it returns true.
        /// </summary>
        public bool IsTriggerQuestReady(SellaZo.Models.DB.Quest quest)
        {
            DateTime createTime = quest.StartTime;
            if (createTime.Subtract(GameController.Instance.StartGameTimeInUTC.AddSeconds(EvdaFen.GameTime.Time)).TotalSeconds > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when time is strictly earlier than now, where now is session start plus elapsed
        /// seconds plus seconds paused within the session. Example: end 12:00, start 11:00, 3,500 s
        /// elapsed and 200 s paused give 12:01:40, so it is outdated. DateTime.MinValue is always
        /// outdated.
        /// </summary>
        public bool IsTimeOutdated(DateTime time)
        {
            DateTime nowDateTime = GameController.Instance.StartGameTimeInUTC;
            if (time.Subtract(nowDateTime.AddSeconds(EvdaFen.GameTime.Time).AddSeconds((float)EvdaFen.GameTime.TotalPausedGameTimeWithinSession)).TotalSeconds < 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True if any timed, duration or event quest that is not finished, rewarded or outdated
        /// has less than one day left, measured without paused time. A quest already past its end
        /// time but not yet marked outdated has a negative difference and counts too.
        /// </summary>
        public bool HasTimeLimitQuestUnderOneDay()
        {
            foreach (KeyValuePair<int, OmgQuest> q in _omgQuestDictionary)
            {
                if (q.Value.QuestInfo.IsTimeLimitQuest || q.Value.QuestInfo.IsDurationQuest || q.Value.QuestInfo.IsQuestEvent)
                {
                    DateTime endTime = q.Value.UserQuest.EndTime;
                    if (endTime.Subtract(GameController.Instance.StartGameTimeInUTC.AddSeconds(EvdaFen.GameTime.Time)).TotalDays < 1 &&
                        q.Value.UserQuest.State != "finished" &&
                        q.Value.UserQuest.State != "rewarded" &&
                        q.Value.UserQuest.State != "outdated")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the stored id once that quest has left _availQuest, by finishing or removal, so
        /// callers get zero instead of a stale id.
        /// </summary>
        public int GetNewQuestId()
        {
            if (!_availQuest.Contains(_newQuestId))
            {
                ResetNewQuest();
            }

            return _newQuestId;
        }
        public void ResetNewQuest() { _newQuestId = 0; }

        #region Task Factory
        /// <summary>
        /// To add task before create
        /// </summary>
        /// <param name="t"></param>
        /// <param name="ut"></param>
        private bool UpdateTaskBeforeCreate(SellaZo.Models.DB.Task t, SellaZo.Models.DB.UserTask ut)
        {
            // Recomputes a task's FulfillCount from the current game state. The task type string
            // and the Variable fields pick the counting rule. When the count reaches VariableN,
            // State is set to finished and true is returned. Only the row passed in is changed, in
            // memory; callers save it. A false return leaves State untouched. Types not listed
            // return false unchanged. A quest BoutiqueId of 0 counts across every boutique.
            int questBoutiqueId = 0;
            if (_questDictionary.ContainsKey(t.QuestId))
            {
                questBoutiqueId = _questDictionary[t.QuestId].BoutiqueId;
            }
            // Furniture-like types 3, 4 and 32. For types 4 and 32, VariableY 9 routes to floor
            // tile counts and VariableY 10 to wallpaper counts. Every other combination, including
            // type 3 with those values, counts furniture.
            if (t.TaskType == "4" || t.TaskType == "3" || t.TaskType == "32")
            {
                if (t.TaskType == "4" && t.VariableY == 9)
                {
                    ut.FulfillCount = GameController.Instance.FloorTileService.GetFloorTileCount(questBoutiqueId, t.VariableX, 0);
                }
                else if (t.TaskType == "4" && t.VariableY == 10)
                {
                    ut.FulfillCount = GameController.Instance.WallpaperService.GetWallPaperCount(questBoutiqueId, t.VariableX, 0);
                }
                else if (t.TaskType == "32" && t.VariableY == 9)
                {
                    ut.FulfillCount = GameController.Instance.FloorTileService.GetFloorTileCountByTagAndBrand(questBoutiqueId, t.VariableS, t.VariableZ, 0);
                }
                else if (t.TaskType == "32" && t.VariableY == 10)
                {
                    ut.FulfillCount = GameController.Instance.WallpaperService.GetWallPaperCountByTagAndBrand(questBoutiqueId, t.VariableS, t.VariableZ, 0);
                }
                else
                {

                    FurnitureService fs = GameController.Instance.FurnitureService;
                    if (t.TaskType == "4" || t.TaskType == "3")
                    {
                        // Types 3 and 4 take the first rule that fits: a furniture id in
                        // VariableX; then all furniture when X, Y, C and D are zero; then Y
                        // through GetFurnitureCountByManuId for type 3 or GetFurnitureCountByType
                        // for type 4; then a deal in D. If none fits, FulfillCount keeps its
                        // value.
                        if (t.VariableX > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByFurnitureId(t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableX == 0 && t.VariableY == 0 && t.VariableC == 0 && t.VariableD == 0)
                        {
                            // Counts every placed piece in the quest's boutique, or in all
                            // boutiques when the quest has BoutiqueId 0.
                            ut.FulfillCount = fs.FurnitureList.Count(x => x.UserFurniture.UserBoutiqueId == questBoutiqueId || questBoutiqueId == 0);
                        }
                        else if (t.VariableY > 0 && t.TaskType == "3")
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByManuId(t.VariableY, t.VariableZ, questBoutiqueId);
                        }
                        else if (t.VariableY > 0 && t.TaskType == "4")
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByType(t.VariableY, t.VariableZ, questBoutiqueId);
                        }
                        else if (t.VariableD > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByDealId(t.VariableD, t.VariableZ, questBoutiqueId);
                        }
                    }
                    else if (t.TaskType == "32")
                    {
                        // tag task with furniture id, get by tag and furniture id
                        if (t.VariableS != "0" && t.VariableY == 0 && t.VariableZ == 0 && t.VariableD == 0)
                        {
                            // First of the type 32 rules. VariableS holds a tag expression, or the
                            // string "0" for none, and the pattern of S, Y, Z and D picks the
                            // counter; X is passed to each counter. The branches run top to
                            // bottom, so a task setting both Z and D matches the Z branch before
                            // the D one.
                            ut.FulfillCount = fs.GetFurnitureCountByTag(t.VariableS, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS == "0" && t.VariableY == 0 && t.VariableZ == 0 && t.VariableD == 0)
                        {
                            // tag num of furnitures, get by tag
                            {
                                // With no tag and no other filter, a positive VariableX counts
                                // distinct furniture ids, and zero counts every piece. Example:
                                // pieces with ids 7, 7 and 9 give 2 in the first case and 3 in the
                                // second.
                                if (t.VariableX > 0)
                                {
                                    ut.FulfillCount = fs.FurnitureList.Where(x => x.UserFurniture.UserBoutiqueId == questBoutiqueId || questBoutiqueId == 0).Select(x => x.FurnitureId).Distinct().Count();
                                }
                                else
                                {
                                    ut.FulfillCount = fs.FurnitureList.Count(x => x.UserFurniture.UserBoutiqueId == questBoutiqueId || questBoutiqueId == 0);
                                }
                            }
                        }
                        else if (t.VariableS == "0" && t.VariableY > 0 && t.VariableZ == 0 && t.VariableD == 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByType(t.VariableY, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS == "0" && t.VariableY == 0 && t.VariableZ > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByManuId(t.VariableZ, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS == "0" && t.VariableY == 0 && t.VariableD > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByDealId(t.VariableD, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS != "0" && t.VariableY > 0 && t.VariableZ == 0 && t.VariableD == 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByTypeAndTag(t.VariableY, t.VariableS, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS != "0" && t.VariableY == 0 && t.VariableZ > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByManuAndTag(t.VariableZ, t.VariableS, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS != "0" && t.VariableY == 0 && t.VariableD > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByDealAndTag(t.VariableD, t.VariableS, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS == "0" && t.VariableY > 0 && t.VariableZ > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByTypeAndManu(t.VariableY, t.VariableZ, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS == "0" && t.VariableY > 0 && t.VariableD > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByTypeAndDeal(t.VariableY, t.VariableD, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS != "0" && t.VariableY > 0 && t.VariableZ > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByTypeAndManuAndTag(t.VariableY, t.VariableZ, t.VariableS, t.VariableX, questBoutiqueId);
                        }
                        else if (t.VariableS != "0" && t.VariableY > 0 && t.VariableD > 0)
                        {
                            ut.FulfillCount = fs.GetFurnitureCountByTypeAndDealAndTag(t.VariableY, t.VariableD, t.VariableS, t.VariableX, questBoutiqueId);
                        }
                    }
                }
                // Evaluated after every furniture-like branch, including ones that left the count
                // unchanged. VariableN is the target, so a VariableN of 0 finishes at once.
                if (ut.FulfillCount >= t.VariableN)
                {
                    ut.State = "finished";
                    return true;
                }
            }
            else if (t.TaskType == "6" || t.TaskType == "7" || t.TaskType == "30")
            {
                // Dress-up types 6, 7 and 30 count the equipped items of the staff character whose
                // id is VariableZ. With Z 0, no CharacterService or no such staff, nothing is
                // counted and false is returned.
                if (t.VariableZ > 0)
                {
                    StaffCharacter staff = null;
                    if (GameController.Instance.CharacterService != null)
                    {
                        staff = GameController.Instance.CharacterService.GetStaffByCharacterId(t.VariableZ);
                    }
                    if (staff != null)
                    {
                        Item[] itemList = staff.EquipmentController.GetEquippedItems();
                        int cnt = 0;
                        foreach (var item in itemList)
                        {
                            // With no filters set, every equipped item counts. For types 6 and 7
                            // that means X, Y, C and D are all zero; for type 30 it means the tag
                            // is "0" and Y, C and D are zero.
                            if (t.TaskType == "6" || t.TaskType == "7")
                            {
                                if (t.VariableX == 0 && t.VariableY == 0 && t.VariableC == 0 && t.VariableD == 0)
                                {
                                    cnt += 1;
                                    continue;
                                }
                            }
                            if (t.TaskType == "30" && t.VariableS == "0" && t.VariableY == 0 && t.VariableC == 0 && t.VariableD == 0)
                            {
                                cnt += 1;
                                continue;
                            }

                            // Both lookups are made for every item past the no-filter shortcut:
                            // the product decides whether types 6 and 7 can match, and the root
                            // item carries the collection, deal and brand used below.
                            Product p = _userDataService.GetProductByItemId(item.ItemId);
                            Item rootItem = _userDataService.GetItem(item.ItemId);
                            if (p != null)
                            {
                                // Types 6 and 7 need every non-zero filter to match: product id in
                                // X, collection in C and deal in D. Y is matched against the
                                // product's brand for type 6 and against the item's category for
                                // type 7. The continue means they never reach the tag check.
                                if (t.TaskType == "6" || t.TaskType == "7")
                                {
                                    if (t.VariableX == 0 || p.ProductId == t.VariableX)
                                    {
                                        if (t.VariableC == 0 || rootItem.CollectionId == t.VariableC)
                                        {
                                            if (t.VariableD == 0 || rootItem.DealId == t.VariableD)
                                            {
                                                if (t.VariableY == 0 ||
                                                    ((t.TaskType == "6" && p.BrandId == t.VariableY) ||
                                                    (t.TaskType == "7" && item.CategoryId == t.VariableY)))
                                                {
                                                    cnt += 1;
                                                }
                                            }
                                        }
                                    }
                                    continue;
                                }
                            }

                            // dress up by tag
                            if (rootItem != null && p != null && p.CategoryId != 6 && p.CategoryId != 9 && t.TaskType == "30")
                            {
                                // Tag expression in VariableS. Groups separated by 'a' must all
                                // match; tokens separated by 'o' inside a group are alternatives.
                                // A token containing 'c' is compared with ColorTagId1 to 3, one
                                // containing 'f' with FeatureTagId1 to 6. Example: "12co4f" needs
                                // colour tag 12 or feature tag 4, while "12ca4f" needs both.
                                bool containTag = true;
                                string[] splitOrTag = t.VariableS.Split(new char[] { 'a' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < splitOrTag.Length; j++)
                                {
                                    // A group that fails leaves containTag false, so the later
                                    // groups are skipped. A token with neither letter never
                                    // matches. A token whose number does not parse makes int.Parse
                                    // throw.
                                    string[] splitAndTag = splitOrTag[j].Split(new char[] { 'o' }, StringSplitOptions.RemoveEmptyEntries);
                                    //all the or tag checking
                                    if (containTag)
                                    {
                                        // check and tag
                                        foreach (string t1 in splitAndTag)
                                        {
                                            containTag = false;
                                            if (t1.Contains("c"))
                                            {
                                                int numcT1 = int.Parse(t1.Split(new char[] { 'c' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                                if (numcT1 == item.ColorTagId1 || numcT1 == item.ColorTagId2 || numcT1 == item.ColorTagId3)
                                                {
                                                    containTag = true;
                                                    break;
                                                }
                                            }
                                            else if (t1.Contains("f"))
                                            {
                                                int numcF1 = int.Parse(t1.Split(new char[] { 'f' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                                if (numcF1 == item.FeatureTagId1 || numcF1 == item.FeatureTagId2 || numcF1 == item.FeatureTagId3 || numcF1 == item.FeatureTagId4 || numcF1 == item.FeatureTagId5 || numcF1 == item.FeatureTagId6)
                                                {
                                                    containTag = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Type 30 counts an item only when the tag expression (or no tag),
                                // collection C, deal D and brand Y all hold. Items without both
                                // records, or whose product category is 6 or 9, are not counted.
                                if ((t.VariableS == "0" || containTag) && (t.VariableC == 0 || t.VariableC == rootItem.CollectionId) && (t.VariableD == 0 || t.VariableD == rootItem.DealId) && (t.VariableY == 0 || rootItem.BrandId == t.VariableY))
                                {
                                    cnt += 1;
                                }
                            }
                        }
                        // Assigned even when lower than before, so calling this on a row reopens
                        // nothing by itself but does record the smaller count.
                        ut.FulfillCount = cnt;
                        if (ut.FulfillCount >= t.VariableN)
                        {
                            ut.State = "finished";
                            return true;
                        }
                    }
                }
            }
            else if (t.TaskType == "17" || t.TaskType == "18")
            {
                // Types 17 and 18 count the equipped items of staff VariableZ. X filters on the
                // YouCustomization id, and for type 18 only, Y matches the item's category or
                // parent category. For type 17 a non-zero Y matches nothing, so only X 0 with Y 0
                // counts items there.
                if (t.VariableZ > 0)
                {
                    StaffCharacter staff = GameController.Instance.CharacterService.GetStaffByCharacterId(t.VariableZ);
                    if (staff != null)
                    {
                        Item[] itemList = staff.EquipmentController.GetEquippedItems();
                        int cnt = 0;
                        foreach (Item item in itemList)
                        {
                            if (t.VariableX == 0 && t.VariableY == 0)
                            {
                                cnt += 1;
                            }
                            else
                            {
                                // Items without a YouCustomization record can still count, but
                                // only when X is 0.
                                YouCustomization yc = _userDataService.GetYouCustomizationByItemId(item.ItemId);
                                if (yc != null)
                                {
                                    if (t.VariableX == 0 || yc.YouCustomizationId == t.VariableX)
                                    {
                                        if (t.VariableY == 0 || (t.TaskType == "18" && (item.ParentCategoryId == t.VariableY || item.CategoryId == t.VariableY)))
                                        {
                                            cnt += 1;
                                        }
                                    }
                                }
                                else if (t.VariableX == 0)
                                {
                                    if (t.VariableY == 0 || (t.TaskType == "18" && (item.ParentCategoryId == t.VariableY || item.CategoryId == t.VariableY)))
                                    {
                                        cnt += 1;
                                    }
                                }
                            }
                        }
                        ut.FulfillCount = cnt;
                        if (ut.FulfillCount >= t.VariableN)
                        {
                            ut.State = "finished";
                            return true;
                        }
                    }
                }
            }
            else if (t.TaskType == "10" || t.TaskType == "11")
            {
                // Types 10 and 11 finish as soon as the user has designed the product in
                // VariableX. FulfillCount becomes 1 regardless of VariableN, and a negative X
                // skips the check.
                int productId = t.VariableX;
                if (productId >= 0)
                {
                    bool eligbleToBeFinished = this.UserDataService.HasUserDesignedProduct(productId);
                    if (eligbleToBeFinished)
                    {
                        ut.FulfillCount = 1;
                        ut.State = "finished";
                        return true;
                    }
                }
            }
            else if (t.TaskType == "20")
            {
                // Type 20 follows the player level: level 7 against VariableN 10 stores 7 and
                // returns false.
                ut.FulfillCount = this.UserDataService.UserData.UserLevel;
                if (ut.FulfillCount >= t.VariableN)
                {
                    ut.State = "finished";
                    return true;
                }
            }
            else if (t.TaskType == "16")
            {
                // Type 16 finishes once the user owns the boutique in VariableX. The count jumps
                // straight to VariableN so the progress bar shows full.
                int boutiqueId = t.VariableX;
                if (this.UserDataService.GetUserBoutiqueByBoutiqueId(boutiqueId) != null)
                {
                    ut.State = "finished";
                    ut.FulfillCount = t.VariableN;
                    return true;
                }
            }
            else if (t.TaskType == "21")
            {
                // Type 21 stores the boutique's level as progress. A boutique the user does not
                // own leaves the count unchanged.
                int boutiqueId = t.VariableX;
                UserBoutique ubt = this.UserDataService.GetUserBoutiqueByBoutiqueId(boutiqueId);
                if (ubt != null)
                {
                    ut.FulfillCount = ubt.BoutiqueLevel;
                    if (ubt.BoutiqueLevel >= t.VariableN)
                    {
                        ut.State = "finished";
                        return true;
                    }
                }
            }
            else if (t.TaskType == "15")
            {
                // Type 15 counts items worn by mannequins in the quest's boutique, or in every
                // boutique when it is 0. Only pieces with furniture id Z qualify, or type 11
                // pieces when Z is 0. With X 0 one filter applies: Y against the product's
                // BrandId, else C, else D, else every worn item. A positive X counts worn items
                // equal to that product's ItemId.
                int furnitureId = t.VariableZ;
                int brandId = t.VariableX;
                int categoryId = t.VariableY;
                int dealId = t.VariableD;
                int collectionId = t.VariableC;
                int cnt = 0;
                var eligibleUserFurnitureIds = this.UserDataService.UserFurnitureList.Where(x => (x.UserBoutiqueId == questBoutiqueId || questBoutiqueId == 0) && (((furnitureId > 0) && (x.FurnitureId == furnitureId)) || ((furnitureId == 0) && (x.Furniture.FurnitureTypeId == 11)))).Select(x => x.UserFurnitureId).ToList();
                if (categoryId > 0 && brandId == 0)
                {
                    var userMannequinWornItems = this.UserDataService.GetUserMannequinWornItemList(0).Where(x => eligibleUserFurnitureIds.Contains(x.UserFurnitureId));
                    var itemIdList = userMannequinWornItems.Select(x => x.ItemId).ToList();
                    foreach (var itemId in itemIdList)
                    {
                        var product = this.UserDataService.GetProductByItemId(itemId);
                        if (product != null)
                        {
                            if (product.BrandId == categoryId)
                            {
                                ++cnt;
                            }
                        }
                    }
                }
                else if (collectionId > 0 && brandId == 0)
                {
                    var userMannequinWornItems = this.UserDataService.GetUserMannequinWornItemList(0).Where(x => eligibleUserFurnitureIds.Contains(x.UserFurnitureId));
                    var itemIdList = userMannequinWornItems.Select(x => x.ItemId).ToList();
                    foreach (var itemId in itemIdList)
                    {
                        var item = this.UserDataService.GetItem(itemId);
                        if (item != null)
                        {
                            if (item.CollectionId == collectionId)
                            {
                                ++cnt;
                            }
                        }
                    }
                }
                else if (dealId > 0 && brandId == 0)
                {
                    var userMannequinWornItems = this.UserDataService.GetUserMannequinWornItemList(0).Where(x => eligibleUserFurnitureIds.Contains(x.UserFurnitureId));
                    var itemIdList = userMannequinWornItems.Select(x => x.ItemId).ToList();
                    foreach (var itemId in itemIdList)
                    {
                        var item = this.UserDataService.GetItem(itemId);
                        if (item != null)
                        {
                            if (item.DealId == dealId)
                            {
                                ++cnt;
                            }
                        }
                    }
                }
                else if (brandId > 0)
                {
                    var product = this.UserDataService.GetProduct(brandId);
                    cnt = this.UserDataService.GetUserMannequinWornItemList(0).Count(x => (eligibleUserFurnitureIds.Contains(x.UserFurnitureId) && (x.ItemId == product.ItemId)));
                }
                else
                {
                    cnt = this.UserDataService.GetUserMannequinWornItemList(0).Count(x => eligibleUserFurnitureIds.Contains(x.UserFurnitureId));
                }
                ut.FulfillCount = cnt;
                if (ut.FulfillCount >= t.VariableN)
                {
                    ut.State = "finished";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the task, or null for an unknown id after logging an error; the missing key is
        /// caught as an exception. Callers skip null results.
        /// </summary>
        private OmgTask GetTask(int taskId)
        {
            try
            {
                return _omgTaskDictionary[taskId];
            }
            catch (Exception)
            {
                Debug.LogError("Cannot Get task: " + taskId);
                return null;
            }
        }

        /// <summary>
        /// Replaces the type's list with a new list that excludes removeList; LINQ Except also
        /// drops duplicate ids. Handlers call it after their foreach ends. The list being walked is
        /// a separate object, so the walk is not disturbed. An unknown type or an empty removeList
        /// changes nothing.
        /// </summary>
        private void UpdateTaskTypeList(int typeId, List<int> removeList)
        {
            if (_taskTypeToOmgTask.ContainsKey(typeId) && removeList.Count > 0)
            {
                List<int> list = _taskTypeToOmgTask[typeId].Except(removeList).ToList();
                _taskTypeToOmgTask[typeId] = list;
            }
        }

        #endregion

        #region updateQuestObjectiveService

        /// <summary>
        /// Contests
        /// </summary>
        public void EnterContest(Contest contest)
        {
            // Adds one step to each unfinished type 12 task whose VariableX matches the contest
            // kind: 0 any, 1 fashion, 2 boutique, 3 makeup, 4 daily. When C or D is set, the
            // player's character 1 has to be wearing the YouCustomization with id C and the
            // product with id D. A missing record or a missing piece blocks the step.
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(12))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[12])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (t.VariableX == 0 ||
                            (t.VariableX == 1 && contest.IsFashionContest) ||
                            (t.VariableX == 2 && contest.IsBoutiqueContest) ||
                            (t.VariableX == 3 && contest.IsMakeupContest) ||
                            (t.VariableX == 4 && contest.IsDailyContest))
                        {
                            // do check of dressupbytge. not use .ContestSubmitData because we need the item id not dict id.
                            List<int> userCurrentEquippedItemList = null;
                            bool itemEqualParameter = true;
                            if (t.VariableC > 0 || t.VariableD > 0)
                            {
                                // Equipped items are read only when C or D needs them. Without a
                                // character row the list stays null and every set filter fails.
                                UserCharacter userCharacter = this.UserDataService.GetUserCharacterByCharacterId(1);
                                if (userCharacter != null)
                                {
                                    userCurrentEquippedItemList = this.UserDataService.GetUserCharacterWornItemList(userCharacter).Select(x => x.ItemId).ToList();
                                }
                                if (t.VariableC > 0)
                                {
                                    YouCustomization yc = this.UserDataService.GetYouCustomization(t.VariableC);
                                    if (yc != null)
                                    {
                                        int yc_gi = yc.GetItemId();
                                        if (userCurrentEquippedItemList != null)
                                        {
                                            if (!userCurrentEquippedItemList.Contains(yc_gi))
                                            {
                                                itemEqualParameter = false;
                                            }
                                        }
                                        else
                                        {
                                            itemEqualParameter = false;
                                        }
                                    }
                                    else
                                    {
                                        itemEqualParameter = false;
                                    }
                                }

                                if (t.VariableD > 0)
                                {
                                    Product gi = this.UserDataService.GetProduct(t.VariableD);
                                    if (gi != null)
                                    {
                                        int gi_gi = gi.GetItemId();
                                        if (userCurrentEquippedItemList != null)
                                        {
                                            if (!userCurrentEquippedItemList.Contains(gi_gi))
                                            {
                                                itemEqualParameter = false;
                                            }
                                        }
                                        else
                                        {
                                            itemEqualParameter = false;
                                        }
                                    }
                                    else
                                    {
                                        itemEqualParameter = false;
                                    }
                                }
                            }

                            // Finished tasks are collected so their quests are checked and their
                            // ids dropped from the type 12 index once the loop ends.
                            if (itemEqualParameter)
                            {
                                ProgresssTask(t);
                                if (t.IsTaskFinish())
                                {
                                    isQuestFinish.Add(t.TaskInfo.QuestId);
                                    removeList.Add(t.GetTaskId());
                                }
                            }
                        }
                    }
                }
                UpdateTaskTypeList(12, removeList);
            }
            // Popups are not requested here, though any finished quest still gets a QuestReward
            // popup queued.
            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }

        /// <summary>
        /// Adds one step to each unfinished type 33 task per vote, using the same contest-kind
        /// matching on VariableX as EnterContest.
        /// </summary>
        public void VoteContest(Contest contest)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(33))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[33])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (t.VariableX == 0 ||
                            (t.VariableX == 1 && contest.IsFashionContest) ||
                            (t.VariableX == 2 && contest.IsBoutiqueContest) ||
                            (t.VariableX == 3 && contest.IsMakeupContest) ||
                            (t.VariableX == 4 && contest.IsDailyContest))
                        {
                            ProgresssTask(t);
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(33, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }

        /// <summary>
        /// Counts the items that satisfy a contest task's filters: tag expression in S, brand in C,
        /// and category or parent category in D. With all three unset every item counts. Otherwise
        /// an item without both records, or whose product category is 6 or 9, is not counted. Here
        /// C and D mean brand and category, unlike in the dress-up handlers.
        /// </summary>
        public int GetNumnersOfItemsFullFilled(OmgTask t, List<Item> equippedItems)
        {
            int fullfillCnt = 0;
            foreach (var item in equippedItems)
            {
                if (t.VariableS == "0" && t.VariableC == 0 && t.VariableD == 0)
                {
                    fullfillCnt += 1;
                }
                else
                {
                    Product pd = this.UserDataService.GetProductByItemId(item.ItemId);
                    Item rootItem = this.UserDataService.GetItem(item.ItemId);

                    // Uses the same tag expression rules as UpdateTaskBeforeCreate: 'a' separates
                    // groups that must all match, and 'o' separates alternatives within a group.
                    bool tagMatched = true;
                    // tag parameter checking
                    if (rootItem != null && pd != null && pd.CategoryId != 6 && pd.CategoryId != 9)
                    {
                        string[] splitOrTag = t.VariableS.Split(new char[] { 'a' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < splitOrTag.Length; j++)
                        {
                            string[] splitAndTag = splitOrTag[j].Split(new char[] { 'o' }, StringSplitOptions.RemoveEmptyEntries);

                            //all the or tag checking
                            if (tagMatched)
                            {
                                // check and tag
                                foreach (string t1 in splitAndTag)
                                {
                                    tagMatched = false;
                                    if (t1.Contains("c"))
                                    {
                                        int numcT1 = int.Parse(t1.Split(new char[] { 'c' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                        if (numcT1 == item.ColorTagId1 || numcT1 == item.ColorTagId2 || numcT1 == item.ColorTagId3)
                                        {
                                            tagMatched = true;
                                            break;
                                        }
                                    }
                                    else if (t1.Contains("f"))
                                    {
                                        int numcT1 = int.Parse(t1.Split(new char[] { 'f' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                        if (numcT1 == item.FeatureTagId1 || numcT1 == item.FeatureTagId2 || numcT1 == item.FeatureTagId3 || numcT1 == item.FeatureTagId4 || numcT1 == item.FeatureTagId5 || numcT1 == item.FeatureTagId6)
                                        {
                                            tagMatched = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if ((t.VariableS == "0" || tagMatched) && (t.VariableC == 0 || rootItem.BrandId == t.VariableC) && (t.VariableD == 0 || rootItem.CategoryId == t.VariableD || rootItem.ParentCategoryId == t.VariableD))
                        {
                            fullfillCnt += 1;
                        }
                    }
                }
            }

            return fullfillCnt;
        }

        /// <summary>
        /// Adds one step to unfinished type 13 tasks when the contest kind matches X and the score
        /// clears the threshold: VariableY 1 needs GoodResultPercent, 2 needs GreatResultPercent,
        /// and 0 needs none.
        /// </summary>
        public void GetContestReward(Contest contest, int score)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(13))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[13])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (t.VariableX == 0 ||
                            (t.VariableX == 1 && contest.IsFashionContest) ||
                            (t.VariableX == 2 && contest.IsBoutiqueContest) ||
                            (t.VariableX == 3 && contest.IsMakeupContest) ||
                            (t.VariableX == 4 && contest.IsDailyContest))
                        {
                            if (t.VariableY == 0 ||
                                (t.VariableY == 1 && score >= contest.GoodResultPercent) ||
                                (t.VariableY == 2 && score >= contest.GreatResultPercent))
                            {
                                // For contest kinds other than boutique (2) and makeup (3), the
                                // outfit saved in the user's contest entry also needs at least
                                // VariableZ matching items. Without a saved entry the task does
                                // not progress.
                                if (t.VariableX != 2 && t.VariableX != 3)
                                {
                                    int fullfillCnt = 0;
                                    List<Item> equippedItem = new List<Item>();
                                    int userContestId = -1;
                                    int boardId = -1;
                                    string uploadPhotoURL = string.Empty;
                                    if (GameController.Instance.ContestService.UserContestDictionary.ContainsKey(contest.ContestId))
                                    {
                                        UserContest uc = GameController.Instance.ContestService.UserContestDictionary[contest.ContestId];

                                        // The entry's Meta string is resolved into item records.
                                        // Only equippedItem is used; the other outputs are
                                        // discarded.
                                        GameController.Instance.ContestService.ResolveMetaStrintoItemIdBeta(uc.Meta, out equippedItem, out userContestId, out boardId, out uploadPhotoURL);
                                        fullfillCnt = GetNumnersOfItemsFullFilled(t, equippedItem);

                                        if (fullfillCnt >= t.VariableZ)
                                        {
                                            ProgresssTask(t);
                                        }
                                    }
                                }
                                else
                                {
                                    ProgresssTask(t);
                                }

                                if (t.IsTaskFinish())
                                {
                                    isQuestFinish.Add(t.TaskInfo.QuestId);
                                    removeList.Add(t.GetTaskId());
                                }
                            }
                        }
                    }
                }
                UpdateTaskTypeList(13, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }

        /// <summary>
        /// Type 14 tasks progress from a final ranking. The method returns before touching any
        /// task, and without running the quest check, when the user has no entry for the contest.
        /// </summary>
        public void GetContestTopResult(Contest contest, int ranking)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(14))
            {
                UserContest uc = null;
                if (GameController.Instance.ContestService.UserContestDictionary.ContainsKey(contest.ContestId))
                {
                    uc = GameController.Instance.ContestService.UserContestDictionary[contest.ContestId];
                }
                else
                {
                    return;
                }

                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[14])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (t.VariableX == 0 ||
                            (t.VariableX == 1 && contest.IsFashionContest) ||
                            (t.VariableX == 2 && contest.IsBoutiqueContest) ||
                            (t.VariableX == 3 && contest.IsMakeupContest) ||
                            (t.VariableX == 4 && contest.IsDailyContest))
                        {
                            // completeness checking:
                            bool completenessMatched = true;
                            // A VariableYString containing '%' sets a percentile threshold: the
                            // number before '%' (0 if it does not parse) is compared with
                            // ContestService.GetScore of the entry's Ranking, TotalUser and the
                            // contest's BasePercent. Otherwise a positive VariableY is the worst
                            // rank accepted. Example: VariableY 3 with ranking 2 passes.
                            if (t.VariableYString.Contains("%"))
                            {
                                string[] splitBasePercent = t.VariableYString.Split(new char[] { '%' });
                                if (splitBasePercent.Length > 0)
                                {
                                    int basePercent = CommonExtensions.ParseInt(splitBasePercent[0], 0);
                                    int scorePercent = ContestService.GetScore(uc.Ranking, uc.TotalUser, contest.BasePercent);
                                    completenessMatched = scorePercent >= basePercent;
                                }
                            }
                            else if (t.VariableY > 0)
                            {
                                completenessMatched = ranking <= t.VariableY;
                            }

                            // A ranking of 0 or below never progresses the task, even when the
                            // threshold check passed.
                            if (ranking > 0)
                            {
                                if (completenessMatched == true)
                                {
                                    if (t.VariableX != 2 && t.VariableX != 3)
                                    {
                                        int fullfillCnt = 0;
                                        List<Item> equippedItem = new List<Item>();
                                        int userContestId = -1;
                                        int boardId = -1;
                                        string uploadPhotoURL = string.Empty;

                                        GameController.Instance.ContestService.ResolveMetaStrintoItemIdBeta(uc.Meta, out equippedItem, out userContestId, out boardId, out uploadPhotoURL);
                                        fullfillCnt = GetNumnersOfItemsFullFilled(t, equippedItem);

                                        if (fullfillCnt >= t.VariableZ)
                                        {
                                            ProgresssTask(t);
                                        }
                                    }
                                    else
                                    {
                                        ProgresssTask(t);
                                    }

                                    if (t.IsTaskFinish())
                                    {
                                        isQuestFinish.Add(t.TaskInfo.QuestId);
                                        removeList.Add(t.GetTaskId());
                                    }
                                }
                            }
                        }

                    }
                }

                UpdateTaskTypeList(14, removeList);
            }
            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }
        #endregion

        #region public Service useage
        /// <summary>
        /// Finishes each unfinished type 16 task whose VariableX is the unlocked boutique, setting
        /// its count straight to VariableN.
        /// </summary>
        public void UnlockBoutique(int boutiqueId)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(16))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[16])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish() && t.VariableX == boutiqueId)
                    {
                        t.UserTask.FulfillCount = t.VariableN;
                        _markTaskFinished(t);
                        t.UserTask.Save();

                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }

                    }
                }
                UpdateTaskTypeList(16, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }


        /// <summary>
        /// Snapshot tasks share type 35. VariableY 0 accepts either kind and 2 means staff
        /// snapshots, with Z optionally naming the staff. TakeSnapshotBoutique handles Y 1 with X
        /// as the boutique.
        /// </summary>
        public void TakeSnapshotStaff(int staffId)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(35))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[35])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (((t.VariableY == 0 || t.VariableY == 2)) && (t.VariableZ == 0 || t.VariableZ == staffId))
                        {
                            ProgresssTask(t);
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(35, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Counterpart of TakeSnapshotStaff for boutique snapshots: VariableY 0 or 1, and VariableX
        /// 0 or the boutique id.
        /// </summary>
        public void TakeSnapshotBoutique(int boutiqueId)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(35))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[35])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if ((t.VariableY == 0 || t.VariableY == 1) && (t.VariableX == 0 || t.VariableX == boutiqueId))
                        {
                            ProgresssTask(t);
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(35, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Every unfinished type 19 task gets one step per call; no filter is read.
        /// </summary>
        public void BestSalesRecord()
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(19))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[19])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        ProgresssTask(t);
                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }
                UpdateTaskTypeList(19, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }

        /// <summary>
        /// Sets each unfinished type 20 task's count from the level. Below the target the count
        /// still follows the level and is saved: level 7 against N 10 stores 7, and level 10 stores
        /// 10 and finishes the task.
        /// </summary>
        public void ReachLevel(int level, bool canGoToPopupState = true)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(20))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[20])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (level >= t.VariableN)
                        {
                            t.UserTask.FulfillCount = t.VariableN;
                            _markTaskFinished(t);
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                        // update regardless
                        else
                        {
                            t.UserTask.FulfillCount = level;
                            t.UserTask.Save();
                        }
                    }
                }
                UpdateTaskTypeList(20, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, canGoToPopupState
                );
        }

        /// <summary>
        /// Same pattern as ReachLevel for type 21, but a task tied to a boutique in VariableX is
        /// skipped unless that boutique is the current one.
        /// </summary>
        public void ExpandBoutique(int level)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(21))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[21])
                {
                    OmgTask t = GetTask(taskId);
                    // (Expand Boutique quest is only for base 6 boutique in the beginning, every other expand boutique comes from QuestReward in db)
                    if (t != null && t.VariableX > 0 && t.VariableX != GameController.Instance.CurrentBoutiqueId)
                    {
                        continue;
                    }
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (level >= t.VariableN)
                        {
                            t.UserTask.FulfillCount = t.VariableN;
                            _markTaskFinished(t);
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                        // update regardless
                        else
                        {
                            t.UserTask.FulfillCount = level;
                            t.UserTask.Save();
                        }
                    }
                }
                UpdateTaskTypeList(21, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Called when a product is stocked. Types 1, 2 and 31 each get one step per matching
        /// product, and tasks whose quest belongs to another boutique are skipped. When the
        /// uniqueness flag is set (Z for types 1 and 2, X for type 31), each item id counts once,
        /// remembered in Preferences under stock_list_for_task_ plus the task id.
        /// </summary>
        public void StockProduct(SellaZo.Models.DB.Product p, int UserFurnitureBoutiqueId)
        {
            List<int> isQuestFinish = new List<int>();

            // THIS PART CHECK BOTH PRODUCT, RICH PRODUCT IS STORED AS FURNITURE.
            if (_taskTypeToOmgTask.ContainsKey(1))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[1])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        // check boutique id
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != UserFurnitureBoutiqueId)
                        {
                            continue;
                        }
                        // Collection and deal come from the item record and stay 0 when it is
                        // missing, so any task that filters on C or D then fails.
                        Item item = this.UserDataService.GetItem(p.GetItemId());
                        int cId = 0;
                        int deId = 0;
                        if (item != null)
                        {
                            cId = item.CollectionId;
                            deId = item.DealId;
                        }
                        if (t.VariableX == 0 || t.VariableX == p.ProductId)
                        {
                            if (t.VariableY == 0 || t.VariableY == p.BrandId)
                            {
                                if (t.VariableC == 0 || t.VariableC == cId)
                                {
                                    if (t.VariableD == 0 || t.VariableD == deId)
                                    {
                                        if (t.VariableZ > 0)
                                        {
                                            // check stock list first

                                            List<int> stockListForTask = new List<int>();
                                            System.Collections.ArrayList list = Preferences.Instance.GetArrayList("stock_list_for_task_" + taskId);
                                            if (list != null)
                                            {
                                                foreach (var o in list)
                                                {
                                                    stockListForTask.Add(Convert.ToInt32(o));
                                                }
                                            }
                                            // Example: with [55] stored, stocking item 55 again
                                            // changes nothing; stocking item 56 adds one step and
                                            // saves [55, 56] immediately.
                                            if (!stockListForTask.Contains(item.ItemId))
                                            {
                                                ProgresssTask(t);
                                                stockListForTask.Add(item.ItemId);
                                                Preferences.Instance.SetArrayList("stock_list_for_task_" + taskId, new System.Collections.ArrayList(stockListForTask));
                                                Preferences.Instance.Save();
                                            }
                                        }
                                        else
                                        {
                                            ProgresssTask(t);
                                        }

                                        if (t.IsTaskFinish())
                                        {
                                            isQuestFinish.Add(t.TaskInfo.QuestId);
                                            removeList.Add(t.GetTaskId());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                UpdateTaskTypeList(1, removeList);
            }

            // This part checks product only! not rich items:
            if (_taskTypeToOmgTask.ContainsKey(2))
            {
                // Type 2 reads the category from the item, else from the props record, else 0. A
                // category of 0 skips every type 2 task.
                Item item = _userDataService.GetItem(p.ItemId);
                var props = _userDataService.GetProps(p.PropsId);
                int categoryId = item == null ? (props == null ? 0 : props.CategoryId) : item.CategoryId;
                if (categoryId > 0)
                {
                    List<int> removeList = new List<int>();
                    foreach (int taskId in _taskTypeToOmgTask[2])
                    {
                        OmgTask t = GetTask(taskId);
                        if (t != null && !t.IsTaskFinish())
                        {
                            if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != UserFurnitureBoutiqueId)
                            {
                                continue;
                            }
                            if (t.VariableX == 0 || t.VariableX == p.ProductId)
                            {
                                // this VariableY means CategoryID, not ManufacturerID!
                                if (t.VariableY == 0 || t.VariableY == categoryId)
                                {
                                    if (t.VariableZ > 0)
                                    {
                                        // check stock list first
                                        List<int> stockListForTask = new List<int>();
                                        System.Collections.ArrayList list = Preferences.Instance.GetArrayList("stock_list_for_task_" + taskId);
                                        if (list != null)
                                        {
                                            foreach (var o in list)
                                            {
                                                stockListForTask.Add(Convert.ToInt32(o));
                                            }
                                        }
                                        if (!stockListForTask.Contains(item.ItemId))
                                        {
                                            ProgresssTask(t);
                                            stockListForTask.Add(item.ItemId);
                                            Preferences.Instance.SetArrayList("stock_list_for_task_" + taskId, new System.Collections.ArrayList(stockListForTask));
                                            Preferences.Instance.Save();
                                        }
                                    }
                                    else
                                    {
                                        ProgresssTask(t);
                                    }

                                    if (t.IsTaskFinish())
                                    {
                                        isQuestFinish.Add(t.TaskInfo.QuestId);
                                        removeList.Add(t.GetTaskId());
                                    }
                                }
                            }
                        }
                    }
                    UpdateTaskTypeList(2, removeList);
                }
            }
            if (_taskTypeToOmgTask.ContainsKey(31))
            {
                Item item = _userDataService.GetItem(p.ItemId);

                // Type 31 needs an item record because the tag expression is matched against the
                // stocked item's own tag fields.
                if (item != null)
                {
                    List<int> removeList = new List<int>();
                    foreach (int taskId in _taskTypeToOmgTask[31])
                    {
                        OmgTask t = GetTask(taskId);
                        if (t != null && !t.IsTaskFinish())
                        {
                            if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != UserFurnitureBoutiqueId)
                            {
                                continue;
                            }
                            bool containTag = true;

                            // Same tag expression rules as the dress-up code: 'a' separates
                            // required groups and 'o' separates alternatives inside a group.
                            string[] splitOrTag = t.VariableS.Split(new char[] { 'a' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int j = 0; j < splitOrTag.Length; j++)
                            {
                                string[] splitAndTag = splitOrTag[j].Split(new char[] { 'o' }, StringSplitOptions.RemoveEmptyEntries);

                                //all the or tag checking
                                if (containTag)
                                {
                                    // check and tag
                                    foreach (string t1 in splitAndTag)
                                    {
                                        containTag = false;
                                        if (t1.Contains("c"))
                                        {
                                            int numcT1 = int.Parse(t1.Split(new char[] { 'c' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                            if (numcT1 == item.ColorTagId1 || numcT1 == item.ColorTagId2 || numcT1 == item.ColorTagId3)
                                            {
                                                containTag = true;
                                                break;
                                            }
                                        }
                                        else if (t1.Contains("f"))
                                        {
                                            int numcT1 = int.Parse(t1.Split(new char[] { 'f' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                            if (numcT1 == item.FeatureTagId1 || numcT1 == item.FeatureTagId2 || numcT1 == item.FeatureTagId3 || numcT1 == item.FeatureTagId4 || numcT1 == item.FeatureTagId5 || numcT1 == item.FeatureTagId6)
                                            {
                                                containTag = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // After the tag, the filters are category Y, brand Z, collection C and
                            // deal D, each ignored when 0.
                            if ((t.VariableS == "0" || containTag))
                            {
                                // this VariableY means CategoryID, not ManufacturerID!
                                if (t.VariableY == 0 || t.VariableY == item.CategoryId)
                                {
                                    if (t.VariableZ == 0 || t.VariableZ == p.BrandId)
                                    {
                                        if (t.VariableC == 0 || t.VariableC == item.CollectionId)
                                        {
                                            if (t.VariableD == 0 || t.VariableD == item.DealId)
                                            {
                                                if (t.VariableX > 0)
                                                {
                                                    // check stock list first
                                                    List<int> stockListForTask = new List<int>();
                                                    System.Collections.ArrayList list = Preferences.Instance.GetArrayList("stock_list_for_task_" + taskId);
                                                    if (list != null)
                                                    {
                                                        foreach (var o in list)
                                                        {
                                                            stockListForTask.Add(Convert.ToInt32(o));
                                                        }
                                                    }
                                                    if (!stockListForTask.Contains(item.ItemId))
                                                    {
                                                        ProgresssTask(t);
                                                        stockListForTask.Add(item.ItemId);
                                                        Preferences.Instance.SetArrayList("stock_list_for_task_" + taskId, new System.Collections.ArrayList(stockListForTask));
                                                        Preferences.Instance.Save();
                                                    }
                                                }
                                                else
                                                {
                                                    ProgresssTask(t);
                                                }

                                                if (t.IsTaskFinish())
                                                {
                                                    isQuestFinish.Add(t.TaskInfo.QuestId);
                                                    removeList.Add(t.GetTaskId());
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    UpdateTaskTypeList(31, removeList);
                }
            }

            // Whether the popup state may be entered is left to CanGoPopupState at the time of
            // stocking.
            CheckQuestFinishAndAddNewQuest(isQuestFinish, GameController.Instance.CanGoPopupState());
        }

        /// <summary>
        /// Type 10 tasks match by product id X and brand Y. Type 11 tasks match by product id X and
        /// the item's category Y and need an item record. Popups are off unless the caller asks for
        /// them.
        /// </summary>
        public void DesignProduct(SellaZo.Models.DB.Product p, bool goToPopupState = false)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(10))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[10])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && !t.IsTaskFinish())
                    {
                        if (t.VariableX == 0 || t.VariableX == p.ProductId)
                        {
                            if (t.VariableY == 0 || t.VariableY == p.BrandId)
                            {
                                ProgresssTask(t);
                                if (t.IsTaskFinish())
                                {
                                    isQuestFinish.Add(t.TaskInfo.QuestId);
                                    removeList.Add(t.GetTaskId());
                                }
                            }
                        }
                    }
                }
                UpdateTaskTypeList(10, removeList);
            }

            if (_taskTypeToOmgTask.ContainsKey(11))
            {
                Item item = _userDataService.GetItem(p.ItemId);
                if (item != null)
                {
                    List<int> removeList = new List<int>();
                    foreach (int taskId in _taskTypeToOmgTask[11])
                    {
                        OmgTask t = GetTask(taskId);
                        if (t != null && !t.IsTaskFinish())
                        {
                            if (t.VariableX == 0 || t.VariableX == p.ProductId)
                            {
                                if (t.VariableY == 0 || t.VariableY == item.CategoryId)
                                {
                                    ProgresssTask(t);
                                    if (t.IsTaskFinish())
                                    {
                                        isQuestFinish.Add(t.TaskInfo.QuestId);
                                        removeList.Add(t.GetTaskId());
                                    }
                                }
                            }
                        }
                    }
                    UpdateTaskTypeList(11, removeList);
                }
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, goToPopupState);
        }

        /// <summary>
        /// Returns true if any quest was finished and the popup state was requested
        /// </summary>
        /// <param name="checkQuestIdList"></param>
        /// <returns></returns>
        private bool CheckQuestFinishAndAddNewQuest(List<int> checkQuestIdList, bool goToPopupState = true)
        {
            // Finishes each listed quest whose tasks are all done, queues AddQuest for follow-up
            // quests, then queues one QuestReward popup per finished quest. The popup state is
            // entered only when goToPopupState is true and CanGoPopupState allows. The return
            // value is true whenever something finished and popups were requested, even if that
            // state change was refused.
            List<int> isQuestFinish = CheckQuestFinish(checkQuestIdList);
            if (isQuestFinish.Count > 0)
            {
                CheckAddNewQuest(isQuestFinish);
                foreach (int qid in isQuestFinish)
                {
                    Debug.Log("FInished: " + qid);
                    GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.QuestReward);
                }
                if (goToPopupState)
                {
                    if (GameController.Instance.CanGoPopupState())
                    {
                        Debug.Log("go to popup state");
                        StateService.Instance.GoToPopupState();
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds one step to type 5 tasks for the current boutique when the cleaned piece matches X
        /// (0 for any). The count check stops a task at its target.
        /// </summary>
        public void CleanUpFurniture(OmgFurniture f)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(5))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[5])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null)
                    {
                        //skip the cleanup task from other boutiques!!
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int furnitureId = f.FurnitureId;
                        if (t.VariableX == 0 || t.VariableX == furnitureId)
                        {
                            if (t.UserTask.FulfillCount < t.VariableN)
                            {
                                ProgresssTask(t);
                                if (t.IsTaskFinish())
                                {
                                    isQuestFinish.Add(t.TaskInfo.QuestId);
                                    removeList.Add(t.GetTaskId());
                                }
                            }
                        }
                    }
                }
                UpdateTaskTypeList(5, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Adds one step to type 34 tasks when the boutique, the assisting staff (Y), the customer
        /// (X) and the occasion (Z) fit, each ignored when 0. SuccessAssistTaskCount rises only
        /// when the character had an assist task.
        /// </summary>
        public void AssistShopper(OmgCharacter c)
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(34))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[34])
                {
                    OmgTask t = GetTask(taskId);
                    // && binds tighter than ||, so a task is skipped when it belongs to another
                    // boutique or when it names another assisting staff.
                    if (t != null)
                    {
                        //skip the task from other boutiques or other assisting staff!!
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId || t.VariableY > 0 && t.VariableY != GameController.Instance.CharacterService.AssistStaff.CharacterId)
                        {
                            continue;
                        }
                        int customerId = c.CharacterId;
                        if (t.VariableX == 0 || t.VariableX == customerId)
                        {
                            if (t.VariableZ == 0 || t.VariableZ == c.AssistMode.OccasionId)
                            {
                                if (t.UserTask.FulfillCount < t.VariableN)
                                {
                                    if (c.AssistTask)
                                    {
                                        t.UserTask.SuccessAssistTaskCount += 1;
                                        t.UserTask.Save();
                                    }
                                    ProgresssTask(t);
                                    if (t.IsTaskFinish())
                                    {
                                        isQuestFinish.Add(t.TaskInfo.QuestId);
                                        removeList.Add(t.GetTaskId());
                                    }
                                }
                            }
                        }
                    }
                }
                UpdateTaskTypeList(34, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Recounts placement tasks of types 3, 4 and 32 from FurnitureService instead of adding
        /// steps. A count that drops below target puts a finished task back to started. Only tasks
        /// still in the type index are revisited.
        /// </summary>
        public void UpdatePlaceFurniture(OmgFurniture f)
        {
            List<int> isQuestFinish = new List<int>();
            if (_taskTypeToOmgTask.ContainsKey(3))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[3])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null)
                    {
                        int boutiqueId = t.QuestInfo.BoutiqueId;
                        int oldcnt = t.UserTask.FulfillCount;
                        // Only the first rule that fits is applied, and a rule runs only when the
                        // moved piece matches it. A task filtering on a different furniture id
                        // keeps its count.
                        if (t.VariableX > 0 && t.VariableX == f.FurnitureId)
                        {
                            t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByFurnitureId(f.FurnitureId, boutiqueId);
                        }
                        else if (t.VariableY > 0 && t.VariableY == f.FurnitureInfo.ManufacturerId)
                        {
                            t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByManuId(f.FurnitureInfo.ManufacturerId, t.VariableZ, boutiqueId);
                        }
                        else if (t.VariableD > 0 && t.VariableD == f.FurnitureInfo.DealId)
                        {
                            t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByDealId(f.FurnitureInfo.DealId, t.VariableZ, boutiqueId);
                        }
                        else if (t.VariableD == 0 && t.VariableX == 0 && t.VariableY == 0)
                        {
                            t.UserTask.FulfillCount = GameController.Instance.FurnitureService.FurnitureList.Count(x => x.UserFurniture.UserBoutiqueId == boutiqueId || boutiqueId == 0);
                        }
                        // Rows are written only when the count changed, so placing an unrelated
                        // piece causes no save.
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.TaskInfo.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(3, removeList);
            }

            if (_taskTypeToOmgTask.ContainsKey(4))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[4])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null)
                    {
                        int boutiqueId = t.QuestInfo.BoutiqueId;
                        int oldcnt = t.UserTask.FulfillCount;
                        // Type 4 uses X as a furniture id and Y as a furniture type. Without
                        // either, Z greater than 0 counts distinct furniture ids, otherwise every
                        // piece.
                        if (t.TaskInfo.VariableX > 0 && t.TaskInfo.VariableX == f.FurnitureId)
                        {
                            t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByFurnitureId(f.FurnitureId, boutiqueId);
                        }
                        else if (t.TaskInfo.VariableY > 0 && t.TaskInfo.VariableY == f.FurnitureTypeId)
                        {
                            t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByType(f.FurnitureTypeId, t.TaskInfo.VariableZ, boutiqueId);
                        }
                        else if (t.TaskInfo.VariableX == 0 && t.TaskInfo.VariableY == 0)
                        {
                            if (t.TaskInfo.VariableZ > 0)
                            {

                                t.UserTask.FulfillCount = GameController.Instance.FurnitureService.FurnitureList.Where(x => x.UserFurniture.UserBoutiqueId == boutiqueId || boutiqueId == 0).Select(x => x.FurnitureId).Distinct().Count();
                            }
                            else
                            {
                                t.UserTask.FulfillCount = GameController.Instance.FurnitureService.FurnitureList.Count(x => x.UserFurniture.UserBoutiqueId == boutiqueId || boutiqueId == 0);
                            }
                        }

                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.TaskInfo.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }

                UpdateTaskTypeList(4, removeList);
            }

            // tag with furnitureId, category, manufacturer
            if (_taskTypeToOmgTask.ContainsKey(32))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[32])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null)
                    {
                        int boutiqueId = t.QuestInfo.BoutiqueId;
                        int oldcnt = t.UserTask.FulfillCount;

                        // Type 32 is recounted on every placement, whichever piece moved. The
                        // counter is picked by which of S, D, Y and Z are set, and X is passed to
                        // each.
                        if (t.VariableS != "0")
                        {
                            // with tag
                            if (t.VariableD > 0)
                            {
                                // with deal
                                if (t.VariableY > 0)
                                {
                                    if (t.VariableZ > 0)
                                    {
                                        // with type/manu/deal/tag
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndManuAndDealAndTag(t.VariableY, t.VariableZ, t.VariableD, t.VariableS, t.VariableX, boutiqueId);
                                    }
                                    else
                                    {
                                        // with type/deal/tag
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndDealAndTag(t.VariableY, t.VariableD, t.VariableS, t.VariableX, boutiqueId);
                                    }

                                }
                                else if (t.VariableZ > 0)
                                {
                                    // with manu/deal/tag
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByManuAndDealAndTag(t.VariableZ, t.VariableD, t.VariableS, t.VariableX, boutiqueId);

                                }
                                else
                                {
                                    // with deal/tag
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByDealAndTag(t.VariableD, t.VariableS, t.VariableX, boutiqueId);
                                }
                            }
                            else
                            {
                                if (t.VariableY > 0)
                                {
                                    if (t.VariableZ > 0)
                                    {
                                        // with type/manu/tag
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndManuAndTag(t.VariableY, t.VariableZ, t.VariableS, t.VariableX, boutiqueId);

                                    }
                                    else
                                    {
                                        // with type/tag
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndTag(t.VariableY, t.VariableS, t.VariableX, boutiqueId);
                                    }

                                }
                                else if (t.VariableZ > 0)
                                {
                                    // with manu/tag
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByManuAndTag(t.VariableZ, t.VariableS, t.VariableX, boutiqueId);
                                }
                                else
                                {
                                    // with tag only
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTag(t.VariableS, t.VariableX, boutiqueId);
                                }
                            }
                        }
                        else
                        {
                            // without tag
                            if (t.VariableD > 0)
                            {
                                if (t.VariableY > 0)
                                {
                                    if (t.VariableZ > 0)
                                    {
                                        // with type/manu/deal
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndManuAndDeal(t.VariableY, t.VariableZ, t.VariableD, t.VariableX, boutiqueId);
                                    }
                                    else
                                    {
                                        // with type/deal
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndDeal(t.VariableY, t.VariableD, t.VariableX, boutiqueId);
                                    }

                                }
                                else if (t.VariableZ > 0)
                                {
                                    // manu/deal
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByManuAndDeal(t.VariableZ, t.VariableD, t.VariableX, boutiqueId);

                                }
                                else
                                {
                                    // with deal
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByDealId(t.VariableD, t.VariableX, boutiqueId);
                                }
                            }
                            else
                            {
                                // without tag, without deal
                                if (t.VariableY > 0)
                                {
                                    if (t.VariableZ > 0)
                                    {
                                        // with type/manu
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByTypeAndManu(t.VariableY, t.VariableZ, t.VariableX, boutiqueId);
                                    }
                                    else
                                    {
                                        // with type
                                        t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByType(t.VariableY, t.VariableX, boutiqueId);
                                    }

                                }
                                else if (t.VariableZ > 0)
                                {
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.GetFurnitureCountByManuId(t.VariableZ, t.VariableX, boutiqueId);

                                }
                                else if (t.VariableX > 0)
                                {

                                    // With no filters, a positive X counts distinct furniture ids,
                                    // as in UpdateTaskBeforeCreate.
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.FurnitureList.Where(x => x.UserFurniture.UserBoutiqueId == boutiqueId || boutiqueId == 0).Select(x => x.FurnitureId).Distinct().Count();
                                }
                                else
                                {
                                    t.UserTask.FulfillCount = GameController.Instance.FurnitureService.FurnitureList.Count(x => x.UserFurniture.UserBoutiqueId == boutiqueId || boutiqueId == 0);
                                }
                            }
                        }

                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.TaskInfo.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(32, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Recounts types 3, 4 and 32 tasks whose VariableY is 10 from WallpaperService, for the
        /// current boutique only. Types 3 and 4 call GetWallPaperCount with X alone, while type 32
        /// passes the quest's boutique, the tag S and Z.
        /// </summary>
        public void UpdatePlaceWallpaper()
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(3))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[3])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && t.VariableY == 10)
                    {
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int oldcnt = t.UserTask.FulfillCount;
                        t.UserTask.FulfillCount = GameController.Instance.WallpaperService.GetWallPaperCount(t.VariableX);
                        // Same reopen rule as furniture: a lower count moves a finished task back
                        // to started.
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();

                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(3, removeList);
            }

            if (_taskTypeToOmgTask.ContainsKey(4))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[4])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && t.VariableY == 10)
                    {
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int oldcnt = t.UserTask.FulfillCount;
                        t.UserTask.FulfillCount = GameController.Instance.WallpaperService.GetWallPaperCount(t.VariableX);
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(4, removeList);
            }

            // Wallpaper
            if (_taskTypeToOmgTask.ContainsKey(32))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[32])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && t.VariableY == 10)
                    {
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int oldcnt = t.UserTask.FulfillCount;
                        t.UserTask.FulfillCount = GameController.Instance.WallpaperService.GetWallPaperCountByTagAndBrand(t.QuestInfo.BoutiqueId, t.VariableS, t.VariableZ, 0);
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(32, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Floor tile counterpart of UpdatePlaceWallpaper, for tasks whose VariableY is 9 and using
        /// FloorTileService.
        /// </summary>
        public void UpdatePlaceFloorTile()
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(3))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[3])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && t.VariableY == 9)
                    {
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int oldcnt = t.UserTask.FulfillCount;
                        t.UserTask.FulfillCount = GameController.Instance.FloorTileService.GetFloorTileCount(t.VariableX);
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.TaskInfo.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(3, removeList);
            }
            if (_taskTypeToOmgTask.ContainsKey(4))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[4])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && t.VariableY == 9)
                    {
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int oldcnt = t.UserTask.FulfillCount;
                        t.UserTask.FulfillCount = GameController.Instance.FloorTileService.GetFloorTileCount(t.VariableX);
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(4, removeList);
            }

            // floor tile
            if (_taskTypeToOmgTask.ContainsKey(32))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[32])
                {
                    OmgTask t = GetTask(taskId);
                    if (t != null && t.VariableY == 9)
                    {
                        if (t.QuestInfo.BoutiqueId > 0 && t.QuestInfo.BoutiqueId != GameController.Instance.CurrentBoutiqueId)
                        {
                            continue;
                        }
                        int oldcnt = t.UserTask.FulfillCount;
                        t.UserTask.FulfillCount = GameController.Instance.FloorTileService.GetFloorTileCountByTagAndBrand(t.QuestInfo.BoutiqueId, t.VariableS, t.VariableZ, 0);
                        if (oldcnt != t.UserTask.FulfillCount)
                        {
                            if (t.UserTask.FulfillCount >= t.VariableN)
                            {
                                _markTaskFinished(t);
                            }
                            else if (t.UserTask.State == "finished")
                            {
                                t.UserTask.State = "started";
                            }
                            t.UserTask.Save();
                            if (t.IsTaskFinish())
                            {
                                isQuestFinish.Add(t.TaskInfo.QuestId);
                                removeList.Add(t.GetTaskId());
                            }
                        }
                    }
                }
                UpdateTaskTypeList(32, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish);
        }

        /// <summary>
        /// Recounts dress-up tasks of types 6, 7, 30, 17 and 18 for character c from its equipped
        /// items; tasks tied by Z to another character are skipped. Types 6 and 7 follow the count
        /// both ways and reopen finished tasks. Types 30, 17 and 18 only raise counts.
        /// newlyAddedItems matters only for single-item type 18 category tasks.
        /// </summary>
        public bool UpdateDressUp(OmgCharacter c, IEnumerable<Item> newlyAddedItems)
        {
            List<int> isQuestFinish = new List<int>();
            GameController.Instance.StartProfile("EmptyTest");
            GameController.Instance.EndProfile("EmptyTest");

            GameController.Instance.StartProfile("DressupBrand");
            // Equipped items are read once and reused by all five passes, so they all see the same
            // outfit.
            Item[] itemList = c.EquipmentController.GetEquippedItems();
            // dress up by brand
            if (_taskTypeToOmgTask.ContainsKey(6))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[6])
                {
                    OmgTask t = GetTask(taskId);
                    if (t == null || (t.VariableZ > 0 && c.CharacterId != t.VariableZ))
                    {
                        continue;
                    }

                    int cnt = 0;
                    int oldcnt = t.UserTask.FulfillCount;
                    foreach (Item item in itemList)
                    {
                        if (t.VariableX == 0 && t.VariableY == 0 && t.VariableC == 0 && t.VariableD == 0)
                        {
                            cnt += 1;
                        }
                        else
                        {
                            Product p = _userDataService.GetProductByItemId(item.ItemId);
                            if (p != null && item != null)
                            {
                                // Type 6 needs every non-zero filter to match: product id X, brand
                                // Y, collection C and deal D.
                                if ((t.VariableX == 0 || p.ProductId == t.VariableX) && (t.VariableY == 0 || p.BrandId == t.VariableY) && (t.VariableC == 0 || item.CollectionId == t.VariableC) && (t.VariableD == 0 || item.DealId == t.VariableD))
                                {
                                    cnt += 1;
                                }
                            }
                        }
                    }
                    // Written only on change. A lower count moves a finished task back to started.
                    if (oldcnt != cnt)
                    {
                        t.UserTask.FulfillCount = cnt;
                        if (t.UserTask.FulfillCount >= t.VariableN)
                        {
                            _markTaskFinished(t);
                        }
                        else if (t.UserTask.State == "finished")
                        {
                            t.UserTask.State = "started";
                        }
                        t.UserTask.Save();
                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }
                UpdateTaskTypeList(6, removeList);
            }
            GameController.Instance.EndProfile("DressupBrand");

            GameController.Instance.StartProfile("DressupCategory");
            // dress up by category
            if (_taskTypeToOmgTask.ContainsKey(7))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[7])
                {
                    OmgTask t = GetTask(taskId);
                    if (t == null || (t.VariableZ > 0 && c.CharacterId != t.VariableZ))
                    {
                        continue;
                    }

                    int cnt = 0;
                    int oldcnt = t.UserTask.FulfillCount;
                    foreach (Item item in itemList)
                    {
                        if (t.VariableX == 0 && t.VariableY == 0)
                        {
                            cnt += 1;
                        }
                        else
                        {
                            // Type 7 matches products by product id X and the item's category Y.
                            // Items without a product count only when X is 0 and an item record
                            // exists.
                            Product p = _userDataService.GetProductByItemId(item.ItemId);
                            if (p != null)
                            {
                                if ((t.VariableX == 0 || p.ProductId == t.VariableX) && (t.VariableY == 0 || item.CategoryId == t.VariableY))
                                {
                                    cnt += 1;
                                }
                            }
                            else
                            {
                                var newItem = _userDataService.GetItem(item.ItemId);
                                if (newItem != null && t.VariableX == 0)
                                {
                                    if (t.VariableY == 0 || item.CategoryId == t.VariableY)
                                    {
                                        cnt += 1;
                                    }
                                }
                            }
                        }
                    }

                    if (oldcnt != cnt)
                    {
                        t.UserTask.FulfillCount = cnt;
                        if (t.UserTask.FulfillCount >= t.VariableN)
                        {
                            _markTaskFinished(t);
                        }
                        else if (t.UserTask.State == "finished")
                        {
                            t.UserTask.State = "started";
                        }
                        t.UserTask.Save();
                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }
                UpdateTaskTypeList(7, removeList);
            }
            GameController.Instance.EndProfile("DressupCategory");

            GameController.Instance.StartProfile("DressupTag");
            // dress up by tag, brand, collection and deal
            if (_taskTypeToOmgTask.ContainsKey(30))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[30])
                {
                    OmgTask t = GetTask(taskId);
                    if (t == null || (t.VariableZ > 0 && c.CharacterId != t.VariableZ))
                    {
                        continue;
                    }

                    int cnt = 0;
                    int oldcnt = t.UserTask.FulfillCount;
                    foreach (Item item in itemList)
                    {
                        if (t.VariableS == "0" && t.VariableY == 0 && t.VariableC == 0 && t.VariableD == 0)
                        {
                            cnt += 1;
                        }
                        else
                        {
                            Product p = _userDataService.GetProductByItemId(item.ItemId);
                            Item rootItem = _userDataService.GetItem(item.ItemId);

                            // Starts true, but items lacking either record or with product
                            // category 6 or 9 are still not counted, because counting happens only
                            // inside the block below.
                            bool containTag = true;
                            if (rootItem != null && p != null && p.CategoryId != 6 && p.CategoryId != 9)
                            {
                                string[] splitOrTag = t.VariableS.Split(new char[] { 'a' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < splitOrTag.Length; j++)
                                {
                                    string[] splitAndTag = splitOrTag[j].Split(new char[] { 'o' }, StringSplitOptions.RemoveEmptyEntries);

                                    //all the or tag checking
                                    if (containTag)
                                    {
                                        // check and tag
                                        foreach (string t1 in splitAndTag)
                                        {
                                            containTag = false;
                                            if (t1.Contains("c"))
                                            {
                                                int numcT1 = int.Parse(t1.Split(new char[] { 'c' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                                if (numcT1 == item.ColorTagId1 || numcT1 == item.ColorTagId2 || numcT1 == item.ColorTagId3)
                                                {
                                                    containTag = true;
                                                    break;
                                                }
                                            }
                                            else if (t1.Contains("f"))
                                            {
                                                int numcT1 = int.Parse(t1.Split(new char[] { 'f' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                                if (numcT1 == item.FeatureTagId1 || numcT1 == item.FeatureTagId2 || numcT1 == item.FeatureTagId3 || numcT1 == item.FeatureTagId4 || numcT1 == item.FeatureTagId5 || numcT1 == item.FeatureTagId6)
                                                {
                                                    containTag = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }

                                if ((t.VariableS == "0" || containTag) && (t.VariableY == 0 || rootItem.BrandId == t.VariableY) && (t.VariableC == 0 || rootItem.CollectionId == t.VariableC) && (t.VariableD == 0 || rootItem.DealId == t.VariableD))
                                {
                                    cnt += 1;
                                }
                            }
                        }
                    }

                    // Only increases are written, so taking items off never lowers a type 30
                    // count. Reaching the target goes through _markTaskFinished, whose save also
                    // stores the new count.
                    if (oldcnt < cnt)
                    {
                        t.UserTask.FulfillCount = cnt;
                        if (t.UserTask.FulfillCount >= t.VariableN)
                        {
                            _markTaskFinished(t);
                        }
                        else
                        {
                            t.UserTask.Save();
                        }
                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }
                UpdateTaskTypeList(30, removeList);
            }
            GameController.Instance.EndProfile("DressupTag");


            GameController.Instance.StartProfile("WearLookItem");
            // wear look item
            if (_taskTypeToOmgTask.ContainsKey(17))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[17])
                {
                    OmgTask t = GetTask(taskId);
                    if (t == null || (t.VariableZ > 0 && c.CharacterId != t.VariableZ))
                    {
                        continue;
                    }

                    int cnt = 0;
                    int oldcnt = t.UserTask.FulfillCount;
                    foreach (Item item in itemList)
                    {
                        if (t.VariableX == 0 && t.VariableY == 0)
                        {
                            cnt += 1;
                        }
                        else
                        {
                            // Type 17 first matches by YouCustomization id, then falls back to
                            // product id, with Y compared to the item's category.
                            YouCustomization yc = _userDataService.GetYouCustomizationByItemId(item.ItemId);
                            if (yc != null)
                            {
                                if ((t.VariableX == 0 || yc.YouCustomizationId == t.VariableX) && (t.VariableY == 0 || item.CategoryId == t.VariableY))
                                {
                                    cnt += 1;
                                }
                            }
                            else
                            {
                                Product p = _userDataService.GetProductByItemId(item.ItemId);
                                if (p != null)
                                {
                                    if ((t.VariableX == 0 || p.ProductId == t.VariableX) && (t.VariableY == 0 || item.CategoryId == t.VariableY))
                                    {
                                        cnt += 1;
                                    }
                                }
                            }
                        }
                    }
                    if (oldcnt < cnt)
                    {
                        t.UserTask.FulfillCount = cnt;
                        if (t.UserTask.FulfillCount >= t.VariableN)
                        {
                            _markTaskFinished(t);
                        }
                        else
                        {
                            t.UserTask.Save();
                        }

                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }

                UpdateTaskTypeList(17, removeList);
            }
            GameController.Instance.EndProfile("WearLookItem");

            GameController.Instance.StartProfile("WearLookItemCategory");
            // wear look item by category
            if (_taskTypeToOmgTask.ContainsKey(18))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[18])
                {
                    OmgTask t = GetTask(taskId);
                    if (t == null || (t.VariableZ > 0 && c.CharacterId != t.VariableZ))
                    {
                        continue;
                    }

                    int cnt = 0;
                    int oldcnt = t.UserTask.FulfillCount;
                    foreach (Item item in itemList)
                    {
                        if (t.VariableX == 0 && t.VariableY == 0)
                        {
                            cnt += 1;
                        }
                        else
                        {
                            YouCustomization yc = _userDataService.GetYouCustomizationByItemId(item.ItemId);
                            if (yc != null)
                            {
                                // Type 18 also accepts the parent category, so a task on a parent
                                // category counts items from any of its children.
                                if ((t.VariableX == 0 || yc.YouCustomizationId == t.VariableX) && (t.VariableY == 0 || item.ParentCategoryId == t.VariableY || item.CategoryId == t.VariableY))
                                {
                                    cnt += 1;
                                }
                            }
                            else
                            {
                                Product p = _userDataService.GetProductByItemId(item.ItemId);
                                if (p != null)
                                {
                                    if ((t.VariableX == 0 || p.ProductId == t.VariableX) && (t.VariableY == 0 || item.ParentCategoryId == t.VariableY || item.CategoryId == t.VariableY))
                                    {
                                        cnt += 1;
                                    }
                                }
                            }
                        }
                    }
                    if (oldcnt < cnt)
                    {
                        t.UserTask.FulfillCount = cnt;
                        if (t.UserTask.FulfillCount >= t.VariableN)
                        {
                            // a single-item category task only finishes when an item of that category was just put on
                            if (t.VariableY > 0 && t.VariableN == 1 && t.VariableX == 0)
                            {
                                // Example: with Y 3, N 1 and X 0, the task finishes only if an
                                // item of category 3 is among newlyAddedItems. A count reached
                                // without such an item leaves the task unfinished.
                                if (newlyAddedItems.Count(x => x.CategoryId == t.VariableY) > 0)
                                {
                                    _markTaskFinished(t);
                                }
                            }
                            else
                            {
                                _markTaskFinished(t);
                            }
                        }
                        else
                        {
                            t.UserTask.Save();
                        }
                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }
                UpdateTaskTypeList(18, removeList);
            }
            GameController.Instance.EndProfile("WearLookItemCategory");

            GameController.Instance.StartProfile("CheckQuestFinishAndAddNewQuest");
            // Popups are not requested. Finished quests still get a reward popup queued.
            bool checkFinish = CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
            GameController.Instance.EndProfile("CheckQuestFinishAndAddNewQuest");
            return checkFinish;
        }

        /// <summary>
        /// Recounts type 15 mannequin tasks, raising counts only. Unlike UpdateTaskBeforeCreate,
        /// all set filters combine: X is a product id whose ItemId must match, Y is compared with
        /// the item's BrandId, C with the collection and D with the deal.
        /// </summary>
        public bool UpdateMannequin()
        {
            List<int> isQuestFinish = new List<int>();

            if (_taskTypeToOmgTask.ContainsKey(15))
            {
                List<int> removeList = new List<int>();
                foreach (int taskId in _taskTypeToOmgTask[15])
                {
                    OmgTask t = GetTask(taskId);
                    if (t == null)
                    {
                        continue;
                    }
                    int furnitureId = t.VariableZ;
                    int brandId = t.VariableX;
                    int categoryId = t.VariableY;
                    int collectionId = t.VariableC;
                    int dealId = t.VariableD;
                    int cnt = 0;
                    int oldcnt = t.UserTask.FulfillCount;
                    // Eligible pieces are in the quest's boutique (or any boutique when it is 0)
                    // and have furniture id Z, or FurnitureTypeId 11 when Z is 0.
                    var eligibleUserFurnitureIds = this.UserDataService.UserFurnitureList.Where(x => (t.QuestInfo.BoutiqueId == 0 || t.QuestInfo.BoutiqueId == x.UserBoutiqueId) && (((furnitureId > 0) && (x.FurnitureId == furnitureId)) || ((furnitureId == 0) && (x.Furniture.FurnitureTypeId == 11)))).Select(x => x.UserFurnitureId).ToList();
                    var userMannequinWornItems = this.UserDataService.GetUserMannequinWornItemList(0).Where(x => eligibleUserFurnitureIds.Contains(x.UserFurnitureId));
                    var itemIdList = userMannequinWornItems.Select(x => x.ItemId).ToList();

                    foreach (int itemId in itemIdList)
                    {
                        SellaZo.Models.DB.Item item = _userDataService.GetItem(itemId);
                        if (item == null)
                        {
                            UnityEngine.Debug.LogError(string.Format("Item{0} is null", itemId));
                            continue;
                        }
                        bool checkEqual = true;

                        if (brandId != 0)
                        {
                            SellaZo.Models.DB.Product p = _userDataService.GetProduct(brandId);
                            // A missing product for X skips the item, so nothing counts for that
                            // task.
                            if (p == null)
                            {
                                Debug.LogError("Target Product get from task " + taskId + " is null");
                                continue;
                            }
                            if (itemId != p.ItemId)
                            {
                                checkEqual = false;
                            }
                        }

                        if (categoryId != 0 && item.BrandId != categoryId)
                        {
                            checkEqual = false;
                        }

                        if (collectionId != 0 && item.CollectionId != collectionId)
                        {
                            checkEqual = false;
                        }

                        if (dealId != 0 && item.DealId != dealId)
                        {
                            checkEqual = false;
                        }

                        if (checkEqual)
                        {
                            cnt++;
                        }
                    }

                    if (oldcnt < cnt)
                    {
                        t.UserTask.FulfillCount = cnt;
                        if (t.UserTask.FulfillCount >= t.VariableN)
                        {
                            _markTaskFinished(t);
                        }
                        else
                        {
                            t.UserTask.Save();
                        }
                        if (t.IsTaskFinish())
                        {
                            isQuestFinish.Add(t.TaskInfo.QuestId);
                            removeList.Add(t.GetTaskId());
                        }
                    }
                }
                UpdateTaskTypeList(15, removeList);
            }

            return CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }

        #endregion

        private List<int> CheckQuestFinish(List<int> checkQuestIdList)
        {
            // For each id, a loaded quest with a task list that is not yet finished or rewarded
            // finishes when every task does. Before the test, any task except type 9 whose count
            // reached VariableN is marked finished and saved. Type 9 tasks need ShowText. A quest
            // with an empty task list never finishes here.
            List<int> isQuestFinish = new List<int>();
            foreach (int questId in checkQuestIdList)
            {
                OmgQuest q = GetQuest(questId);
                if (q != null && q.TaskList != null)
                {
                    if (!q.IsFinished() && !q.IsRewarded())
                    {
                        bool finish = true;
                        if (q.TaskList.Count == 0)
                        {
                            finish = false;
                        }
                        foreach (OmgTask t in q.TaskList)
                        {
                            if (t.TaskType != "9")
                            {
                                if (t.UserTask.FulfillCount >= t.VariableN)
                                {
                                    t.UserTask.State = "finished";
                                    t.UserTask.Save();
                                }
                            }
                            if (!t.IsTaskFinish())
                            {
                                finish = false;
                                break;
                            }
                        }
                        if (finish)
                        {
                            if (q.QuestInfo.IsDurationQuest || q.QuestInfo.IsTimeLimitQuest || q.QuestInfo.IsQuestEvent)
                            {
                                OmgGoogleAnalyticsService.Instance.LogEvent("TimeQuest", q.QuestInfo.Title, "TimeQuestFinish", 1);
                            }
                            isQuestFinish.Add(SetQuestFinish(q));
                        }
                    }
                }
                // A quest already finished but not rewarded is returned again and SetQuestFinish
                // runs on it again, which re-queues its popup. A repeated id in the input is
                // returned once.
                if (q != null)
                {
                    if (q.IsFinished() && !q.IsRewarded())
                    {
                        // finish state but not rewarded means it still needs to be shown
                        if (!isQuestFinish.Contains(q.QuestId))
                        {
                            isQuestFinish.Add(SetQuestFinish(q));
                        }
                    }
                }
            }

            return isQuestFinish;
        }

        // called when it's finished and not rewarded yet
        public int SetQuestFinish(OmgQuest q)
        {
            // RemoveCache runs first. The row is then saved as finished, the id leaves _availQuest
            // and joins the popup queue, and the callback, statistics, finished-quest counter and
            // OnQuestCompleted follow in that order.
            q.RemoveCache();
            q.UserQuest.State = "finished";
            q.UserQuest.Save();
            _availQuest.Remove(q.UserQuest.QuestId);
            _finishedQuestIdList.Enqueue(q.QuestId);

            if (CrossPromoFinishQuest != null)
            {
                CrossPromoFinishQuest(q.QuestId);
            }
            StatisticsService.LogQuestCompleted(q.QuestId);
            _userDataService.UserStatLogger.TotalUserFinishedQuests += 1;
            OnQuestCompleted(q);
            return q.QuestId;
        }

        /// <summary>
        /// Currently for debugging uses
        /// </summary>
        /// <param name="questId"></param>
        public void ForceFinishQuest(int questId, bool goToPopupState = true)
        {
            // An unloaded quest is first queued through AddQuest with both force flags, so even
            // expired or not-yet-started quests get a row. The finishing work is queued after it,
            // so with in-order dispatch the quest is in the dictionary when it runs.
            if (!_omgQuestDictionary.ContainsKey(questId))
            {
                AddQuest(questId, true, true);
            }
            UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
            {
                OmgQuest q = _omgQuestDictionary[questId];
                // A quest already finished or rewarded is only logged.
                if (q.IsFinished() || q.IsRewarded())
                {
                    GameController.Instance.LogWarning(string.Format("ForceFinishQuest Quest Id: {0} already finished", questId));
                    return;
                }

                if (q.QuestInfo.IsDurationQuest || q.QuestInfo.IsTimeLimitQuest || q.QuestInfo.IsQuestEvent)
                {
                    OmgGoogleAnalyticsService.Instance.LogEvent("TimeQuest", q.QuestInfo.Title, "TimeQuestFinish", 1);
                }
                // Repeats SetQuestFinish's steps inline, but task states are left as they are and
                // the reward popup is queued here as well.
                q.RemoveCache();
                q.UserQuest.State = "finished";
                q.UserQuest.Save();
                if (_availQuest.Contains(q.UserQuest.QuestId))
                {
                    _availQuest.Remove(q.UserQuest.QuestId);
                }
                _finishedQuestIdList.Enqueue(questId);

                if (CrossPromoFinishQuest != null)
                {
                    CrossPromoFinishQuest(questId);
                }
                StatisticsService.LogQuestCompleted(questId);
                _userDataService.UserStatLogger.TotalUserFinishedQuests += 1;
                OnQuestCompleted(q);
                GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.QuestReward);
                // Entering the popup state is also held back while the game is switching maps.
                if (goToPopupState && !GameController.Instance.switchingMap && GameController.Instance.CanGoPopupState())
                {
                    StateService.Instance.GoToPopupState();
                }

                // check if achieved other quest
                List<int> checkQuestIdList = new List<int>();
                checkQuestIdList.Add(q.QuestId);
                // Follow-up quests that depend on this one are unlocked as after a normal finish.
                CheckAddNewQuest(checkQuestIdList);
            });
        }

        #region Others UI-related Action
        /// <summary>
        /// Spends the required currency for a give task, then finishes the task.
        /// </summary>
        /// <param name="t"></param>
        public void Give(OmgTask t, System.Action<bool> giveAction)
        {
            // Pays for a type 8 task: VariableY picks the currency (1 coins, 2 gems) and VariableN
            // the amount. giveAction(false) reports a wrong task type, an unaffordable amount or
            // an unknown currency code. A spend that succeeds finishes the task and then reports
            // giveAction(true).
            if (t == null || t.TaskType != "8")
            {
                giveAction(false);
                return;
            }
            if ((t.VariableY == 1 && !_userDataService.CanSpendCoin(t.VariableN)) ||
                (t.VariableY == 2 && !_userDataService.CanSpendGem(t.VariableN)) ||
                (t.VariableY != 1 && t.VariableY != 2))
            {
                giveAction(false);
            }


            if (t.VariableY == 1 && _userDataService.CanSpendCoin(t.VariableN) && t.VariableN > 0)
            {
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, t.VariableN, delegate (bool success) {
                    if (success)
                    {
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_out, StatisticsService.TransactionSubType.quest_task, StatisticsService.TransactionSubSubType.none, t.VariableN, t.QuestInfo.QuestId, t.QuestInfo.Title, 0);
                        OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent("QuestTask", _userDataService.UserData.UserLevel, t.VariableN);
                        // The task is finished before the callback runs, so the caller already
                        // sees the new state.
                        GiveFinish(t);
                        giveAction(success);
                    }
                }, TransactionPlace.QUEST, false, string.Empty);
            }
            else if (t.VariableY == 2 && _userDataService.CanSpendGem(t.VariableN) && t.VariableN > 0)
            {
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, t.VariableN, delegate (bool success) {
                    if (success)
                    {
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.quest_task, StatisticsService.TransactionSubSubType.none, t.VariableN, t.QuestInfo.QuestId, t.QuestInfo.Title, 0);
                        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("QuestTask", _userDataService.UserData.UserLevel, t.VariableN);
                        GiveFinish(t);
                        giveAction(success);
                    }
                }, TransactionPlace.QUEST, false, string.Empty);
            }
        }

        private void GiveFinish(OmgTask t)
        {
            // The count is set to the target first because _markTaskFinished changes only the
            // state. The task then leaves the type 8 index and its quest is checked without
            // popups.
            t.UserTask.FulfillCount = t.VariableN;
            _markTaskFinished(t);

            t.UserTask.Save();

            List<int> isQuestFinish = new List<int>();
            if (t.IsTaskFinish())
            {
                isQuestFinish.Add(t.TaskInfo.QuestId);
                List<int> removeList = new List<int>();
                removeList.Add(t.GetTaskId());
                UpdateTaskTypeList(8, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);
        }

        /// <summary>
        /// Finishes a show-text task
        /// </summary>
        /// <param name="t"></param>
        public bool ShowText(OmgTask t)
        {
            // Finishes a type 9 task. CheckQuestFinish never finishes this type by count, so this
            // is where it completes. Returns false for any other type or a null task.
            if (t == null || t.TaskType != "9")
            {
                return false;
            }

            t.UserTask.State = "finished";
            t.UserTask.Save();
            List<int> isQuestFinish = new List<int>();
            if (t.IsTaskFinish())
            {
                isQuestFinish.Add(t.TaskInfo.QuestId);
                List<int> removeList = new List<int>();
                removeList.Add(t.GetTaskId());
                UpdateTaskTypeList(9, removeList);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);

            return true;
        }
        #endregion

        #region Misc
        public void ProgresssTask(OmgTask t)
        {
            // Adds one to the count and saves. Reaching VariableN marks the task finished: count 2
            // with N 3 becomes 3 and finishes. Nothing caps the count, so callers check
            // IsTaskFinish or the count before calling.
            int currentCount = t.UserTask.FulfillCount + 1;
            t.UserTask.FulfillCount = currentCount;
            t.UserTask.Save();

            if (currentCount >= t.TaskInfo.VariableN)
            {
                _markTaskFinished(t);
            }

            // Progress is logged on every step, not only when the task finishes.
            StatisticsService.LogTaskProgress(t.QuestInfo.QuestId, t.TaskInfo.Description, t.UserTask.FulfillCount, t.GetRequireCount());
        }
        #endregion

        #region For Debugging Use
        public bool FinishTask(OmgTask t)
        {
            // Sets the count to GetRequireCount and finishes the task directly. The task type
            // string is then mapped to its number to drop the task from that index. Types 20, 21,
            // 33 and 35 have no branch, so those ids stay listed, and their handlers pass over
            // finished tasks.
            t.UserTask.FulfillCount = t.GetRequireCount();
            t.UserTask.State = "finished";
            t.UserTask.Save();
            List<int> isQuestFinish = new List<int>();
            if (t.IsTaskFinish())
            {
                isQuestFinish.Add(t.TaskInfo.QuestId);
                List<int> removeList = new List<int>();
                removeList.Add(t.GetTaskId());
                if (t.TaskType == "1")
                {
                    UpdateTaskTypeList(1, removeList);
                }
                else if (t.TaskType == "2")
                {
                    UpdateTaskTypeList(2, removeList);
                }
                else if (t.TaskType == "31")
                {
                    UpdateTaskTypeList(31, removeList);
                }
                else if (t.TaskType == "3")
                {
                    UpdateTaskTypeList(3, removeList);
                }
                else if (t.TaskType == "4")
                {
                    UpdateTaskTypeList(4, removeList);
                }
                else if (t.TaskType == "32")
                {
                    UpdateTaskTypeList(32, removeList);
                }
                else if (t.TaskType == "5")
                {
                    UpdateTaskTypeList(5, removeList);
                }
                else if (t.TaskType == "6")
                {
                    UpdateTaskTypeList(6, removeList);
                }
                else if (t.TaskType == "7")
                {
                    UpdateTaskTypeList(7, removeList);
                }
                else if (t.TaskType == "30")
                {
                    UpdateTaskTypeList(30, removeList);
                }
                else if (t.TaskType == "8")
                {
                    UpdateTaskTypeList(8, removeList);
                }
                else if (t.TaskType == "9")
                {
                    UpdateTaskTypeList(9, removeList);
                }
                else if (t.TaskType == "10")
                {
                    UpdateTaskTypeList(10, removeList);
                }
                else if (t.TaskType == "11")
                {
                    UpdateTaskTypeList(11, removeList);
                }
                else if (t.TaskType == "12")
                {
                    UpdateTaskTypeList(12, removeList);
                }
                else if (t.TaskType == "13")
                {
                    UpdateTaskTypeList(13, removeList);
                }
                else if (t.TaskType == "14")
                {
                    UpdateTaskTypeList(14, removeList);
                }
                else if (t.TaskType == "15")
                {
                    UpdateTaskTypeList(15, removeList);
                }
                else if (t.TaskType == "16")
                {
                    UpdateTaskTypeList(16, removeList);
                }
                else if (t.TaskType == "17")
                {
                    UpdateTaskTypeList(17, removeList);
                }
                else if (t.TaskType == "18")
                {
                    UpdateTaskTypeList(18, removeList);
                }
                else if (t.TaskType == "19")
                {
                    UpdateTaskTypeList(19, removeList);
                }
                else if (t.TaskType == "34")
                {
                    UpdateTaskTypeList(34, removeList);
                }
                StatisticsService.LogTaskCompleted(t.QuestInfo.QuestId, t.TaskInfo.Description);
            }

            CheckQuestFinishAndAddNewQuest(isQuestFinish, false);

            return true;
        }
        #endregion

        #region Add Quest Function(In Order)

        private void CheckAddNewQuest(List<int> finishedList)
        {
            // Collects the quests that name any finished id as a quest-type prerequisite, removes
            // duplicates, and queues AddQuest for each that passes CheckCanAddNewQuest. Example:
            // finishing 4001 with dependents 4002 and 4003 checks both.
            List<int> testQuestList = new List<int>();
            foreach (int finish in finishedList)
            {
                if (_questTriggerPrereqQuestDictionary.ContainsKey(finish))
                {
                    testQuestList.AddRange(_questTriggerPrereqQuestDictionary[finish]);
                }
            }

            testQuestList = testQuestList.Distinct().ToList();
            foreach (int testQuestId in testQuestList)
            {
                if (CheckCanAddNewQuest(testQuestId))
                {
                    AddQuest(testQuestId);
                }
            }
        }

        private bool CheckCanAddNewQuest(int needCheckQuestId)
        {
            // While ExpandBoutiqueFeature is off, the three listed ids are refused.
            if (!GameController.Instance.ExpandBoutiqueFeature)
            {
                if (needCheckQuestId == 5405 ||
                    needCheckQuestId == 5406 ||
                    needCheckQuestId == 5407)
                {
                    return false;
                }
            }
            if (!_questDictionary.ContainsKey(needCheckQuestId))
            {
                return false;
            }
            SellaZo.Models.DB.Quest q = _questDictionary[needCheckQuestId];
            // Level and VIP range are checked against the current user data at call time.
            if (q.RequiredLevel > _userDataService.UserData.UserLevel)
            {
                return false;
            }
            if (_userDataService.UserData.UserVIP_Level < q.MinVipLevel || _userDataService.UserData.UserVIP_Level > q.MaxVipLevel)
            {
                return false;
            }


            // check MinDays, MaxDays
            if (q.MinDays > 0 || q.MaxDays < 9999)
            {
                // A quest has a day window when MinDays is above 0 or MaxDays is below 9999.
                // Without server time such a quest is refused and
                // HasQuestToAddWaitingForServerTime is set, so it can be retried once server time
                // is ready.
                if (!GameTime.IsStartGameServerTimeReady)
                {
                    GameController.Instance.Log(string.Format("Quest id: {2}\nServer: {0}\nProfile: {1}", GameTime.IsStartGameServerTimeReady, DynamoDBService.ProfileStatus, q.QuestId));
                    HasQuestToAddWaitingForServerTime = true;
                    return false;
                }
            }

            if (q.MinDays > 0 || q.MaxDays < 9999)
            {
                DateTime firstInstallTime = Preferences.Instance.ApplicationPreferences.FirstInstalledDateTime.Value;
                DateTime serverTime = GameTime.StartGameServerTime;
                DateTime currentTime = serverTime.AddSeconds(EvdaFen.GameTime.Time);
                TimeSpan diff = currentTime - firstInstallTime;
                // Days since first install are truncated to whole days. Example: installed at
                // 10:00 and now 09:00 three days later gives 2.96, so 2. A quest with MinDays 3
                // stays locked until 10:00.
                int totalDays = (int)diff.TotalDays;
                if (totalDays < q.MinDays || totalDays > q.MaxDays)
                {
                    // block by time restriction
                    return false;
                }
            }
            // Cleared only when the checks got this far with server time ready.
            if (GameTime.IsStartGameServerTimeReady)
            {
                HasQuestToAddWaitingForServerTime = false;
            }
            // No prerequisite rows means the quest can be added. Otherwise every quest-type
            // prerequisite has to be loaded and finished or rewarded; rows missing from
            // _prereqDictionary and other types are ignored.
            if (!_questToPrereqDictionary.ContainsKey(needCheckQuestId))
            {
                return true;
            }
            else
            {
                bool hasTaskFinished = true;
                foreach (int preId in _questToPrereqDictionary[needCheckQuestId])
                {
                    if (!_prereqDictionary.ContainsKey(preId))
                    {
                        continue;
                    }
                    SellaZo.Models.DB.QuestPrerequisite prereq = _prereqDictionary[preId];
                    if (prereq.IsTypeQuest())
                    {
                        OmgQuest preQ = GetQuest(prereq.PreValue);
                        // A prerequisite quest that was never added counts as unmet, as does one
                        // in progress or outdated.
                        if (preQ == null || (!preQ.IsFinished() && !preQ.IsRewarded()))
                        {
                            hasTaskFinished = false;
                            break;
                        }
                    }

                }
                return hasTaskFinished;
            }
        }
        #endregion
        #region Levelup
        public void OnUpgrade()
        {
            // Rechecks every quest definition against the current level and VIP level.
            addAvailableQuest(_userDataService.UserData.UserLevel, _userDataService.UserData.UserVIP_Level);
        }

        public void LevelUp()
        {
            int level = _userDataService.UserData.UserLevel;
            int vipLevel = _userDataService.UserData.UserVIP_Level;
            addAvailableQuest(level, vipLevel);

            // Customer characters ("customer" or "unique customer") whose SpawnLevel is reached
            // and whose UnlockQuestId is 0 get an unlock row if they have none. The row starts in
            // state 2 when StartDeactivated is set, otherwise ACTIVATED_1, with the character's
            // boutique and no end date.
            IEnumerable<SellaZo.Models.DB.Character> unlocks = _userDataService.CharacterList.Where(x => level >= x.SpawnLevel && (x.CharacterType == "customer" || x.CharacterType == "unique customer") && x.UnlockQuestId == 0);
            foreach (SellaZo.Models.DB.Character unlock in unlocks)
            {
                SellaZo.Models.DB.UserUnlockCharacter target = _userDataService.getUserUnlockCharacterByUnlockId(unlock.CharacterId);
                if (target == null)
                {
                    _userDataService.AddUserUnlockCharacter(unlock);
                    if (unlock.StartDeactivated)
                    {
                        _userDataService.UpdateUnlockedCharacterState(unlock.CharacterId, 2);
                    }
                    else
                    {
                        _userDataService.UpdateUnlockedCharacterState(unlock.CharacterId, (int)SellaZo.Models.DB.UserUnlockCharacter.UNLOCK_STATE_ENUM.ACTIVATED_1);
                    }
                    _userDataService.UpdateUnlockedCharacterBoutiqueId(unlock.CharacterId, unlock.BoutiqueId);
                    _userDataService.UpdateUnlockedCharacterStateEndDate(unlock.CharacterId, DateTime.MinValue);
                }
            }
        }

        private void addAvailableQuest(int level, int vipLevel)
        {
            // Filters definitions by level and VIP range first, then applies the full gate.
            // AddQuest is deferred, so the ContainsKey check sees only quests already processed.
            SellaZo.Models.DB.Quest[] quests = _questDictionary.Values.Where(x => x.RequiredLevel <= level && x.MinVipLevel <= vipLevel && x.MaxVipLevel >= vipLevel).ToArray();
            foreach (SellaZo.Models.DB.Quest q in quests)
            {
                if (!_omgQuestDictionary.ContainsKey(q.QuestId) && CheckCanAddNewQuest(q.QuestId))
                {
                    AddQuest(q.QuestId);
                }
            }
        }
        #endregion

        public OmgQuest DequeueFinishedQuest()
        {
            if (_finishedQuestIdList.Count == 0)
            {
                return null;
            }
            // Ids come out in finish order. GetQuest may return null if the quest was removed
            // after it was queued.
            int id = _finishedQuestIdList.Dequeue();
            return GetQuest(id);
        }

        public bool HaveFinishedQuest { get { return _finishedQuestIdList.Count > 0; } }

        /// <summary>
        /// Queues quests that are finished but not rewarded yet; returns true if any was queued.
        /// </summary>
        /// <returns></returns>
        public bool CheckQuestFinishedAndNotRewardYet(bool canGoToPopupState = true)
        {
            // First syncs level tasks through ReachLevel. It then queues every saved finished row
            // not already queued and reapplies unlock rewards for rewarded quests. The unlock
            // steps check for existing unlocks before adding, so repeating them adds nothing.
            // Returns true only if a new id was queued.
            bool res = false;

            ReachLevel(this.UserDataService.UserData.UserLevel, canGoToPopupState);

            foreach (SellaZo.Models.DB.UserQuest uq in _userDataService.GetUserQuestTable())
            {
                if (uq.State == "finished")
                {
                    if (!_finishedQuestIdList.Contains(uq.QuestId))
                    {
                        _finishedQuestIdList.Enqueue(uq.QuestId);
                        res = true;
                    }
                }
                if (uq.State == "rewarded")
                {
                    OmgQuest q = GetQuest(uq.QuestId);
                    UnlockQuestReward(q);
                }
            }
            return res;
        }

        // get the unlock item from finished quest
        public string UnlockQuestReward(OmgQuest _finishedQuest)
        {
            // Grants the quest's single unlock. The kinds are tested in a fixed order (character,
            // product, furniture, wallpaper, floor tile, YouCustomization, pose, occasion) and the
            // first that applies is used. Returns that thing's thumbnail name, or null for a null
            // quest.
            string sprite = null;

            if (_finishedQuest != null)
            {
                if (_finishedQuest.HaveUnlockCharacter())
                {
                    if (!GameController.Instance.CharacterService.HasUserUnlockStaff(_finishedQuest.UnlockId))
                    {
                        // A character thumbnail is returned only when the staff is created now; an
                        // already unlocked character yields null.
                        sprite = _userDataService.GetCharacter(_finishedQuest.UnlockId).CharacterThumbnail;

                        GameController.Instance.CharacterService.CreateStaff(_finishedQuest.UnlockId);
                    }
                }
                else if (_finishedQuest.HaveUnlockProduct())
                {
                    SellaZo.Models.DB.Product p = _userDataService.GetProduct(_finishedQuest.UnlockId);

                    if (p != null)
                    {
                        if (!_userDataService.HasUserUnlockItem(p))
                        {
                            _userDataService.AddUserUnlockItem(p);
                        }

                        sprite = _userDataService.GetProductThumbnail(p.ProductId);

                        // Falls back to the props thumbnail when the product has none of its own.
                        if (string.IsNullOrEmpty(sprite))
                        {
                            sprite = _userDataService.GetThumbnail(UnlockTypeEnum.Prop, p.PropsId);
                        }
                    }
                }
                else if (_finishedQuest.HaveUnlockFurniture())
                {
                    SellaZo.Models.DB.Furniture f = _userDataService.GetFurniture(_finishedQuest.UnlockId);
                    if (f != null)
                    {
                        if (!_userDataService.HasUserUnlockItem("furniture", f.FurnitureId))
                        {
                            _userDataService.AddUserUnlockItem(f);
                        }
                        sprite = _userDataService.GetFurnitureThumbnail(f.FurnitureId);
                    }
                }
                else if (_finishedQuest.HaveUnlockWallpaper())
                {
                    SellaZo.Models.DB.Wallpaper w = _userDataService.GetWallpaper(_finishedQuest.UnlockId);
                    if (w != null)
                    {
                        sprite = _userDataService.GetWallpaperThumbnail(w.WallpaperId);
                    }

                    sprite = w == null ? null : w.WallpaperThumbnail;
                    if (!_userDataService.HasUserUnlockItem("wallpaper", w.WallpaperId))
                    {
                        _userDataService.AddUserUnlockItem("wallpaper", w.WallpaperId);
                    }
                }
                else if (_finishedQuest.HaveUnlockFloorTile())
                {
                    SellaZo.Models.DB.FloorTile f = _userDataService.GetFloorTile(_finishedQuest.UnlockId);
                    if (f != null)
                    {
                        sprite = _userDataService.GetFloorTileThumbnail(f.FloorTileId);
                    }
                    if (!_userDataService.HasUserUnlockItem("floor_tile", f.FloorTileId))
                    {
                        _userDataService.AddUserUnlockItem("floor_tile", f.FloorTileId);
                    }
                }
                else if (_finishedQuest.HaveUnlockYouCustomization())
                {
                    SellaZo.Models.DB.YouCustomization y = _userDataService.GetYouCustomization(_finishedQuest.UnlockId);
                    if (y != null)
                    {
                        if (!_userDataService.HasUserUnlockItem(y))
                        {
                            _userDataService.AddUserUnlockItem(y);
                        }
                        sprite = _userDataService.GetYouCustomizationThumbnail(y.YouCustomizationId);
                    }
                }
                else if (_finishedQuest.HaveUnlockPose())
                {
                    SellaZo.Models.DB.Pose p = _userDataService.GetPose(_finishedQuest.UnlockId);
                    if (p != null)
                    {
                        if (!_userDataService.HasUserUnlockItem(p))
                        {
                            _userDataService.AddUserUnlockItem(p);
                        }
                        sprite = p.GetThumbnail();
                    }
                }
                else if (_finishedQuest.HaveUnlockOccasion())
                {
                    SellaZo.Models.DB.Occasions p = _userDataService.GetOccasion(_finishedQuest.UnlockId);
                    if (p != null)
                    {
                        if (!_userDataService.HasUserUnlockItem(p))
                        {
                            _userDataService.AddUserUnlockItem(p);
                        }
                        sprite = _userDataService.GetOccasionThumbnail(_finishedQuest.UnlockId);
                    }
                }
            }
            return sprite;
        }

        /// <summary>
        /// Can be removed
        /// </summary>
        /// <PARAM name="_finishedQuest">Finished quest.</PARAM>
        public string UnlockQuestRewardForSprite(OmgQuest _finishedQuest)
        {
            string sprite = null;
            return sprite;
        }

        /// <summary>
        /// Please call this when user press the claim button in the popup!!! NOT to call it by yourself!! This function is only for OmgQuest.cs
        /// </summary>
        /// <param name="quest"></param>
        public void RewardQuest(OmgQuest quest)
        {
            // Only finished quests are rewarded. Gems, coins, tickets and XP are granted when
            // positive. The shopper action then unlocks the shopper if needed and sets its state
            // and boutique. For ACTIVATED_1 the end date comes from ShopperDuration, else
            // ShopperEndDate, else none. User data and the quest row are saved at the end.
            if (!quest.IsFinished())
            {
                return;
            }

            quest.UserQuest.State = "rewarded";

            if (quest.RewardGems > 0)
            {
                _userDataService.EarnGem(quest.RewardGems, TransactionPlace.QUEST);

                Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.gems_in, StatisticsService.TransactionSubType.quest, StatisticsService.TransactionSubSubType.none, quest.RewardGems, quest.QuestId, quest.Title, 0);
                OmgGoogleAnalyticsService.Instance.LogEconomyGemInEvent("QuestComplete", _userDataService.UserData.UserLevel, quest.RewardGems);
            }
            if (quest.RewardCoins > 0)
            {
                _userDataService.EarnCoin(quest.RewardCoins, TransactionPlace.QUEST);
                Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.quest, StatisticsService.TransactionSubSubType.none, quest.RewardCoins, quest.QuestId, quest.Title, 0);
                OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("QuestComplete", _userDataService.UserData.UserLevel, quest.RewardCoins);
            }
            if (quest.RewardTickets > 0)
            {
                _userDataService.EarnTicket(quest.RewardTickets, TransactionPlace.QUEST);
            }
            if (quest.RewardXp > 0)
            {
                _userDataService.EarnXp(quest.RewardXp, StatisticsService.TransactionSubType.quest, StatisticsService.TransactionSubSubType.none, quest.QuestId, quest.Title, 0);
            }

            if (quest.HaveShopperAction())
            {
                if (GameController.Instance.UserDataService.getUserUnlockCharacterByUnlockId(quest.ShopperId) == null)
                {
                    SellaZo.Models.DB.Character targetData = GameController.Instance.UserDataService.CharacterList.FirstOrDefault(x => x.CharacterId == quest.ShopperId);
                    GameController.Instance.UserDataService.AddUserUnlockCharacter(targetData);
                }

                if (GameController.Instance.UserDataService.HasUserUnlockCharacter(quest.ShopperId))
                {
                    GameController.Instance.UserDataService.UpdateUnlockedCharacterState(quest.ShopperId, quest.ShopperAction);

                    GameController.Instance.UserDataService.UpdateUnlockedCharacterBoutiqueId(quest.ShopperId, quest.ShopperBoutiqueId);
                    if (quest.ShopperAction == (int)SellaZo.Models.DB.UserUnlockCharacter.UNLOCK_STATE_ENUM.ACTIVATED_1)
                    {
                        if (quest.ShopperDuration > 0)
                        {
                            GameController.Instance.UserDataService.UpdateUnlockedCharacterStateEndDateByDuration(quest.ShopperId, quest.ShopperDuration);
                        }
                        else if (quest.ShopperEndDate != DateTime.MinValue)
                        {
                            GameController.Instance.UserDataService.UpdateUnlockedCharacterStateEndDate(quest.ShopperId, quest.ShopperEndDate);
                        }
                        else
                        {
                            GameController.Instance.UserDataService.UpdateUnlockedCharacterStateEndDate(quest.ShopperId, DateTime.MinValue);
                        }
                    }
                }
            }

            _userDataService.UserData.Save();
            quest.UserQuest.Save();
        }

        #region Quest UI info
        /// <summary>
        /// A task is locked while its prerequisite task exists and is unfinished. A prerequisite
        /// missing from _omgTaskDictionary makes GetTask log an error and leaves the task unlocked.
        /// </summary>
        public bool IsTaskLocked(OmgTask t)
        {
            if (t.HavePrereqTask)
            {
                OmgTask prereq = GetTask(t.PrereqTaskId);
                if (prereq != null)
                {
                    return !prereq.IsTaskFinish();
                }
            }
            return false;
        }

        #endregion

        public string GetAvailCharacterThumbnail()
        {
            // Uses the first id in _availQuest, which is the earliest quest still available.
            // Returns null when none is available or its owner character is unknown.
            if (_availQuest.Count > 0)
            {
                OmgQuest q = GetQuest(_availQuest[0]);
                if (q != null)
                {
                    SellaZo.Models.DB.Character c = _userDataService.GetCharacter(q.OwnerCharacterId);
                    if (c != null)
                    {
                        return c.CharacterThumbnail;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes a loaded quest's task rows and quest row and drops it from the runtime maps. Its
        /// task ids stay in _taskTypeToOmgTask, where GetTask returns null for them and handlers
        /// skip them.
        /// </summary>
        public void RemoveQuestFromDB(int questId)
        {
            OmgQuest quest = GetQuest(questId);
            if (quest != null)
            {
                if (quest.TaskList != null)
                {
                    foreach (OmgTask t in quest.TaskList)
                    {
                        if (_omgTaskDictionary.ContainsKey(t.GetTaskId()))
                        {
                            _omgTaskDictionary.Remove(t.GetTaskId());
                        }

                        t.UserTask.Remove();
                    }
                }
                _omgQuestDictionary.Remove(quest.QuestId);
                _availQuest.Remove(quest.QuestId);

                quest.UserQuest.Remove();
            }
        }

        /// <summary>
        /// Resolved from the MvvmCross container on first use and reused afterwards.
        /// </summary>
        private StatisticsService _statisticsService;
        public StatisticsService StatisticsService
        {
            get
            {
                if (_statisticsService == null)
                {
                    _statisticsService = Mvx.Resolve<StatisticsService>();
                }
                return _statisticsService;
            }
        }

        /// <summary>
        /// Priority: any available quest still marked IsNew shows "new"; otherwise any with
        /// IsProgress shows "progress"; otherwise the indicator is hidden and QuestStateText keeps
        /// its last value.
        /// </summary>
        public void RefreshNewQuestIndicator()
        {
            foreach (int id in AvailQuestIdList)
            {
                OmgQuest q = GetQuest(id);
                if (q.IsNew)
                {
                    ShowNewQuestIndicator = true;
                    QuestStateText = "new";
                    this.RaisePropertyChanged(() => ShowNewQuestIndicator);
                    return;
                }
            }

            foreach (int id in AvailQuestIdList)
            {
                OmgQuest q = GetQuest(id);
                if (q.IsProgress)
                {
                    ShowNewQuestIndicator = true;
                    QuestStateText = "progress";
                    this.RaisePropertyChanged(() => ShowNewQuestIndicator);
                    return;
                }
            }

            ShowNewQuestIndicator = false;
            this.RaisePropertyChanged(() => ShowNewQuestIndicator);
        }

        /// <summary>
        /// Sets and saves the finished state, flags the parent quest as in progress for the
        /// indicator, stamps its update time and plays the QuestProgress sound. FulfillCount is not
        /// touched, so callers set it first.
        /// </summary>
        private void _markTaskFinished(OmgTask t)
        {
            t.UserTask.State = "finished";
            t.UserTask.Save();
            OmgQuest q = GetQuest(t.QuestInfo.QuestId);
            if (q != null)
            {
                q.IsProgress = true;
                q.UpdateLastUpdateGameTime();
            }

            GameController.Instance.SoundService.PlaySoundEffect("QuestProgress");
        }

        /// <summary>
        /// Returns 0 for an unknown quest id.
        /// </summary>
        public int GetQuestRequiredLevel(int questId)
        {
            if (_questDictionary.ContainsKey(questId))
            {
                return _questDictionary[questId].RequiredLevel;
            }

            return 0;
        }

        /// <summary>
        /// Returns an empty string, after logging an error, for an unknown quest id.
        /// </summary>
        public string GetQuestTitle(int questId)
        {
            if (_questDictionary.ContainsKey(questId))
            {
                return _questDictionary[questId].Title;
            }
            else
            {
                Debug.LogError("Quest not found: " + questId);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when the slide row is missing or its file does not exist, so callers get a
        /// path only when it can be loaded.
        /// </summary>
        public string GetSlidePath(int slideBGId)
        {
            SellaZo.Models.DB.SlideBG sBg = this.UserDataService.GetSlideBG(slideBGId);
            if (sBg == null)
            {
                return null;
            }
            else if (FileRequestManager.FileExists(sBg.SlideBGPath) == false)
            {
                return null;
            }
            return sBg.SlideBGPath;
        }

        /// <summary>
        /// Non-event quests are ignored. Quests are appended in load or add order, which
        /// GetOutdatedOrActiveQuestEventQuest relies on for its fallback.
        /// </summary>
        public void AddQuestEventToDictionary(OmgQuest oq)
        {
            if (!oq.QuestInfo.IsQuestEvent)
            {
                return;
            }
            if (!_questEventDictionary.ContainsKey(oq.QuestInfo.QuestEventId))
            {
                _questEventDictionary.Add(oq.QuestInfo.QuestEventId, new List<OmgQuest>());
                _questEventDictionary[oq.QuestInfo.QuestEventId].Add(oq);
            }
            else
            {
                _questEventDictionary[oq.QuestInfo.QuestEventId].Add(oq);
            }
        }

        /// <summary>
        /// Priority: the first outdated quest in list order wins at once; otherwise the last quest
        /// that is neither finished nor rewarded; otherwise the first in the list. An unknown event
        /// returns null. Example: [rewarded A, active B, active C] returns C.
        /// </summary>
        public OmgQuest GetOutdatedOrActiveQuestEventQuest(int questEventId)
        {
            if (_questEventDictionary.ContainsKey(questEventId))
            {
                //have not finished/rewarded -> active -> outdated
                var questList = _questEventDictionary[questEventId];
                OmgQuest todayEventQuest = null;
                foreach (var q in questList)
                {
                    if (q.IsOutdated())
                    {
                        return q;
                    }
                    else if (!q.IsRewarded() && !q.IsFinished())
                    {
                        todayEventQuest = q;
                    }
                }
                if (todayEventQuest != null)
                {
                    return todayEventQuest;
                }
                if (questList.Count > 0)
                {
                    // inactive
                    return questList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Event id 0 means no event. A finished or rewarded representative quest shows the event
        /// until its end time. An active or outdated one shows it until then, and afterwards only
        /// while an available quest belongs to the event.
        /// </summary>
        public bool IsQuestEventAvaliable(int questEventId)
        {
            if (questEventId == 0)
            {
                return false;
            }
            OmgQuest q = GetOutdatedOrActiveQuestEventQuest(questEventId);
            if (q == null)
            {
                return false;
            }
            if (q.IsRewarded() || q.IsFinished())
            {
                if (!IsTimeOutdated(q.UserQuest.EndTime))
                {
                    //Show;
                    return true;
                }
                else
                {
                    // hide
                    return false;
                }

            }
            else
            {
                // active or outdated;
                if (!IsTimeOutdated(q.UserQuest.EndTime))
                {
                    return true;
                }
                foreach (var id in AvailQuestIdList)
                {
                    OmgQuest oq = GetQuest(id);
                    if (oq != null && oq.QuestInfo.QuestEventId == questEventId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs once per event id unless forced, tracked by a flag in UserConfigService. Finished
        /// and rewarded rows get a new end time of now plus QuestEventTimeSpan but keep their
        /// state. Outdated event rows get the same end time and go back to new_quest. Returns false
        /// only when skipped.
        /// </summary>
        public bool HackRestartQuestEvent(int questEventId, bool force = false)
        {
            if (UserConfigService.Instance.GetBool("restarted_quest_event_first_included_finish" + questEventId) && !force)
            {
                return false;
            }
            List<SellaZo.Models.DB.Quest> questEvent = _userDataService.GetQuestsByQuestEvent(questEventId);
            foreach (SellaZo.Models.DB.Quest oq in questEvent)
            {
                SellaZo.Models.DB.UserQuest uq = _userDataService.GetUserQuestTable().Where(x => x.QuestId == oq.QuestId).FirstOrDefault();
                if (uq != null)
                {
                    if (uq.State == "finished"
                        || uq.State == "rewarded")
                    {
                        if (oq.IsQuestEvent)
                        {
                            // The new end time includes seconds paused within the session, like
                            // the duration quest deadline in AddQuest.
                            uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(oq.QuestEventTimeSpan).AddSeconds(GameTime.Time).AddSeconds((float)GameTime.TotalPausedGameTimeWithinSession);
                            uq.Save();
                        }
                        continue;
                    }
                    if (uq.State == "outdated" && oq.IsQuestEvent)
                    {
                        uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(oq.QuestEventTimeSpan).AddSeconds(GameTime.Time).AddSeconds((float)GameTime.TotalPausedGameTimeWithinSession);
                        uq.State = "new_quest";
                        uq.Save();
                    }
                }
            }
            UserConfigService.Instance.SetBool("restarted_quest_event_first_included_finish" + questEventId, true);
            return true;
        }

        /// <summary>
        /// Once per quest id unless forced: an outdated time-limit row is reopened as new_quest
        /// with the definition's EndTime. The flag is set only when that happens, so a quest that
        /// is not yet outdated is checked again on later calls. Exceptions are logged and
        /// swallowed.
        /// </summary>
        public void HackResetQuestEndTime(int questId, bool force = false)
        {
            string preference = "restarted_quest_end_time_";
            if (UserConfigService.Instance.GetBool(preference + questId) && !force)
            {
                return;
            }
            SellaZo.Models.DB.Quest oqRaw = _userDataService.GetQuest(questId);
            SellaZo.Models.DB.UserQuest uq = _userDataService.GetUserQuestTable().Where(x => x.QuestId == questId).FirstOrDefault();
            if (uq != null)
            {
                try
                {

                    if (UserConfigService.Instance.GetBool(preference + questId) && !force)
                    {
                        return;
                    }
                    if (uq != null)
                    {
                        if (uq.State == "outdated" && oqRaw.IsTimeLimitQuest)
                        {
                            uq.EndTime = oqRaw.EndTime;
                            uq.State = "new_quest";
                            uq.Save();
                            UserConfigService.Instance.SetBool(preference + questId, true);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <returns><c>true</c>, if quest was already restarted before, <c>false</c> otherwise.</returns>
        /// <param name="questId">Quest identifier.</param>
        public bool HackRestartDurationQuest(int questId, bool force = false)
        {
            // Once per quest id unless forced: an outdated duration row restarts as new_quest
            // ending now plus DurationTimeSpan. The flag is set whenever a row exists, outdated or
            // not. Returns false only when already flagged and not forced, and true otherwise,
            // including when no row exists.
            if (UserConfigService.Instance.GetBool("restarted_duration_quest_first_" + questId) && !force)
            {
                return false;
            }
            SellaZo.Models.DB.Quest oqRaw = _userDataService.GetQuest(questId);
            SellaZo.Models.DB.UserQuest uq = _userDataService.GetUserQuestTable().Where(x => x.QuestId == oqRaw.QuestId).FirstOrDefault();
            if (uq != null)
            {
                try
                {
                    if (UserConfigService.Instance.GetBool("restarted_duration_quest_first_" + questId) && !force)
                    {
                        return false;
                    }
                    if (uq != null)
                    {
                        if (uq.State == "outdated" && oqRaw.IsDurationQuest)
                        {
                            uq.EndTime = GameController.Instance.StartGameTimeInUTC.Add(oqRaw.DurationTimeSpan).AddSeconds(GameTime.Time).AddSeconds((float)GameTime.TotalPausedGameTimeWithinSession);
                            uq.State = "new_quest";
                            uq.Save();
                        }
                        UserConfigService.Instance.SetBool("restarted_duration_quest_first_" + questId, true);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return true;
        }


        /// <summary>
        /// Evaluates whether the contest dress-up task can be accomplished with the current outfit.
        /// 1) Return true if the current outfit fullfils the task sucessfully, because UI will display its rewards only and not show a progress on its task bar
        /// 2) Otherwise, it will compute the number of item in the current MainStaff of Player which currently fullfil the "tag"
        /// </summary>
        public bool IsFullfillAnyContestDressupTag(OmgTask task, out string display)
        {
            // Evaluates the given task only if it appears in the type 13 or 14 lists, is
            // unfinished and is for a contest kind other than 2 or 3. The check runs against items
            // equipped on character 1, with the same filters as GetNumnersOfItemsFullFilled. In
            // every other case display stays empty and false is returned.
            display = string.Empty;
            bool fullfilled = false;

            List<int> checkType = new List<int>();
            if (_taskTypeToOmgTask.ContainsKey(13))
            {
                checkType.AddRange(_taskTypeToOmgTask[13]);
            }
            if (_taskTypeToOmgTask.ContainsKey(14))
            {
                checkType.AddRange(_taskTypeToOmgTask[14]);
            }

            foreach (int taskId in checkType)
            {
                if (taskId != task.GetTaskId())
                {
                    continue;
                }
                OmgTask t = GetTask(taskId);
                if (t != null && !t.IsTaskFinish() && (t.VariableX != 2 && t.VariableX != 3))
                {
                    int matchTagCount = 0;
                    int needTagCount = t.VariableZ;
                    //  this part is totally about item, not character
                    Item[] itemList = GameController.Instance.CharacterService.CharacterList.Where(x => x.CharacterId == 1).First().EquipmentController.GetEquippedItems();
                    // Counts matching items: with S "0" and C and D 0 every item counts; otherwise
                    // items lacking records or with product category 6 or 9 are skipped.
                    foreach (Item item in itemList)
                    {
                        if (t.VariableS == "0" && t.VariableC == 0 && t.VariableD == 0)
                        {
                            matchTagCount += 1;
                        }
                        else
                        {
                            Product p = _userDataService.GetProductByItemId(item.ItemId);
                            Item rootItem = _userDataService.GetItem(item.ItemId);

                            bool containTag = true;
                            // tag parameter checking
                            if (rootItem != null && p != null && p.CategoryId != 6 && p.CategoryId != 9)
                            {
                                string[] splitOrTag = t.VariableS.Split(new char[] { 'a' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < splitOrTag.Length; j++)
                                {
                                    string[] splitAndTag = splitOrTag[j].Split(new char[] { 'o' }, StringSplitOptions.RemoveEmptyEntries);

                                    //all the or tag checking
                                    if (containTag)
                                    {
                                        // check and tag
                                        foreach (string t1 in splitAndTag)
                                        {
                                            containTag = false;
                                            if (t1.Contains("c"))
                                            {
                                                int numcT1 = int.Parse(t1.Split(new char[] { 'c' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                                if (numcT1 == item.ColorTagId1 || numcT1 == item.ColorTagId2 || numcT1 == item.ColorTagId3)
                                                {
                                                    containTag = true;
                                                    break;
                                                }
                                            }
                                            else if (t1.Contains("f"))
                                            {
                                                int numcT1 = int.Parse(t1.Split(new char[] { 'f' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                                                if (numcT1 == item.FeatureTagId1 || numcT1 == item.FeatureTagId2 || numcT1 == item.FeatureTagId3 || numcT1 == item.FeatureTagId4 || numcT1 == item.FeatureTagId5 || numcT1 == item.FeatureTagId6)
                                                {
                                                    containTag = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }

                                if ((t.VariableS == "0" || containTag) && (t.VariableC == 0 || rootItem.BrandId == t.VariableC) && (t.VariableD == 0 || rootItem.CategoryId == t.VariableD || rootItem.ParentCategoryId == t.VariableD))
                                {
                                    matchTagCount += 1;
                                }
                            }
                        }
                    }
                    // VariableZ is the number of matching items required.
                    if (matchTagCount >= t.VariableZ)
                    {
                        fullfilled = true;
                        display = "Current outfit meets requirement";
                    }
                    else
                    {
                        // Example: 1 of 3 gives "1/3  matching item in current outfit", and 2 of 3
                        // gives "items".
                        display = string.Format("{0}/{1}  matching item{2} in current outfit", matchTagCount, needTagCount, matchTagCount <= 1 ? string.Empty : "s");
                    }
                }
            }
            return fullfilled;
        }
    }
}
