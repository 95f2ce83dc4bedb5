/// <summary>
/// The panel where the leader edits the player's own club, opened from the pop-up queue.
/// </summary>
public class ClubInfoEditViewModel : SocialPanelViewModel<ClubInfoEditViewModel.Params>
{
    public class Params
    {
        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }
}
