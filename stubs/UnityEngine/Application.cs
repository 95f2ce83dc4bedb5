// Stand-in for UnityEngine.Application: paths inside a data folder the host sets, log events,
// OpenURL (logged and handed to the device's browser stand-in, DeviceApps, which records it), Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string folder;

        /// <summary>Not Unity API: points dataPath ("Assets"), persistentDataPath
        /// ("Persistent") and temporaryCachePath ("Cache") into this folder.</summary>
        public static void SetDataFolder(string path)
        {
            folder = Path.GetFullPath(path);
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(temporaryCachePath);
        }

        /// <summary>Not Unity API: the folder set by SetDataFolder (a temp folder of this process until then).</summary>
        public static string dataFolder
        {
            get
            {
                if (folder == null) SetDataFolder(Path.Combine(Path.GetTempPath(), "unity-data-" + Environment.ProcessId));
                return folder;
            }
        }

        public static string dataPath { get { return Path.Combine(dataFolder, "Assets").Replace('\\', '/'); } }
        public static string persistentDataPath { get { return Path.Combine(dataFolder, "Persistent").Replace('\\', '/'); } }
        public static string temporaryCachePath { get { return Path.Combine(dataFolder, "Cache").Replace('\\', '/'); } }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); DeviceApps.OpenWebPage(url); }

        public static void Quit()
        {
            PlayerLoop.SendToAll("OnApplicationQuit", null);
            PlayerLoop.QuitRequested = true;
        }
    }
}
