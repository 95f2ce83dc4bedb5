/*
 * The product grid of the order and asset panels. Its sort buttons report the chosen order
 * through OnAssetSortOrderChanged.
 */
using System;
using UIKit;
using UnityEngine;

public class AssetList : MonoBehaviour
{
	public UICollectionView AssetCollectionView;

	public event Action<AssetSortOrder> OnAssetSortOrderChanged;

	void Start()
	{
		// Every SortButton under this object, inactive ones included, gets OnSort as its callback,
		// replacing whatever callback the button had before.
		foreach (var sortButton in GetComponentsInChildren<SortButton>(true))
		{
			sortButton.OnSelectCallback = OnSort;
		}
	}

	/// <summary>
	/// Maps the button's type and direction to one AssetSortOrder: Cost with Ascending gives
	/// CostAscending, Time with Descending gives TimeDescending. Any type not listed falls back to
	/// RecentDescending, whatever the direction.
	/// </summary>
	void OnSort(SortType sortType, SortOrder sortOrder)
	{
		AssetSortOrder order;
		bool ascending = sortOrder == SortOrder.Ascending;
		switch (sortType)
		{
			case SortType.Level:
				order = ascending ? AssetSortOrder.LevelAscending : AssetSortOrder.LevelDescending;
				break;
			case SortType.Cost:
				order = ascending ? AssetSortOrder.CostAscending : AssetSortOrder.CostDescending;
				break;
			case SortType.Time:
				order = ascending ? AssetSortOrder.TimeAscending : AssetSortOrder.TimeDescending;
				break;
			case SortType.Area:
				order = ascending ? AssetSortOrder.AreaAscending : AssetSortOrder.AreaDescending;
				break;
			default:
				order = AssetSortOrder.RecentDescending;
				break;
		}
		if (OnAssetSortOrderChanged != null)
			OnAssetSortOrderChanged(order);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
