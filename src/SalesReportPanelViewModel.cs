/*
 * Builds a sales report panel from saved boutique income and the last seven days of earnings. Init
 * must run first: it fills the per-boutique list, the offline total, the seven-slot graph arrays
 * and the crown positions, and stores the amount that the collect command later submits as a
 * score. Closing through the command or disposing the panel ends with Dispose, which passes null
 * to the requester's callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models;
using SellaZo.Models.DB;
using SellaZo.Services;

public class SalesReportPanelViewModel : BaseViewModel
{
    private ObservableCollection<BoutiqueIncomeElementViewModel> _boutiqueIncomeList;
    
    public SalesReportPanelViewModel(UserDataService userDataService)
    {
        this.UserDataService = userDataService;
    }

    public ObservableCollection<BoutiqueIncomeElementViewModel> BoutiqueIncomeList
    {
        get { return _boutiqueIncomeList; }
        set
        {
            _boutiqueIncomeList = value;
            this.RaisePropertyChanged(() => BoutiqueIncomeList);
        }
    }

    /// <summary>
    /// Fixed at seven slots, one per day. Init writes into the array in place and raises no change
    /// notification for it.
    /// </summary>
    private string[] _graphTags = new string[7];
    public string[] GraphTags
    {
        get
        {
            return _graphTags;
        }
    }
    private int[] _graphValues = new int[7];
    public int[] GraphValues
    {
        get
        {
            return _graphValues;
        }
    }
    /// <summary>
    /// Holds the graph slot for the silver crown, or stays -99 if no slot matches.
    /// </summary>
    private int _silverCrown = -99;
    public int SilverCrown
    {
        get { return _silverCrown; }
        set
        {
            _silverCrown = value;
            this.RaisePropertyChanged(() => SilverCrown);
        }
    }

    private int _goldCrown = -99;
    public int GoldCrown
    {
        get { return _goldCrown; }
        set
        {
            _goldCrown = value;
            this.RaisePropertyChanged(() => GoldCrown);
        }
    }

    private int _earnedSinceOffline;
    public int EarnedSinceOffline
    {
        get { return _earnedSinceOffline; }
        set
        {
            _earnedSinceOffline = value;
            this.RaisePropertyChanged(() => EarnedSinceOffline);
        }
    }

    int _BestSales;
    public int BestSales
    {
        get { return _BestSales; }
        set { _BestSales = value; this.RaisePropertyChanged(() => BestSales); }
    }

	bool beatHistoryNewDay;
	bool beatMonthlyNewDay;
    int beatWeeklyAmount;
    public void Init() {
        BestSales = UserConfigService.Instance.GetInt(UserConfigKey.user_sell_earn_monthly_max);
        // Sorting by UnlockLevel puts the list rows in unlock order.
        Boutique[] boutiqueArray = UserDataService.BoutiqueList.OrderBy(x => x.UnlockLevel).ToArray();
        Dictionary<int, int> boutiqueIncome = GameController.Instance.FurnitureService.GetBoutiqueIncome(DateTime.Now);

        BoutiqueIncomeList = new ObservableCollection<BoutiqueIncomeElementViewModel>();

        foreach (Boutique boutique in boutiqueArray)
        {
            int income = 0;

            if (boutiqueIncome.ContainsKey(boutique.BoutiqueId))
            {
                income = boutiqueIncome[boutique.BoutiqueId];
            }

            // A boutique that is not available still gets a row when it earned something, so the
            // income it produced stays visible.
            if (!GameController.Instance.IsBoutiqueAvailable(boutique) && income == 0)
            {
                continue;
            }

            BoutiqueIncomeList.Add(new BoutiqueIncomeElementViewModel(
                this,
                boutique,
                income,
                UserDataService.UserData.UserLevel < boutique.UnlockLevel));
        }
        // calculate total from boutiqueIncome
        int latestEarn = 0;
        // This sums every entry in the income dictionary, including boutiques skipped from the
        // list above.
        foreach (KeyValuePair<int, int> pair in boutiqueIncome) {
            latestEarn += pair.Value;
        }
        EarnedSinceOffline = latestEarn;
        int summerAgoPosition=0;
        int monthAgoMax=0;
        int historyPosition=0;
        Dictionary<int, int> last7DaysEarn = GameController.Instance.FurnitureService.GetLast7DaysEarn(latestEarn,
            out summerAgoPosition, out monthAgoMax, out beatMonthlyNewDay, out historyPosition, out beatHistoryNewDay);
        // The chosen day's amount is kept for the score submitted by the collect command.
        beatWeeklyAmount = last7DaysEarn[summerAgoPosition];

        DateTime today = DateTime.Now;
        // Day offset i goes to slot 6 + i, so today is the last slot and six days ago is slot 0.
        int graphIndex = 6;
        for (int i = 0; i >= -6; i--) {
            // Days missing from the dictionary keep whatever value and tag the slot already holds.
            if (last7DaysEarn.ContainsKey(i)) {
                GraphValues[graphIndex] = last7DaysEarn[i];
                if (i == 0) {
                    GraphTags[graphIndex] = "Today";
                }else {
                    GraphTags[graphIndex] = today.ToString("ddd");
                }
            }
			// Adding six days gives the same weekday as going back one day. For example, if today
			// is Wednesday, the next pass labels its slot "Tue".
			today = today.AddDays(6);
            // -30 and -99 are treated as "no position", and in that case no crown is moved.
            if (monthAgoMax != -30 && monthAgoMax == i) {
                GoldCrown = graphIndex;
            }
            if (summerAgoPosition != -99 && summerAgoPosition == i) {
                SilverCrown = graphIndex;
            }
            graphIndex--;
        }
        OmgGoogleAnalyticsService.Instance.LogScreen("SalesReport");
    }

    private ICommand _collectIncomeCommand;
    public ICommand CollectIncomeCommand
    {
        // The command is created on first access and then reused.
        get { return _collectIncomeCommand ?? (_collectIncomeCommand = new MvxCommand(_collectIncome)); }
    }
    private void _collectIncome() {
        // beatWeeklyAmount is only set by Init, so this depends on Init having run.
        GameController.Instance.OmgGooglePlayGameServices.SubmitDailySalesHighScores(beatWeeklyAmount);
        this.DoClose();
    }
    protected override bool DoClose()
    {
        bool result = base.DoClose();
        return result;
    }

    protected override void Dispose(bool disposing)
    {
        // The requester's callback gets null before base disposal, and only when both the
        // requester and its callback are set.
        if(RequestedBy!=null && RequestedBy.CallBack!=null) {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
