/*
 * Holds inspector references to a gem button and its label, with no behaviour.
 */
using UnityEngine;

public class AnimatedGemContainer : MonoBehaviour {

	public UIButton Button;
	public UILabel GemLabel;
	
}
