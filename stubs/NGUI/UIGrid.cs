// Stand-in for NGUI's UIGrid and UITable (global namespace). Reposition lays the active children out in
// order from the container's origin: a grid in one row of cellWidth steps, a table in one column
// stacked by each child's widget height (sorted by onCustomSort when set). Setting repositionNow
// repositions on the next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    /// <summary>The active children, in hierarchy order.</summary>
    public List<Transform> GetChildList()
    {
        var children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) children.Add(transform.GetChild(i));
        return children;
    }

    public void Reposition()
    {
        repositionNow = false;
        var children = GetChildList();
        for (int i = 0; i < children.Count; i++)
            children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
    }

    void Start() { Reposition(); }

    void Update() { if (repositionNow) Reposition(); }
}

public class UITable : UIWidgetContainer
{
    public bool repositionNow;
    public Comparison<Transform> onCustomSort;

    public void Reposition()
    {
        repositionNow = false;
        var children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) children.Add(transform.GetChild(i));
        if (onCustomSort != null) children.Sort(onCustomSort);
        float y = 0f;
        foreach (var child in children)
        {
            var w = child.GetComponent<UIWidget>();
            float h = w != null ? w.height : 0f;
            child.localPosition = new Vector3(0f, y - h * 0.5f, child.localPosition.z);
            y -= h;
        }
    }

    void Start() { Reposition(); }

    void Update() { if (repositionNow) Reposition(); }
}
