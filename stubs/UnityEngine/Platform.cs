// Stand-in for UnityEngine's platform statics: Screen (a portrait phone screen), SystemInfo, Input
// (a key the host releases is up for the next frame), LayerMask (built-in layers, other names get user layers on first
// use), GUILayout (immediate-mode debug UI: the buttons and text fields each pass draws), WWW (offline), TextAsset,
// ScriptableObject, and the Android Java bridge (not on Android: answers default values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public enum KeyCode { Escape = 27 }

    public enum FontStyle { }

    public static class Input
    {
        static KeyCode released;
        static int releasedFrame = -1;

        public static bool GetKeyUp(KeyCode key) { return key == released && Time.frameCount == releasedFrame; }

        /// <summary>The device's key goes up: GetKeyUp answers true for it during the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            released = key;
            releasedFrame = Time.frameCount + 1;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public static int NameToLayer(string layerName)
        {
            lock (names)
            {
                int i = names.IndexOf(layerName);
                if (i >= 0) return i;
                if (names.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
                names.Add(layerName);
                return names.Count - 1;
            }
        }
    }

    public sealed class GUILayoutOption { }

    /// <summary>Immediate-mode GUI: each frame's OnGUI pass lists the buttons it draws (Drawn, which
    /// the host's screen prints); a button pressed by the user (Press) answers true once, in the next pass.
    /// A text field is named by the label drawn before it (Fields); text the user types into it (Type)
    /// is kept until the field is next drawn, which answers it.</summary>
    public static class GUILayout
    {
        public static readonly List<string> Drawn = new List<string>();
        public static readonly List<string> Fields = new List<string>();
        private static readonly Dictionary<string, string> _typed = new Dictionary<string, string>();
        private static string _pressed;
        private static string _label;

        public static void Press(string text) { _pressed = text; }
        public static void Type(string field, string text) { _typed[field] = text; }

        internal static void BeginPass() { Drawn.Clear(); Fields.Clear(); _label = null; }

        public static void Label(string text, params GUILayoutOption[] options) { _label = text; }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            Fields.Add(_label);
            string typed;
            if (_label == null || !_typed.Remove(_label, out typed)) return text;
            return typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Drawn.Add(text);
            if (text != _pressed) return false;
            _pressed = null;
            return true;
        }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    /// <summary>No network: every request fails at once as when offline.</summary>
    public class WWW : IDisposable, IEnumerator
    {
        public WWW(string url) { }

        public string error { get { return "Cannot connect to destination host"; } }
        public string text { get { return ""; } }

        public void Dispose() { }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return false; }
        void IEnumerator.Reset() { }
    }

    public class TextAsset : Object
    {
        public TextAsset() { text = ""; }

        public string text { get; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class ScriptableObject : Object { }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T GetStatic<T>(string fieldName) { return default(T); }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
