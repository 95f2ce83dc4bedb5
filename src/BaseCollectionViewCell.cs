using Cirrious.MvvmCross.Binding.Unity.Views;

/// <summary>
/// A cell of a collection view; its data context is the item it shows.
/// </summary>
public class BaseCollectionViewCell : MvxCollectionViewCell
{
}

public class BaseCollectionViewCell<TViewModel> : BaseCollectionViewCell where TViewModel : class
{
    public new TViewModel ViewModel
    {
        get { return DataContext as TViewModel; }
        set { DataContext = value; }
    }
}
