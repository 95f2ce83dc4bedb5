// Stand-in for NGUI's UIEventListener, EventDelegate and UICamera (global namespace).
// UICamera.Notify sends an input message (for a tap: "OnClick") to an active object's components,
// as NGUI's event system does after a touch: UIButton runs its onClick list, UIToggle flips,
// UIEventListener runs its delegate and the object's own OnClick method runs.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onSelect;

    /// <summary>The object's listener, added on first use.</summary>
    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void OnClick() { if (onClick != null) onClick(gameObject); }

    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    /// <summary>Runs every delegate of the list (a copy, so callbacks may change the list).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray())
            if (del != null) del.Execute();
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (var del in list)
            if (del != null && del.mCallback == callback) return del;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>Replaces the list's delegates with the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }
}

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    /// <summary>The camera whose event is being handled (the first event camera).</summary>
    public static UICamera current;

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    /// <summary>Sends funcName (with obj, if any) to the components of go when it is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        var previous = current;
        current = list.Count > 0 ? list[0] : null;
        try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
        finally { current = previous; }
    }
}
