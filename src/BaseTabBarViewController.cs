using UIKit;

/// <summary>
/// A tab bar screen for a TViewModel; ViewModel is its data context.
/// </summary>
public class BaseTabBarViewController<TViewModel> : UITabBarController where TViewModel : class
{
    public new TViewModel ViewModel
    {
        get { return DataContext as TViewModel; }
        set { DataContext = value; }
    }
}
