// Stand-in for NGUI's NGUITools, NGUIMath, UIRoot, UIAnchor, UITweener and TweenColor (global namespace).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    /// <summary>The first T on the object or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>Shifts the depth of the panels under go (returns 1) or, without panels, of its widgets
    /// (returns 2); 0 when there is neither.</summary>
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        var panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
        {
            foreach (var p in panels) p.depth += adjustment;
            return 1;
        }
        var widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (var w in widgets) w.depth += adjustment;
        return widgets.Length > 0 ? 2 : 0;
    }

    /// <summary>A new empty child at the parent's origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The camera that draws the layer: the main camera if it does, else any active one.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        var main = Camera.main;
        if (main != null && (main.cullingMask & mask) != 0) return main;
        foreach (var cam in FindActive<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    /// <summary>A random integer from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }

    public static T[] FindActive<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>();
    }

    /// <summary>Renumbers the panel depths 0, 1, 2... in their current order (equal depths stay equal).</summary>
    public static void NormalizePanelDepths()
    {
        Normalize(FindActive<UIPanel>(), p => p.depth, (p, d) => p.depth = d);
    }

    /// <summary>Renumbers the widget depths 0, 1, 2... in their current order (equal depths stay equal).</summary>
    public static void NormalizeWidgetDepths()
    {
        Normalize(FindActive<UIWidget>(), w => w.depth, (w, d) => w.depth = d);
    }

    static void Normalize<T>(T[] items, System.Func<T, int> get, System.Action<T, int> set)
    {
        var sorted = items.Select(i => new { item = i, depth = get(i) }).OrderBy(x => x.depth).ToList();
        int next = -1, last = int.MinValue;
        foreach (var x in sorted)
        {
            if (next < 0 || x.depth != last) { next++; last = x.depth; }
            set(x.item, next);
        }
    }
}

public static class NGUIMath
{
    /// <summary>The box around every active widget under content, in relativeTo's space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        bool any = false;
        var b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (var w in content.GetComponentsInChildren<UIWidget>())
        {
            float hw = w.width * 0.5f, hh = w.height * 0.5f;
            foreach (var corner in new[] { new Vector3(-hw, -hh, 0f), new Vector3(hw, hh, 0f) })
            {
                var p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>The virtual screen height that UI sizes are given in.</summary>
    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }
}

/// <summary>Keeps its object at a screen side; there is no screen here, so it only holds its enabled flag.</summary>
public class UIAnchor : MonoBehaviour { }

/// <summary>Tweens of NGUI's own; the game only keeps references to them.</summary>
public abstract class UITweener : MonoBehaviour { }

public class TweenColor : UITweener { }
