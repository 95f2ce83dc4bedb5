/*
 * Marks a morph (blend-shape) part of an Efa model; EfaRootComponent keeps the list of them.
 */
using UnityEngine;

public class MorphComponent : MonoBehaviour
{
}
