/*
 * A quest as the quest service runs it: the quest's row, the player's record of it and, while it
 * is open, its tasks. Its state (new, finished, rewarded, outdated) is the record's State; its
 * rewards, dialogs, shopper action and unlock come from the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OmgQuest
    {
        private string _boutiqueName;

        public OmgQuest(UserQuest userQuest, Quest questInfo, List<OmgTask> taskList)
        {
            UserQuest = userQuest;
            QuestInfo = questInfo;
            TaskList = taskList;
        }

        public UserQuest UserQuest { get; private set; }
        public Quest QuestInfo { get; private set; }
        /// <summary>Null for a closed (finished, rewarded or outdated) quest.</summary>
        public List<OmgTask> TaskList { get; private set; }

        /// <summary>Set when the quest has just become available; cleared once the player saw it.</summary>
        public bool IsNew { get; set; }

        public int QuestId { get { return QuestInfo.QuestId; } }
        public int UnlockId { get { return QuestInfo.UnlockId; } }
        public string Title { get { return QuestInfo.Title; } }
        public string Description { get { return QuestInfo.Description; } }
        public int OpenDialogId { get { return QuestInfo.OpenDialogId; } }
        public int CloseDialogId { get { return QuestInfo.CloseDialogId; } }
        public int OwnerCharacterId { get { return QuestInfo.QuestOwnerId; } }
        public int RewardCoins { get { return QuestInfo.RewardCoin; } }
        public int RewardGems { get { return QuestInfo.RewardGem; } }
        public int RewardTickets { get { return QuestInfo.RewardTickets; } }
        public int RewardXp { get { return QuestInfo.RewardXp; } }
        public int ShopperAction { get { return QuestInfo.ShopperAction; } }
        public int ShopperId { get { return QuestInfo.ShopperId; } }
        public int ShopperBoutiqueId { get { return QuestInfo.ShopperBoutiqueId; } }
        public float ShopperDuration { get { return QuestInfo.ShopperDuration; } }
        public DateTime ShopperEndDate { get { return QuestInfo.ShopperEndDate; } }

        /// <summary>Name of the quest's boutique, or empty when the quest names none.</summary>
        public string BoutiqueName
        {
            get
            {
                if (_boutiqueName == null)
                {
                    Boutique boutique = QuestInfo.BoutiqueId > 0 && UserDataService.Instance != null
                        ? UserDataService.Instance.GetBoutique(QuestInfo.BoutiqueId) : null;
                    _boutiqueName = boutique != null ? boutique.BoutiqueName : string.Empty;
                }
                return _boutiqueName;
            }
        }

        bool _isProgress;

        /// <summary>True once some task has progress, or once QuestService marks it so.</summary>
        public bool IsProgress
        {
            get { return _isProgress || (TaskList != null && TaskList.Any(t => t.IsTaskFinish() || t.UserTask.FulfillCount > 0)); }
            set { _isProgress = value; }
        }

        public bool IsFinished()
        {
            return UserQuest.State == UserQuest.Finished;
        }

        public bool IsRewarded()
        {
            return UserQuest.State == UserQuest.Rewarded;
        }

        public bool IsOutdated()
        {
            return UserQuest.State == UserQuest.Outdated;
        }

        public int GetTotalTask()
        {
            return TaskList != null ? TaskList.Count : 0;
        }

        public int GetFinishedTask()
        {
            return TaskList != null ? TaskList.Count(t => t.IsTaskFinish()) : 0;
        }

        public bool HaveShopperAction()
        {
            return QuestInfo.ShopperAction > 0 && QuestInfo.ShopperId > 0;
        }

        private bool HaveUnlock(string unlockType)
        {
            return QuestInfo.UnlockType == unlockType && QuestInfo.UnlockId > 0;
        }

        public bool HaveUnlockProduct() { return HaveUnlock(Quest.Product); }
        public bool HaveUnlockFurniture() { return HaveUnlock(Quest.Furniture); }
        public bool HaveUnlockCharacter() { return HaveUnlock(Quest.Staff); }
        public bool HaveUnlockWallpaper() { return HaveUnlock(Quest.Wallpaper); }
        public bool HaveUnlockFloorTile() { return HaveUnlock(Quest.FloorTile); }
        public bool HaveUnlockYouCustomization() { return HaveUnlock(Quest.YouCustomization); }
        public bool HaveUnlockPose() { return HaveUnlock(Quest.Pose); }
        public bool HaveUnlockOccasion() { return HaveUnlock(Quest.Occasion); }

        public bool HaveUnlockReward()
        {
            return !string.IsNullOrEmpty(QuestInfo.UnlockType) && QuestInfo.UnlockType != Quest.None && QuestInfo.UnlockId > 0;
        }

        public void UpdateLastUpdateGameTime()
        {
            UserQuest.UpdateLastUpdateGameTime();
        }

        /// <summary>Drops the values worked out from other tables, so they are read again.</summary>
        public void RemoveCache()
        {
            _boutiqueName = null;
        }
    }
}
