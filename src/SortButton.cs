/*
 * A sort toggle of an asset list (order, build, dress-up, decorate). A tap reports its SortType and
 * SortOrder through OnSelectCallback; tapping it again while it is already the selected toggle
 * flips the order first (Recent has only one direction).
 */
using System;
using UnityEngine;

public class SortButton : MonoBehaviour
{
    public SortType SortType;
    public SortOrder SortOrder = SortOrder.Ascending;

    public Action<SortType, SortOrder> OnSelectCallback;

    UIToggle _toggle;
    bool _wasSelected;

    void Awake()
    {
        _toggle = GetComponent<UIToggle>();
    }

    /// <summary>
    /// Remembers whether the toggle was on before this frame's taps, whichever of the toggle and
    /// this component handles a tap first.
    /// </summary>
    void Update()
    {
        _wasSelected = _toggle != null && _toggle.value;
    }

    void OnClick()
    {
        if (_wasSelected && SortType != SortType.Recent)
        {
            SortOrder = SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }
        _wasSelected = true;
        if (OnSelectCallback != null)
        {
            OnSelectCallback(SortType, SortOrder);
        }
    }
}
