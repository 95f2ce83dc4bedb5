using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;

/// <summary>
/// The profile panel. Init asks the social server for the player's profile; the profile fields and
/// the status list are filled by SecondInit when DynamoDBService reports the profile changed, which
/// also sets LoadStatus to SUCCESS. A failed load leaves LoadStatus at FAIL, and the view then
/// shows no profile. The player's own name, status message and contact are edited here and kept in
/// MyUserProfile. Portfolio entries (challenge results per category) also come from the server.
/// </summary>
public class ProfilePanelViewModel : BaseNetworkViewModel
{
    public class Params
    {
        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }

    private UserProfile _UserProfile;
    private bool _ConnectedFacebook;
    private bool _IsProfileStatusCreated;
    private bool _Enabled = true;
    private bool _ShowDownloadNewVersionMsg;
    private bool _IsContactInfoEnabled;
    private string _VIPTitle = string.Empty;
    private PortfolioElementViewModel _SelectedPortfolio;
    private ObservableCollection<ProfileStatusElementViewModel> _ProfileStatusList = new ObservableCollection<ProfileStatusElementViewModel>();
    private ObservableCollection<PortfolioElementViewModel> _PortfolioElementList = new ObservableCollection<PortfolioElementViewModel>();
    /// <summary>The profile's contest entries, as the server last answered them.</summary>
    private List<PortfolioElementViewModel> _Portfolio = new List<PortfolioElementViewModel>();

    private ICommand _ConnectFacebookCommand;
    private ICommand _DisconnectFacebookCommand;
    private ICommand _UpdateProfilePicCommand;
    private ICommand _EditNameFinishCommand;
    private ICommand _EditDescriptionFinishCommand;
    private ICommand _EditContactInfoFinishCommand;
    private ICommand _PortfolioDressupCommand;
    private ICommand _PortfolioBoutiqueCommand;
    private ICommand _PortfolioMakeupCommand;
    private ICommand _PortfolioDailyCommand;

    public ProfilePanelViewModel()
    {
        ProgressViewModel = new DownloadProgressViewModel();
        PorfolioList = new List<PortfolioElementViewModel>();
    }

    public Params Parameter { get; private set; }

    public DownloadProgressViewModel ProgressViewModel { get; private set; }

    public FacebookService FacebookService
    {
        get { return FacebookService.Instance; }
    }

    /// <summary>Whether SecondInit is attached to DynamoDBService.OnProfileChanged.</summary>
    public bool NeedRemoveProfileChanged { get; private set; }

    /// <summary>All entries of the portfolio category last chosen.</summary>
    public List<PortfolioElementViewModel> PorfolioList { get; private set; }

    public UserProfile UserProfile
    {
        get { return _UserProfile; }
        set { _UserProfile = value; RaisePropertyChanged(() => UserProfile); }
    }

    public bool IsMe
    {
        get { return UserProfile != null && UserProfile.user_id == DynamoDBService.MyUserProfile.user_id; }
    }

    public bool ConnectedFacebook
    {
        get { return _ConnectedFacebook; }
        set { _ConnectedFacebook = value; RaisePropertyChanged(() => ConnectedFacebook); }
    }

    public bool IsProfileStatusCreated
    {
        get { return _IsProfileStatusCreated; }
        set { _IsProfileStatusCreated = value; RaisePropertyChanged(() => IsProfileStatusCreated); }
    }

    public bool Enabled
    {
        get { return _Enabled; }
        set { _Enabled = value; RaisePropertyChanged(() => Enabled); }
    }

    /// <summary>True when the profile wears items this version of the game does not have.</summary>
    public bool ShowDownloadNewVersionMsg
    {
        get { return _ShowDownloadNewVersionMsg; }
        set { _ShowDownloadNewVersionMsg = value; RaisePropertyChanged(() => ShowDownloadNewVersionMsg); }
    }

    public bool IsContactInfoEnabled
    {
        get { return _IsContactInfoEnabled; }
        set { _IsContactInfoEnabled = value; RaisePropertyChanged(() => IsContactInfoEnabled); }
    }

    /// <summary>"VIP 3" on the profile of a VIP player, else empty.</summary>
    public string VIPTitle
    {
        get { return _VIPTitle; }
        set { _VIPTitle = value; RaisePropertyChanged(() => VIPTitle); }
    }

    public PortfolioElementViewModel SelectedPortfolio
    {
        get { return _SelectedPortfolio; }
        set { _SelectedPortfolio = value; RaisePropertyChanged(() => SelectedPortfolio); }
    }

    public ObservableCollection<ProfileStatusElementViewModel> ProfileStatusList
    {
        get { return _ProfileStatusList; }
        set { _ProfileStatusList = value; RaisePropertyChanged(() => ProfileStatusList); }
    }

    /// <summary>The portfolio page on show.</summary>
    public ObservableCollection<PortfolioElementViewModel> PortfolioElementList
    {
        get { return _PortfolioElementList; }
        set { _PortfolioElementList = value; RaisePropertyChanged(() => PortfolioElementList); }
    }

    public void Init(Params parameter)
    {
        Parameter = parameter;
        GameController.Instance.IsProfilePanelShowing = true;
        GameController.Instance.AddSocialPanel(this);
        ConnectedFacebook = FacebookService.Inited && FacebookService.Me != null;
        // Removed first, so that a second Init (the Profile tab) attaches it only once.
        DynamoDBService.OnProfileChanged -= SecondInit;
        DynamoDBService.OnProfileChanged += SecondInit;
        NeedRemoveProfileChanged = true;
        DynamoDBService.GetUserProfile((status, profile) =>
        {
            if (status != LoadingStatus.SUCCESS)
            {
                LoadStatus = status;
            }
        }, FacebookService.FacebookId, false, true);
    }

    /// <summary>Fills the panel from the profile just loaded.</summary>
    public void SecondInit()
    {
        UserProfile = DynamoDBService.MyUserProfile;
        int vipLevel = UserDataService.UserData.UserVIP_Level;
        VIPTitle = IsMe && vipLevel > 0 ? "VIP " + vipLevel : string.Empty;
        ShowDownloadNewVersionMsg = UserProfile.wearing_list.Any(id =>
        {
            int itemId;
            return !int.TryParse(id, out itemId) || UserDataService.GetItem(itemId) == null;
        });

        var statuses = new List<BaseProfileStatus>
        {
            new SimpleProfileStatus { IconName = "icon_level", Title = "Level", Information = UserProfile.user_level },
        };
        if (UserProfile.HasClub && ClubService.ClubStatus == ClubStatus.HASCLUB)
        {
            statuses.Add(new SimpleProfileStatus
            {
                IconName = "icon_club",
                Title = "Club",
                Information = ClubService.MyClubInfo.ClubDisplayName,
                OnClickAction = ShowClubInfo,
            });
        }
        else
        {
            statuses.Add(new SimpleProfileStatus { IconName = "icon_club", Title = "Club", Information = "No club" });
        }
        IsProfileStatusCreated = false;
        var elements = statuses.Select(s => new ProfileStatusElementViewModel { ProfileStatus = s }).ToList();
        // The table is laid out again once the last row's view exists.
        elements.Last().OnCreatedAction = () => IsProfileStatusCreated = true;
        ProfileStatusList = new ObservableCollection<ProfileStatusElementViewModel>(elements);
        LoadStatus = LoadingStatus.SUCCESS;
        GetPortfolio();
    }

    /// <summary>
    /// Asks the game server for the profile's contest entries. Each becomes a portfolio entry of its
    /// contest, ranked (with its score) once the contest's voting is over; a tap selects it.
    /// </summary>
    private void GetPortfolio()
    {
        ContestService.ServerPost("portfolio", new Dictionary<string, string> { { "user_id", UserProfile.user_id } }, answer =>
        {
            var contests = GameController.Instance.ContestService;
            _Portfolio = ((answer as ArrayList) ?? new ArrayList()).Cast<Hashtable>()
                .Select(x => new { Entry = x, Contest = contests.GetContest(Convert.ToInt32(x["contest_id"])) })
                .Where(x => x.Contest != null).Select(x =>
                {
                    int rank = contests.AllFinishContestList.Contains(x.Contest) ? Convert.ToInt32(x.Entry["ranking"]) : 0;
                    return new PortfolioElementViewModel
                    {
                        Contest = x.Contest, Title = x.Contest.Title, IsLandscape = x.Contest.IsBoutiqueContest, Rank = rank.ToString(),
                        Score = ContestService.GetScore(rank, Convert.ToInt32(x.Entry["total_user"]), x.Contest.BasePercent).ToString(),
                        URL = ProjectPath.CONTEST_SERVER_PATH + "image/" + x.Entry["record_id"],
                        OnClickEvent = vm => SelectedPortfolio = (PortfolioElementViewModel)vm,
                    };
                }).ToList();
        });
    }

    private void ShowClubInfo()
    {
        ClubService.SelectedClubId = ClubService.MyClubInfo.ClubId;
        GameController.Instance.QueuePopupService.EnqueuePopupStateAtFirst(QueuePopupService.QueuePopupState.ClubInfo);
        CloseCommand.Execute(null);
    }

    /// <summary>Shows one page of PorfolioList (PageContainer's page callback).</summary>
    public void UpdatePortfolioElement(object page)
    {
        PortfolioElementList = new ObservableCollection<PortfolioElementViewModel>(((IList)page).Cast<PortfolioElementViewModel>());
    }

    public ICommand PortfolioDressupCommand
    {
        get { return _PortfolioDressupCommand ?? (_PortfolioDressupCommand = new MvxCommand(() => LoadPortfolio("dress"))); }
    }

    public ICommand PortfolioBoutiqueCommand
    {
        get { return _PortfolioBoutiqueCommand ?? (_PortfolioBoutiqueCommand = new MvxCommand(() => LoadPortfolio("shop"))); }
    }

    public ICommand PortfolioMakeupCommand
    {
        get { return _PortfolioMakeupCommand ?? (_PortfolioMakeupCommand = new MvxCommand(() => LoadPortfolio("makeup"))); }
    }

    public ICommand PortfolioDailyCommand
    {
        get { return _PortfolioDailyCommand ?? (_PortfolioDailyCommand = new MvxCommand(() => LoadPortfolio("daily"))); }
    }

    /// <summary>The profile's entries of one challenge category (dress, shop, makeup or daily).</summary>
    private void LoadPortfolio(string category)
    {
        var inCategory = new Dictionary<string, Func<SellaZo.Models.DB.Contest, bool>>
        {
            { "dress", c => c.IsFashionContest }, { "shop", c => c.IsBoutiqueContest }, { "makeup", c => c.IsMakeupContest }, { "daily", c => c.IsDailyContest },
        }[category];
        SelectedPortfolio = null;
        PorfolioList = _Portfolio.Where(x => inCategory(x.Contest)).ToList();
    }

    public ICommand ConnectFacebookCommand
    {
        get
        {
            return _ConnectFacebookCommand ?? (_ConnectFacebookCommand = new MvxCommand(() =>
            {
                FacebookService.Login();
                ConnectedFacebook = FacebookService.Inited && FacebookService.Me != null;
                if (!ConnectedFacebook)
                {
                    ShowAlert(AlertFactory.CreateCustomAlert("FACEBOOK", "Can't connect to Facebook. Please try later."));
                }
            }));
        }
    }

    public ICommand DisconnectFacebookCommand
    {
        get { return _DisconnectFacebookCommand ?? (_DisconnectFacebookCommand = new MvxCommand(() =>
        {
            FacebookService.Logout();
            ConnectedFacebook = false;
        })); }
    }

    /// <summary>Sends the profile again after the player's picture has changed.</summary>
    public ICommand UpdateProfilePicCommand
    {
        get { return _UpdateProfilePicCommand ?? (_UpdateProfilePicCommand = new MvxCommand(DynamoDBService.UpdateUserProfile)); }
    }

    public ICommand EditNameFinishCommand
    {
        get { return _EditNameFinishCommand ?? (_EditNameFinishCommand = new MvxCommand<string>(name => EditProfile(name, DynamoDBService.MAX_NAME_LIMIT, (p, v) => p.user_display_name = v, false))); }
    }

    public ICommand EditDescriptionFinishCommand
    {
        get { return _EditDescriptionFinishCommand ?? (_EditDescriptionFinishCommand = new MvxCommand<string>(text => EditProfile(text, DynamoDBService.MAX_STATUS_MSG_LIMIT, (p, v) => p.status_message = v, true))); }
    }

    public ICommand EditContactInfoFinishCommand
    {
        get { return _EditContactInfoFinishCommand ?? (_EditContactInfoFinishCommand = new MvxCommand<string>(text => EditProfile(text, DynamoDBService.MAX_CONTACT_INFO_LIMIT, (p, v) => p.contact_info = v, true))); }
    }

    /// <summary>
    /// Stores a trimmed edit of the player's own profile and sends it. A name may not be empty;
    /// text over limit is refused with an alert.
    /// </summary>
    private void EditProfile(string text, int limit, System.Action<UserProfile, string> set, bool allowEmpty)
    {
        text = (text ?? string.Empty).Trim();
        if (!IsMe || (!allowEmpty && text.Length == 0))
        {
            return;
        }
        if (text.Length > limit)
        {
            ShowAlert(AlertFactory.CreateCustomAlert("PROFILE", string.Format(ClubService.OverCharacterLimitText, limit, text.Length)));
            return;
        }
        set(DynamoDBService.MyUserProfile, text);
        DynamoDBService.UpdateUserProfile();
        RaisePropertyChanged(() => UserProfile);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (NeedRemoveProfileChanged)
            {
                DynamoDBService.OnProfileChanged -= SecondInit;
                NeedRemoveProfileChanged = false;
            }
            GameController.Instance.IsProfilePanelShowing = false;
            GameController.Instance.RemoveSocialPanel(this);
            if (RequestedBy != null && RequestedBy.CallBack != null)
            {
                RequestedBy.CallBack(null);
            }
        }
        base.Dispose(disposing);
    }
}
