/*
 * Style score widget placed on the furniture info view.
 */
using UnityEngine;

public class StyleScore : MonoBehaviour
{
}
