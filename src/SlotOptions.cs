using UnityEngine;

/// <summary>
/// The options pop-up of an order slot: rush, speed-up, remove and close buttons, the rush cost,
/// and the grid that lays the buttons out. IsShow shows or hides it.
/// </summary>
public class SlotOptions : MonoBehaviour
{
    public UIButton RushButton;
    public UIButton SpeedButton;
    public UIButton RemoveButton;
    public UIButton CloseButton;
    public UILabel RushCostLabel;
    public UIGrid ButtonGrid;
    public GameObject MoveableOptions;

    public bool IsShow
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
}
