/*
 * A settings toggle: its UIToggle, the value it shows, and OnChange, run when the toggle is
 * flipped (after Value takes the toggle's value).
 */
using System;
using UnityEngine;

public class AnimatedToggle : MonoBehaviour
{
    public UIToggle Toggle;
    public bool Value;
    public Action OnChange;

    void Start()
    {
        if (Toggle == null)
            return;
        Value = Toggle.value;
        EventDelegate.Add(Toggle.onChange, () =>
        {
            if (Value == Toggle.value)
                return;
            Value = Toggle.value;
            if (OnChange != null)
                OnChange();
        });
    }
}
