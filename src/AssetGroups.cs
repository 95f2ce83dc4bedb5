/*
 * The category/brand selector strip of the order and decorate screens: the tab toggles under
 * UIContainer, the category and brand collection views (the lists) and the expand button. Switching a tab on
 * reports its GameObject through OnPanelSelected.
 */
using System;
using UIKit;
using UnityEngine;

public class AssetGroups : MonoBehaviour
{
	public GameObject UIContainer;
	public UICollectionView CategoryCollectionView;
	public UICollectionView BrandCollectionView;
	public UIButton ExpandButton;

	public event Action<GameObject> OnPanelSelected;

	void Start()
	{
		if (UIContainer == null)
			return;
		foreach (var toggle in UIContainer.GetComponentsInChildren<UIToggle>(true))
		{
			var t = toggle;
			EventDelegate.Add(t.onChange, () => OnTapSelected(t, t.gameObject, t.value));
		}
	}

	/// <summary>
	/// A tab switched on is reported; switching off reports nothing.
	/// </summary>
	public void OnTapSelected(object sender, GameObject go, bool isOn)
	{
		if (isOn && OnPanelSelected != null)
			OnPanelSelected(go);
	}

	public void Show(bool animated)
	{
		gameObject.SetActive(true);
		SetListsActive(true);
	}

	/// <summary>
	/// Hides the lists; the strip with its expand button stays, so the lists can be opened again.
	/// </summary>
	public void Hide(bool animated)
	{
		SetListsActive(false);
	}

	private void SetListsActive(bool active)
	{
		if (CategoryCollectionView != null)
			CategoryCollectionView.gameObject.SetActive(active);
		if (BrandCollectionView != null)
			BrandCollectionView.gameObject.SetActive(active);
	}
}
