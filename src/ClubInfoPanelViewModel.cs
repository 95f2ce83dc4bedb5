/// <summary>
/// The info panel of one club (Params.clubId), opened from the pop-up queue. Its data comes from
/// the social server through ClubService.
/// </summary>
public class ClubInfoPanelViewModel : BaseNetworkViewModel
{
    public class Params
    {
        public string clubId { get; set; }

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
