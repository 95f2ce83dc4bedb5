/*
 * Drives the furniture build panel by binding the collection view to the view model's elements and
 * relaying view-model property changes to the NGUI wrap grid. Sort buttons report a sort type and
 * order, and Sort maps the pair to one AssetSortOrder for the view model. The wrap grid asks the
 * view model to fill each recycled item through onInitializeItem. When SetContentIndex changes, a
 * delayed coroutine scrolls to that index, selects any pending target element, then resets the
 * scroll view.
 */
using System.Collections;
using System.ComponentModel;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using UIKit;
using UnityEngine;

public class BuildView : BaseView<BuildViewModel>
{
    public UIPanel ParentPanel;

    public UICollectionView ElementCollectionView;

    public UIGrid Grid;

    private Vector3 _clipPanelStartPosition;

    private Vector2 _clippPanelStartOffset;

    public UIPanel ClippedPanel;

    public UIScrollView ScrollView;

    public SortButton[] SortButtons;

    public UIWrapGridContent WrapContent;

    protected override void Awake()
    {
        base.Awake();

        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<BuildView, BuildViewModel>();

            var source = new MvxCollectionViewSource(ElementCollectionView);
            ElementCollectionView.Source = source;

            set.Bind(source)
                .To(vm => vm.Elements);

            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.TriggerRefresh, OnShow));
            set.Bind(this.gameObject).For("active").To(vm => vm.Active);
            set.Apply();

            //add sort button select event
            foreach (var sortButton in SortButtons)
            {
                sortButton.OnSelectCallback = Sort;

                //default first time select sort button level
                if (sortButton.SortType == SortType.Level)
                {
                    sortButton.SortOrder = SortOrder.Descending;
                }
            }

            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ContentLength, (s, e) => SetContentListLength()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SetContentIndex, (s, e) => SetContentListIndex()));
        });

        // This is hooked outside DelayBind, so the grid callback exists before a view model does,
        // and onInitializeItem ignores calls until one is set.
        WrapContent.onInitializeItem = onInitializeItem;
    }

    protected override void Start()
    {
        base.Start();

        if (ClippedPanel != null)
        {
            _clipPanelStartPosition = ClippedPanel.transform.localPosition;
            _clippPanelStartOffset = ClippedPanel.clipOffset;
        }
    }

    public void OnShow(object sender = null, PropertyChangedEventArgs e = null)
    {
        // Lifts the clipped panel just above its parent. For example, a parent depth of 5 and a
        // clipped depth of 3 gives a clipped depth of 6, while a clipped depth that is already
        // higher is left as it is.
        if (ParentPanel.depth >= ClippedPanel.depth)
        {
            ClippedPanel.depth = ParentPanel.depth + 1;
        }
    }

    public void Sort(SortType sortType, SortOrder sortOrder)
    {
        // This is the fallback when sortType matches no case, and Recent ignores sortOrder because
        // it always maps to RecentDescending.
        AssetSortOrder sortOrderID = AssetSortOrder.TimeDescending;

        switch (sortType)
        {
            case SortType.Area:
                if (sortOrder == SortOrder.Ascending)
                    sortOrderID = AssetSortOrder.AreaAscending;
                else
                    sortOrderID = AssetSortOrder.AreaDescending;
                break;
            case SortType.Cost:
                if (sortOrder == SortOrder.Ascending)
                    sortOrderID = AssetSortOrder.CostAscending;
                else
                    sortOrderID = AssetSortOrder.CostDescending;
                break;
            case SortType.Recent:
                sortOrderID = AssetSortOrder.RecentDescending;
                break;
            case SortType.Level:
                if (sortOrder == SortOrder.Ascending)
                    sortOrderID = AssetSortOrder.LevelAscending;
                else
                    sortOrderID = AssetSortOrder.LevelDescending;
                break;
        }
        ViewModel.SortFurniture(sortOrderID);
    }

    private void onInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (ViewModel != null)
        {
            ViewModel.OnInitItem(wrapIndex, realIndex);
        }
    }

    private void SetContentListLength()
    {
        // Re-sorts the wrapped items by scroll position before the new length becomes the grid's
        // maxIndex.
        WrapContent.SortBasedOnScrollMovement();
        WrapContent.maxIndex = ViewModel.ContentLength;
    }

    private void SetContentListIndex()
    {
        // Unity cannot start a coroutine on an inactive GameObject, so an index change that
        // arrives while the panel is hidden is dropped.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(_delayScrollToIndex());
        }
    }

    private IEnumerator _delayScrollToIndex()
    {
        // The waits give the grid time to settle after the content changes, and scrolling is
        // skipped when the list is empty.
        yield return new WaitForSeconds(0.4f);

        if (ViewModel.ContentLength != 0)
        {
            WrapContent.ScrollToAbsoluteIndex(ViewModel.SetContentIndex);
        }

        yield return new WaitForSeconds(0.2f);
        // A positive target id is selected once and then reset to zero, so a later index change
        // does not select it again.
        if (ViewModel.TargetDecorateElementId > 0)
        {
            ViewModel.SelectDecorateElement(ViewModel.TargetDecorateElementId, false);
            ViewModel.TargetDecorateElementId = 0;
        }

        if (ScrollView != null)
        {
            ScrollView.ResetPosition();
        }
    }
}
