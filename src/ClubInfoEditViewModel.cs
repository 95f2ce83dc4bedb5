/// <summary>
/// The panel where the leader edits the player's own club, opened from the pop-up queue.
/// </summary>
public class ClubInfoEditViewModel : BaseNetworkViewModel
{
    public class Params
    {
        /// <summary>The pop-up state to hand back when the panel closes.</summary>
        public string PreviousState { get; set; }
    }

    public Params Parameter { get; private set; }

    public void Init(Params parameter)
    {
        Parameter = parameter;
        GameController.Instance.AddSocialPanel(this);
    }

    /// <summary>Closing hands control back to the pop-up queue.</summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            GameController.Instance.RemoveSocialPanel(this);
            if (RequestedBy != null && RequestedBy.CallBack != null)
            {
                RequestedBy.CallBack(null);
            }
        }
        base.Dispose(disposing);
    }
}
