// Captures the screen from a camera (components on the main and orthographic cameras).
using UnityEngine;

namespace SellaZo.Services
{
    public class ScreenCapturer : MonoBehaviour
    {
        /// <summary>The camera this capturer takes pictures with.</summary>
        public Camera Camera { get; private set; }

        /// <summary>Finds the capturer's camera (GameController.Init calls it at start-up).</summary>
        public void Start()
        {
            Camera = GetComponent<Camera>();
        }
    }
}
