/*
 * Status-bar block of the VIP points: the VIP level label and the points bar.
 */
using UnityEngine;

public class AnimatedVIPPointsContainer : MonoBehaviour
{
    public UILabel VIP_LevelLabel;
    public UISlider Slider;
}
