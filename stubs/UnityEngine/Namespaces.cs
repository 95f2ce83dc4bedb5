// Stand-in for the UnityEngine sub-namespaces the game imports: SceneManagement, Profiling, Events.
// UI, EventSystems and SocialPlatforms are imported but nothing in them is used; each holds one
// internal type so that the namespace exists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "Main";

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad is destroyed
        /// and PlayerLoop.SceneBuilder builds the scene again.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            active = sceneName;
            PlayerLoop.pendingScene = sceneName;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
