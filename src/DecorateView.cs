/*
 * Hosts the decorate screen, binding its NGUI widgets to a DecorateViewModel through MvvmCross:
 * command bindings for buttons, "active" bindings for dots and panels, and collection sources for
 * the category and brand lists. Property subscriptions made after the bindings are applied keep
 * the layout in step with the view model: snapshot mode, the remove-all button's offset, filter
 * and sort settings, the category scroll and the groups-versus-furniture state. Because those
 * subscriptions fire only on later changes, ViewDidLoad calls the same handlers once to match the
 * starting state. When the view appears, the snapshot frame is fitted to the view model's screen
 * rectangle.
 */
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;
using System.ComponentModel;
using Cirrious.MvvmCross.Binding.Unity.Views;
using EvdaFen.Threading;
using UnityEngine;

[MvxUnityView("Views/UI/NewDecorateView")]
public class DecorateView : BaseNetworkViewController<DecorateViewModel>
{
	// Buttons
	public UIButton[] CloseButtons;
	public AssetGroups FurnitureGroups;
	
    public GameObject DecorateViewTooltip;

	public BuildView BuildView;

	public FurnitureCapacityView FurnitureCapacityView;

	public GameObject NormalPanel;
	public GameObject SnapshotBoutiquePanel;
	public UIButton BtnSnapshotBack;
	public UIButton BtnSnap;
	public UIWidget SnapshotArea;

	public UIButton BtnRemoveAll;

	public UIButton SortButton;
	public UIButton SortFilterCloseButton;
	public UIDragDetector SortPanelDragDetector;
	public UIButton FilterButton;
	public UISprite FilteredDot;
	public UISprite SortButtonRedDot;

	public GameObject SortGroup;
	public UIToggle SortByRecentButton;
	public UIToggle SortByAreaButton;
	public UIToggle SortByCostButton;
	public UIToggle SortByLevelButton;

	public UIGrid CategoryPanelGrid;
	public UIScrollView CategoryPanelUIScrollView;

	public override bool CanRegisterClubPanel
	{
		get { return false; }
	}

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		// The list helpers add to this set before Apply, so every binding goes live in one step.
		var bindingSet = this.CreateBindingSet<DecorateView, DecorateViewModel>();

		_bindCategoryList(bindingSet);
		_bindBrandList(bindingSet);

		foreach (UIButton button in CloseButtons) {
			//Closehandlers handled in important buttons.
		}
		bindingSet.Bind (FurnitureGroups.ExpandButton).To (vm => vm.HideFurnitureCommand);

		// Bind BuildView
		bindingSet.Bind(this.BuildView).For(s => s.DataContext).To(vm => vm.BuildViewModel);

		bindingSet.Bind(this.FurnitureCapacityView).For(s => s.DataContext).To(vm => vm.FurnitureCapacityViewModel);

		bindingSet.Bind(BtnSnapshotBack).To (vm => vm.SnapshotBackCommand);
		bindingSet.Bind (BtnSnap).To (vm => vm.SnapshotSnapCommand);
		bindingSet.Bind(BtnRemoveAll).To (vm => vm.RemoveAllCommand);
		bindingSet.Bind(BtnRemoveAll.gameObject).For("active").To(vm => vm.RemoveAllBtnEnabled);
		bindingSet.Bind(SortButton).To (vm => vm.ExpandSortFilterCommand);
		bindingSet.Bind(FilterButton).To (vm => vm.OpenFilterCommand);
		bindingSet.Bind(FilteredDot.gameObject).For("active").To (vm => vm.FilterEnabled);
		bindingSet.Bind (SortButtonRedDot.gameObject).For("active").To (vm => vm.FilterEnabled);
		bindingSet.Bind(SortFilterCloseButton).To (vm => vm.CloseSortFilterCommand);
		bindingSet.Bind(SortGroup.gameObject).For("active").To (vm => vm.IsShowSortFilter);

		bindingSet.Apply ();

		// Registered with AddDisposable so each weak subscription is released with the view.
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsSnapShot, (s, e) => IsSnapShotChanged()));
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.CanRemoveButtonMoveDown, (s, e) => CanRemoveButtonMoveDownChanged()));
		AddDisposable(ViewModel.UserDataService.WeakSubscribe(() => ViewModel.UserDataService.DecoFilterParm, OnDecoFiliterParmChanged));
		AddDisposable(ViewModel.BuildViewModel.WeakSubscribe(() => ViewModel.BuildViewModel.IsInitAssetSortOrderSet, OnInitAssetSortOrderSet));
        // A new category list changes the grid's content, so the scroll is reset to fit it.
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.FurnitureTypes, _resetScroll));

		// Initial state change event
		OnInitAssetSortOrderSet ();

		_addWeakSubscriptions();

		// These two handlers run once so the panels and the button position match the view model's
		// current values.
		IsSnapShotChanged();
		CanRemoveButtonMoveDownChanged();

		// Any swipe over the sort panel closes it; press and drag-in-progress are wired to
		// handlers that do nothing.
		SortPanelDragDetector.OnDragDown += OnDrag;
		SortPanelDragDetector.OnDragUp += OnDrag;
		SortPanelDragDetector.OnDragLeft += OnDrag;
		SortPanelDragDetector.OnDragRight += OnDrag;
		SortPanelDragDetector.OnPressDown += OnPressDown;
		SortPanelDragDetector.OnDraging += OnDraging;

		// Only these three toggle names change the furniture type; a panel with any other name is
		// ignored. Each branch sets the type, refreshes locked group states and resets the UI
		// state, in that order.
		FurnitureGroups.OnPanelSelected += (go) => {
			if (go.name == "ToggleFurniture") {
				ViewModel.InitFurnitureType(RatHole.FurnitType.FURNIT_TYPE_FURNIT);
				ViewModel.UpdateLockedGroupStates();
				ViewModel.ResetUIState();
			}else if (go.name == "ToggleWallFloor") {
				ViewModel.InitFurnitureType(RatHole.FurnitType.FURNIT_TYPE_FLOOR);
				ViewModel.UpdateLockedGroupStates();
				ViewModel.ResetUIState();
			}else if (go.name == "ToggleDisplays") {
				ViewModel.InitFurnitureType(RatHole.FurnitType.FURNIT_TYPE_COLLECT);
				ViewModel.UpdateLockedGroupStates();
				ViewModel.ResetUIState();
			}
		};
	}


    /// <summary>
    /// Work is queued on the main thread so the NGUI calls run there whatever thread raised the
    /// change. The scroll view is reset both before and after the grid repositions, so it clamps to
    /// the new content bounds.
    /// </summary>
    void _resetScroll(object sender = null, PropertyChangedEventArgs args = null)
    {
        UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
        {
            CategoryPanelUIScrollView.ResetPosition();
            CategoryPanelGrid.Reposition();
            CategoryPanelUIScrollView.ResetPosition();
        });
    }

	void CanRemoveButtonMoveDownChanged()
	{
		if (ViewModel.CanRemoveButtonMoveDown)
		{
			// Moves the button 70 units down from its parent origin; otherwise it sits at the
			// origin.
			BtnRemoveAll.transform.localPosition = Vector3.down * 70;
		} else
		{
			BtnRemoveAll.transform.localPosition = Vector3.zero;
		}
	}

    public void OnDrag(float delta)
    {
        if (ViewModel != null)
        {
            ViewModel.CloseSortFilter();
        }
    }

	public void OnPressDown()
	{
	}

	public void OnDraging(Vector2 vector2)
	{
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);

		SetSnapArea();
	}

	/// <summary>
	/// Passes the stored deco filter straight to the build view model whenever it changes.
	/// </summary>
	protected void OnDecoFiliterParmChanged(object sender = null, PropertyChangedEventArgs args = null)
	{
		ViewModel.BuildViewModel.Filter(ViewModel.UserDataService.DecoFilterParm);
	}

	/// <summary>
	/// Maps the saved sort order to its toggle. Set(true, true) checks it, and the SortButton
	/// component gets the matching direction. An order not listed leaves every toggle unchanged.
	/// </summary>
	protected void OnInitAssetSortOrderSet(object sender = null, PropertyChangedEventArgs args = null)
	{
		if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.RecentDescending)
		{
			SortByRecentButton.Set(true, true);
		}
		else if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.AreaAscending)
		{
			SortByAreaButton.Set(true, true);
			SortByAreaButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Ascending;
		}
		else if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.AreaDescending)
		{
			SortByAreaButton.Set(true, true);
			SortByAreaButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Descending;
		}
		else if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.CostAscending)
		{
			SortByCostButton.Set(true, true);
			SortByCostButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Ascending;
		}
		else if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.CostDescending)
		{
			SortByCostButton.Set(true, true);
			SortByCostButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Descending;
		}
		else if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.LevelAscending)
		{
			SortByLevelButton.Set(true, true);
			SortByLevelButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Ascending;
		}
		else if (ViewModel.UserDataService.SortingParm.DecoViewSortOrder == AssetSortOrder.LevelDescending)
		{
			SortByLevelButton.Set(true, true);
			SortByLevelButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Descending;
		}
	}

	/// <summary>
	/// Converts the view model's snapshot rectangle from screen pixels to UIRoot units and places
	/// SnapshotArea over it. The scale is the root's active height divided by the screen height.
	/// Example: active height 720 on a 1440-pixel screen gives a scale of 0.5. A rect at xMin 100,
	/// yMin 200, 800 by 600 becomes width 400, height 300, xmin 50 and yMax 1440 − 100 − 300 =
	/// 1040. The local y is then 1440 − (300 + 1040) = 100.
	/// </summary>
	private void SetSnapArea()
	{
		Rect rect = ViewModel.BoutiqueSnapshotRect;

		float scale = NGUITools.FindInParents<UIRoot>(gameObject).activeHeight / (float)Screen.height;
		float width = rect.width;
		float height = rect.height;
		width *= scale;
		height *= scale;
		float xmin = rect.xMin * scale;
		float yMax = Screen.height - rect.yMin * scale - height;

		SnapshotArea.SetRect(xmin, yMax, width, height);
		SnapshotArea.transform.localPosition = new Vector3(0, Screen.height - (height + yMax));
	}

	/// <summary>
	/// Shows exactly one of the normal and snapshot panels and sets the matching status bar type.
	/// The advice entry in the main menu is disabled in both modes.
	/// </summary>
	private void IsSnapShotChanged()
	{
		NormalPanel.SetActive(!ViewModel.IsSnapShot);
		SnapshotBoutiquePanel.SetActive(ViewModel.IsSnapShot);
		GameController.Instance.StatusBarViewModel.SetStatus(ViewModel.IsSnapShot ? StatusBarViewModel.StatusBarType.SnapshotBoutique : StatusBarViewModel.StatusBarType.IsometricBoutique);
		GameController.Instance.MainMenuViewModel.AskForAdvice.Enabled = false;
	}

	/// <summary>
	/// The source is attached to the collection view before binding, so the view model's
	/// FurnitureTypes fill that view.
	/// </summary>
	private void _bindCategoryList(MvxFluentBindingDescriptionSet<DecorateView, DecorateViewModel> bindingSet)
	{
		// Bind CategoryListView
		var source = new MvxCollectionViewSource(FurnitureGroups.CategoryCollectionView);
		FurnitureGroups.CategoryCollectionView.Source = source;
		bindingSet.Bind(source).To(vm => vm.FurnitureTypes);
	}

	/// <summary>
	/// Brand entries use the dynamic-width source, built with the two sizing arguments given here.
	/// </summary>
	private void _bindBrandList(MvxFluentBindingDescriptionSet<DecorateView, DecorateViewModel> bindingSet)
	{
		// Bind BrandListView
		DynamicWidthCollectionViewSource source = new DynamicWidthCollectionViewSource(FurnitureGroups.BrandCollectionView, 90, 10);
		FurnitureGroups.BrandCollectionView.Source = source;
		bindingSet.Bind(source).To(vm => vm.Manufacturers);
	}

	private void _addWeakSubscriptions()
	{
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.State, _changeUIState));
	}

	/// <summary>
	/// Removes the drag handlers added in ViewDidLoad so the detector holds no references to this
	/// view. This is skipped when ViewModel is null.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (ViewModel != null)
		{
			SortPanelDragDetector.OnDragDown -= OnDrag;
			SortPanelDragDetector.OnDragUp -= OnDrag;
			SortPanelDragDetector.OnDragLeft -= OnDrag;
			SortPanelDragDetector.OnDragRight -= OnDrag;
			SortPanelDragDetector.OnPressDown -= OnPressDown;
			SortPanelDragDetector.OnDraging -= OnDraging;
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Shows the groups panel in the FurnitureGroups state and hides it in the Furniture state.
	/// Both grids are repositioned on show so their layout matches the current lists. Any other
	/// state changes nothing.
	/// </summary>
	private void _changeUIState(object sender = null, PropertyChangedEventArgs e = null)
	{
		switch (ViewModel.State)
		{
		case DecorateViewModel.UIState.FurnitureGroups:
			FurnitureGroups.Show(true);
			FurnitureGroups.CategoryCollectionView.Grid.Reposition();
			FurnitureGroups.BrandCollectionView.Grid.Reposition();
			break;
		case DecorateViewModel.UIState.Furniture:
			FurnitureGroups.Hide(true);
			break;
		}
	}
}
