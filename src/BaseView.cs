using Cirrious.MvvmCross.Unity.Views;

/// <summary>
/// A view placed by game code (popovers, backgrounds) rather than by the presenter; its data
/// context is set by a DataContext binding or by the code that places it.
/// </summary>
public class BaseView<TViewModel> : MvxUnityViewBase where TViewModel : class
{
    public new TViewModel ViewModel
    {
        get { return DataContext as TViewModel; }
        set { DataContext = value; }
    }

    protected virtual void Start()
    {
    }
}
