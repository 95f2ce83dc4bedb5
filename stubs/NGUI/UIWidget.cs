// Stand-in for NGUI's UIWidget (global namespace): a rectangle with colour, alpha, size and depth,
// centred on its transform. No geometry is drawn: onChange runs on the widget's next Update after
// its size or content changed (changes made by the handler itself do not run it again).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public delegate void OnDimensionsChanged();

    public OnDimensionsChanged onChange;

    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    AspectRatioSource mKeep = AspectRatioSource.Free;
    float mAspect = 1f;
    bool mChanged;

    public int depth { get; set; }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { var c = mColor; c.a = value; mColor = c; }
    }

    /// <summary>Ignored while the aspect ratio is kept from the height.</summary>
    public int width
    {
        get { return mWidth; }
        set { if (mKeep != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight); }
    }

    /// <summary>Ignored while the aspect ratio is kept from the width.</summary>
    public int height
    {
        get { return mHeight; }
        set { if (mKeep != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value); }
    }

    /// <summary>Locking the ratio takes it from the current size.</summary>
    public AspectRatioSource keepAspectRatio
    {
        get { return mKeep; }
        set
        {
            mKeep = value;
            if (value != AspectRatioSource.Free && mHeight != 0) mAspect = (float)mWidth / mHeight;
        }
    }

    public void SetDimensions(int w, int h)
    {
        if (mKeep == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / mAspect);
        else if (mKeep == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * mAspect);
        if (w == mWidth && h == mHeight) return;
        mWidth = w;
        mHeight = h;
        mChanged = true;
    }

    /// <summary>(x, y) is the bottom-left corner in the parent's space.</summary>
    public void SetRect(float x, float y, float width, float height)
    {
        int w = Mathf.RoundToInt(width), h = Mathf.RoundToInt(height);
        var pos = transform.localPosition;
        pos.x = (float)System.Math.Round(x + width * 0.5f);
        pos.y = (float)System.Math.Round(y + height * 0.5f);
        transform.localPosition = pos;
        SetDimensions(w, h);
    }

    /// <summary>Nothing is drawn, so there is no geometry to rebuild; content changes call it.</summary>
    public virtual void MarkAsChanged() { }

    /// <summary>The content changed (a texture or sprite): onChange runs on the next Update.</summary>
    protected void ContentChanged() { mChanged = true; }

    public virtual void MakePixelPerfect() { }

    protected override void OnUpdate()
    {
        if (!mChanged) return;
        mChanged = false;
        if (onChange != null) onChange();
        mChanged = false;
    }

    protected override void OnAnchor()
    {
        var l = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIWidget>() : null;
        if (l != null && rightAnchor.target == leftAnchor.target)
        {
            float xl = l.width * (leftAnchor.relative - 0.5f) + leftAnchor.absolute;
            float xr = l.width * (rightAnchor.relative - 0.5f) + rightAnchor.absolute;
            SetCentre(l.transform, 0, (xl + xr) * 0.5f);
            SetDimensions(Mathf.RoundToInt(xr - xl), mHeight);
        }
        var b = bottomAnchor.target != null ? bottomAnchor.target.GetComponent<UIWidget>() : null;
        if (b != null && topAnchor.target == bottomAnchor.target)
        {
            float yb = b.height * (bottomAnchor.relative - 0.5f) + bottomAnchor.absolute;
            float yt = b.height * (topAnchor.relative - 0.5f) + topAnchor.absolute;
            SetCentre(b.transform, 1, (yb + yt) * 0.5f);
            SetDimensions(mWidth, Mathf.RoundToInt(yt - yb));
        }
    }

    void SetCentre(Transform target, int axis, float value)
    {
        var local = target.InverseTransformPoint(transform.position);
        if (axis == 0) local.x = value; else local.y = value;
        transform.position = target.TransformPoint(local);
    }
}
