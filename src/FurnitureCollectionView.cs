using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The shop floor's furniture as the player touches it, over FurnitureListViewModel: in stock mode
/// each empty piece the ready slot can go on gets a stock popover, whose arrow stocks it; leaving
/// the mode takes the popovers away.
/// </summary>
public class FurnitureCollectionView : BaseView<FurnitureListViewModel>
{
	private readonly List<FurnitureStockPopover> _stockPopovers = new List<FurnitureStockPopover>();

	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
		{
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Mode, (s, e) => OnModeChanged()));
			OnModeChanged();
		});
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
			var popover = ((GameObject)Instantiate(Resources.Load("Views/UI/FurnitureStockPopover"))).GetComponent<FurnitureStockPopover>();
			popover.transform.SetParent(transform, false);
			popover.DataContext = furniture;
			_stockPopovers.Add(popover);
		}
	}
}
