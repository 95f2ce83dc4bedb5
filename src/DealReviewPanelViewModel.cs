/*
 * Fills DealName, DealTexture and DisplayItemList for either a reward deal set or a bought special
 * deal, depending on Init's parameters. When the id matches nothing, Init returns without setting
 * them, so they stay null.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

/// <summary>
/// Shows a deal the player has bought, or a reward deal set: its name, picture and the items it
/// gives. Back closes it.
/// </summary>
public class DealReviewPanelViewModel : BaseViewModel
{
    public class Params
    {
        public int SpecialDealId { get; set; }
        /// <summary>When set, the panel shows this reward deal set instead of a deal.</summary>
        public int RewardDealSetId { get; set; }
    }

    public void Init(Params parameters)
    {
        // A positive RewardDealSetId takes precedence, and SpecialDealId is then ignored.
        if (parameters != null && parameters.RewardDealSetId > 0)
        {
            InitRewardDealSet(parameters.RewardDealSetId);
            return;
        }
        var deal = parameters == null ? null : UserDataService.GetSpecialDeal(parameters.SpecialDealId);
        if (deal == null)
        {
            return;
        }
        DealName = deal.DealName;
        DealTexture = deal.DealImage;
        var list = new ObservableCollection<DealElementViewModel>();
        var contents = UserDataService.GetSpecialDealContent(deal.SpecialDealId);
        // Deal contents that come back null give an empty list rather than a null one.
        if (contents != null)
        {
            for (int i = 0; i < contents.Count; i++)
            {
                list.Add(new DealElementViewModel(i, UserDataService, contents[i], null));
            }
        }
        DisplayItemList = list;
    }

    private void InitRewardDealSet(int rewardDealSetId)
    {
        // Searches the dictionary's keys one by one for the matching id, and the values are not
        // used.
        var reward = UserDataService.FullRewardDealSetDict.Keys.FirstOrDefault(x => x.RewardDealSetId == rewardDealSetId);
        if (reward == null)
        {
            return;
        }
        DealName = reward.DisplayName;
        DealTexture = reward.ImagePath;
        // Each element gets its position in the content list as its index, as in the deal path,
        // but through the three-argument constructor.
        DisplayItemList = new ObservableCollection<DealElementViewModel>(
            UserDataService.GetRewardDealContent(rewardDealSetId).Select((x, i) => new DealElementViewModel(i, UserDataService, x)));
    }

    public string DealName { get; private set; }

    public string DealTexture { get; private set; }

    public ObservableCollection<DealElementViewModel> DisplayItemList { get; private set; }

    /// <summary>
    /// Back runs the same command as close.
    /// </summary>
    public ICommand BackCommand
    {
        get { return CloseCommand; }
    }
}
