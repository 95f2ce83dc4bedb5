// Stand-in for NGUI's UIToggle (global namespace): a checkbox or, with a group number, one of a set
// of radio buttons. A tap flips it; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    /// <summary>The enabled toggles.</summary>
    public static List<UIToggle> list = new List<UIToggle>();

    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    public bool value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    /// <summary>Sets the state, running onChange only when notify is true. Switching on a grouped
    /// toggle switches the others of its group off; a grouped toggle is not switched off by itself.</summary>
    public void Set(bool state, bool notify)
    {
        if (mValue == state) return;
        mValue = state;
        if (state && group != 0)
            foreach (var other in list.ToArray())
                if (other != this && other.group == group && other.mValue) other.Set(false, notify);
        if (notify) EventDelegate.Execute(onChange);
    }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && mValue) return;
        value = !mValue;
    }
}
