// Stands in for the gesture library the game uses: RenraVex.Gesture (the tap passed to the
// camera's handlers), DragGesture with its recognition state and movement, and the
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
