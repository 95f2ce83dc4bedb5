/*
 * Shows the first pending contest-winner result from the contest service's queue. When the panel
 * closes, it pays a fixed coin reward, stamps the contest with the current game time, sets the
 * daily shown flags, removes the entry from the queue and logs the coin income. Init must run
 * first so that the result data is set. If the queue is empty, Init closes straight away and
 * nothing is paid. Dispose hands null to the requester's callback.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;

public class ContestWinnerPanelViewModel : BaseViewModel
{
    /// <summary>
    /// Peeked from the queue in Init, not removed. It stays null when the queue was empty, and then
    /// DoClose skips the reward.
    /// </summary>
    ContestService.ResultPopupData _ContestData;

    public ContestWinnerPanelViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
    }

    public ContestService.ResultPopupData ContestData
    {
        get { return _ContestData; }
    }

    public void Init()
    {
        if (GameController.Instance.ContestService.ContestWinneropupDataQueue.Count > 0)
        {
            // Reads index 0 without removing it. Removal happens in DoClose, after the reward is
            // paid.
            _ContestData = GameController.Instance.ContestService.ContestWinneropupDataQueue[0];
        }
        else
        {
            DoClose();
        }

		OmgGoogleAnalyticsService.Instance.LogScreen("ContestWinnerPopup");
    }

    protected override bool DoClose()
    {
        if (_ContestData != null)
        {

            // One variable feeds EarnCoin and both log calls, so the granted and logged amounts
            // always match.
            int reward = 200;
            UserDataService.EarnCoin(reward, TransactionPlace.CONTEST_WINNER);
            GameController.Instance.SoundService.PlaySoundEffect("CollectMoney");
            // Game time is truncated to int when it is recorded on the contest.
            ContestData.Contest.FirstViewGameTime = (int)UserDataService.UserData.GameTime;

            if (ContestData.Contest.IsBoutiqueContest)
            {
                ContestService.BoutiqueContestShownToday = true;
            }

            // Fashion, makeup and daily contests all share the fashion shown-today flag.
            if (ContestData.Contest.IsFashionContest || ContestData.Contest.IsMakeupContest || ContestData.Contest.IsDailyContest)
            {
                ContestService.FashionContestShownToday = true;
            }

	        // The Count guard keeps RemoveAt(0) from running on an empty queue.
	        if(GameController.Instance.ContestService.ContestWinneropupDataQueue.Count > 0)
	            GameController.Instance.ContestService.ContestWinneropupDataQueue.RemoveAt(0);

			Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.see_winner_bonus, StatisticsService.TransactionSubSubType.none, reward, 0, String.Empty, 0, String.Empty);
			OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("SeeWinnerBonus", UserDataService.UserData.UserLevel, reward);
        }

        return base.DoClose();
    }
    protected override void Dispose(bool disposing)
    {
        // The requester's callback gets null, whether or not a reward was paid.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }

        base.Dispose(disposing);
    }
}
