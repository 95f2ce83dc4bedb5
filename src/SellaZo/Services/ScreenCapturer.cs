// Captures the screen from a camera (components on the main and orthographic cameras).
using System;
using System.Collections;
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

        /// <summary>
        /// At the end of the frame renders the camera at screen size and hands the pixels inside
        /// rect (screen pixels) to onCaptured as a new texture; onFailed when the capture fails.
        /// </summary>
        public void CaptureScreen(Rect rect, Action<Texture2D> onCaptured, Action onFailed)
        {
            StartCoroutine(Capture(rect, onCaptured, onFailed));
        }

        /// <summary>Frees a texture a capture made.</summary>
        public static void UnloadTexture(Texture2D texture)
        {
            if (texture != null)
            {
                Destroy(texture);
            }
        }

        private IEnumerator Capture(Rect rect, Action<Texture2D> onCaptured, Action onFailed)
        {
            yield return new WaitForEndOfFrame();

            Texture2D result = null;
            try
            {
                RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
                RenderTexture oldTarget = Camera.targetTexture;
                RenderTexture oldActive = RenderTexture.active;
                Camera.targetTexture = rt;
                RenderTexture.active = rt;
                Camera.Render();

                result = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
                result.ReadPixels(rect, 0, 0);
                result.Apply();

                Camera.targetTexture = oldTarget;
                RenderTexture.active = oldActive;
                RenderTexture.ReleaseTemporary(rt);
            }
            catch (Exception e)
            {
                Debug.LogError("Capture error:" + e.Message);
                result = null;
            }

            if (result != null)
            {
                if (onCaptured != null)
                {
                    onCaptured(result);
                }
            }
            else if (onFailed != null)
            {
                onFailed();
            }
        }
    }
}
