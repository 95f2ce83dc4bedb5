/*
 * One toggle of a ToggleManager: its name, its button and label, and the container shown while
 * it is on.
 */
using UnityEngine;

public class ToggleItem
{
    public string Name;
    public UIButton Button;
    public UILabel Label;
    public GameObject Container;
}
