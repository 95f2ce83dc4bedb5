using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;

/// <summary>
/// The panel that finds clubs to join, opened from the pop-up queue. Its data comes from the
/// social server through ClubService: a search by name lists what it finds; create opens the
/// club creation panel.
/// </summary>
public class ClubFindPanelViewModel : SocialPanelViewModel<ClubFindPanelViewModel.Params>
{
    public class Params
    {
        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }

    private string _ClubName = string.Empty;
    private string _SearchResult = string.Empty;

    public string ClubName
    {
        get { return _ClubName; }
        set { _ClubName = value; RaisePropertyChanged(() => ClubName); }
    }

    /// <summary>The names of the clubs found, or that none was found.</summary>
    public string SearchResult
    {
        get { return _SearchResult; }
        set { _SearchResult = value; RaisePropertyChanged(() => SearchResult); }
    }

    /// <summary>The found list is empty until ClubService answers the search.</summary>
    public ICommand SearchCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                ClubService.GetClubByName(ClubName, (status, clubs) => SearchResult = clubs.Count == 0 ? "No club found" : string.Join(", ", clubs.Select(c => c.ClubDisplayName)));
            });
        }
    }

    public ICommand CreateCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                GameController.Instance.QueuePopupService.EnqueuePopupStateAtFirst(QueuePopupService.QueuePopupState.ClubCreate);
                CloseCommand.Execute(null);
            });
        }
    }
}
