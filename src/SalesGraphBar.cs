/*
 * Holds the tag label, bar sprite and crown sprite that SalesGraph fills for each bar.
 */
using UnityEngine;

public class SalesGraphBar : MonoBehaviour {

    public UILabel LabelTag;
    public UISprite ImageBar;
    public UISprite ImageGrown;
}
