/*
 * Holds references to an order button, its animated version and a catalog label.
 */
using UnityEngine;

public class OrderButtonContainer : MonoBehaviour
{	
	public UILabel CatalogIndicatorLabel;
	public UIButton Button;
	public AnimatedOrderButton AnimatedOrderButton;
}
