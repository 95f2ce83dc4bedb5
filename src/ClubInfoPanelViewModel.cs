/// <summary>
/// The info panel of one club (Params.clubId), opened from the pop-up queue. Its data comes from
/// the social server through ClubService.
/// </summary>
public class ClubInfoPanelViewModel : SocialPanelViewModel<ClubInfoPanelViewModel.Params>
{
    public class Params
    {
        public string clubId { get; set; }

        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }
}
