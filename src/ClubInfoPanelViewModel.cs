using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;

/// <summary>
/// The info panel of one club (Params.clubId), opened from the pop-up queue. Its data comes from
/// the social server through ClubService: the club and its members; join asks to join it, and
/// its leader's edit opens the club edit panel.
/// </summary>
public class ClubInfoPanelViewModel : SocialPanelViewModel<ClubInfoPanelViewModel.Params>
{
    public class Params
    {
        public string clubId { get; set; }

        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }

    private ClubInfo _Club = new ClubInfo();
    private int _MemberCount;

    public ClubInfo Club
    {
        get { return _Club; }
        set { _Club = value; RaisePropertyChanged(() => Club); }
    }

    public int MemberCount
    {
        get { return _MemberCount; }
        set { _MemberCount = value; RaisePropertyChanged(() => MemberCount); }
    }

    public override void Start()
    {
        base.Start();
        if (Parameter.clubId == ClubService.MyClubInfo.ClubId)
            Club = ClubService.MyClubInfo;
        ClubService.GetClubById(Parameter.clubId, (status, clubs) => Club = clubs.FirstOrDefault() ?? Club);
        ClubService.GetClubMemberByClubId(Parameter.clubId, (status, members) => MemberCount = members.Count);
    }

    public ICommand JoinCommand
    {
        get
        {
            return new MvxCommand(() => ClubService.RequestJoinClub(DynamoDBService.MyUserProfile, Club, (status, profile, message) =>
            {
                if (status != LoadingStatus.SUCCESS)
                    ShowAlert(AlertFactory.CreateCustomAlert("CLUB", "Sorry it didn't work this time - please try again later."));
            }));
        }
    }

    public ICommand EditCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                GameController.Instance.QueuePopupService.EnqueuePopupStateAtFirst(QueuePopupService.QueuePopupState.ClubInfoEdit);
                CloseCommand.Execute(null);
            });
        }
    }
}
