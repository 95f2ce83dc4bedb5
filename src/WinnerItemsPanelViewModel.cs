/*
 * The items a contest winner wore (ContestViewModel's ShowWinnerItemsPanelCommand): one element per
 * item id of the entry, then its pose and expression. Each element buys its own item through the
 * dress-up screen; "unlock all" buys every item still locked, and each item won shows in the
 * reveal popup (TargetDressupObject) until the view reports the effect finished.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

public class WinnerItemsPanelViewModel : BaseViewModel
{
    public class Params
    {
        /// <summary>Item ids joined with ",".</summary>
        public string WinnerItemIdList { get; set; }
        public int PoseId { get; set; }
        public int ExpressionId { get; set; }
        public string Rank { get; set; }
    }

    private Params _params;
    private ObservableCollection<WinnerItemsElementViewModel> _itemList = new ObservableCollection<WinnerItemsElementViewModel>();
    private bool _isShowUnlockButton;
    private IDressupObject _targetDressupObject;
    private string _targetDressupObjectName = string.Empty;
    private string _targetDressupObjectThumbnail = string.Empty;
    private ICommand _panelTabCommand;
    private ICommand _unlockAllItemsCommand;
    private ICommand _rewardEffectFinishCommand;

    public void Init(Params param)
    {
        _params = param;
    }

    public ObservableCollection<WinnerItemsElementViewModel> ItemList
    {
        get { return _itemList; }
        set { _itemList = value; RaisePropertyChanged(() => ItemList); }
    }

    public bool IsShowUnlockButton
    {
        get { return _isShowUnlockButton; }
        set { _isShowUnlockButton = value; RaisePropertyChanged(() => IsShowUnlockButton); }
    }

    public IDressupObject TargetDressupObject
    {
        get { return _targetDressupObject; }
        set
        {
            _targetDressupObject = value;
            TargetDressupObjectName = value != null ? value.GetName() : string.Empty;
            TargetDressupObjectThumbnail = value != null ? value.GetThumbnail() : string.Empty;
            RaisePropertyChanged(() => TargetDressupObject);
        }
    }

    public string TargetDressupObjectName
    {
        get { return _targetDressupObjectName; }
        set { _targetDressupObjectName = value; RaisePropertyChanged(() => TargetDressupObjectName); }
    }

    public string TargetDressupObjectThumbnail
    {
        get { return _targetDressupObjectThumbnail; }
        set { _targetDressupObjectThumbnail = value; RaisePropertyChanged(() => TargetDressupObjectThumbnail); }
    }

    /// <summary>
    /// Fills ItemList from the parameters: ids that name neither a product nor a look customization
    /// are skipped, and a negative pose or expression id adds nothing.
    /// </summary>
    public ICommand PanelTabCommand
    {
        get { return _panelTabCommand ?? (_panelTabCommand = new MvxCommand(LoadItems)); }
    }

    public ICommand UnlockAllItemsCommand
    {
        get { return _unlockAllItemsCommand ?? (_unlockAllItemsCommand = new MvxCommand(UnlockAllItems)); }
    }

    public ICommand RewardEffectFinishCommand
    {
        get { return _rewardEffectFinishCommand ?? (_rewardEffectFinishCommand = new MvxCommand(RefreshItems)); }
    }

    void LoadItems()
    {
        var list = new ObservableCollection<WinnerItemsElementViewModel>();
        if (_params != null)
        {
            string rank = _params.Rank ?? string.Empty;
            if (!string.IsNullOrEmpty(_params.WinnerItemIdList))
            {
                foreach (var idText in _params.WinnerItemIdList.Split(','))
                {
                    int itemId;
                    if (!int.TryParse(idText, out itemId))
                        continue;
                    IDressupObject obj = UserDataService.GetProductByItemId(itemId);
                    if (obj == null)
                        obj = UserDataService.GetYouCustomizationByItemId(itemId);
                    if (obj != null)
                        list.Add(CreateElement(list.Count, obj, rank));
                }
            }
            if (_params.PoseId >= 0)
            {
                var pose = UserDataService.GetPose(_params.PoseId);
                if (pose != null)
                    list.Add(CreateElement(list.Count, pose, rank));
            }
            if (_params.ExpressionId >= 0)
            {
                var expression = UserDataService.GetExpression(_params.ExpressionId);
                if (expression != null)
                    list.Add(CreateElement(list.Count, expression, rank));
            }
        }
        ItemList = list;
        RefreshItems();
    }

    WinnerItemsElementViewModel CreateElement(int index, IDressupObject obj, string rank)
    {
        var element = new WinnerItemsElementViewModel(index, UserDataService, GameController.Instance.MainMenuViewModel.DressupViewModel, obj, false, null, rank);
        element.OnSelectElement = e => { };
        element.Update();
        return element;
    }

    /// <summary>
    /// Buys each item not owned yet through its element's BuyCommand, which refuses collection,
    /// quest and deal items with their popups; each item bought is revealed through TargetDressupObject.
    /// </summary>
    void UnlockAllItems()
    {
        foreach (var element in ItemList.Where(x => !x.IsSold).ToList())
        {
            element.BuyCommand.Execute(null);
            if (element.IsSold)
                TargetDressupObject = element.DressupObject;
        }
    }

    void RefreshItems()
    {
        foreach (var element in ItemList)
            element.Update();
        IsShowUnlockButton = ItemList.Any(x => !x.IsSold);
    }
}
