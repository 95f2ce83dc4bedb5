/*
 * The tile of one order slot: the product's texture, the time left, the unlock cost and its
 * button. The slot's state shows the part that applies: the cost while it must be bought, the
 * time while its order is made, the product while it stocks or is ready or filled. Attach moves the
 * slot's option bar onto this tile.
 */
using SellaZo.Models.DB;
using UnityEngine;

public class AnimatedSlot : MonoBehaviour
{
    public UITexture ItemTexture;
    public UILabel TimeLabel;
    public UILabel UnlockCostLabel;
    public UIButton Button;

    public UserDataService UserDataService;

    private SlotState _slotState;

    public SlotState SlotState
    {
        get { return _slotState; }
        set
        {
            _slotState = value;
            if (UnlockCostLabel != null)
                UnlockCostLabel.gameObject.SetActive(value == SlotState.RequiresPurchasing);
            if (TimeLabel != null)
                TimeLabel.gameObject.SetActive(value == SlotState.IsFilled);
            if (ItemTexture != null)
                ItemTexture.gameObject.SetActive(value == SlotState.IsStocking || value == SlotState.IsReady || value == SlotState.IsFilled);
        }
    }

    public void Attach(GameObject options)
    {
        options.transform.SetParent(transform, false);
        options.transform.localPosition = Vector3.zero;
    }
}
