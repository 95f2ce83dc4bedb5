/*
 * Covers the screen while its view model loads; the view model closes it when the load is done.
 */
using Cirrious.MvvmCross.Unity.Views;
using SellaZo.Services;

[MvxUnityView("Views/UI/FullScreenLoadingPanelView")]
public class FullScreenLoadingPanelView : BaseViewController<FullScreenLoadingPanelViewModel>, IMvxModalUnityView
{
}
