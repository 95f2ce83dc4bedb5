using System.Collections.ObjectModel;
using SellaZo.Models.DB;

/// <summary>
/// Tells the player the VIP level just reached, with that level's picture and bonuses.
/// Showing it records the level, so GameController.IsVIPLevelUp turns false until the next one.
/// </summary>
public class VIPLevelUpPanelViewModel : BaseViewModel
{
    public VIPLevelUpPanelViewModel()
    {
        VIP_LevelConfig = UserDataService.CurrentVIPLevelConfig;
        VIPLevelTexturePath = VIP_LevelConfig.BGPath;
        LevelUpMessage = string.Format("Congratulations! You are now {0}.", VIP_LevelConfig.DisplayName);
        VIPBonusList = new ObservableCollection<VipLevelUpElementViewModel>();
        foreach (var bonus in VIPPanelViewModel.GetBonuses(VIP_LevelConfig))
        {
            VIPBonusList.Add(new VipLevelUpElementViewModel(bonus.Key, bonus.Value));
        }
        if (GameController.Instance != null && GameController.Instance.StatusBarViewModel != null)
        {
            GameController.Instance.StatusBarViewModel.CachedUserLevel = UserDataService.UserData.UserVIP_Level;
        }
    }

    public VIPLevelConfig VIP_LevelConfig { get; private set; }

    public string LevelUpMessage { get; private set; }

    public string VIPLevelTexturePath { get; private set; }

    public ObservableCollection<VipLevelUpElementViewModel> VIPBonusList { get; private set; }
}
