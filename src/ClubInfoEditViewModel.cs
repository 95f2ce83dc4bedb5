using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// The panel where the leader edits the player's own club, opened from the pop-up queue: its
/// description is sent through ClubService, and leave leaves the club; a failure is told in an
/// alert.
/// </summary>
public class ClubInfoEditViewModel : SocialPanelViewModel<ClubInfoEditViewModel.Params>
{
    public class Params
    {
        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }

    private string _Description;

    public string Description
    {
        get { return _Description ?? ClubService.MyClubInfo.ClubDescription; }
        set { _Description = value; RaisePropertyChanged(() => Description); }
    }

    public ICommand SaveCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                var info = new ClubInfo { ClubId = ClubService.MyClubInfo.ClubId, ClubDisplayName = ClubService.MyClubInfo.ClubDisplayName, ClubDescription = Description };
                ClubService.UpdateClubInfo(info, (status, updated) => Answered(status));
            });
        }
    }

    public ICommand LeaveCommand
    {
        get { return new MvxCommand(() => ClubService.LeaveClub(DynamoDBService.MyUserProfile, (status, profile) => Answered(status))); }
    }

    private void Answered(LoadingStatus status)
    {
        if (status == LoadingStatus.SUCCESS)
            CloseCommand.Execute(null);
        else
            ShowAlert(AlertFactory.CreateCustomAlert("CLUB", "Sorry it didn't work this time - please try again later."));
    }
}
