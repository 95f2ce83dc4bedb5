/*
 * Passes the gestures made on a collider to another object (StructureViewExtensions adds it to a
 * structure's colliders): each kind of gesture that is switched on is sent on to target as the
 * same message.
 */
using UnityEngine;

public class GestureForwardEvents : MonoBehaviour
{
    public GameObject target;
    public bool onFingerTap;
    public bool onFingerDrag;
    public bool onFingerLongPress;
    public bool onFingerHoldPress;

    void OnTap(RenraVex.Gesture gesture)
    {
        if (onFingerTap)
            Forward("OnTap", gesture);
    }

    void OnDrag(DragGesture gesture)
    {
        if (onFingerDrag)
            Forward("OnDrag", gesture);
    }

    void OnLongPress(RenraVex.Gesture gesture)
    {
        if (onFingerLongPress)
            Forward("OnLongPress", gesture);
    }

    void OnHoldPress(RenraVex.Gesture gesture)
    {
        if (onFingerHoldPress)
            Forward("OnHoldPress", gesture);
    }

    void Forward(string message, RenraVex.Gesture gesture)
    {
        if (target != null)
            target.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
    }
}
