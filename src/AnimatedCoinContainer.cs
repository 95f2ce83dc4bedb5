/*
 * Holds inspector references to a coin button and its label, with no behaviour.
 */
using UnityEngine;

public class AnimatedCoinContainer : MonoBehaviour {

	public UIButton Button;
	public UILabel CoinLabel;

}
