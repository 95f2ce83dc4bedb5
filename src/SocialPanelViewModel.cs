/// <summary>
/// A club panel opened from the pop-up queue: Init keeps its parameters and registers it as an open
/// social panel; closing unregisters it and hands control back to the pop-up queue.
/// </summary>
public abstract class SocialPanelViewModel<TParams> : BaseNetworkViewModel
{
    public TParams Parameter { get; private set; }

    public void Init(TParams parameter)
    {
        Parameter = parameter;
        GameController.Instance.AddSocialPanel(this);
    }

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
