/*
 * Builds an offline sales report. Init lists the coins each boutique earned while the user was
 * away, sums them, and lays out a seven-day earnings graph with today in the last slot. It also
 * records two crown slot indices for highlighted days. Collecting submits one day's earnings as a
 * high score and then closes. Closing through DoClose collects all offline boutique coins, and
 * disposal notifies the requester.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using SellaZo;
using SellaZo.Models.DB;
using SellaZo.Services;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class ReturningSalesReportPanelViewModel : BaseViewModel 
{
	public ReturningSalesReportPanelViewModel(UserDataService userDataService)
	{
		this.UserDataService = userDataService;
	}

    public ObservableCollection<BoutiqueIncomeElementViewModel> BoutiqueIncomeList {
        get { return _boutiqueIncomeList; }
        set { _boutiqueIncomeList = value; RaisePropertyChanged(() => BoutiqueIncomeList); }
    }
    private ObservableCollection<BoutiqueIncomeElementViewModel> _boutiqueIncomeList;

	public string[] GraphTags {
		get{ return _graphTags; }
	}
	public int[] GraphValues {
		get{ return _graphValues; }
	}

    public int SilverCrown {
        get { return _silverCrown; }
        set { _silverCrown = value; RaisePropertyChanged(() => SilverCrown); }
    }
    /// <summary>
    /// The value -99 means no crown slot. Both crown indices keep it unless Init finds a matching
    /// day offset.
    /// </summary>
    private int _silverCrown = -99;
    private int[] _graphValues = new int[7];
    private string[] _graphTags = new string[7];


    public int GoldCrown {
        get { return _goldCrown; }
        set { _goldCrown = value; RaisePropertyChanged(() => GoldCrown); }
    }
    private int _goldCrown = -99;
    
    public int EarnedSinceOffline {
    	get {return _earnedSinceOffline;}
    	set { _earnedSinceOffline = value; RaisePropertyChanged(() => EarnedSinceOffline); }
    }
    private int _earnedSinceOffline;
    
    public int BestSales {
    	get {return _BestSales;}
    	set { _BestSales = value; RaisePropertyChanged(() => BestSales); }
    }
    private int _BestSales;
    
    /// <summary>
    /// These three are filled by GetLast7DaysEarn in Init. CollectIncomeCommand later submits
    /// beatWeeklyAmount as the high score.
    /// </summary>
    bool beatHistoryNewDay;
    
    bool beatMonthlyNewDay;
    
    int beatWeeklyAmount;
	public void Init(){
		GameController.Instance.LogWarning("SalesRreport");

        BestSales = UserConfigService.Instance.GetInt(UserConfigKey.user_sell_earn_monthly_max);
        // Boutiques are listed in unlock-level order. One that is unavailable and earned nothing
        // is skipped, while an unavailable one with coins still appears. The last argument flags
        // boutiques above the user's level.
        Boutique[] boutiques = UserDataService.BoutiqueList.OrderBy (x => x.UnlockLevel).ToArray ();
        Dictionary<int, int> boutiqueCoins = GameController.Instance.FurnitureService.OfflineSellBoutiqueCoins;
        BoutiqueIncomeList = new ObservableCollection<BoutiqueIncomeElementViewModel>();
        foreach (Boutique bq in boutiques) {
            var point = 0;
            if (boutiqueCoins.ContainsKey(bq.BoutiqueId)) {
                point = boutiqueCoins[bq.BoutiqueId];
            }
            if (GameController.Instance.IsBoutiqueAvailable (bq) == false && point == 0) {
                continue;
            }
			BoutiqueIncomeList.Add (new BoutiqueIncomeElementViewModel (this, bq, point, UserDataService.UserData.UserLevel < bq.UnlockLevel));
        };

        int total = 0;
        // The total counts every boutique in the dictionary, including ones skipped from the list
        // above.
        foreach (KeyValuePair<int, int> pair in boutiqueCoins) {
            total += pair.Value;
        }
        EarnedSinceOffline = total;

		int elapsedSinceReturn;
        int todayExtraIndex;
        int weeklyAmount;

		Dictionary<int, int> earnsLast7Days = GameController.Instance.FurnitureService.GetLast7DaysEarn(total, out elapsedSinceReturn, out todayExtraIndex, out beatMonthlyNewDay, out weeklyAmount, out beatHistoryNewDay);
		// The returned dictionary is keyed by day offset, and this takes the earnings at offset
		// elapsedSinceReturn.
		beatWeeklyAmount = earnsLast7Days[elapsedSinceReturn];
		
		DateTime dateOffline = DateTime.Now;
        // Maps day offset j (0 down to -6) to slot i (6 down to 0), so j = -2 fills slot 4. Days
        // missing from the dictionary leave their value at 0 and their tag null. Today's slot also
        // adds the uncollected offline total.
        for (int i = 6, j = 0; j >= -6; --i, --j) {
            if (earnsLast7Days.ContainsKey(j)) {
                GraphValues[i] = earnsLast7Days[j];
                if (j == 0) {
                    GraphTags[i] = "Today";
                    GraphValues[i] += total;
                }
                else {
                    GraphTags[i] = dateOffline.ToString("ddd");
                }
            }
            // Adding six days lands on the weekday one day earlier. So the tag for j = -1 names
            // yesterday's weekday, for example Wed when today is Thu.
            dateOffline = dateOffline.AddDays(6);

			// The values -30 and -99 mean no match. Otherwise the crown goes on the slot whose
			// offset matches; for example, todayExtraIndex -3 gives GoldCrown 3.
			if (todayExtraIndex != -30 && todayExtraIndex == j) {
                GoldCrown = i;
            }
			if (elapsedSinceReturn!= -99 && elapsedSinceReturn == j) {
                SilverCrown = i;
            }
        }

        OmgGoogleAnalyticsService.Instance.LogScreen("SalesReport");
    }

    private ICommand _collectIncomeCommand;
	public ICommand CollectIncomeCommand
	{
		get { 
            return this._collectIncomeCommand = this._collectIncomeCommand ?? 
					new MvxCommand(_collectIncome);
		}
	}

    private void _collectIncome()
    {
        GameController.Instance.OmgGooglePlayGameServices.SubmitDailySalesHighScores(beatWeeklyAmount);
        DoClose();
    }

    protected override bool DoClose()
    {
        // The screen closes first, then all offline boutique coins are collected, whichever path
        // reached DoClose.
        bool result = base.DoClose();
        GameController.Instance.FurnitureService.CollectAllOfflineSellBoutiqueCoins();
        return result;
    }

    protected override void Dispose(bool disposing)
    {
        // Hands a null result to the requesting view model's callback when disposed.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
