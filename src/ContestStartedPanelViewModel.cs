/*
 * Presents the newest contest the player can enter, with its reward figures, remaining time and
 * moodboard image, and lets the player go to it. Init takes ContestService.NewestEnterableContest
 * and fills the bindable properties, while the reward getters read straight through to Contest.
 * GoContest only records the choice and closes. Dispose reports that choice to the requester and,
 * when it was made, switches to the contest state after the base disposal.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using System.Windows.Input;
using SellaZo.Models;
using SellaZo.Services.Stats;
using SellaZo.Models.DB;
using UnityEngine;

public class ContestStartedPanelViewModel : BaseViewModel
{

    #region Construstor
    public ContestStartedPanelViewModel(UserDataService userDataService)
    {
        this.UserDataService = userDataService;
    }
    #endregion //Construstor

    #region Fields
    private string _ContestImageTextureName = string.Empty;

    private string _ComingContestImageTextureName1 = string.Empty;
    private string _ComingContestImageTextureName2 = string.Empty;
    private string _ComingContestImageTextureName3 = string.Empty;

    private float _remainTime;
    private float _remainTime1;
    private float _remainTime2;
    private float _remainTime3;

    #endregion //Fields

    #region Properties

    /// <summary>
    /// Init sets this, using an empty Contest when none is enterable, so after Init the null checks
    /// in the getters below are not hit.
    /// </summary>
    public Contest Contest;
    public Contest ComingContest1;
    public Contest ComingContest2;
    public Contest ComingContest3;
    public string ContestImageTextureName
    {
        get { return _ContestImageTextureName; }
        set
        {
            if (_ContestImageTextureName != value)
            {
                _ContestImageTextureName = value;
                RaisePropertyChanged(() => ContestImageTextureName);
            }
        }
    }
    public string ComingContestImageTextureName1
    {
        get { return _ComingContestImageTextureName1; }
        set
        {
            if (_ComingContestImageTextureName1 != value)
            {
                _ComingContestImageTextureName1 = value;
                RaisePropertyChanged(() => ComingContestImageTextureName1);
            }
        }
    }
    public string ComingContestImageTextureName2
    {
        get { return _ComingContestImageTextureName2; }
        set
        {
            if (_ComingContestImageTextureName2 != value)
            {
                _ComingContestImageTextureName2 = value;
                RaisePropertyChanged(() => ComingContestImageTextureName2);
            }
        }
    }
    public string ComingContestImageTextureName3
    {
        get { return _ComingContestImageTextureName3; }
        set
        {
            if (_ComingContestImageTextureName3 != value)
            {
                _ComingContestImageTextureName3 = value;
                RaisePropertyChanged(() => ComingContestImageTextureName3);
            }
        }
    }

    /// <summary>
    /// Holds the contest end timestamp minus server time, set once in Init.
    /// </summary>
    public float RemainTime
    {
        get { return _remainTime; }
        set
        {
            // Skips the change notice when the value is unchanged; the other setters in this class
            // follow the same rule.
            if (_remainTime == value)
            {
                return;
            }
            _remainTime = value;
            RaisePropertyChanged(() => RemainTime);
        }
    }
    public float RemainTime1
    {
        get { return _remainTime1; }
        set
        {
            if (_remainTime1 == value)
            {
                return;
            }
            _remainTime1 = value;
            RaisePropertyChanged(() => RemainTime1);
        }
    }

    public float RemainTime2
    {
        get { return _remainTime2; }
        set
        {
            if (_remainTime2 == value)
            {
                return;
            }
            _remainTime2 = value;
            RaisePropertyChanged(() => RemainTime2);
        }
    }
    public float RemainTime3
    {
        get { return _remainTime3; }
        set
        {
            if (_remainTime3 == value)
            {
                return;
            }
            _remainTime3 = value;
            RaisePropertyChanged(() => RemainTime3);
        }
    }

    public string RewardParticipantType
    {
        get
        {
            return Contest == null ? string.Empty : Contest.RewardParticipantType;
        }
    }
    /// <summary>
    /// Passes the contest's RewardParticipantValue through
    /// ContestService.GetParticipantRewardBasedOnLevel on every read, so the result can differ from
    /// the stored value.
    /// </summary>
    public int RewardParticipantValue
    {
        get
        {
            return Contest == null ? 0 : GameController.Instance.ContestService.GetParticipantRewardBasedOnLevel(Contest.RewardParticipantValue);
        }
    }
    public string RewardGoodType
    {
        get
        {
            if (Contest != null)
                return Contest.RewardGoodType;

            return string.Empty;
        }
    }
    public int RewardGoodValue
    {
        get
        {
            return Contest == null ? 0 : Contest.RewardGoodValue;
        }
    }


    public int ReqKey
    {
        get
        {
            return Contest == null ? 0 : Contest.ReqKey;
        }
    }
    public int BasePercentage
    {
        get
        {
            return Contest == null ? 0 : Contest.BasePercent;
        }
    }

    public int GoodPercentage
    {
        get
        {
            return Contest == null ? 0 : Contest.GoodResultPercent;
        }
    }
    public int GreatPercentage
    {
        get
        {
            return Contest == null ? 0 : Contest.GreatResultPercent;
        }
    }
    /// <summary>
    /// Like TopMid, TopHigh and the three Gems getters, this returns the contest's tier field, or 0
    /// without a contest.
    /// </summary>
    public int TopLow
    {
        get
        {
            return Contest == null ? 0 : Contest.TopLowValue;
        }
    }
    public int TopMid
    {
        get
        {
            return Contest == null ? 0 : Contest.TopMidValue;
        }
    }
    public int TopHigh
    {
        get
        {
            return Contest == null ? 0 : Contest.TopHighValue;
        }
    }

    public int TopLowGems
    {
        get
        {
            return Contest == null ? 0 : Contest.TopLowGems;
        }
    }

    public int TopMidGems
    {
        get
        {
            return Contest == null ? 0 : Contest.TopMidGems;
        }
    }

    public int TopHighGems
    {
        get
        {
            return Contest == null ? 0 : Contest.TopHighGems;
        }
    }

    public string RewardItemName
    {
        get
        {
            return Contest == null ? null : Contest.RewardItemName;
        }
    }

    private string _rewardGreatTextureName;

    public string RewardGreatTextureName
    {
        get
        {
            return _rewardGreatTextureName;
        }
        set
        {
            if (_rewardGreatTextureName == value)
            {
                return;
            }
            _rewardGreatTextureName = value;
            RaisePropertyChanged(() => RewardGreatTextureName);
        }
    }

    private bool _showRewardGreatTextureHidden;

    /// <summary>
    /// True only when the great reward is an item that exists but is missing from the bundle data;
    /// Init sets it to false first.
    /// </summary>
    public bool ShowRewardGreatTextureHidden
    {
        get
        {
            return _showRewardGreatTextureHidden;
        }
        set
        {
            if (_showRewardGreatTextureHidden == value)
            {
                return;
            }
            _showRewardGreatTextureHidden = value;
            RaisePropertyChanged(() => ShowRewardGreatTextureHidden);
        }
    }

    #endregion //properties

    #region View Communication

    public void Init()
    {
        int serverTime = GameController.Instance.ContestService.ServerTime;
        Contest contest = GameController.Instance.ContestService.NewestEnterableContest;
        if (contest != null)
        {
            Contest = contest;

            // Example: EndTimestamp 5000 and ServerTime 4880 give 120. A contest already past its
            // end gives a negative value, and nothing clamps it.
            RemainTime = Contest.EndTimestamp - serverTime;

            // Both values are reset before the checks, so a great reward that is not an item
            // leaves no image and the hidden flag off.
            ShowRewardGreatTextureHidden = false;
            RewardGreatTextureName = null;
            if (Contest.RewardGreatType == "item")
            {
                // RewardGreatValue is read as an item id only when RewardGreatType is "item"; an
                // id with no matching item leaves both fields as reset.
                var item = UserDataService.GetItem(Contest.RewardGreatValue);
                if (item != null)
                {
                    if (GameController.Instance.OmgBundleUpdateService.IsItemExist(item))
                    {
                        RewardGreatTextureName = item.Thumbnail;
                    }
                    else
                    {
                        RewardGreatTextureName = null;
                        ShowRewardGreatTextureHidden = true;
                    }
                }
            }
            // Counts a view in the user stats and records the game time of first view, but only
            // while Contest.IsViewed is false.
            if (!Contest.IsViewed)
            {
                UserDataService.UserStatLogger.TotalShowsViewed += 1;
                // GameTime is cast to int, which drops any fraction.
                Contest.FirstViewGameTime = (int)UserDataService.UserData.GameTime;
            }

            ContestImageTextureName = Contest.MoodboardPath;
        }
        else
        {
            // Leaves Contest non-null when nothing is enterable; the texture names, remaining time
            // and great-reward fields then keep their initial values.
            Contest = new Contest();
        }
        OmgGoogleAnalyticsService.Instance.LogScreen("ContestStartedPopup");
    }

    #endregion


    #region Commands
    ICommand _goContestCommand;
    public ICommand GoContestCommand
    {
        get
        {
            return _goContestCommand ?? (_goContestCommand = new MvxCommand(GoContest));
        }
    }
    #endregion //Commands

    #region Protected and Private Methods

    /// <summary>
    /// Set by GoContest and read in Dispose; it stays false when the popup closes any other way.
    /// </summary>
    private bool IsGoContest = false;
    private void GoContest()
    {
        IsGoContest = true;
        DoClose();
    }

    // if user destroys the popup by any chance, dispose is called.
    protected override void Dispose(bool disposing)
    {
        // The requester learns whether the player chose to go to the contest before the state
        // change below starts.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(IsGoContest);
        }
        base.Dispose(disposing);
        // The state change runs only after base disposal and uses the ContestId of the contest
        // Init chose.
        if (IsGoContest)
        {
            StateService.Instance.GoToContestState(Contest.ContestId, false);
        }
    }

    #endregion //methods
}
