/*
 * Drives a contest requirement indicator from ContestRequirementUpdateMessage events. Each message
 * may set or clear the active contest. The handler then recounts the requirement service's current
 * requirements into a status text and tick, recomputes visibility, and plays a progress or
 * completion sound when the met count rises. Visibility needs an active contest id above zero and
 * an indicator position that matches the contest kind the requirement service reports. The details
 * command opens the requirement panel and passes its result to Callback.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using EvdaFen.Threading;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using System.Linq;
using UnityEngine;

public class ContestIndicatorViewModel : BaseViewModel
{
	public  ContestIndicatorPosition ContestIndicatorType;
	private string _texture = string.Empty;

	public string Texture
	{
		get
		{
			return _texture;
		}
		set
		{
			_texture = value;
			RaisePropertyChanged(() => Texture);
		}
	}


	private MvxSubscriptionToken _updateStatusToken;
	
	private bool _isShow;
	//Whether to show the indicator.
	public bool IsShow
	{
		get
		{
			return _isShow;
		}
		set
		{
			_isShow = value;
			RaisePropertyChanged(() => IsShow);
		}
	}

	private bool _showTick;
	//Whether to show the tick of accomplish
	public bool ShowTick
	{
		get
		{
			return _showTick;
		}
		set
		{
			_showTick = value;
			RaisePropertyChanged(() => ShowTick);
		}
	}

	private bool _isShowDetails;
	//Whether to show the details of the requirements pop-up
	public bool IsShowDetails
	{
		get
		{
			return _isShowDetails;
		}
		set
		{
			_isShowDetails = value;
			RaisePropertyChanged(() => IsShowDetails);
		}
	}

	public int ActiveContestId
	{
		get;
		protected set;
	}

	public Action<object> Callback
	{
		get;
		set;
	}

	public ContestIndicatorViewModel(UserDataService userDataService, ContestIndicatorPosition type)
	{
		ContestIndicatorType = type;
		this.UserDataService = userDataService;
		// Subscribes as soon as it is constructed, so updates are handled before Init is called.
		this.Subscribe<ContestRequirementUpdateMessage>(OnContestRequirementUpdated);
	}

	private ICommand _showContestDetailsCommand;
	public ICommand ShowContestDetailsCommand
	{
		get
		{
			if (_showContestDetailsCommand == null)
			{
				_showContestDetailsCommand = new MvxCommand(_showRequirementPanel);
			}
			return _showContestDetailsCommand;
		}
	}

	/// <summary>
	/// True while the requirement panel opened here is showing; cleared in the panel's close
	/// callback.
	/// </summary>
	public bool ShowingRequirementPanel = false;

	private void _showRequirementPanel()
	{
        ShowingRequirementPanel = true;
		GameController.Instance.MainMenuViewModel.OrderViewModel.HideCloseUpAsset();
		// Flips the flag instead of setting it, so each opening produces a change whatever its
		// previous value.
		GameController.Instance.StatusBarViewModel.UpdateIndicatorPosition = !GameController.Instance.StatusBarViewModel.UpdateIndicatorPosition;
		var p = new ContestRequirementPanelViewModel.Parameters();
		p.Type = ContestIndicatorType;
		// The close callback clears the flag before forwarding the result; exceptions from
		// Callback are logged and not rethrown.
		ShowViewModel<ContestRequirementPanelViewModel>(p, null, (t) =>        
        { 
            try
            {
                ShowingRequirementPanel = false;
                if (this.Callback != null)
                    Callback(t);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        });
	}

	protected override bool DoClose()
	{
		return base.DoClose();
	}

	public void Init() { }

	/// <summary>
	/// Unlike OnCanShowChanged, this ignores the status bar's permission and uses only the contest
	/// id and the tab.
	/// </summary>
	public void Refresh()
	{
        IsShow = ((ActiveContestId > 0) && _isCorrectTab());
	}

	private string _statusMessage;
	public string StatusMessage
	{
		get { return _statusMessage; }
		set
		{
			_statusMessage = value;
			RaisePropertyChanged(() => StatusMessage);
		}
	}

	/************************ Event Handling ***************************/

	public void OnContestRequirementUpdated(ContestRequirementUpdateMessage message)
	{
        // Only the set and remove cases change state; every other update type falls through to the
        // recount below.
        switch (message.UpdateType)
		{
		case ContestRequirementUpdateMessage.UpdateTypeEnum.SetActiveContest:
			_setActiveContest(message.ContestId);
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.RemoveActiveContest:
			_removeActiveContest();
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.OnWallChanged:
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.OnFloorChanged:
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.OnFurnitureChanged:
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.OnStaffChanged:
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.OnMannequinChanged:
			break;
		case ContestRequirementUpdateMessage.UpdateTypeEnum.OnStockChanged:
			break;
		default:
			break;
		}

		// Text and tick are recounted before the sound check; both read the service's current
		// requirements at call time.
		RefreshStatusMessage();
		Refresh();
		_checkFullfillment();
	}

    /// <summary>
    /// Met count seen at the last check, so sounds play only when it rises.
    /// </summary>
    private int _lastFullfill = 0;

    /// <summary>
    /// Example: with 3 requirements and 1 met before, 2 met plays QuestProgress and 3 met plays
    /// QuestComplete. A drop, say to 1, plays nothing but lowers the baseline, so meeting the
    /// second requirement again sounds again.
    /// </summary>
    private void _checkFullfillment()
    {
        if (GameController.Instance.ContestRequirementService.CurrentContestRequirements != null)
		{
            var total = GameController.Instance.ContestRequirementService.CurrentContestRequirements.Count();
            var currentFullfill = GameController.Instance.ContestRequirementService.CurrentContestRequirements.Count(x => x.IsMetRequirement);

            var log = "";
            log += "ActiveContestId: " + ActiveContestId + "\n";
            log += "totalReq: " + total + "\n";
            log += "currentFullfill: " + currentFullfill + "\n";
            log += "_lastFullfill: " + _lastFullfill + "\n";

            // With no requirements it returns before updating the baseline.
            if (total == 0)
            {
                return;
            }

            if (currentFullfill > _lastFullfill)
            {
                if (currentFullfill >= total)
                {
					GameController.Instance.SoundService.PlaySoundEffect("QuestComplete", false);
                }
                else
                {
					GameController.Instance.SoundService.PlaySoundEffect("QuestProgress", false);
                }
            }

            _lastFullfill = currentFullfill;
		}
	}

    /// <summary>
    /// Unknown ids are ignored and the previous active contest stays. Otherwise it records the id
    /// and moodboard icon, sets the stop time, and refreshes text and sounds. The message handler
    /// then runs both again, which plays nothing twice because the baseline has already moved.
    /// </summary>
    protected void _setActiveContest(int contestId)
    {
        Contest contest = UserDataService.GetContest(contestId);
        if (contest != null)
        {
			ActiveContestId = contestId;
			Texture = contest.MoodboardIconPath;
            
			if (UserDataService.UserData.IsCheating)
			{
                // When the user data is flagged as cheating, the stop time is set 100000 seconds
                // ahead instead of using the contest's remaining entry time.
                _stopGameTime = UserDataService.GameTime + 100000;
			}
			else
			{
                _stopGameTime = UserDataService.GameTime + GameController.Instance.ContestService.GetContestEnterRemainingTimeSecs(contest);
			}
			RefreshStatusMessage();
			_checkFullfillment();
        }
    }

	protected void _removeActiveContest()
	{
		// A zero id hides the indicator on the next Refresh and makes RefreshStatusMessage return
		// early.
		ActiveContestId = 0;
	}

	/// <summary>
	/// Counts met requirements into text such as "2 of 3" and shows the tick only when all are met.
	/// With no active contest, text and tick keep their old values; with no requirement list, the
	/// tick is cleared but the text is kept.
	/// </summary>
	public void RefreshStatusMessage()
	{
		if (ActiveContestId == 0)
		{
			return;
		}

		ShowTick = false;

		var requirements = GameController.Instance.ContestRequirementService.CurrentContestRequirements;

		if (requirements == null)
		{
			return;
		}

		int total = 0;
		int fulfilled = 0;
		foreach (var r in requirements)
		{
			total = total + 1;
			if (r.IsMetRequirement)
			{
				fulfilled = fulfilled + 1;
			}
		}
		if (total == 0)
		{
			// An empty list shows "view" instead of "0 of 0", with no tick.
			StatusMessage = "view";
		}
		else
		{
			StatusMessage = string.Format("{0} of {1}", fulfilled, total);
			if (fulfilled >= total)
			{
				ShowTick = true;
			}
		}
	}

	/// <summary>
	/// Trigger from StatusBarViewModel to notify visibility's changed
	/// </summary>
	/// <param name="canShow">If set to <c>true</c> can show.</param>
	public void OnCanShowChanged(bool canShow)
	{
        IsShow = (canShow && (ActiveContestId > 0) && _isCorrectTab());
	}

	/// <summary>
	/// Picks the Boutique position when the requirement service reports a boutique contest and
	/// Dressup otherwise, so of two indicators at those positions only one passes.
	/// </summary>
	private bool _isCorrectTab()
	{
        if (GameController.Instance.ContestRequirementService.IsBoutiqueContest)
            return this.ContestIndicatorType == ContestIndicatorPosition.Boutique;
        else
            return this.ContestIndicatorType == ContestIndicatorPosition.Dressup;
	}

    private bool _createdCountDown = false;
    private float _stopGameTime = 0;

	/// <summary>
	/// Coroutine that wakes every second while a contest is active; _createdCountDown is true for
	/// as long as it runs.
	/// </summary>
	private IEnumerator CheckProcessCountDown()
	{
        _createdCountDown = true;
        while (ActiveContestId > 0)
        {
            if (UserDataService.GameTime > _stopGameTime)
            {
            }

            yield return new ContinueAfterSeconds(1);
        }

        _createdCountDown = false;
	}

	/// <summary>
	/// Also invokes the requester's callback with null before base disposal.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		Unsubscribe(_updateStatusToken);
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
		base.Dispose(disposing);
	}
}
