using Cirrious.CrossCore;

/// <summary>
/// A view model that loads from the network: LoadStatus tells its view how the last load ended.
/// ClubService is the registered club service.
/// </summary>
public abstract class BaseNetworkViewModel : BaseViewModel
{
    private LoadingStatus _loadStatus = LoadingStatus.IDLE;

    public LoadingStatus LoadStatus
    {
        get { return _loadStatus; }
        set
        {
            _loadStatus = value;
            RaisePropertyChanged(() => LoadStatus);
        }
    }

    public ClubService ClubService
    {
        get { return Mvx.Resolve<ClubService>(); }
    }
}
