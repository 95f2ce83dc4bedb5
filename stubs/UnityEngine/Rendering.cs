// Stand-in for UnityEngine's rendering types (Camera, Renderer, Material, Shader, Mesh, render and
// quality settings). Nothing is drawn: they hold the values the game sets and answer the questions
// it asks (camera aspect, viewport/world points, bounds).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2 }

    public enum SkinQuality { Bone4 = 4 }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public int pixelWidth { get { return (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); } }
        public int pixelHeight { get { return (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        /// <summary>Enabled cameras on active objects.</summary>
        public static Camera[] allCameras
        {
            get { return Object.FindAll(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); }
        }

        /// <summary>
        /// Draws nothing, while Unity renders the camera's view at once, into targetTexture when
        /// one is set.
        /// </summary>
        public void Render() { }

        /// <summary>
        /// Has no effect here, while in Unity later renders of this camera use the given shader.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) { }

        // Half height of the view at distance z from the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>Every shader name finds a (blank) shader of that name.</summary>
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                // Unity returns null for a name it has no shader for, but here any name yields a
                // shader.
                if (!shaders.TryGetValue(name, out var s) || !s) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class ShaderVariantCollection : Object
    {
        public void WarmUp() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Texture GetTexture(string name) { return textures.TryGetValue(name, out var t) ? t : null; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount { get; set; } = 1;
        public bool isReadable { get; private set; } = true;

        /// <summary>One submesh is kept: its triangles are the mesh's.</summary>
        public int[] GetTriangles(int submesh) { return triangles; }

        /// <summary>
        /// Only clears the flag, so vertices and triangles stay readable afterwards, while Unity
        /// reports an error on reading them.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { if (markNoLongerReadable) isReadable = false; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, while Unity's mesh getter makes and returns a copy for
        /// this filter on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        /// <summary>
        /// Returns the shared array itself, so writing an element changes sharedMaterials, while
        /// Unity returns a new array of per-renderer material copies.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length > 0) sharedMaterials[0] = value; else sharedMaterials = new[] { value }; }
        }
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        /// <summary>World bounds of the object's mesh (an empty box at its position without one).</summary>
        public Bounds bounds
        {
            get
            {
                var mesh = this is SkinnedMeshRenderer s ? s.sharedMesh : GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null || mesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(transform.TransformPoint(mesh.vertices[0]), Vector3.zero);
                foreach (var v in mesh.vertices) b.Encapsulate(transform.TransformPoint(v));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}
