/*
 * The debug console's button on the developer menu object ("DevManager(NGUI)"); cheat mode turns
 * it on and off. While on, it draws the button that shows and hides the developer menu.
 */
using UnityEngine;

public class DebugConsoleButton : MonoBehaviour
{
    private void OnGUI()
    {
        if (GUILayout.Button("DevManager"))
            DevManager.Instance.visible = !DevManager.Instance.visible;
    }
}
