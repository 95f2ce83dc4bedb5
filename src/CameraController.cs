using UnityEngine;

/**********************************************************************************
 * Override this class because we need to reset the camera to original pitch value.
**********************************************************************************/

public class CameraController : EvdaFen.Simulation.CameraController
{
    /// <summary>
    /// While pitching is allowed, a two-finger vertical drag tilts the camera. When the drag ends
    /// or fails, the pitch returns to InitialPitch.
    /// </summary>
    private void OnTwoFingerDragWithReset(DragGesture gesture)
    {
        if (AllowPitching == false)
        {
            return;
        }

        switch (gesture.State)
        {
            case GestureRecognitionState.InProgress:
                // The vertical delta is converted with Centimeters() and scaled by
                // PitchSensitivity.
                IdealPitch -= gesture.DeltaMove.y.Centimeters() * PitchSensitivity;
                break;
            case GestureRecognitionState.Ended: // complete
            case GestureRecognitionState.Failed: // failed
                // Reset to orginal if not snapshot mode
                if (GameController.Instance == null || GameController.Instance.ContestService == null || GameController.Instance.ContestService.IsSnapshotBoutique == false)
                {
                    IdealPitch = InitialPitch;
                }
                break;
        }
    }
}
