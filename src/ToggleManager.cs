/*
 * A group of tab toggles of which one is on: the one on shows its container, the others hide
 * theirs. A tap on a toggle's button reports the button (OnToggleButtonClick) and turns it on;
 * turning one on reports it (OnToggleEnabled).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToggleManager : MonoBehaviour
{
    public List<ToggleItem> ToggleItemList = new List<ToggleItem>();

    public Action<UIButton> OnToggleButtonClick;
    public Action<ToggleItem> OnToggleEnabled;

    private ToggleItem _current;

    public void AddToggleItem(ToggleItem item, bool isOn)
    {
        ToggleItemList.Add(item);
        if (item.Button != null)
        {
            var toggle = item;
            EventDelegate.Add(item.Button.onClick, () => OnClick(toggle.Name));
        }
        if (isOn)
            SetOn(item.Name);
        else if (item.Container != null && item != _current)
            item.Container.SetActive(false);
    }

    public ToggleItem GetToggleItem(UIButton button)
    {
        return ToggleItemList.Find(x => x.Button == button);
    }

    public bool IsOn(string name)
    {
        return _current != null && _current.Name == name;
    }

    /// <summary>A tap on the named toggle: the button is reported, then the toggle turns on.</summary>
    public void OnClick(string name)
    {
        var item = ToggleItemList.Find(x => x.Name == name);
        if (item == null)
            return;
        if (OnToggleButtonClick != null)
            OnToggleButtonClick(item.Button);
        SetOn(name);
    }

    public void SetOn(string name)
    {
        var item = ToggleItemList.Find(x => x.Name == name);
        if (item == null)
            return;

        foreach (var other in ToggleItemList)
        {
            if (other != item && other.Container != null)
                other.Container.SetActive(false);
        }
        if (item.Container != null)
            item.Container.SetActive(true);

        _current = item;
        LightUp(item);

        if (OnToggleEnabled != null)
            OnToggleEnabled(item);
    }

    /// <summary>Lights the named toggle's button up (the lit button is the one not tappable) without turning it on.</summary>
    public void ForceLightUp(string name)
    {
        var item = ToggleItemList.Find(x => x.Name == name);
        if (item != null)
            LightUp(item);
    }

    private void LightUp(ToggleItem item)
    {
        foreach (var each in ToggleItemList)
        {
            if (each.Button != null)
                each.Button.isEnabled = each != item;
        }
    }
}
