/*
 * Holds a map-style menu button (the boutique map and the contests), its animated version and the
 * label counting what is ready there.
 */
using UnityEngine;

public class MapButtonContainer : MonoBehaviour
{
    public UIButton Button;
    public AnimatedMapButton AnimatedMapButton;
    public UILabel MapIndicatorLabel;
}
