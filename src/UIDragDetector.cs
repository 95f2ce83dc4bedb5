/*
 * Reads a press and drag on its collider as a swipe. Pressing reports OnPressDown and starts a
 * new drag; each drag step reports OnDraging with the step. On release a drag that went further
 * along x than y, and at least the swipe distance, reports OnDragLeft/OnDragRight with its x
 * length; one that went further along y reports OnDragDown/OnDragUp with its y length.
 */
using System;
using UnityEngine;

public class UIDragDetector : MonoBehaviour
{
    public event Action OnPressDown;
    public event Action<Vector2> OnDraging;
    public event Action<float> OnDragLeft;
    public event Action<float> OnDragRight;
    public event Action<float> OnDragUp;
    public event Action<float> OnDragDown;

    private Vector2 _totalDrag;
    private float _deltaXToSwipe;

    public float getTotalDragX()
    {
        return _totalDrag.x;
    }

    public void setDeltaXToSwipe(float deltaX)
    {
        _deltaXToSwipe = deltaX;
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            _totalDrag = Vector2.zero;
            if (OnPressDown != null)
                OnPressDown();
            return;
        }

        float x = _totalDrag.x;
        float y = _totalDrag.y;
        if (Mathf.Abs(x) >= Mathf.Abs(y))
        {
            if (x == 0f || Mathf.Abs(x) < _deltaXToSwipe)
                return;
            var handler = x < 0f ? OnDragLeft : OnDragRight;
            if (handler != null)
                handler(x);
        }
        else
        {
            var handler = y < 0f ? OnDragDown : OnDragUp;
            if (handler != null)
                handler(y);
        }
    }

    void OnDrag(Vector2 delta)
    {
        _totalDrag += delta;
        if (OnDraging != null)
            OnDraging(delta);
    }
}
