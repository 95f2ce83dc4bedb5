/*
 * The in-game developer menu (one instance, DevSingleTon<DevManager>): whether it shows, and the
 * objects whose [DevGUICallBack] methods it lists. While visible it draws a button per method,
 * titled by its attribute; pressing one opens that method's panel, which it then draws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

    private MethodInfo _openPanel;
    private object _openTarget;

    private void OnGUI()
    {
        if (!visible)
            return;
        foreach (var target in _registered.ToList())
            foreach (var method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var panel = method.GetCustomAttributes(typeof(DevGUICallBack), true).FirstOrDefault() as DevGUICallBack;
                if (panel != null && GUILayout.Button(panel.Title))
                {
                    _openPanel = method;
                    _openTarget = target;
                }
            }
        if (_openPanel != null)
            _openPanel.Invoke(_openTarget, null);
    }
}
