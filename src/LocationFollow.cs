/*
 * Copies a target's world position and rotation whenever the target reports a change, applying
 * RotationOffset after the target's own rotation.
 */
using UnityEngine;

public class LocationFollow : MonoBehaviour
{
    public Transform Target;
    public Vector3 RotationOffset = Vector3.zero;

    void Awake()
    {
    }

    void Update()
    {
        if (Target && Target.hasChanged)
            Do();
    }

    /// <summary>
    /// Public so callers can force a sync; it does nothing while the component is disabled or the
    /// target is missing.
    /// </summary>
    public void Do()
    {
        if (enabled && Target)
        {
            transform.position = Target.position;
            transform.rotation = Target.rotation * Quaternion.Euler(RotationOffset);
        }
    }
}
