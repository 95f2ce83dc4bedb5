// Stand-in for NGUI's UIRect (global namespace): the anchored rectangle that widgets and panels share.
// Anchors are plain data; UpdateAnchors sizes and centres a widget on a target widget's rectangle.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    public abstract float alpha { get; set; }

    /// <summary>Anchors all four sides to the target's edges with no offsets.</summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.relative = bottomAnchor.relative = 0f;
        rightAnchor.relative = topAnchor.relative = 1f;
        leftAnchor.absolute = rightAnchor.absolute = bottomAnchor.absolute = topAnchor.absolute = 0;
        UpdateAnchors();
    }

    public void UpdateAnchors() { OnAnchor(); }

    protected virtual void OnAnchor() { }

    /// <summary>Runs each frame; the game also calls it directly to refresh a widget.</summary>
    public void Update() { OnUpdate(); }

    protected virtual void OnUpdate() { }
}
