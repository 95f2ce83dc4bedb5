// Stands in for Grid Framework's GFRectGrid component: the range of the grid it renders, which
// the game reads to size its path grid.
using UnityEngine;

public class GFRectGrid : MonoBehaviour
{
    public Vector3 renderFrom;
    public Vector3 renderTo;
}
