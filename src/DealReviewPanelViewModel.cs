using System.Collections.ObjectModel;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

/// <summary>
/// Shows a deal the player has bought: its name, picture and the items it gave. Back closes it.
/// </summary>
public class DealReviewPanelViewModel : BaseViewModel
{
    public class Params
    {
        public int SpecialDealId { get; set; }
    }

    public void Init(Params parameters)
    {
        var deal = parameters == null ? null : UserDataService.GetSpecialDeal(parameters.SpecialDealId);
        if (deal == null)
        {
            return;
        }
        DealName = deal.DealName;
        DealTexture = deal.DealImage;
        var list = new ObservableCollection<DealElementViewModel>();
        var contents = UserDataService.GetSpecialDealContent(deal.SpecialDealId);
        if (contents != null)
        {
            for (int i = 0; i < contents.Count; i++)
            {
                list.Add(new DealElementViewModel(i, UserDataService, contents[i], null));
            }
        }
        DisplayItemList = list;
    }

    public string DealName { get; private set; }

    public string DealTexture { get; private set; }

    public ObservableCollection<DealElementViewModel> DisplayItemList { get; private set; }

    public ICommand BackCommand
    {
        get { return CloseCommand; }
    }
}
