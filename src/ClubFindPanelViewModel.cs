/// <summary>
/// The panel that finds clubs to join, opened from the pop-up queue. Its data comes from the
/// social server through ClubService.
/// </summary>
public class ClubFindPanelViewModel : BaseNetworkViewModel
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
