/*
 * Backs an active-quest list entry: the constructor fills the title, detail, task progress, state
 * label, shop name and an unlock message from a quest and the current user level. Selecting the
 * entry hands the quest to the callback supplied at construction. UpdateContent refreshes progress
 * and state after the quest changes.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using System.Windows.Input;

public class QuestElementViewModel : BaseViewModel
{
	private string _questTitle;
	private string _questDetail;
	private string _finishedTask;

	private bool _updateState;
	private bool _showQuestState;
	private string _questState;
	private string _characterTextureName;
	private System.Action<SellaZo.Services.OmgQuest> _selectedCB;

	private string _ShopName;
	private string _UnlockSpecialDealName;

	private SellaZo.Services.OmgQuest _quest;

	private ICommand _selectQuestCommand;

	public QuestElementViewModel(SellaZo.Services.OmgQuest q, 
	                             System.Action<SellaZo.Services.OmgQuest> callback, 
	                             string characterTextureName)
	{
		_quest = q;
		_selectedCB = callback;

		if (_quest != null)
		{
			_questTitle = _quest.Title;
			_questDetail = _quest.Description;
			// Progress reads as the finished count against the total; for example, 2 finished of 5
			// gives "2 of 5".
			_finishedTask = string.Format("{0} of {1}", _quest.GetFinishedTask(), _quest.GetTotalTask());

			// A quest that is neither new nor in progress hides the state, while QuestState still
			// reads "progress".
			_showQuestState = _quest.IsNew || _quest.IsProgress;
			QuestState = (_quest.IsNew ? "new" : "progress");

			CharacterTextureName = characterTextureName;

			BoutiqueName = _quest.BoutiqueName;

			SellaZo.Services.OmgSpecialDeal sd = GameController.Instance.SpecialDealService.GetSpecialDealByQuestId(_quest.QuestId);

			// The unlock text appears only if a deal exists for this quest and its minimum bundle
			// level does not exceed the user's level: a minimum of 5 at level 5 shows "Unlocks
			// <deal>!", while at level 4 it stays empty.
			if(sd != null 
			   && sd.SpecialDealInfo.MinBundleLevel <= this.UserDataService.UserData.UserLevel)
			{
				UnlockSpecialDealName = "Unlocks " + sd.SpecialDealInfo.DealName + "!";
			}
			else
			{
				UnlockSpecialDealName = string.Empty;
			}
		}
	}

	public string QuestTitle
	{
		get { return _questTitle; }
	}

	public string QuestDetail
	{
		get { return _questDetail; }
	}

	public string FinishedTask
	{
		get { return _finishedTask; }
		set
		{
			_finishedTask = value;
			RaisePropertyChanged(()=>FinishedTask);
		}
	}

	public bool UpdateState
	{	
		get { return _updateState; }
		set
		{
			_updateState = value;
			RaisePropertyChanged(()=>UpdateState);
		}
	}

	public bool ShowQuestState
	{
		get { return _showQuestState; }
	}

	public string QuestState
	{
		get { return _questState; }
		set 
		{
			_questState = value; 
			RaisePropertyChanged(()=>QuestState);
		}
	}

	public string CharacterTextureName
	{
	    	get { return _characterTextureName; }
	    	set
	    	{
	    	    _characterTextureName = value;
	    	    RaisePropertyChanged(()=>CharacterTextureName);
	    	}
	}

	public string BoutiqueName
	{
		get { return _ShopName; }
		set
		{
			_ShopName = value;
			RaisePropertyChanged(()=>BoutiqueName);
		}
	}

	public string UnlockSpecialDealName
	{
		get { return _UnlockSpecialDealName; }
		set
		{
			_UnlockSpecialDealName = value;
			RaisePropertyChanged(()=>UnlockSpecialDealName);
		}
	}
	
	public SellaZo.Services.OmgQuest Quest
	{
		get { return _quest; }
	}

	public ICommand SelectQuestCommand
	{
		get 
		{
			// Built once and cached; it does nothing when the callback or the quest is null.
			_selectQuestCommand = _selectQuestCommand ?? new MvxCommand(() =>
			{
                if (_selectedCB != null && _quest != null)
				{
					_selectedCB(_quest);
				}
			});
			
			return _selectQuestCommand;
		}
	}

    /// <summary>
    /// Needs a non-null quest. ShowQuestState and FinishedTask are written through their fields, so
    /// no notification fires for them; setting UpdateState to true is the change signal, raised
    /// after QuestState.
    /// </summary>
    public void UpdateContent()
    {
		_showQuestState = _quest.IsNew || _quest.IsProgress;
		_finishedTask = string.Format("{0} of {1}", _quest.GetFinishedTask(), _quest.GetTotalTask());
		QuestState = (_quest.IsNew ? "new" : "progress");
		UpdateState = true;
    }
}
