using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Services.WebPage;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The settings panel: music and sound, the purchase confirmations and notification choices
/// (kept in the user config), and the main, advanced and style-group pages (the style groups
/// from style_group). Facebook sign-in is a host that answers "not signed in"; restoring
/// purchases asks the store billing (OmgIapService); Google, reset and the boutique snapshot are
/// the main menu's; the FAQ and the mail to support go to the device, re-download to the bundle update.
/// </summary>
public class SettingsViewModel : BaseNetworkViewModel
{
    private readonly UserConfigService _config = UserConfigService.Instance;

    public SettingsViewModel()
    {
        ShowMain = true;
        VersionNumber = "v" + EvdaFen.ApplicationDetails.CurrentDetails.ApplicationVersion;
        FacebookConnect = "Connect";
        RestoreText = "Restore Purchases";
        // The preferences' last cloud backup, if one was ever recorded.
        LastBackUpTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", EvdaFen.IO.Preferences.Instance.ApplicationPreferences.LastCloudBackupDateTime);
        ShowRestoreButton = true;
        ShowVideoAdButton = true;
        StyleGroupList = new ObservableCollection<BaseViewModel>();
    }

    /// <summary>The style-group page lists the style groups (style_group).</summary>
    private void ShowStyleGroups()
    {
        StyleGroupList.Clear();
        foreach (StyleGroup group in Mvx.Resolve<UserDataService>().Connection.Table<StyleGroup>().ToList())
            StyleGroupList.Add(new StyleGroupElementViewModel(group.Title, group.Url, group.Country1, group.Country2, group.Country3, group.Country4, group.GameBrowser));
        ShowPage(false, false, true);
    }

    private bool GetSetting(string key, bool defaultValue)
    {
        return _config.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private void SetSetting(string key, bool value)
    {
        _config.SetInt(key, value ? 1 : 0);
    }

    public bool MusicOn
    {
        get { return GetSetting(UserConfigKey.MusicOn, true); }
        set
        {
            SetSetting(UserConfigKey.MusicOn, value);
            if (GameController.Instance != null && GameController.Instance.SoundService != null)
            {
                GameController.Instance.SoundService.MusicOn = value;
            }
            RaisePropertyChanged(() => MusicOn);
        }
    }

    public bool SoundOn
    {
        get { return GetSetting("SoundOn", true); }
        set { SetSetting("SoundOn", value); RaisePropertyChanged(() => SoundOn); }
    }

    public bool ConfirmGemPurchase
    {
        get { return GetSetting("ConfirmGemPurchase", true); }
        set { SetSetting("ConfirmGemPurchase", value); RaisePropertyChanged(() => ConfirmGemPurchase); }
    }

    public bool ConfirmCoinPurchase
    {
        get { return GetSetting("ConfirmCoinPurchase", true); }
        set { SetSetting("ConfirmCoinPurchase", value); RaisePropertyChanged(() => ConfirmCoinPurchase); }
    }

    public bool ConfirmGemSlotPurchase
    {
        get { return GetSetting("ConfirmGemSlotPurchase", true); }
        set { SetSetting("ConfirmGemSlotPurchase", value); RaisePropertyChanged(() => ConfirmGemSlotPurchase); }
    }

    public bool ConfirmQuickSell
    {
        get { return GetSetting("ConfirmQuickSell", true); }
        set { SetSetting("ConfirmQuickSell", value); RaisePropertyChanged(() => ConfirmQuickSell); }
    }

    public bool ConfirmGemLookPurchases
    {
        get { return GetSetting("ConfirmGemLookPurchases", true); }
        set { SetSetting("ConfirmGemLookPurchases", value); RaisePropertyChanged(() => ConfirmGemLookPurchases); }
    }

    public bool ConfirmOrderUnlock
    {
        get { return GetSetting("ConfirmOrderUnlock", true); }
        set { SetSetting("ConfirmOrderUnlock", value); RaisePropertyChanged(() => ConfirmOrderUnlock); }
    }

    public bool ConfirmExpandToggle
    {
        get { return GetSetting("ConfirmExpandToggle", true); }
        set { SetSetting("ConfirmExpandToggle", value); RaisePropertyChanged(() => ConfirmExpandToggle); }
    }

    public bool EnableVideoAd
    {
        get { return GetSetting(UserConfigKey.EnableVideoAdFeature, true); }
        set { SetSetting(UserConfigKey.EnableVideoAdFeature, value); RaisePropertyChanged(() => EnableVideoAd); }
    }

    public bool NoFurnitureToSellNotification
    {
        get { return GetSetting(UserConfigKey.NoFurnitureToSellNotify, true); }
        set { SetSetting(UserConfigKey.NoFurnitureToSellNotify, value); RaisePropertyChanged(() => NoFurnitureToSellNotification); }
    }

    public bool RemoveFurnitureWithStock
    {
        get { return GetSetting(UserConfigKey.RemoveFurnitureWithStock, false); }
        set { SetSetting(UserConfigKey.RemoveFurnitureWithStock, value); RaisePropertyChanged(() => RemoveFurnitureWithStock); }
    }

    public NotificationController NotificationController
    {
        get { return Object.FindObjectOfType<NotificationController>(); }
    }

    public string VersionNumber { get; private set; }
    public string LastBackUpTime { get; private set; }

    private string _facebookConnect;
    public string FacebookConnect
    {
        get { return _facebookConnect; }
        set { _facebookConnect = value; RaisePropertyChanged(() => FacebookConnect); }
    }

    private string _restoreText;
    public string RestoreText
    {
        get { return _restoreText; }
        set { _restoreText = value; RaisePropertyChanged(() => RestoreText); }
    }

    public bool ShowRestoreButton { get; private set; }
    public bool ShowResetButton { get; private set; }
    public bool ShowVideoAdButton { get; private set; }

    public ObservableCollection<BaseViewModel> StyleGroupList { get; private set; }

    private bool _showMain;
    public bool ShowMain
    {
        get { return _showMain; }
        set { _showMain = value; RaisePropertyChanged(() => ShowMain); }
    }

    private bool _showAdvanced;
    public bool ShowAdvanced
    {
        get { return _showAdvanced; }
        set { _showAdvanced = value; RaisePropertyChanged(() => ShowAdvanced); }
    }

    private bool _showGroups;
    public bool ShowGroups
    {
        get { return _showGroups; }
        set { _showGroups = value; RaisePropertyChanged(() => ShowGroups); }
    }

    private void ShowPage(bool main, bool advanced, bool groups)
    {
        ShowMain = main;
        ShowAdvanced = advanced;
        ShowGroups = groups;
    }

    public ICommand AdvancedButtonCommand { get { return new MvxCommand(() => ShowPage(false, true, false)); } }
    public ICommand StyleGroupsButtonCommand { get { return new MvxCommand(ShowStyleGroups); } }
    public ICommand BackButtonToMainPanelCommand { get { return new MvxCommand(() => ShowPage(true, false, false)); } }

    /// <summary>
    /// Tapping the title shows the reset button (a hidden developer switch).
    /// </summary>
    public ICommand SettingsTitleButtonCommand
    {
        get { return new MvxCommand(() => { ShowResetButton = true; RaisePropertyChanged(() => ShowResetButton); }); }
    }

    public ICommand FacebookLoginCommand
    {
        get { return new MvxCommand(() => Setup.RegisterSocialMediaService(() => FacebookConnect = "Connected", true)); }
    }

    public ICommand FacebookLoginInfoCommand { get { return new MvxCommand(() => { }); } }
    public ICommand ShowGoogleCommand { get { return GameController.Instance.MainMenuViewModel.ShowGoogleCommand; } }
    public ICommand BackupHintsCommand { get { return new MvxCommand(() => { }); } }

    /// <summary>The FAQ page (the remote config's) in the game's web view.</summary>
    public ICommand FAQCommand
    {
        get { return new MvxCommand(() => WebPageService.ShowWebView(GameController.Instance.FaqUrl)); }
    }

    /// <summary>A mail to support (the remote config's address) with the player's and the app's details.</summary>
    public ICommand EmailCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                var info = new EvdaFen.EmailInfo { Email = GameController.Instance.SupportEmail };
                string body = info.SendContent;
                if (info.WithDebugInfo)
                    body += "\nUser: " + DynamoDBService.UserId + "\nVersion: " + VersionNumber + "\nLevel: " + Mvx.Resolve<UserDataService>().UserData.UserLevel;
                DeviceApps.ComposeMail(info.Email, "Support " + VersionNumber + info.ExtraTitle, body.Trim());
            });
        }
    }

    /// <summary>Asks the store for the purchases to restore.</summary>
    public ICommand RestoreButtonCommand
    {
        get
        {
            return new MvxCommand(() => Mvx.Resolve<OmgIapService>().RestorePurchases(
                count => RestoreText = count == 0 ? "Nothing to restore" : "Restored " + count));
        }
    }

    /// <summary>Travel mended: the bundles of the boutiques the player's level opens are downloaded again.</summary>
    public ICommand ReDownloadButtonCommand
    {
        get
        {
            return new MvxCommand(() => GameController.Instance.OmgBundleUpdateService.ForceDownlaodBoutiqueBundle(
                Mvx.Resolve<UserDataService>().UserData.UserLevel));
        }
    }
    /// <summary>The main menu's reset: the save is deleted and the game starts again.</summary>
    public ICommand ResetButtonCommand
    {
        get { return new MvxCommand(() => GameController.Instance.MainMenuViewModel.ResetGameCommand.Execute(null)); }
    }

    /// <summary>Settings close and the main menu enters the boutique snapshot.</summary>
    public ICommand OpenTakeBoutiqueSnapshotPanelCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                DoClose();
                GameController.Instance.MainMenuViewModel.EnterBoutiqueSnapshot();
            });
        }
    }

    public ICommand ExitCommand
    {
        get { return new MvxCommand(() => Application.Quit()); }
    }

    /// <summary>
    /// Closing undoes what opening did (MainMenuViewModel.ShowSettingsCommand): the settings flag
    /// that holds back popups is cleared, and the slot bar and the characters show again.
    /// </summary>
    protected override bool DoClose()
    {
        GameController.Instance.IsSettingPanelShowing = false;
        GameController.Instance.MainMenuViewModel.SlotPanel.IsShow = true;
        GameController.Instance.CharacterService.ShowCharacters();
        return base.DoClose();
    }
}
