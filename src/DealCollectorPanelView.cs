/*
 * Shows a deal-collector list as a horizontally paged, draggable scroll view. A second collection
 * is bound to the same list. The drag-start handler records the scroll view's x position. The
 * drag-finish handler turns the distance dragged into a page number, clamps it to
 * 0..MaxPageNumber, and asks the view model to jump there. The panel's visibility follows the view
 * model's IsShowView flag.
 */
using System;
using System.Linq;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using System.ComponentModel;
using UnityEngine;

[MvxUnityView("Views/UI/DealCollectorPanelView")]
public class DealCollectorPanelView : BaseCollectionViewController<DealCollectorPanelViewModel>, IMvxModalUnityView
{
    public GameObject Panel;
    public UICollectionView DealCollectorCollection;
    public UICollectionView DealIndicatorCollection;
    public UISprite ImageMain;
    public UIScrollView DealCollectorScrollView;
    public UIScrollBar ScrollBar;
    public UIButton BtnClose;

    private float originPosX;
    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<DealCollectorPanelView, DealCollectorPanelViewModel>();
        var dealCollectorSource = new MvxCollectionViewSource(DealCollectorCollection);
        DealCollectorCollection.Source = dealCollectorSource;
        set.Bind(dealCollectorSource).To(vm=>vm.DealCollectorList);
        var dealIndicatorSource = new MvxCollectionViewSource(DealIndicatorCollection);
        DealIndicatorCollection.Source = dealIndicatorSource;
        // Both collections take DealCollectorList, so they hold the same items in the same order.
        set.Bind(dealIndicatorSource).To(vm => vm.DealCollectorList);
        set.Bind(BtnClose).To(vm=>vm.CloseCommand);
        set.Apply();
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsShowView, ShowHideViewChanged));
        // The drag handlers depend on each other: OnDragFinished measures against the originPosX
        // that OnDragStarted stored.
        DealCollectorScrollView.onDragStarted += OnDragStarted;
        DealCollectorScrollView.onDragFinished += OnDragFinished;
    }

    private void ShowHideViewChanged(object sender = null, PropertyChangedEventArgs args = null)
    {
        Panel.SetActive(ViewModel.IsShowView);
    }

    private void OnDragStarted()
    {
        originPosX = DealCollectorScrollView.transform.localPosition.x;
    }
    private void OnDragFinished()
    {
        if (DealCollectorScrollView == null)
        {
            return;
        }
        Vector3 v3 = DealCollectorScrollView.transform.localPosition;
        // The absolute distance dragged is divided by the width of ImageMain and rounded up. For
        // example, with a width of 600, a move from x 0 to x -700 gives 700/600 ≈ 1.17, which
        // rounds to 2 pages. Any nonzero drag counts as at least one page.
        int pageNum = (int)Math.Ceiling((Math.Max(v3.x, originPosX)-Math.Min(v3.x, originPosX)) / ImageMain.width);
        // A drop in x (dragging left) moves forward by pageNum pages, and any other drag moves
        // back.
        int pageNo = v3.x < originPosX ? ViewModel.CurrentPageNumber + pageNum : ViewModel.CurrentPageNumber - pageNum ;
        // A result below 0 is clamped to the first page and one above MaxPageNumber to the last,
        // so jumpToPage always gets a value in that range.
        if (pageNo < 0)
        {
            pageNo = 0;
        }
        if (pageNo > ViewModel.MaxPageNumber) {
            pageNo = ViewModel.MaxPageNumber;
        }
        ViewModel.jumpToPage(pageNo);
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
    }

    /// <summary>
    /// Only forwards to base. Panel visibility comes from IsShowView, not from these lifecycle
    /// calls.
    /// </summary>
    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(animated);
    }
}
