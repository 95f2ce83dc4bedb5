using UIKit;

/// <summary>
/// A screen built around one collection view, which its ViewDidLoad gives a source.
/// </summary>
public class BaseCollectionViewController<TViewModel> : BaseViewController<TViewModel> where TViewModel : class
{
    public UICollectionView CollectionView;
}
