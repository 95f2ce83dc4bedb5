using UIKit;

/// <summary>
/// A screen the presenter shows for a TViewModel; ViewModel is its data context.
/// </summary>
public class BaseViewController<TViewModel> : UIViewController where TViewModel : class
{
    public new TViewModel ViewModel
    {
        get { return DataContext as TViewModel; }
        set { DataContext = value; }
    }
}
