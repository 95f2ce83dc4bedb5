/*
 * Shows the first entry of ContestService's result-popup queue and lets the player collect its
 * reward. Init reads the head of ContestResultPopupDataQueue without removing it, and DoClose
 * removes that head. Each shown result therefore leaves the queue only when the panel closes.
 * CollectReward closes the panel and, for a contest not yet rewarded, asks the service for the
 * reward.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using System.Windows.Input;
using SellaZo.Models;
using SellaZo.Services.Stats;
using SellaZo.Models.DB;
using UnityEngine;

public class ContestResultPanelViewModel : BaseViewModel
{
    /// <summary>
    /// Null when the queue was empty at Init; CollectReward then only closes the panel.
    /// </summary>
    private ContestService.ResultPopupData _ContestData = null;
    private ICommand _collectRewardCommand;
    /// <summary>
    /// Set on the first CollectReward call and never cleared, so any later call returns at once.
    /// </summary>
    private bool isCollecting = false;
    public ContestResultPanelViewModel(UserDataService userDataService)
    {
        this.UserDataService = userDataService;
    }
    private string _RewardItemTextureName = string.Empty;

    public ContestService.ResultPopupData ContestData { get { return _ContestData; } }
    public string RewardItemTextureName
    {
        get { return _RewardItemTextureName; }
        set
        {
            if (_RewardItemTextureName != value)
            {
                _RewardItemTextureName = value;
                RaisePropertyChanged(() => RewardItemTextureName);
            }
        }
    }

    public void Init()
    {
        if (GameController.Instance.ContestService.ContestResultPopupDataQueue.Count > 0)
        {
            _ContestData = GameController.Instance.ContestService.ContestResultPopupDataQueue[0];
            // The thumbnail is exposed only when the reward item is present in the bundle data;
            // otherwise the name is null. Before Init, or with an empty queue, it stays an empty
            // string.
            if (GameController.Instance.OmgBundleUpdateService.IsItemExist(_ContestData.RewardItem))
            {
                RewardItemTextureName = ContestData.RewardItem.Thumbnail;
            }
            else
            {
                RewardItemTextureName = null;
            }
        }
        OmgGoogleAnalyticsService.Instance.LogScreen("ContestResultPopup");
    }

    public ICommand CollectRewardCommand
    {
        get
        {
            return _collectRewardCommand ?? (_collectRewardCommand = new MvxCommand(CollectReward));
        }
    }

    private void CollectReward()
    {
        if (isCollecting)
            return;
        isCollecting = true;
        if (ContestData != null)
        {
            var userContest = GameController.Instance.ContestService.GetUserContest(ContestData.Contest.ContestId);
            // The reward is requested only when the user contest exists and its Rewarded field is
            // 0; every other case just closes.
            if (userContest != null && userContest.Rewarded == 0)
            {
                GameController.Instance.SoundService.PlaySoundEffect("CollectMoney", false);
                if (ContestData.IsItemRewarded)
                {
                    DoClose();
                }
                else
                {
                    DoClose();
                }
                // Runs after DoClose has already removed the queue head; the callback only logs
                // the outcome.
                GameController.Instance.ContestService.GetReward(ContestData.Contest, (success, code) =>
                {
                    Debug.Log("Contest " + ContestData.Contest.ContestId + " GetReward Success: " + success);
                });
            }
            else
            {
                DoClose();
            }
        }
        else
        {
            DoClose();
        }
    }

    protected override bool DoClose()
    {
        // Guarded because the queue may already be empty when this runs.
        if (GameController.Instance.ContestService.ContestResultPopupDataQueue.Count > 0)
        {
            GameController.Instance.ContestService.ContestResultPopupDataQueue.RemoveAt(0);
        }
        return base.DoClose();
    }

    protected override void Dispose(bool disposing)
    {
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            // Tells the requester that the popup ended, with no result value.
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
