namespace SellaZo.Services
{
    /// <summary>
    /// The panel that creates a club, opened from the pop-up queue. Clubs live on the social
    /// server, reached through ClubService.
    /// </summary>
    public class ClubCreatePanelViewModel : SocialPanelViewModel<ClubCreatePanelViewModel.Params>
    {
        public class Params
        {
            /// <summary>The pop-up state the panel was opened from.</summary>
            public string FROM { get; set; }
        }
    }
}
