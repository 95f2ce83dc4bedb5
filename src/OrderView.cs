/*
 * Runs the product ordering screen: it binds the detail labels, buttons and three collection lists
 * (products, categories, brands) to OrderViewModel, then reacts to view-model property changes. It
 * also keeps the NGUI tab toggles, sort toggles and the wrapping product grid in step with those
 * changes. ViewDidLoad must finish its bindings and subscriptions before it seeds the initial tab
 * and sort state. It also registers the one strong event handler that Dispose later removes.
 * Products reach the screen through AssetPanel; sort and filter requests go back through
 * AssetPanel's command and Filter method.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Localization;
using Cirrious.CrossCore.UI;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using UnityEngine;

[MvxUnityView("Views/UI/NewOrderView")]
public class OrderView : BaseViewController<OrderViewModel> {
	//***** Additional Views *****
	public AssetGroups AssetGroups;
	public AssetList AssetList;
	public UIButton SortButton;
	public UIButton SortFilterCloseButton;
	public UIButton FilterButton;
	public UISprite FilteredDot;
	public GameObject SortFilterGroup;
	public UIToggle SortByRecentButton;
	public UIToggle SortByTimeButton;
	public UIToggle SortByCostButton;
	public UIToggle SortByLevelButton;

	public UIWrapGridContent WrapContent;

	public UIButton[] CloseButtons;
	public AssetDetails AssetDetails;

	public UIButton OrderButton;
	public UIButton StockDirectlyButton;

	public SortButton[] SortButtons;

	public DesignPopupView DesignPopupView;

	public UITexture PreviewOrderAssetTexture;

	public UIButton InfoButton;
	public GameObject InfoContainer;
	public UILabel InfoText;
	public UIGrid ToggleGrid;
	public UIWidget TopBarWidget;
	public UIScrollView CategoryScrollView;
	public UIScrollView BrandScrollView;

	/// <summary>
	/// Holds the last tab GameObject reported by AssetGroups.OnPanelSelected. It stays null until
	/// the first selection, and OnCategoryChanged treats null as the initial state.
	/// </summary>
	private GameObject _SelectedTab;

	public void OnInfoButtonClicked(bool value)
	{
		InfoContainer.SetActive(value);
	}

	/// <summary>
	/// Shows the tag info button only when tag info is unlocked. It then fills InfoText with the
	/// product's feature tag names followed by its colour tag names.
	/// </summary>
	private void OnUpdateInfoChanged(SellaZo.Models.DB.Product product)
	{
		if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
		{
			InfoButton.gameObject.SetActive(false);
			return;
		}
		InfoButton.gameObject.SetActive(true);

		IAssetTag tag = product.GetIAssetTag();
		if(tag != null)
		{
			// Passes all six feature slots and all three colour slots of the tag. Trim removes the
			// joining space when either group of names comes back blank.
			InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(new int[] {tag.FeatureTagId1, tag.FeatureTagId2, tag.FeatureTagId3, tag.FeatureTagId4, tag.FeatureTagId5, tag.FeatureTagId6}) + " " + ViewModel.UserDataService.GetColorTagNames(new int[] {tag.ColorTagId1, tag.ColorTagId2, tag.ColorTagId3})).Trim();

			UIToggle toggle = InfoButton.GetComponent<UIToggle>();
			// Resets the info toggle to off for each newly displayed product that has a tag.
			toggle.Set(false, true);
		}
		else
		{
			// A product without a tag hides both the button and the panel, so no stale text from
			// the previous product stays visible.
			Debug.LogError("productId " + product.ProductId + " : IAssetTag is null");
			InfoButton.gameObject.SetActive(false);
			InfoContainer.SetActive(false);
		}
	}

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad ();

		// Without a view model there is nothing to bind or subscribe, so the whole setup is
		// skipped.
		if (this.ViewModel == null)
			return;

		var bindingSet = this.CreateBindingSet<OrderView, OrderViewModel>();

		//BindDesignPopupView
		bindingSet.Bind(this.DesignPopupView).For(v => v.DataContext)
			.To(vm => vm.DesignPopupViewModel);

		//BindAssetList
		_bindAssetList(bindingSet);

		//BindAssetGroups
		_bindCategoryList(bindingSet);
		_bindBrandList(bindingSet);

		//BindAssetModal
		_bindAssetDetails(bindingSet);

		//BindExpandAssetGroupsButton
		bindingSet.Bind(this.AssetGroups.ExpandButton).To(vm => vm.ExpandAssetGroupsCommand);

		//BindExpandSortButton
		bindingSet.Bind(this.SortButton).To(vm => vm.ExpandSortCommand);
		bindingSet.Bind(FilterButton).To(vm => vm.OpenFilterCommand);		

		// The filter dot is visible only while the view model reports an active filter.
		bindingSet.Bind(FilteredDot.gameObject).For("active").To(vm => vm.FilterEnabled);

		bindingSet.Bind(SortFilterCloseButton).To(vm => vm.CloseSortFilterCommand);
		bindingSet.Bind(SortFilterGroup.gameObject).For("active").To(vm => vm.IsShowSort);

		// These sort buttons call Sort directly, while AssetList sort changes go through
		// _executeSortAssetsCommand. Both paths end at the same SortAssetsCommand.
		foreach (var sortBtn in SortButtons)
		{
			sortBtn.OnSelectCallback = Sort;
		}

		//BindOrderButton
		bindingSet.Bind(OrderButton).To(vm => vm.OrderAssetCommand);

		bindingSet.Bind(StockDirectlyButton.gameObject).To(vm => vm.UserDataService.UserData.IsCheating);
		bindingSet.Bind(StockDirectlyButton).To(vm => vm.StockDirectlyCommand);
		// The design popup panel is active only while ProductToDesign is not null.
		bindingSet.Bind(DesignPopupView.Panel.gameObject).For("active").To(vm => vm.ProductToDesign).WithConversion(Converters.NotNull);
		bindingSet.Bind(DesignPopupView.DesignButton).To(vm => vm.DesignCommand);

		bindingSet.Bind(PreviewOrderAssetTexture.gameObject).For("active").To(vm => vm.IsDisplayAssetDesigned);
		bindingSet.Bind(PreviewOrderAssetTexture).To(vm => vm.DisplayedAssetThumbnail);

		// Apply is called after all bindings are described. The subscriptions below read
		// view-model values, so they come after it.
		bindingSet.Apply();

		//Add Weak Subscription
		_addWeakSubscriptions();
		_addEventListeners();

		WrapContent.onInitializeItem = onInitializeItem;

		// Any change of the displayed product closes the info panel first. The tag info is
		// refreshed only when a product is actually displayed.
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.DisplayedAsset, delegate(object s, PropertyChangedEventArgs e) {
			InfoContainer.SetActive(false);
			if(ViewModel.DisplayedAsset != null)
				OnUpdateInfoChanged(ViewModel.DisplayedAsset);
		}));

		AddDisposable(ViewModel.UserDataService.WeakSubscribe(() => ViewModel.UserDataService.OrderFilterParm, OnOrderFiliterParmChanged));

		AddDisposable(ViewModel.AssetPanel.WeakSubscribe(() => ViewModel.AssetPanel.IsInitAssetSortOrderSet, OnInitAssetSortOrderSet));
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateCategory, OnCategoryChanged));
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.PanelType, OnPanelTypeChanged));

		InfoContainer.SetActive(false);
		// Called once by hand to sync the sort toggles with the stored sort order. The
		// subscription above only covers later changes.
		OnInitAssetSortOrderSet();

		TopBarWidget.Update();
		// Splits the top bar evenly across the tab toggles. For example, a 600-wide bar with four
		// toggles gives each a cell and widget width of 150. repositionNow then relays the grid.
		ToggleGrid.cellWidth = TopBarWidget.width / ToggleGrid.GetChildList().Count;
		foreach (Transform childTransform in ToggleGrid.GetChildList()) {
			UIWidget childWidget = childTransform.GetComponent<UIWidget>();
			if (childWidget != null) {
				childWidget.width = (int)ToggleGrid.cellWidth;
			}
		}
		ToggleGrid.repositionNow = true;

		// Maps the tapped toggle's GameObject name to a category group. A name outside the four
		// known ones still records the tab and resets both scroll views, but it loads no category
		// group.
		AssetGroups.OnPanelSelected += (GameObject go) => {

			if(go == null)
				return;
			
			_SelectedTab = go;

			if(go.name == "ToggleFashion"){
				ViewModel.InitCategoryType(SellaZo.Models.DB.CategoryUITabGroupEnum.FASHION);
			}else if(go.name == "ToggleAccessory"){
				ViewModel.InitCategoryType(SellaZo.Models.DB.CategoryUITabGroupEnum.ACCESSORY);
			}else if(go.name == "ToggleBeauty"){
				ViewModel.InitCategoryType(SellaZo.Models.DB.CategoryUITabGroupEnum.BEAUTY);
			}else if(go.name == "ToggleSpecial"){
				ViewModel.InitCategoryType(SellaZo.Models.DB.CategoryUITabGroupEnum.SPECIAL);
			}

			AssetGroups.CategoryCollectionView.Grid.repositionNow = true;
			CategoryScrollView.ResetPosition();
			BrandScrollView.ResetPosition();
		};

		// On first use the screen defaults to FASHION. UpdateCategory is set only after the
		// OnCategoryChanged subscription exists, so a change notification it raises reaches that
		// handler.
		if(!ViewModel.Inited){
			ViewModel.InitCategoryType(SellaZo.Models.DB.CategoryUITabGroupEnum.FASHION);
			ViewModel.UpdateCategory = true;
		}
	}

	/// <summary>
	/// Searches every live NGUI toggle for the one under AssetGroups.UIContainer whose name matches
	/// the current PanelType. It switches that toggle on and forwards it to OnTapSelected, stopping
	/// at the first match. A PanelType with no matching toggle changes nothing.
	/// </summary>
	private void OnPanelTypeChanged(object sender, PropertyChangedEventArgs e){

		foreach (UIToggle toggle in UIToggle.list) {
			if (ViewModel.PanelType == OrderViewModel.PanelTypeEnum.FASHION) {
				if (toggle.transform.IsChildOf (AssetGroups.UIContainer.transform) && toggle.gameObject.name == "ToggleFashion") {
					toggle.Set (true, true);
					AssetGroups.OnTapSelected (null, toggle.gameObject, toggle.value);
					break;
				}
			} else if (ViewModel.PanelType == OrderViewModel.PanelTypeEnum.ACCESSORIES) {
				if (toggle.transform.IsChildOf (AssetGroups.UIContainer.transform) && toggle.gameObject.name == "ToggleAccessory") {
					toggle.Set (true, true);
					AssetGroups.OnTapSelected (null, toggle.gameObject, toggle.value);
					break;
				}
			} else if (ViewModel.PanelType == OrderViewModel.PanelTypeEnum.SPECIAL) {
				if (toggle.transform.IsChildOf (AssetGroups.UIContainer.transform) && toggle.gameObject.name == "ToggleSpecial") {
					toggle.Set (true, true);
					AssetGroups.OnTapSelected (null, toggle.gameObject, toggle.value);
					break;
				}
			} else if (ViewModel.PanelType == OrderViewModel.PanelTypeEnum.BEAUTY) {
				if (toggle.transform.IsChildOf (AssetGroups.UIContainer.transform) && toggle.gameObject.name == "ToggleBeauty") {
					toggle.Set (true, true);
					AssetGroups.OnTapSelected (null, toggle.gameObject, toggle.value);
					break;
				}
			}
		}
	}

	/// <summary>
	/// With no tab chosen yet, the Fashion toggle is switched on and forwarded. Otherwise the
	/// remembered tab is forwarded again with its current value, which reloads the same tab without
	/// changing its toggle state.
	/// </summary>
	private void OnCategoryChanged(object sender, PropertyChangedEventArgs e) {

		//initial state
		if (_SelectedTab == null) {
			foreach (UIToggle toggle in UIToggle.list) {
				if (toggle.transform.IsChildOf (AssetGroups.UIContainer.transform) && toggle.gameObject.name == "ToggleFashion") {
					toggle.Set (true, true);
					AssetGroups.OnTapSelected (null, toggle.gameObject, toggle.value);
					break;
				}
			}
		} else {
			UIToggle toggle = _SelectedTab.GetComponent<UIToggle> ();
			if (toggle != null) {
				AssetGroups.OnTapSelected (null, toggle.gameObject, toggle.value);
			}
		}
	}

	/// <summary>
	/// The default parameters let this run both as a property-changed handler and as a plain call.
	/// The stored order switches on its matching toggle, and the direction is written to that
	/// toggle's SortButton. Recent has no direction. An order outside these seven cases leaves the
	/// toggles untouched.
	/// </summary>
	protected void OnInitAssetSortOrderSet(object sender = null, PropertyChangedEventArgs args = null)
	{
		if (ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.RecentDescending)
		{
			SortByRecentButton.Set(true, true);
		}
		else if(ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.TimeAscending)
		{
			SortByTimeButton.Set(true, true);
			SortByTimeButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Ascending;
		}
		else if(ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.TimeDescending)
		{
			SortByTimeButton.Set(true, true);
			SortByTimeButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Descending;
		}
		else if(ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.CostAscending)
		{
			SortByCostButton.Set(true, true);
			SortByCostButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Ascending;
		}
		else if(ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.CostDescending)
		{
			SortByCostButton.Set(true, true);
			SortByCostButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Descending;
		}
		else if(ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.LevelAscending)
		{
			SortByLevelButton.Set(true, true);
			SortByLevelButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Ascending;
		}
		else if(ViewModel.UserDataService.SortingParm.OrderViewSortOrder == AssetSortOrder.LevelDescending)
		{
			SortByLevelButton.Set(true, true);
			SortByLevelButton.gameObject.GetComponent<SortButton>().SortOrder = SortOrder.Descending;
		}
	}

	/// <summary>
	/// Re-applies the stored order filter to the product panel whenever the user data service
	/// reports a new filter value.
	/// </summary>
	protected void OnOrderFiliterParmChanged(object sender = null, PropertyChangedEventArgs args = null)
	{
		ViewModel.AssetPanel.Filter(ViewModel.UserDataService.OrderFilterParm);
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
	/// The collection view gets its MvxCollectionViewSource before the binding is described, so the
	/// bound product list fills that source.
	/// </summary>
	private void _bindAssetList(MvxFluentBindingDescriptionSet<OrderView, OrderViewModel> bindingSet)
	{
		var assetCollectionViewSource = new MvxCollectionViewSource(AssetList.AssetCollectionView);
		AssetList.AssetCollectionView.Source = assetCollectionViewSource;

		bindingSet.Bind(assetCollectionViewSource)
			.To(vm => vm.AssetPanel.ProductElementViewModelList);
	}

	private void _bindCategoryList(MvxFluentBindingDescriptionSet<OrderView, OrderViewModel> bindingSet)
	{
		var categoryCollectionViewSource = new MvxCollectionViewSource(AssetGroups.CategoryCollectionView);
		AssetGroups.CategoryCollectionView.Source = categoryCollectionViewSource;

		bindingSet.Bind(categoryCollectionViewSource)
			.To(vm => vm.AssetPanel.CategoryList);
	}

	private void _bindBrandList(MvxFluentBindingDescriptionSet<OrderView, OrderViewModel> bindingSet)
	{
		// Brands use DynamicWidthCollectionViewSource, while categories use a plain
		// MvxCollectionViewSource.
		var brandCollectionViewSource = new DynamicWidthCollectionViewSource(AssetGroups.BrandCollectionView, 90, 10);
		AssetGroups.BrandCollectionView.Source = brandCollectionViewSource;

		bindingSet.Bind(brandCollectionViewSource)
			.To(vm => vm.AssetPanel.BrandList);
	}

	/// <summary>
	/// Each subscription is registered through AddDisposable, so it ends with the view. Only the
	/// AssetList event needs the manual removal done in Dispose.
	/// </summary>
	private void _addWeakSubscriptions()
	{
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.State, _changeUIState));
	
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ContentLength, (s,e) => {
			SetContentListLength();
		}));

		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SetContentIndex, (s,e) => {SetContentListIndex();}));
	}

	private void _addEventListeners()
	{
		AssetList.OnAssetSortOrderChanged += _executeSortAssetsCommand;
	}

	private void _cleanUpEventListeners()
	{
		AssetList.OnAssetSortOrderChanged -= _executeSortAssetsCommand;
	}

	private void _executeSortAssetsCommand(AssetSortOrder sortOrder)
	{
		ViewModel.AssetPanel.SortAssetsCommand.Execute(sortOrder);
	}

	/// <summary>
	/// The AssetList event handler is a strong delegate, so it is removed here before the base
	/// disposal runs.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		_cleanUpEventListeners();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Switches between the group picker and the product list. States other than these two leave
	/// both panels as they are.
	/// </summary>
	private void _changeUIState(object sender = null, PropertyChangedEventArgs e = null)
	{
		switch (ViewModel.State)
		{
			case OrderViewModel.UIState.AssetGroups:

				AssetGroups.Show(true);
				AssetList.Hide();

				break;
			case OrderViewModel.UIState.Asset:

				AssetGroups.Hide(true);
				AssetList.Show();

				break;
		}
	}

	private void _bindAssetDetails(MvxFluentBindingDescriptionSet<OrderView, OrderViewModel> bindingSet)
	{
		bindingSet.Bind(AssetDetails.BrandTitleLabel).To(vm => vm.BrandName);
		bindingSet.Bind(AssetDetails.ProductTitleLabel).To(vm => vm.DisplayedAsset.Name);


		bindingSet.Bind(AssetDetails.QuantityLabel)
			.To(vm => vm.DisplayedAsset.Quantity)
			.WithConversion(Converters.StringFormat, "Qty {0}");

		bindingSet.Bind(AssetDetails.CoinGainLabel)
			.To(vm => vm.DisplayedAsset.TotalCoinsGain)
			.WithConversion(Converters.StringFormat, "+ {0}");
		bindingSet.Bind(AssetDetails.XpGainLabel)
			.To(vm => vm.DisplayedAsset.OrderXpGain)
			.WithConversion(Converters.StringFormat, "+ {0}");

		bindingSet.Bind(AssetDetails).For(x => x.IsShow).To(vm => vm.IsShowAssetDetails);

		// If the details panel is marked hidden but its container is still active, the container
		// is deactivated so the panel starts hidden.
		if(!AssetDetails.IsShow && AssetDetails.UIContainer.gameObject.activeInHierarchy)
			AssetDetails.UIContainer.gameObject.SetActive(AssetDetails.IsShow);
	}

	/// <summary>
	/// The wrap grid calls this for each recycled item. The wrap slot and the absolute list index
	/// are passed on so the view model can fill that slot.
	/// </summary>
	void onInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		if(ViewModel != null)
			ViewModel.OnInitItem(wrapIndex, realIndex);
	}

	/// <summary>
	/// The visible items are re-sorted by scroll direction before maxIndex is set to the new
	/// content length.
	/// </summary>
	private void SetContentListLength() {
		WrapContent.SortBasedOnScrollMovement();
		WrapContent.maxIndex = ViewModel.ContentLength;
	}

	/// <summary>
	/// A negative SetContentIndex means no scroll is requested.
	/// </summary>
	private void SetContentListIndex() {
		if(ViewModel.SetContentIndex >= 0)
			StartCoroutine(_delayScrollToIndex());
	}

	/// <summary>
	/// Waits 0.4 seconds, then scrolls only when the list has content. After a further 0.2 seconds
	/// it calls OnFinishScrollToIndex, even when no scroll happened.
	/// </summary>
	private IEnumerator _delayScrollToIndex()
	{
		yield return new WaitForSeconds(0.4f);
		if (ViewModel.ContentLength != 0)
			WrapContent.ScrollToAbsoluteIndex (ViewModel.SetContentIndex);
		yield return new WaitForSeconds (0.2f);
		ViewModel.OnFinishScrollToIndex();
	}

	/// <summary>
	/// Turns a sort button's type and direction into one AssetSortOrder. For example, (Cost,
	/// Ascending) gives CostAscending. Recent ignores the direction, and a type outside these cases
	/// falls back to TimeDescending.
	/// </summary>
	public void Sort(SortType sortType, SortOrder sortOrder)
	{
		AssetSortOrder assetSortOrder = AssetSortOrder.TimeDescending;

		switch (sortType)
		{
			case SortType.Level:
			if (sortOrder == SortOrder.Ascending)
				assetSortOrder = AssetSortOrder.LevelAscending;
			else
				assetSortOrder = AssetSortOrder.LevelDescending;
			break;
			case SortType.Time:
			if (sortOrder == SortOrder.Ascending)
				assetSortOrder = AssetSortOrder.TimeAscending;
			else
				assetSortOrder = AssetSortOrder.TimeDescending;
			break;
		case SortType.Recent:
			assetSortOrder = AssetSortOrder.RecentDescending;
			break;
		case SortType.Cost:
			if (sortOrder == SortOrder.Ascending)
				assetSortOrder = AssetSortOrder.CostAscending;
			else
				assetSortOrder = AssetSortOrder.CostDescending;
			break;
		}

		ViewModel.AssetPanel.SortAssetsCommand.Execute(assetSortOrder);
	}
}
