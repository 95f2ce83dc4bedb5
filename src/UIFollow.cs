/*
 * Keeps a popover over a world object: each frame the widget is placed where Target shows on
 * screen (world camera to the popover's UI camera). Nothing moves while Target is null.
 */
using UnityEngine;

public class UIFollow : MonoBehaviour
{
    public Transform Target;

    void LateUpdate()
    {
        if (Target == null)
            return;

        var worldCamera = Camera.main;
        var uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        if (worldCamera == null || uiCamera == null)
            return;

        var viewport = worldCamera.WorldToViewportPoint(Target.position);
        var position = uiCamera.ViewportToWorldPoint(viewport);
        position.z = transform.position.z;
        transform.position = position;
    }
}
