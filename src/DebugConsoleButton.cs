/*
 * The debug console's button on the developer menu object ("DevManager(NGUI)"); cheat mode turns
 * it on and off.
 */
using UnityEngine;

public class DebugConsoleButton : MonoBehaviour
{
}
