using System.IO;
using System.Runtime.CompilerServices;
using EvdaFen.IO;
using UnityEngine;

// Before any test: a fresh data folder as the working directory, with the game's storage folders
// made there, as the host does at start. Tests that move to a folder of their own come back here.
static class TestSetup
{
    [ModuleInitializer]
    internal static void Init()
    {
        var folder = Path.Combine(Path.GetTempPath(), "program-tests-" + System.Environment.ProcessId);
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Application.SetDataFolder(folder);
        var storage = StoragePath.Instance;
    }

    internal static void RunFrames(int n, float deltaTime)
    {
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame(deltaTime);
    }

    /// <summary>The objects whose handlers the ad reward event of that name (AdsManager.OmgGameEvents) calls.</summary>
    internal static object[] AdRewardListeners(string eventName)
    {
        var handlers = (System.Delegate)typeof(AdsManager.OmgGameEvents).GetField(eventName,
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        return handlers == null ? new object[0] : System.Array.ConvertAll(handlers.GetInvocationList(), d => d.Target);
    }
}
