/*
 * The in-game developer menu (one instance, DevSingleTon<DevManager>): whether it shows, and the
 * objects whose [DevGUICallBack] methods it lists as panels.
 */
using System.Collections.Generic;
using UnityEngine;

public class DevManager : MonoBehaviour
{
    public static DevManager Instance
    {
        get { return DevSingleTon<DevManager>.Instance; }
    }

    public bool visible;

    private readonly List<object> _registered = new List<object>();

    public void Register(object target)
    {
        if (target != null && !_registered.Contains(target))
            _registered.Add(target);
    }
}
