/*
 * Connects an asset panel's Unity widgets to its view model. Once the view model is attached, it
 * wires the asset list, the category list and the brand list to view-model collections and binds
 * the hide button to a command. It then forwards the asset list's sort-order event to the sort
 * command. A weak subscription to the view model's State shows either the groups or the asset
 * list. Dispose removes the sort listener before base disposal.
 */
using DG.Tweening;


using UnityEngine;

using UIKit;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Assets.Project.Views.UI;

[MvxUnityView("Views/UI/AssetPanelView")]
public class AssetPanelView : BaseView<AssetPanelViewModel> {
	public AssetList AssetList;
	public AssetGroups AssetGroups;
	public UIButton HideAssetsButton;

	public UIPanel CategoryPanel;
	public UIPanel BrandPanel;

	protected override void Awake() {
		base.Awake();

		// The block runs once a data context is available, so ViewModel is set before the
		// subscription and bindings below reference it.
		this.DelayBind(() => {
			_addWeakSubscriptions();

			var bindingSet = this.CreateBindingSet<AssetPanelView, AssetPanelViewModel>();

			_bindAssetList(bindingSet);
			_bindCategoryList(bindingSet);
			_bindBrandList(bindingSet);

			bindingSet.Bind(HideAssetsButton).To(vm => vm.HideProductsCommand);

			// No binding in the set takes effect until Apply, so every Bind call must come before
			// it.
			bindingSet.Apply();

			_addEventListeners();
		});
	}

	private void _addWeakSubscriptions() {
		// The subscription is registered with the view's disposables so it ends with the view, and
		// each State change calls _changeUIState.
		AddDisposable(ViewModel
			.WeakSubscribe(() => ViewModel.State, _changeUIState));

	}

	private void _bindAssetList(MvxFluentBindingDescriptionSet<AssetPanelView, AssetPanelViewModel> bindingSet) {
		// The source is attached to the collection view before binding, so list updates from the
		// view model reach the displayed cells.
		var assetCollectionViewSource =
			new MvxCollectionViewSource(AssetList.AssetCollectionView);
		AssetList.AssetCollectionView.Source = assetCollectionViewSource;

		bindingSet.Bind(assetCollectionViewSource)
			.To(vm => vm.ProductElementViewModelList);
	}

	private void _bindCategoryList(MvxFluentBindingDescriptionSet<AssetPanelView, AssetPanelViewModel> bindingSet) {
		var categoryCollectionViewSource =
			new DynamicWidthCollectionViewSource(AssetGroups.CategoryCollectionView, 90);
		AssetGroups.CategoryCollectionView.Source = categoryCollectionViewSource;

		bindingSet.Bind(categoryCollectionViewSource)
			.To(vm => vm.CategoryList);
	}

	private void _bindBrandList(MvxFluentBindingDescriptionSet<AssetPanelView, AssetPanelViewModel> bindingSet) {
		var brandCollectionViewSource =
			new DynamicWidthCollectionViewSource(AssetGroups.BrandCollectionView, 70, 4);
		AssetGroups.BrandCollectionView.Source = brandCollectionViewSource;

		bindingSet.Bind(brandCollectionViewSource)
			.To(vm => vm.BrandList);
	}

	/// <summary>
	/// Lays brand cells out in a row, placing each cell's centre half of its own width past the
	/// previous cell's right edge plus an 8-unit gap. With sprite widths 100 and 60, the first sits
	/// at x = 50 and the second at 50 + 50 + 30 + 8 = 138. Each cell after the first reads the
	/// child at the previous index, so that child must already have a BrandElementView.
	/// </summary>
	public class BrandCollectionViewSource : MvxCollectionViewSource {
		UIPanel _clipPanel;
		const float _padding = 8;

		public BrandCollectionViewSource(UICollectionView collectionView, UIPanel clipPanel) : base(collectionView) {
			_clipPanel = clipPanel;
		}

		public override void WillDisplayCell(UICollectionView collectionView, UICollectionViewCell cell, IndexPath indexPath) {

			var brandCell = cell.GetComponent<BrandElementView>();

			if (brandCell != null) {
				// Sizing the sprite to its native size and then locking aspect to height must
				// happen before its width is read for positioning below.
				brandCell.Sprite.MakePixelPerfect();
				brandCell.Sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
				brandCell.Sprite.MarkAsChanged();

				if (indexPath.Index > 0) {
					var lastCell = collectionView.ChildList[indexPath.Index - 1].GetComponent<BrandElementView>();
					brandCell.transform.localPosition = lastCell.transform.localPosition + new Vector3(lastCell.Sprite.width / 2 + brandCell.Sprite.width / 2 + _padding, 0, 0);
				}
				else
					brandCell.transform.localPosition = new Vector3(brandCell.Sprite.width / 2, 0, 0);
			}
		}
	}


	/// <summary>
	/// Paired with _cleanUpEventListeners, which Dispose calls, so the handler is not left attached
	/// to AssetList.
	/// </summary>
	private void _addEventListeners() {
		AssetList.OnAssetSortOrderChanged += _executeSortAssetsCommand;
	}

	private void _cleanUpEventListeners() {
		AssetList.OnAssetSortOrderChanged -= _executeSortAssetsCommand;
	}

	private void _executeSortAssetsCommand(AssetSortOrder sortOrder) {
		ViewModel.SortAssetsCommand.Execute(sortOrder);
	}

	public void OnClose(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null) {
	}


	protected override void Dispose(bool disposing) {
		// Listeners are removed before base disposal, while AssetList and ViewModel are still
		// reachable.
		OnClose();
		_cleanUpEventListeners();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Only the two listed states change visibility; any other value leaves both panels as they
	/// are.
	/// </summary>
	public void _changeUIState(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null) {
		switch (ViewModel.State) {
			case AssetPanelViewModel.UIState.AssetGroups:
				AssetGroups.Show(true);
				AssetList.Hide();
				break;
			case AssetPanelViewModel.UIState.Asset:
				AssetGroups.Hide(true);
				AssetList.Show();
				break;
		}
	}
}
