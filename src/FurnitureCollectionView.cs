using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The shop floor's furniture as the player touches it, over FurnitureListViewModel: each piece has
/// its action popover (collect coins, clean up, sold out); in stock mode each empty piece the ready
/// slot can go on gets a stock popover, whose arrow stocks it, and leaving the mode takes those away;
/// the selected piece (one being built or moved) gets the edit view, which goes when its piece leaves
/// the list, and in the Normal state its info view. Each piece's scene object gets its view model.
/// </summary>
public class FurnitureCollectionView : BaseView<FurnitureListViewModel>
{
	private readonly List<FurnitureStockPopover> _stockPopovers = new List<FurnitureStockPopover>();
	private readonly Dictionary<FurnitureViewModel, FurnitureActionPopover> _actionPopovers = new Dictionary<FurnitureViewModel, FurnitureActionPopover>();
	private FurnitureEditView _editView;
	private FurnitureInfoView _infoView;

	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
		{
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Mode, (s, e) => OnModeChanged()));
			AddDisposable(ViewModel.List.WeakSubscribe((s, e) => OnListChanged()));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SelectedItem, (s, e) => OnSelectedItemChanged()));
			OnModeChanged();
			OnListChanged();
			OnSelectedItemChanged();
		});
	}

	private void OnListChanged()
	{
		foreach (var gone in _actionPopovers.Keys.Where(x => !ViewModel.List.Contains(x)).ToList())
		{
			Destroy(_actionPopovers[gone].gameObject);
			_actionPopovers.Remove(gone);
		}
		if (_editView != null && !ViewModel.List.Contains(_editView.ViewModel))
		{
			Destroy(_editView.gameObject);
			_editView = null;
		}
		foreach (var furniture in ViewModel.List.Where(x => !_actionPopovers.ContainsKey(x)).ToList())
		{
			_actionPopovers[furniture] = Create<FurnitureActionPopover>("Views/UI/FurnitureActionPopover", furniture);
			// The piece's scene object works through its view model (turning, moving, removing).
			var piece = GameController.Instance.FurnitureService.GetFurnitureView(furniture.FurnitureNew);
			if (piece != null)
				piece.ViewModel = furniture;
		}
	}

	private void OnSelectedItemChanged()
	{
		if (_editView != null)
		{
			Destroy(_editView.gameObject);
			_editView = null;
		}
		if (_infoView != null)
		{
			Destroy(_infoView.gameObject);
			_infoView = null;
		}
		if (ViewModel.SelectedItem != null && ViewModel.Mode == FurnitureCollectionViewMode.Normal)
		{
			_infoView = Create<FurnitureInfoView>("Views/WorldOverlay/FurnitureInfoView", ViewModel.SelectedItem);
		}
		else if (ViewModel.SelectedItem != null)
		{
			_editView = Create<FurnitureEditView>("Views/WorldOverlay/FurnitureEditView", ViewModel.SelectedItem);
		}
	}

	private T Create<T>(string prefab, FurnitureViewModel furniture) where T : BaseView<FurnitureViewModel>
	{
		var view = ((GameObject)Instantiate(Resources.Load(prefab))).GetComponent<T>();
		view.transform.SetParent(transform, false);
		var edit = view as FurnitureEditView;
		if (edit != null)
			edit.FurnitureView = GameController.Instance.FurnitureService.GetFurnitureView(furniture.FurnitureNew);
		view.DataContext = furniture;
		return view;
	}

	private void OnModeChanged()
	{
		foreach (var popover in _stockPopovers)
		{
			Destroy(popover.gameObject);
		}
		_stockPopovers.Clear();

		if (ViewModel.Mode != FurnitureCollectionViewMode.Stock || ViewModel.EmptyFurnitures == null)
			return;

		foreach (var furniture in ViewModel.List.Where(x => ViewModel.EmptyFurnitures.Contains(x.FurnitureNew)))
		{
			_stockPopovers.Add(Create<FurnitureStockPopover>("Views/UI/FurnitureStockPopover", furniture));
		}
	}
}
