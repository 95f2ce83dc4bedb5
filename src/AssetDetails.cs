/*
 * The detail card of the product shown on the order screen: brand, name, quantity, and the coins
 * and xp it earns. Setting IsShow opens or closes the card.
 */
using UnityEngine;

public class AssetDetails : MonoBehaviour
{
	public GameObject UIContainer;
	public UILabel BrandTitleLabel;
	public UILabel ProductTitleLabel;
	public UILabel QuantityLabel;
	public UILabel CoinGainLabel;
	public UILabel XpGainLabel;

	private bool _isShow;

	public bool IsShow
	{
		get { return _isShow; }
		set
		{
			_isShow = value;
			if (UIContainer != null)
				UIContainer.SetActive(value);
		}
	}
}
