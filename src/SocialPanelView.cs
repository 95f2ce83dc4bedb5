/// <summary>
/// A club panel's screen: its data comes from the social server; the close button closes it,
/// which hands control back to the pop-up queue.
/// </summary>
public class SocialPanelView<TViewModel> : BaseNetworkViewController<TViewModel> where TViewModel : BaseNetworkViewModel
{
    public UIButton CloseButton;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        var set = this.CreateBindingSet<SocialPanelView<TViewModel>, TViewModel>();
        set.Bind(CloseButton).To(vm => vm.CloseCommand);
        set.Apply();
    }
}
