/*
 * Holds inspector references to an origin transform and a set of button transforms, with no
 * behaviour.
 */
using UnityEngine;

public class AnimatedExplodingButtons : MonoBehaviour 
{
	public Transform Origin;
	public Transform[] Buttons;
}
