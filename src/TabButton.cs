/*
 * A tab of a tab bar: its button, and the mark shown while the tab is the selected one.
 */
using UnityEngine;

public class TabButton : MonoBehaviour
{
    public UIButton Button;
    public GameObject SelectedMark;

    public void SetSelected(bool selected)
    {
        if (SelectedMark != null)
            SelectedMark.SetActive(selected);
    }
}
