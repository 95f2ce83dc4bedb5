/*
 * Builds the panel's state from the injected UserDataService: a level list sorted by VipLevel, a
 * points bar against the current level's RequirePoints, and the display of whichever level is
 * selected. Each level element gets a callback that assigns SelectedVIPLevelConfig, and that
 * setter recomputes the lock flag, logo name, picture and bonus list, raising change notifications
 * for the view. GetBonuses turns a level config into (name, value) text pairs and is also used by
 * VIPLevelUpPanelViewModel. The store command closes this panel before opening the gem shop, and
 * disposing sends null to whoever requested the panel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

/// <summary>
/// The VIP panel: the player's level and points, the list of VIP levels and the bonuses of the
/// selected one. Selecting a level shows its picture, bonuses and the points it needs; a level
/// above the player's shows as locked. The store button opens the gem shop.
/// </summary>
public class VIPPanelViewModel : BaseViewModel
{
    public VIPPanelViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
        // Read once here, and CurrentVIPLevelConfig has a private setter, so every lock test below
        // compares against this level. It must not be null, because the next lines read its
        // VipLevel and RequirePoints.
        CurrentVIPLevelConfig = UserDataService.CurrentVIPLevelConfig;
        // Sorted ascending by VipLevel, so positions in this list (as used by jumpToLevel) follow
        // level order, not the order of the config list.
        VIPLevelList = new ObservableCollection<VIPLevelElementViewModel>(
            UserDataService.VIPLevelConfigList.OrderBy(x => x.VipLevel)
                .Select(x => new VIPLevelElementViewModel(x, c => SelectedVIPLevelConfig = c)));
        // The lowest level above the current one; at the top level FirstOrDefault gives null.
        var next = UserDataService.VIPLevelConfigList.Where(x => x.VipLevel > CurrentVIPLevelConfig.VipLevel)
            .OrderBy(x => x.VipLevel).FirstOrDefault();
        // A level's RequirePoints are the points that leave it (as the status bar reads them).
        VipPtBarProgress = CurrentVIPLevelConfig.RequirePoints <= 0 ? 1f
            : System.Math.Min(1f, (float)UserDataService.UserData.UserVIP_Pt / CurrentVIPLevelConfig.RequirePoints);
        // Uses the same RequirePoints as the bar just computed: with 200 points and RequirePoints
        // 500 the bar is 0.4, 700 points is capped at 1, and RequirePoints of 0 or less gives a
        // full bar instead of dividing by zero.
        RequiredPoint = CurrentVIPLevelConfig.RequirePoints.ToString();
        // Must follow the CurrentVIPLevelConfig assignment, since the setter compares against it.
        // Starts on the next level, which the setter marks locked; at the top level the current
        // level is shown unlocked.
        SelectedVIPLevelConfig = next ?? CurrentVIPLevelConfig;
    }

    /// <summary>
    /// The bonuses a level gives, as (name, value) pairs; bonuses of zero are left out.
    /// </summary>
    public static List<KeyValuePair<string, string>> GetBonuses(VIPLevelConfig config)
    {
        var list = new List<KeyValuePair<string, string>>();
        // A null config gives an empty list rather than throwing.
        if (config == null)
        {
            return list;
        }
        // Pairs come out in this fixed call order: twelve percentage bonuses, then the two counts.
        AddPercent(list, "Faster Orders", config.FasterOrderTime);
        AddPercent(list, "Bonus IAP Currency", config.IAPCurrencyBought);
        AddPercent(list, "Cleanup Bonus", config.CleanupBonus);
        AddPercent(list, "Design Discount", config.DesignPrice);
        AddPercent(list, "Capacity Discount", config.RackTableCapacityPrices);
        AddPercent(list, "Look Item Discount", config.LookItemPrices);
        AddPercent(list, "Sold Bonus", config.SoldBonus);
        AddPercent(list, "Quest XP Bonus", config.QuestReward_XP);
        AddPercent(list, "Tile & Wall Discount", config.TileWallPrices);
        AddPercent(list, "Furniture Discount", config.FurniturePrices);
        AddPercent(list, "Faster Assist", config.FasterAssist);
        AddPercent(list, "More Assist", config.MoreAssist);
        // Counts get a "+" prefix, so 2 gives "+2"; zero or negative counts are left out.
        if (config.UserExtraMaxKeys > 0)
        {
            list.Add(new KeyValuePair<string, string>("Extra Max Keys", "+" + config.UserExtraMaxKeys));
        }
        if (config.ExtraGachaPick > 0)
        {
            list.Add(new KeyValuePair<string, string>("Extra Mystery Pick", "+" + config.ExtraGachaPick));
        }
        return list;
    }

    private static void AddPercent(List<KeyValuePair<string, string>> list, string name, double value)
    {
        // Zero or negative values are left out; 15 gives "15%". The double is turned to text with
        // the current culture, so 12.5 may show as "12,5%".
        if (value > 0)
        {
            list.Add(new KeyValuePair<string, string>(name, value + "%"));
        }
    }

    public bool CanJump { get; set; }

    public VIPLevelConfig CurrentVIPLevelConfig { get; private set; }

    private VIPLevelConfig _selectedVIPLevelConfig;
    public VIPLevelConfig SelectedVIPLevelConfig
    {
        get { return _selectedVIPLevelConfig; }
        set
        {
            _selectedVIPLevelConfig = value;
            // A null selection is only stored and announced; the lock flag, logo, picture and
            // bonuses keep the previous level's values.
            if (value != null)
            {
                // With the player at level 3, selecting 4 is locked and selecting 3 or lower is
                // not. This must run before the bonus list is built, because each bonus element
                // receives !Islocked.
                Islocked = value.VipLevel > CurrentVIPLevelConfig.VipLevel;
                VipLogoLevel = value.DisplayName;
                VIPLevelTexturePath = value.BGPath;
                // A new collection replaces the old one, so the view picks up the change through
                // VIPBonusList's notification.
                VIPBonusList = new ObservableCollection<VIPBonusElementViewModel>(
                    GetBonuses(value).Select(x => new VIPBonusElementViewModel(x.Key, x.Value, !Islocked)));
            }
            RaisePropertyChanged(() => SelectedVIPLevelConfig);
        }
    }

    private bool _islocked;
    public bool Islocked
    {
        get { return _islocked; }
        set { _islocked = value; RaisePropertyChanged(() => Islocked); }
    }

    private string _requiredPoint;
    public string RequiredPoint
    {
        get { return _requiredPoint; }
        set { _requiredPoint = value; RaisePropertyChanged(() => RequiredPoint); }
    }

    private string _vipLogoLevel;
    public string VipLogoLevel
    {
        get { return _vipLogoLevel; }
        set { _vipLogoLevel = value; RaisePropertyChanged(() => VipLogoLevel); }
    }

    private string _vipLevelTexturePath;
    public string VIPLevelTexturePath
    {
        get { return _vipLevelTexturePath; }
        set { _vipLevelTexturePath = value; RaisePropertyChanged(() => VIPLevelTexturePath); }
    }

    /// <summary>
    /// Set only in the constructor and raises no change notification.
    /// </summary>
    public float VipPtBarProgress { get; private set; }

    public ObservableCollection<VIPLevelElementViewModel> VIPLevelList { get; private set; }

    private ObservableCollection<VIPBonusElementViewModel> _vipBonusList;
    public ObservableCollection<VIPBonusElementViewModel> VIPBonusList
    {
        get { return _vipBonusList; }
        set { _vipBonusList = value; RaisePropertyChanged(() => VIPBonusList); }
    }

    /// <summary>
    /// Scrolls the level list to the level at index.
    /// </summary>
    public void jumpToLevel(int index)
    {
        // Indexes outside the list, negatives included, are ignored.
        if (index >= 0 && index < VIPLevelList.Count)
        {
            VIPLevelList[index].Scroll();
        }
    }

    private ICommand _goToStoreCommand;
    public ICommand GoToStoreCommand
    {
        get
        {
            return _goToStoreCommand ?? (_goToStoreCommand = new MvxCommand(() =>
            {
                // Closes this panel first; Dispose then runs the requester's callback with null
                // before the gem shop opens.
                DoClose();
                GameController.Instance.MainMenuViewModel.ShowIapPanel(CurrencyType.CURRENCY_GEM, 0);
            }));
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Runs only for an explicit dispose with a requester that has a callback; it is given
        // null.
        if (disposing && RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
