/*
 * Fills the quest book's lists from the quest service and keeps a single page flag that the view
 * reads through the Is...Page methods. Selecting a quest copies its text and rewards into plain
 * properties, builds its task rows and moves to the task page. A task row either spends gems to
 * finish the task at once or closes the book and switches game state. The completed page fetches
 * its quests but publishes only their count; items are then built one at a time through
 * OnInitQuestCompletedItem.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The quest book: the open quests (optionally only this city's), the tasks and rewards of the
/// selected one, and the completed quests. The page shown is the quest list, a quest's tasks or
/// the completed list; StateChanged tells the view to switch, UpdateContent to redraw the
/// selected quest. Back goes from tasks or completed quests to the list.
/// </summary>
public class QuestPanelViewModel : BaseViewModel
{
    /// <summary>
    /// _page holds the only page state and is changed only by SelectQuest, BackCommand and
    /// ShowCompletedCommand.
    /// </summary>
    private enum Page
    {
        Quest,
        Task,
        QuestCompleted
    }

    private Page _page = Page.Quest;
    /// <summary>
    /// A snapshot taken when the completed page opens; OnInitQuestCompletedItem indexes into it, so
    /// it must stay unchanged while that page is shown.
    /// </summary>
    private System.Collections.Generic.List<OmgQuest> _completed = new System.Collections.Generic.List<OmgQuest>();

    /// <summary>
    /// Set by SelectQuest and cleared by BackCommand, so it is null on the list page; the Skip
    /// callback and ReplayCommand check it for null first.
    /// </summary>
    public OmgQuest _SelectedQuest;

    public QuestPanelViewModel()
    {
        QuestList = new ObservableCollection<QuestElementViewModel>();
        TaskList = new ObservableCollection<TaskElementViewModel>();
        QuestCompletedList = new ObservableCollection<QuestCompletedElementViewModel>();
        // ThisCityOnlyOn is still false here, so the first list holds every available quest and
        // replaces the empty collection made above.
        RefreshQuestList();
    }

    private QuestService QuestService
    {
        get { return GameController.Instance.QuestService; }
    }

    private void RefreshQuestList()
    {
        // Ids for which GetQuest returns null are dropped; the query runs only when the collection
        // below is built.
        var quests = QuestService.AvailQuestIdList.Select(id => QuestService.GetQuest(id)).Where(q => q != null);
        if (ThisCityOnlyOn)
        {
            int boutiqueId = GameController.Instance.CurrentBoutiqueId;
            // Quests with BoutiqueId 0 pass for any city: with current boutique 7, quests for 0
            // and 7 stay and quests for 3 are dropped.
            quests = quests.Where(q => q.QuestInfo.BoutiqueId == 0 || q.QuestInfo.BoutiqueId == boutiqueId);
        }
        // The whole collection is replaced, so the setter raises a QuestList change; each row
        // calls SelectQuest when chosen.
        QuestList = new ObservableCollection<QuestElementViewModel>(quests.Select(q => new QuestElementViewModel(q, SelectQuest, CharacterTexture(q))));
    }

    private string CharacterTexture(OmgQuest quest)
    {
        var character = UserDataService.GetCharacter(quest.OwnerCharacterId);
        return character == null ? null : character.Name;
    }

    private void SelectQuest(OmgQuest quest)
    {
        // The plain string and bool properties below raise no change of their own; the view learns
        // of them through the UpdateContent flip at the end, so they must be set before it.
        _SelectedQuest = quest;
        QuestTitle = quest.Title;
        QuestDetail = quest.Description;
        QuestTag = quest.BoutiqueName;
        RewardCoins = quest.RewardCoins.ToString();
        RewardGems = quest.RewardGems.ToString();
        RewardTickets = quest.RewardTickets.ToString();
        RewardExp = quest.RewardXp.ToString();
        HaveStory = UserDataService.CanPlayDialog(quest.OpenDialogId);
        ShowRewardItem = quest.QuestInfo.ShowRewardItem && quest.HaveUnlockReward();
        CharacterTextureName = CharacterTexture(quest);
        // Every task row is white and reports Go or Skip through OnTaskSelected.
        TaskList = new ObservableCollection<TaskElementViewModel>(quest.TaskList.Select(t => new TaskElementViewModel(Color.white, t, OnTaskSelected)));
        _page = Page.Task;
        // The flags are flipped rather than set, so their values differ on every call; _page is
        // already Task when StateChanged fires.
        UpdateContent = !UpdateContent;
        StateChanged = !StateChanged;
    }

    /// <summary>
    /// A task's Go closes the book and goes to the state where the task is done; its Skip
    /// (selected) pays the task's gems and finishes it, then the task list is drawn again.
    /// </summary>
    private void OnTaskSelected(OmgTask task, bool selected)
    {
        if (selected)
        {
            // If the gem spend fails, the callback returns and the task stays unfinished.
            GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, task.SkipGems, success =>
            {
                if (!success)
                {
                    return;
                }
                QuestService.FinishTask(task);
                // If finishing the task leaves the quest no longer found by GetQuest, the view
                // goes back to the list instead of redrawing a missing quest.
                if (_SelectedQuest != null && QuestService.GetQuest(_SelectedQuest.QuestId) != null)
                {
                    SelectQuest(_SelectedQuest);
                }
                else
                {
                    BackCommand.Execute(null);
                }
            }, TransactionPlace.QUEST);
            // This return keeps a Skip from also closing the book and changing state.
            return;
        }

        // The book closes before the state switch.
        DoClose();
        var state = StateService.Instance;
        switch (task.TaskType)
        {
            case Task.StockProductBrand:
            case Task.StockProductCategory:
            case Task.StockProductTag:
            case Task.DesignProductBrand:
            case Task.DesignProductCategory:
                state.GoToOrderState(task.VariableX, task.VariableY, task.VariableC);
                break;
            case Task.PlaceFurnitureManufacturer:
            case Task.PlaceFurnitureType:
            case Task.PlaceFurnitureTag:
                // PlaceFurnitureType passes (X, Y, 0), PlaceFurnitureManufacturer passes (X, 0,
                // Y), and PlaceFurnitureTag passes (X, 0, 0).
                state.GoToDecorateState(task.VariableX, task.TaskType == Task.PlaceFurnitureType ? task.VariableY : 0, task.TaskType == Task.PlaceFurnitureManufacturer ? task.VariableY : 0);
                break;
            case Task.DressupBrand:
            case Task.DressupCategory:
            case Task.DressupTag:
            case Task.WearLookItem:
            case Task.WearLookItemCategory:
                // Every dress-up task opens the staff for character id 1, whatever its variables
                // hold.
                state.GoToFashionDressUpStaffState(GameController.Instance.CharacterService.GetStaffByCharacterId(1));
                break;
            case Task.EnterContest:
            case Task.VoteContest:
                state.GoToContestState();
                break;
            default:
                state.GoToNormalState();
                break;
        }
    }

    public bool IsQuestPage() { return _page == Page.Quest; }
    public bool IsTaskPage() { return _page == Page.Task; }
    public bool IsQuestCompletedPage() { return _page == Page.QuestCompleted; }

    /// <summary>
    /// The completed list is drawn by a wrap grid that reuses item views: the item at realIndex
    /// is made for the view at wrapIndex.
    /// </summary>
    public void OnInitQuestCompletedItem(int wrapIndex, int realIndex)
    {
        // Indexes outside the snapshot are ignored; with 5 completed quests, realIndex 5 does
        // nothing.
        if (realIndex < 0 || realIndex >= _completed.Count)
        {
            return;
        }
        var item = new QuestCompletedElementViewModel(_completed[realIndex], CharacterTexture(_completed[realIndex]), null);
        // A reused view's slot is overwritten; a wrapIndex past the end appends the item at the
        // end instead.
        if (wrapIndex < QuestCompletedList.Count)
        {
            QuestCompletedList[wrapIndex] = item;
        }
        else
        {
            QuestCompletedList.Add(item);
        }
    }

    private ObservableCollection<QuestElementViewModel> _questList;
    public ObservableCollection<QuestElementViewModel> QuestList
    {
        get { return _questList; }
        private set { _questList = value; RaisePropertyChanged(() => QuestList); }
    }
    private ObservableCollection<TaskElementViewModel> _taskList;
    public ObservableCollection<TaskElementViewModel> TaskList
    {
        get { return _taskList; }
        private set { _taskList = value; RaisePropertyChanged(() => TaskList); }
    }
    /// <summary>
    /// This collection is made once and cleared, never replaced, so no property change is raised
    /// for it.
    /// </summary>
    public ObservableCollection<QuestCompletedElementViewModel> QuestCompletedList { get; private set; }

    private int _questCompletedLength;
    public int QuestCompletedLength
    {
        get { return _questCompletedLength; }
        set { _questCompletedLength = value; RaisePropertyChanged(() => QuestCompletedLength); }
    }

    private bool _stateChanged;
    public bool StateChanged
    {
        get { return _stateChanged; }
        set { _stateChanged = value; RaisePropertyChanged(() => StateChanged); }
    }

    private bool _updateContent;
    public bool UpdateContent
    {
        get { return _updateContent; }
        set { _updateContent = value; RaisePropertyChanged(() => UpdateContent); }
    }

    private bool _thisCityOnlyOn;
    public bool ThisCityOnlyOn
    {
        get { return _thisCityOnlyOn; }
        set { _thisCityOnlyOn = value; RaisePropertyChanged(() => ThisCityOnlyOn); }
    }

    public string QuestTitle { get; private set; }
    public string QuestDetail { get; private set; }
    public string QuestTag { get; private set; }
    /// <summary>
    /// The rewards read "0" until a quest is selected.
    /// </summary>
    public string RewardCoins { get; private set; } = "0";
    public string RewardGems { get; private set; } = "0";
    public string RewardTickets { get; private set; } = "0";
    public string RewardExp { get; private set; } = "0";
    private bool _haveStory;
    public bool HaveStory
    {
        get { return _haveStory; }
        private set { _haveStory = value; RaisePropertyChanged(() => HaveStory); }
    }
    public bool ShowRewardItem { get; private set; }
    public bool IconBgEnabled { get; private set; }
    public string CharacterTextureName { get; private set; }
    public string CollectionSpriteName { get; private set; }
    public string UnlockImageName { get; private set; }
    public string UnlockTextureName { get; private set; }
    public string UnlockSpecialDealName { get; private set; }

    public ICommand BackCommand
    {
        get
        {
            // Each read of this property builds a new command.
            return new MvxCommand(() =>
            {
                // On the list page Back closes the book; from the task or completed page it
                // returns to the list.
                if (_page == Page.Quest)
                {
                    DoClose();
                    return;
                }
                _page = Page.Quest;
                _SelectedQuest = null;
                // The list is read again so it reflects finished tasks and the current city
                // filter.
                RefreshQuestList();
                StateChanged = !StateChanged;
            });
        }
    }

    /// <summary>
    /// Plays the selected quest's opening dialog again.
    /// </summary>
    public ICommand ReplayCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                if (_SelectedQuest != null && UserDataService.CanPlayDialog(_SelectedQuest.OpenDialogId))
                {
                    ShowViewModel<SingleAvatarDialogViewModel>(new SingleAvatarDialogViewModel.Parameters { SlideShowId = _SelectedQuest.OpenDialogId });
                }
            });
        }
    }

    public ICommand ShowCompletedCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                // The list is fetched fresh on each open and cleared before the page switch; the
                // length is raised last, after the page has changed.
                _completed = QuestService.GetCompletedQuest();
                QuestCompletedList.Clear();
                _page = Page.QuestCompleted;
                StateChanged = !StateChanged;
                QuestCompletedLength = _completed.Count;
            });
        }
    }

    /// <summary>
    /// The view runs this on each change of ThisCityOnlyOn (the city toggle's value): the list
    /// is drawn again for the flag as it now is.
    /// </summary>
    public ICommand ToggleCityQuestCommand
    {
        get
        {
            // RefreshQuestList reads ThisCityOnlyOn when it runs, not when the command is made.
            return new MvxCommand(RefreshQuestList);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The requester's callback gets null only when disposing and when both the requester and
        // its callback exist; base disposal runs after it.
        if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
