/*
 * Wraps one Contest for a list entry and works out its stage from server time. The owner calls
 * UpdateInEnter while entries are open and UpdateInVote during voting, which computes the
 * remaining voting time and the round flags. UpdateInResult is called once results arrive and
 * locks the state at Finished. The selection and cheat commands pass this instance to callbacks
 * given at construction. ChangeElement lets an existing entry be reused for another contest by
 * copying state across.
 */
using System;
using UnityEngine;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

public class ContestElementViewModel : BaseViewModel
{
    private Contest _TargetContest;
    public Contest TargetContest
    {
        get
        {
            return _TargetContest;
        }
        set
        {
            this._TargetContest = value;
        }
    }

	public bool IsCheating
	{
		get;
		set;
	}

	public bool IsDisableVoteReward
	{
		get;
		set;
	}

    /// <summary>
    /// Invoked by SelectCommand with this entry; when null, selecting does nothing.
    /// </summary>
    public Action<ContestElementViewModel> CB;
    /// <summary>
    /// Invoked by CheatCommand with this entry and the integer bound as the command parameter.
    /// </summary>
    public Action<ContestElementViewModel, int> CheatCB;

    public bool IsFashionType
    {
        get
        {
            return TargetContest != null && TargetContest.IsFashionContest;
        }
    }
    public bool IsBoutiqueType
    {
        get
        {
            return TargetContest != null && TargetContest.IsBoutiqueContest;
        }
    }
    public bool IsMakeupType
    {
        get
        {
            return TargetContest != null && TargetContest.IsMakeupContest;
        }
    }
    public bool IsDailyType
    {
        get
        {
            return TargetContest != null && TargetContest.IsDailyContest;
        }
    }

    public String Title
    {
        get
        {
            if (TargetContest != null)
            {
                return TargetContest.Title;
            }
            return String.Empty;
        }
    }

    /// <summary>
    /// Returns the same value as TargetContest, null included.
    /// </summary>
    public Contest Contest
    {
        get
        {
            if (TargetContest != null)
            {
                return TargetContest;
            }
            return null;
        }
    }

    private bool _selected = false;
    public bool IsSelected
    {
        get
        {
            return _selected;
        }
        set
        {
            if (_selected != value)
            {
                _selected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }

    private ICommand _selectCommand;
    public ICommand SelectCommand
    {
        get
        {
            if (_selectCommand == null)
            {
                // Built lazily once; CB is read only when the command runs, so a later
                // ChangeElement retargets it without rebuilding the command.
                _selectCommand = new MvxCommand(() =>
                {
                    if (CB != null)
                    {
                        CB(this);
                    }
                });
            }
            return _selectCommand;
        }
    }

    private bool _canEnter = false;
    public bool CanEnter
    {
        get
        {
            return _canEnter;
        }
        set
        {
            if (_canEnter != value)
            {
                _canEnter = value;
                RaisePropertyChanged(() => CanEnter);
            }
        }
    }
    private bool _hasEntered = false;
    public bool HasEntered
    {
        get
        {
            return _hasEntered;
        }
        set
        {
            if (_hasEntered != value)
            {
                _hasEntered = value;
                RaisePropertyChanged(() => HasEntered);
            }
        }
    }

    private ContestTabs _currentTab;
    public ContestTabs CurrentTab
    {
        get
        {
            return _currentTab;
        }
        set
        {
            if (_currentTab != value)
            {
                _currentTab = value;
                RaisePropertyChanged(() => CurrentTab);
            }
        }
    }

    private int _voteRewardAmount;
    public int VoteRewardAmount
    {
        get
        {
            return _voteRewardAmount;
        }
        set
        {
            if (_voteRewardAmount != value)
            {
                _voteRewardAmount = value;
                RaisePropertyChanged(() => VoteRewardAmount);
            }
        }
    }

    /// <summary>
    /// Starts at 0, which is InProcess, the first member of ContestState.
    /// </summary>
    private ContestState _contestState = 0;
    public ContestState ContestNowState
    {
        get
        {
            return _contestState;
        }
        set
        {
            // Assigning the current value raises no notification; once Finished is reached,
            // UpdateInEnter and UpdateInVote callers can no longer move it back.
            if (_contestState != value && _contestState != ContestState.Finished)//never change from finished to other state
            {
                _contestState = value;
                RaisePropertyChanged(() => ContestNowState);
            }
        }
    }

    private bool _InVotingFinalRound = false;
    public bool InVotingFinalRound
    {
        get
        {
            return _InVotingFinalRound;
        }
        set
        {
            if (_InVotingFinalRound != value)
            {
                _InVotingFinalRound = value;
                RaisePropertyChanged(() => InVotingFinalRound);
            }
        }
    }

    private bool _InVotingEarlylRoundd = false;
    public bool InVotingEarlylRound
    {
        get
        {
            return _InVotingEarlylRoundd;
        }
        set
        {
            if (_InVotingEarlylRoundd != value)
            {
                _InVotingEarlylRoundd = value;
                RaisePropertyChanged(() => InVotingEarlylRound);
            }
        }
    }



    /// <summary>
    /// Seconds between contest end and the server time of the first UpdateInVote call; -1 means not
    /// yet captured, and once set the first value is reused by every later call.
    /// </summary>
    private int VotedTime = -1;
    public bool ShowKeyReward = true;
    /// <summary>
    /// Server time strictly between start and end sets InProcess and RemainTime to the seconds
    /// until end; after end sets Voting; before start sets NotStart. A timestamp exactly equal to
    /// start or end matches no branch, so nothing changes. The Voting and NotStart branches leave
    /// RemainTime as it was.
    /// </summary>
    public void UpdateInEnter(int serverTimestamp)
    {
        if (TargetContest != null)
        {
            if (TargetContest.StartTimestamp < serverTimestamp && TargetContest.EndTimestamp > serverTimestamp)
            {
                RemainTime = (int)(TargetContest.EndTimestamp - serverTimestamp);
                if (ContestNowState != ContestState.InProcess)
                {
                    ContestNowState = ContestState.InProcess;
                }
            }
            else if (TargetContest.EndTimestamp < serverTimestamp)
            {
                if (ContestNowState != ContestState.Voting)
                {
                    ContestNowState = ContestState.Voting;
                }
            }
            else if (TargetContest.StartTimestamp > serverTimestamp)
            {
                ContestNowState = ContestState.NotStart;
            }
        }
    }
    /// <summary>
    /// Requires TargetContest to be set. The voting window grows with how late voting was first
    /// observed and shrinks as the average vote count rises, clamped between the minimum and
    /// maximum voting hours.
    /// </summary>
    public void UpdateInVote(int serverTimestamp)
    {
        if (VotedTime < 0)
        {
            VotedTime = serverTimestamp - (int)TargetContest.EndTimestamp;
        }
        // Example: AverageVotedCount 16 gives 51 / 17 = 3, so VotedTime 1000 yields 3000 seconds;
        // with MinVotingHours 2 the clamp below lifts this to 7200.
        float increaseSecs = 51.0f /  (TargetContest.AverageVotedCount + 1) * VotedTime;
        int maxSecs = TargetContest.MaxVotingHours * 3600;
        int minSecs = TargetContest.MinVotingHours * 3600;
        float  voteSecs = Mathf.Min(Mathf.Max(minSecs, increaseSecs), maxSecs);
        // Seconds left until end plus the window, floored at 0; in the example, first observed
        // 1000 seconds after end, this gives 7200 - 1000 = 6200.
        RemainTime = Mathf.Max(0, (TargetContest.EndTimestamp + voteSecs - serverTimestamp));
        // Round flags only apply while Voting; any other state clears both.
        if (ContestNowState == ContestState.Voting)
        {
            InVotingFinalRound = TargetContest.FinalRoundStarted;
            if (!InVotingFinalRound)
            {
                // Early while at least MaxVotingHours minus EarlyRoundHours remain; for example,
                // 24 and 6 give 64800 seconds, so with a full 24-hour window the first six hours
                // count as early.
                InVotingEarlylRound = RemainTime >= (TargetContest.MaxVotingHours - TargetContest.EarlyRoundHours) * 3600;
            }
            else
            {
                InVotingEarlylRound = false;
            }
        }
        else
        {
            InVotingFinalRound = false;
            InVotingEarlylRound = false;
        }
    }
    private bool _canCollect = false;
    public bool CanCollect
    {
        get
        {
            return _canCollect;
        }
    }
    /// <summary>
    /// Stores the collect flag without a change notification, then forces Finished, after which the
    /// state setter ignores further changes.
    /// </summary>
    public void UpdateInResult(bool canCollect)
    {
        _canCollect = canCollect;
        ContestNowState = ContestState.Finished;
    }

    private float _remainTime;
    public float RemainTime
    {
        get
        {
            return _remainTime;
        }
        set
        {
            if (_remainTime != value)
            {
                _remainTime = value;
                RaisePropertyChanged(() => RemainTime);
            }
        }
    }

    public enum ContestState
    {
        InProcess,
        Voting,
        Finished,
        NotStart,
        Enrolling = InProcess,
        Enter = InProcess,
    }

    public enum ContestTabs
    {
        None,
        Enter,
        Vote,
        Result
    }

    public ContestElementViewModel(Contest c, Action<ContestElementViewModel> cb, Action<ContestElementViewModel, int> cheatCB)
    {
        TargetContest = c;
        CB = cb;
        CheatCB = cheatCB;
    }

    public ICommand CheatCommand
    {
        get
        {
            if (_cheatCommand == null)
            {
                _cheatCommand = new MvxCommand<int>((cheatIndex)=>{
                    if(CheatCB != null){
						this.CheatCB(this, cheatIndex);
                    }
                });
            }
            return _cheatCommand;
        }
    }

    private ICommand _cheatCommand;

    /// <summary>
    /// Reuses this instance for another entry's contest by copying its callbacks and display state;
    /// when both wrap the same ContestId nothing is copied. IsCheating, IsDisableVoteReward,
    /// ShowKeyReward and the round flags are left as they were.
    /// </summary>
    public void ChangeElement(ContestElementViewModel cevm)
    {
        if (TargetContest.ContestId == cevm.TargetContest.ContestId)
        {
            return;
        }
        TargetContest = cevm.TargetContest;
        this.CB = cevm.CB;
        this.CheatCB = cevm.CheatCB;
        IsSelected = cevm.IsSelected;
        CanEnter = cevm.CanEnter;
        HasEntered = cevm.HasEntered;
        CurrentTab = cevm.CurrentTab;
        VoteRewardAmount = cevm.VoteRewardAmount;
        _canCollect = cevm.CanCollect;
        RemainTime = cevm.RemainTime;
        VotedTime = cevm.VotedTime;
        // Assigned to the field so the source's state is taken even if this entry was Finished.
        _contestState = cevm.ContestNowState;

        // Raised explicitly so bindings refresh even when the copied values matched the old ones
        // and the setters stayed silent.
        RaisePropertyChanged(() => ContestNowState);
        RaisePropertyChanged(() => IsSelected);
        RaisePropertyChanged(() => Title);
        RaisePropertyChanged(() => Contest);
        RaisePropertyChanged(() => IsFashionType);
        RaisePropertyChanged(() => IsBoutiqueType);
        RaisePropertyChanged(() => IsMakeupType);
        RaisePropertyChanged(() => IsDailyType);
    }

    /// <summary>
    /// Swaps only the contest and callbacks and keeps all other state; the ContestNowState
    /// notification prompts bindings to read it again.
    /// </summary>
    public void ChangeElement(Contest c, Action<ContestElementViewModel> cb, Action<ContestElementViewModel, int> cheatCB)
    {
        TargetContest = c;
        this.CB = cb;
        this.CheatCB = cheatCB;
        RaisePropertyChanged(() => ContestNowState);
        RaisePropertyChanged(() => Title);
        RaisePropertyChanged(() => Contest);
        RaisePropertyChanged(() => IsFashionType);
        RaisePropertyChanged(() => IsBoutiqueType);
        RaisePropertyChanged(() => IsMakeupType);
        RaisePropertyChanged(() => IsDailyType);
    }
}
