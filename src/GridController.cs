// A placed piece's place on the shop's grid (FurnitureView.GridController): turning it sets
// the object's rotation.
using UnityEngine;

public class GridController : BaseGridController
{
    public Vector3 Rotation
    {
        get { return transform.eulerAngles; }
        set { transform.rotation = Quaternion.Euler(value.x, value.y, value.z); }
    }
}
