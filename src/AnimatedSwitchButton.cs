/*
 * A button that switches between on and off.
 */
using UnityEngine;

public class AnimatedSwitchButton : MonoBehaviour
{
    public enum SwitchButtonState
    {
        On,
        Off
    }

    public SwitchButtonState State { get; private set; }

    public void Switch(SwitchButtonState state)
    {
        State = state;
    }
}
