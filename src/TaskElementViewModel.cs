/*
 * Wraps one quest task for a list view, turning task, quest and user data into display values such
 * as progress text, button label, lock state and target boutique. The constructor picks the icon
 * slot, flags occasion icons, then calls Update. Update rewrites several values straight into
 * fields without their own notifications and sets UpdateContent last, so views learn of those
 * values through that one notification. Select and skip both go to the caller's callback, with a
 * flag telling them apart.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Services.WebPage;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// Class to hold Quest task data
/// </summary>
public class TaskElementViewModel : BaseViewModel
{
	public TaskElementViewModel(Color color, OmgTask t, Action<OmgTask, bool> cb, bool showBaseLine = true, Func<OmgTask, bool> checkPrereq = null, string taskIconName = null, int imageType = 0)
	{
        AssistTaskBgEnable = false;
        InfoEnable = false;
	    _spriteColor = color;
		_task = t;
		_selectedCB = cb;
		_showBaseLine = showBaseLine;
		_taskDetail = t.TaskInfo.Description;
        _checkPrereq = checkPrereq;
	    // imageType 0 puts the icon name into TaskTextureName, and any other value puts it into
	    // TaskImageName; the unused slot is set to an empty string, not null.
	    if (imageType == 0)
	    {
            TaskTextureName = taskIconName;
            TaskImageName = string.Empty;
	    }
	    else
	    {
            TaskTextureName = string.Empty;
            TaskImageName = taskIconName;
	    }

	    // The name check is case-sensitive. For an occasion task with VariableZ above 0, the info
	    // button is enabled only when that occasion has an unlock quest above 0 and the user does
	    // not yet hold the matching unlock item.
	    if (TaskTextureName != null && TaskTextureName.Contains("Occasions"))
	    {
            AssistTaskBgEnable = true;
	        if (_task.VariableZ > 0)
	        {
	            if (GameController.Instance.UserDataService.GetOccasion(_task.VariableZ).UnlockQuestId > 0  && !this.UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(this.UserDataService.GetOccasion(_task.VariableZ).UnlockType), _task.VariableZ))
	            {
	                InfoEnable = true;
	            }
	        }
            UpdateContent = true;
	    }

	    Update();

        // Read once here; Update does not refresh it.
        _canSkip = GameController.Instance.UserDataService.UserData.IsCheating;
	}

	public OmgTask Task
	{
		get
		{
			return _task;
		}
	}
    
    public bool ShowGoBtn
	{
		get
		{
			return _showGoBtn;
		}
	}

	public string TaskDetail
	{
		get
		{
			return _taskDetail;
		}
	}

	public string TaskFulFill
	{
		get
		{
			return _taskFulFill;
		}
	}

	public bool ShowBaseLine
	{
		get
		{
			return _showBaseLine;
		}
	}

	public string GoText
	{
		get
		{
			return _goText;
		}
	}

	public bool ShowGoText
	{
		get
		{
			return _showGoText;
		}
	}
	
	public int SkipGems
	{
		get
		{
			return _task != null ? _task.SkipGems : 0;
		}
	}

	public bool CanSkip
	{
		get
		{
			return _canSkip;
		}
	}

	public bool IsLocked
	{
		get
		{
			return _isLocked;
		}
		set
		{
			_isLocked = value;
		}
	}

    /// <summary>
    /// The setter raises a notification on every assignment, even when the value is unchanged, so
    /// setting true again still signals the view.
    /// </summary>
    public bool UpdateContent
    {
        get
        {
            return _updateContent;
        }
        set
        {
            _updateContent = value;
            RaisePropertyChanged(() => UpdateContent);
        }
    }

    public string TaskTextureName
    {
        get
        {
            return _taskTextureName;
        }
        set
        {
            _taskTextureName = value;
            RaisePropertyChanged(() => TaskTextureName);
        }
    }

    public string TaskImageName
    {
        get
        {
            return _taskImageName;
        }
        set
        {
            _taskImageName = value;
            RaisePropertyChanged(()=> TaskImageName);
        }
    }

    public bool AssistTaskBgEnable
    {
        get
        {
            return _assistTaskBgEnable;
        }
        set
        {
            _assistTaskBgEnable = value;
            RaisePropertyChanged(() => AssistTaskBgEnable);
        }
    }

    public bool InfoEnable
    {
        get
        {
            return _infoEnable;
        }
        set
        {
            _infoEnable = value;
            RaisePropertyChanged(() => InfoEnable);
        }
    }

	public string TargetBoutiqueName
	{
        get 
        { 
            return _targetBoutiqueName; 
        }
        set 
        {  
            _targetBoutiqueName = value;
            RaisePropertyChanged(() => TargetBoutiqueName);
        }
	}

	public Color SpriteColor{
		get{
			return _spriteColor;
		}
		set{
			_spriteColor = value;
		}
	}

	public string ContestDetail
	{
		get
		{
			return _ContestDetail;
		}
		set
		{
			_ContestDetail = value;
			RaisePropertyChanged (() => ContestDetail);
		}
	}

	#region Private Fields
	private OmgTask _task;
    private Action<OmgTask, bool> _selectedCB;
	private bool _showGoBtn;
	private string _taskDetail;
	private string _taskFulFill;
	private bool _showBaseLine;
	private string _goText;
	private bool _showGoText;
	private bool _canSkip;
	private bool _isLocked;
	private bool _updateContent;
	private string _taskTextureName;
    private string _taskImageName;
    private bool _assistTaskBgEnable;
    private bool _infoEnable;
	private string _targetBoutiqueName;
	private Color _spriteColor;
	private string _ContestDetail = string.Empty;

	private Func<OmgTask, bool> _checkPrereq;

	private ICommand _selectTaskCommand;
	private ICommand _skipTaskCommand;
    private ICommand _showInfoCommand;
    #endregion

	/// <summary>
	/// Reads progress, the prerequisite check and the current boutique at call time, so the values
	/// reflect the state at the last call.
	/// </summary>
	public void Update()
	{
		_showGoBtn = !_task.IsTaskFinish();
		// Type "9" shows no progress text; other types show fulfilled over required, e.g. 3 done
		// of 5 gives "3/5".
		if (_task.TaskType == "9")
		{
			_taskFulFill = string.Empty;
		}
		else
		{
			_taskFulFill = string.Format("{0}/{1}", _task.GetFulFill(), _task.GetRequireCount());
		}

		if (_checkPrereq != null)
		{
			// The callback's result is used directly as the lock flag, so it must return true to
			// lock the task; with no callback the task is never locked.
			_isLocked = _checkPrereq(_task);
		}
		else
		{
			_isLocked = false;
		}

		// Only type "8" gets "GIVE"; type "9" and every other type get "GO".
		switch (_task.TaskType)
		{
		case "8":
			_goText = "GIVE";
			break;
		case "9":
			_goText = "GO";
			break;
		default:
			_goText = "GO";
			break;
		}

		// Cleared first so an earlier name never survives. A name is set only when the quest's
		// boutique id is above 0, the task uses a boutique filter, the boutique is found, and it
		// differs from the current boutique.
		TargetBoutiqueName = string.Empty;
		if (_task.QuestInfo.BoutiqueId > 0 && _task.TaskInfo.HasBoutiqueFilter)
		{
			Boutique b = GameController.Instance.UserDataService.GetBoutique(_task.QuestInfo.BoutiqueId);
			if (b != null) {
				if (b.BoutiqueId != GameController.Instance.CurrentBoutiqueId) {
					TargetBoutiqueName = b.BoutiqueName;
				}
			}
		}

		UpdateContestRequirement ();

		_showGoText = true;
        UpdateContent = true;
	}

	public void UpdateContestRequirement()
	{
		// Only task types "13" and "14" with some contest variable set reach the lookup; otherwise
		// ContestDetail keeps its earlier value, which starts as an empty string.
		if (_task.TaskType == "13" || _task.TaskType == "14") 
        {
			if (_task.VariableC > 0 || _task.VariableD > 0 || _task.VariableS != "0") {
				string color;
				// The service fills color with the text to show, and its result chooses which of
				// two bracketed tags wraps that text.
				if (GameController.Instance.QuestService.IsFullfillAnyContestDressupTag (_task, out color)) 
				{
                    color = string.Format ("[5da75e]{0}[-]", color);
				}
				else
			  {
                    color = string.Format ("[8d8d8d]{0}[-]", color);
				}
				ContestDetail = color;
			}
		}
	}

	public ICommand SelectTaskCommand
	{
		get
		{
			return _selectTaskCommand ?? (_selectTaskCommand = new MvxCommand(() =>
			{
			    // Both commands call the same callback: false for a plain select, and true for a
			    // gem skip, which also requires the task to allow gem skipping.
			    if (_selectedCB != null && _task != null && !IsLocked)
				{
                    _selectedCB(_task, false);
				}
			}));
		}
	}
	
	public ICommand SkipTaskCommand
	{
		get
		{
			return _skipTaskCommand ?? (_skipTaskCommand = new MvxCommand(() =>
			{
				if (_selectedCB != null && _task != null && _task.CanSkipByGems && !IsLocked)
				{
					_selectedCB(_task, true);
				}
			}));
		}
	}
    public ICommand ShowInfoCommand
    {
        get
        {
            return _showInfoCommand ?? (_showInfoCommand = new MvxCommand(() =>
            {
                int questId = 0;
                string occasionName = string.Empty;
                // The occasion is looked up by VariableZ, and the popup appears only when it has
                // an unlock quest above 0 and a non-empty name; otherwise the command does
                // nothing.
                if (_task != null)
                {
                    questId = this.UserDataService.GetOccasion(_task.VariableZ).UnlockQuestId;
                    occasionName = this.UserDataService.GetOccasion(_task.VariableZ).OccasionName;
                    if (questId > 0 && occasionName != string.Empty)
                    { 
                        ShowAlert(AlertFactory.CreateOccasionLockedByQuestPopup(GameController.Instance.QuestService.GetQuestTitle(questId), occasionName));
                    }
                }
            }));
        }
    }
}
