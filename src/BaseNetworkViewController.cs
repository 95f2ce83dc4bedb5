/// <summary>
/// A screen of a network view model: OnLoadStatusChanged runs on every change of its LoadStatus.
/// CanRegisterClubPanel says whether the club panel may be registered over it.
/// </summary>
public class BaseNetworkViewController<TViewModel> : BaseViewController<TViewModel> where TViewModel : BaseNetworkViewModel
{
    public virtual bool CanRegisterClubPanel
    {
        get { return true; }
    }

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.LoadStatus, (s, e) => OnLoadStatusChanged(ViewModel.LoadStatus)));
    }

    protected virtual void OnLoadStatusChanged(LoadingStatus status)
    {
    }
}
