using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

namespace SellaZo.Services
{
    /// <summary>
    /// The panel that creates a club, opened from the pop-up queue. Clubs live on the social
    /// server, reached through ClubService: the club is created under the typed name, and a
    /// failure is told in an alert.
    /// </summary>
    public class ClubCreatePanelViewModel : SocialPanelViewModel<ClubCreatePanelViewModel.Params>
    {
        public class Params
        {
            /// <summary>The pop-up state the panel was opened from.</summary>
            public string FROM { get; set; }
        }

        private string _ClubName = string.Empty;

        public string ClubName
        {
            get { return _ClubName; }
            set { _ClubName = value; RaisePropertyChanged(() => ClubName); }
        }

        public ICommand CreateCommand
        {
            get
            {
                return new MvxCommand(() => ClubService.CreateClub(DynamoDBService.MyUserProfile, ClubName, (status, clubId) =>
                {
                    if (status == LoadingStatus.SUCCESS)
                        CloseCommand.Execute(null);
                    else
                        ShowAlert(AlertFactory.CreateCustomAlert("CLUB", "Sorry it didn't work this time - please try again later."));
                }));
            }
        }
    }
}
