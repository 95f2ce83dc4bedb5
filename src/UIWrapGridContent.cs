/*
 * Recycling list of a long scroll view: a few child cells stand for maxIndex items and are
 * refilled (onInitializeItem) as they move. ScrollToAbsoluteIndex puts the given item first.
 */
using UnityEngine;

public class UIWrapGridContent : UIWrapContent
{
    public void ScrollToAbsoluteIndex(int index)
    {
        int count = transform.childCount;
        if (maxIndex > 0)
            index = Mathf.Clamp(index, 0, Mathf.Max(0, maxIndex - count));
        else
            index = Mathf.Max(0, index);

        var scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        bool horizontal = scroll == null || scroll.movement == UIScrollView.Movement.Horizontal;
        for (int i = 0; i < count; i++)
        {
            var cell = transform.GetChild(i);
            int position = (index + i) * itemSize;
            cell.localPosition = horizontal ? new Vector3(position, 0f, 0f) : new Vector3(0f, -position, 0f);
            UpdateItem(cell, i);
        }
    }
}
