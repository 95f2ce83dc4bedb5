/*
 * Builds the deal collector pages from the user's bought deals and the reward deal sets sorted by
 * RewardDealSetOrder, then shows one page at a time. jumpToPage does nothing until Init has filled
 * DealCollectorList, and Init sets MaxPageNumber before jumping because the jump clamps against
 * it. Disposing hands null to the requester's callback.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Project.Views.UI;
using SellaZo.Models.DB;

/// <summary>
/// The deal collector card: the bought deals, four to a page, each page with the reward deal
/// set it earns. It opens on the page asked for (-1: the page of the newest deal) and, with
/// stamping, stamps the newest deal there. Paging moves the shown page.
/// </summary>
public class DealCollectorPanelViewModel : BaseViewModel
{
    public class Params
    {
        public int pageNumber { get; set; }
        public bool showStampingAnimation { get; set; }
    }

    public void Init(Params parameters)
    {
        var bought = UserDataService.GetUserBoughtSpecialDeals();
        var rewards = UserDataService.RewardDealSetList.OrderBy(x => x.RewardDealSetOrder).ToList();
        int per = DealCollectorElementViewModel.DealsPerPage;
        // One page per started group of deals, plus an empty page when the deals fill their pages
        // exactly, and at least one page. With DealsPerPage 4, 5 deals give 2 pages, 8 give 3 and
        // 0 give 1.
        int pages = System.Math.Max(1, (bought.Count + per - 1) / per + (bought.Count % per == 0 && bought.Count > 0 ? 1 : 0));
        // Capping at the reward set count means the reward lookup below gives null only when there
        // are no reward sets.
        pages = System.Math.Min(pages, System.Math.Max(1, rewards.Count));
        // Page of the last bought deal, so with 8 deals and 4 per page it is page 1, not the empty
        // page 2.
        int newestPage = bought.Count == 0 ? 0 : System.Math.Min(pages - 1, (bought.Count - 1) / per);
        bool stamping = parameters != null && parameters.showStampingAnimation;
        var list = new ObservableCollection<DealCollectorElementViewModel>();
        for (int page = 0; page < pages; page++)
        {
            var deals = bought.Skip(page * per).Take(per).ToArray();
            var reward = page < rewards.Count ? rewards[page] : null;
            list.Add(new DealCollectorElementViewModel(page, deals, reward, stamping && page == newestPage));
        }
        DealCollectorList = list;
        MaxPageNumber = pages - 1;
        // A missing or negative page number opens the newest deal's page, and jumpToPage clamps
        // any other number.
        int target = parameters == null || parameters.pageNumber < 0 ? newestPage : parameters.pageNumber;
        jumpToPage(target);
        IsShowView = true;
    }

    public ObservableCollection<DealCollectorElementViewModel> DealCollectorList { get; private set; }

    public int CurrentPageNumber { get; private set; }

    public int MaxPageNumber { get; private set; }

    private bool _isShowView;
    public bool IsShowView
    {
        get { return _isShowView; }
        set { _isShowView = value; RaisePropertyChanged(() => IsShowView); }
    }

    public void jumpToPage(int pageNumber)
    {
        if (DealCollectorList == null || DealCollectorList.Count == 0)
        {
            return;
        }
        CurrentPageNumber = System.Math.Max(0, System.Math.Min(pageNumber, MaxPageNumber));
        for (int i = 0; i < DealCollectorList.Count; i++)
        {
            DealCollectorList[i].IsShowing = i == CurrentPageNumber;
        }
        // Flipped rather than set, so it changes on every call, even for the page already shown.
        DealCollectorList[CurrentPageNumber].OnScroll = !DealCollectorList[CurrentPageNumber].OnScroll;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
