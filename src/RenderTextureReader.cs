/*
 * Captures a camera's render texture into a CPU-readable Texture2D, which GetTexture hands out.
 * ReadAndSave renders the camera, assigns the base skin texture to the quad material and replaces
 * any earlier capture.
 */
using UnityEngine;

public class RenderTextureReader : MonoBehaviour
{
    public Texture RTTexture;
    public Camera TheCamera;
    public Texture2D TheBaseSkinTexture;
    public Material QuadMaterial;
    private Texture2D TheTexture;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    public Texture2D GetTexture()
    {
        return TheTexture;
    }

    [ContextMenu("ReadAndSave")]
    public void ReadAndSave()
    {
        TheCamera.Render();
        QuadMaterial.SetTexture("_MainTex",TheBaseSkinTexture);
        if (TheTexture != null)
        {
            // Frees the previous capture so repeated calls don't pile up textures.
            Destroy(TheTexture);
        }
        TheTexture = new Texture2D(TheCamera.pixelWidth, TheCamera.pixelHeight, TextureFormat.RGB24, false);
        if (TheTexture != null)
        {
            // ReadPixels copies from the active render texture, so RTTexture must be a
            // RenderTexture or this cast throws.
            RenderTexture.active = (RenderTexture)RTTexture;

            TheTexture.ReadPixels(new Rect(0.0f, 0.0f, RTTexture.width, RTTexture.height), 0, 0);

            TheTexture.Apply();
        }
    }
}
