/*
 * A wall piece of the boutique (ShopController keeps the one that replaces walls intersecting
 * placed furniture).
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
}
