// Stands in for the gesture library the game uses: RenraVex.Gesture (the tap passed to the
// camera's handlers), DragGesture with its recognition state and movement, the tap recognizer
// (a scene component that sends OnTap to its object when a finger taps the screen), and the
// float.Centimeters() pixel-to-centimetre conversion.
using UnityEngine;

namespace RenraVex
{
    public class Gesture
    {
    }
}

public enum GestureRecognitionState { InProgress, Ended, Failed }

public class DragGesture : RenraVex.Gesture
{
    public GestureRecognitionState State { get; set; }

    /// <summary>Movement since the last update, in pixels.</summary>
    public Vector2 DeltaMove { get; set; }
}

public class TapGesture : RenraVex.Gesture
{
}

/// <summary>Recognizes a tap on the screen and sends it to its object as the "OnTap" message.</summary>
public class TapRecognizer : MonoBehaviour
{
    public string EventMessageName = "OnTap";

    /// <summary>A finger taps the screen (there is no touch screen here: the host's touch).</summary>
    public void Recognize()
    {
        gameObject.SendMessage(EventMessageName, new TapGesture(), SendMessageOptions.DontRequireReceiver);
    }
}

public static class GestureDistanceExtensions
{
    /// <summary>
    /// Pixels to centimetres. There is no device screen here, so a desktop's 96 dpi is used.
    /// </summary>
    public static float Centimeters(this float pixels)
    {
        return pixels * 2.54f / 96f;
    }
}
