/// <summary>
/// The panel that finds clubs to join, opened from the pop-up queue. Its data comes from the
/// social server through ClubService.
/// </summary>
public class ClubFindPanelViewModel : SocialPanelViewModel<ClubFindPanelViewModel.Params>
{
    public class Params
    {
        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }
}
