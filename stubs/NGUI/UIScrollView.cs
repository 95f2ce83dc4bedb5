// Stand-in for NGUI's UIPanel, UIDrawCall.Clipping, UIScrollView, SpringPanel, UICenterOnChild,
// UIDragScrollView and UIWrapContent (global namespace). Scrolling moves the scroll view's transform
// and shifts its panel's clip offset the opposite way, so the visible region follows the content.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public int depth { get; set; }
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector2 clipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>The screen's size: no panel clips here.</summary>
    public Vector2 GetViewSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    Vector3 mStartPosition;
    Vector2 mStartOffset;
    bool mStarted;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    void Awake() { Remember(); }

    void Remember()
    {
        if (mStarted) return;
        mStarted = true;
        mStartPosition = transform.localPosition;
        var p = panel;
        if (p != null) mStartOffset = p.clipOffset;
    }

    /// <summary>Moves the content and the clip region together (content moves by delta).</summary>
    public void MoveRelative(Vector3 relative)
    {
        Remember();
        transform.localPosition += relative;
        var p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    /// <summary>Back to the start: the top-left of the content in view.</summary>
    public void ResetPosition()
    {
        Remember();
        MoveRelative(mStartPosition - transform.localPosition);
        var p = panel;
        if (p != null) p.clipOffset = mStartOffset;
    }

    /// <summary>Scrolls to a fraction (0 = start, 1 = end) of the content that lies outside the view.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Remember();
        var extra = Overflow();
        var target = mStartPosition;
        if (canMoveHorizontally) target.x -= x * extra.x;
        if (canMoveVertically) target.y += y * extra.y;
        MoveRelative(target - transform.localPosition);
    }

    /// <summary>Moves the content back so it does not stay past the view's edges; true if it moved.</summary>
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Remember();
        var extra = Overflow();
        var offset = transform.localPosition - mStartPosition;
        var fixedOffset = offset;
        if (horizontal) fixedOffset.x = Mathf.Clamp(offset.x, -extra.x, 0f);
        if (vertical) fixedOffset.y = Mathf.Clamp(offset.y, 0f, extra.y);
        if (fixedOffset == offset) return false;
        MoveRelative(fixedOffset - offset);
        return true;
    }

    // How far the content's widgets reach past the panel's view on each axis.
    Vector2 Overflow()
    {
        var p = panel;
        if (p == null) return Vector2.zero;
        var b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
        var view = p.GetViewSize();
        return new Vector2(Mathf.Max(0f, b.size.x - view.x), Mathf.Max(0f, b.size.y - view.y));
    }
}

/// <summary>Springs a panel's transform to a position over the following frames, then runs onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        var before = transform.localPosition;
        var after = before + (target - before) * (1f - (float)System.Math.Exp(-strength * Time.deltaTime));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        var scroll = GetComponent<UIScrollView>();
        if (scroll != null) scroll.MoveRelative(after - before);
        else transform.localPosition = after;
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;
}

/// <summary>Forwards drags on its object to a scroll view; there is no dragging here.</summary>
public class UIDragScrollView : MonoBehaviour { }

/// <summary>Recycles a scroll view's children as items: each child shows the item at its position.</summary>
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    /// <summary>Orders the children by their place along the scroll axis, spaces them itemSize apart
    /// from the start and fills each with its item.</summary>
    public virtual void SortBasedOnScrollMovement()
    {
        var scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        bool horizontal = scroll == null || scroll.movement == UIScrollView.Movement.Horizontal;
        var children = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
        if (horizontal) children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < children.Count; i++)
        {
            var t = children[i];
            t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = Mathf.RoundToInt(item.localPosition.x / itemSize - item.localPosition.y / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
