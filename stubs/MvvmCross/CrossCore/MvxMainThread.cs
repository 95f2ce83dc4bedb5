// Stand-in for MvvmCross's main-thread dispatcher (Cirrious.CrossCore.Core): work from another
// thread waits in a queue that a component drains every frame; work on the main thread runs at once.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Cirrious.CrossCore.Core
{
    public static class MvxMainThread
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static int mainThreadId = -1;
        static MvxMainThreadPump pump;

        /// <summary>Makes the calling thread the main thread and puts the pump in the scene.</summary>
        public static void Initialize()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            EnsurePump();
        }

        /// <summary>True on the main thread, and before Initialize or while the pump is gone (after the
        /// scene is cleared); the next thread that runs work then becomes the main thread.</summary>
        public static bool IsMainThread
        {
            get { return mainThreadId < 0 || pump == null || Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        public static void Run(Action action)
        {
            if (action == null) return;
            if (IsMainThread) { EnsurePump(); action(); }
            else queue.Enqueue(action);
        }

        /// <summary>Runs the queued work; called every frame by the pump.</summary>
        public static void Pump()
        {
            while (queue.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void EnsurePump()
        {
            if (mainThreadId < 0 || pump != null) return;
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            var go = new GameObject("MvxMainThread");
            UnityEngine.Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<MvxMainThreadPump>();
        }
    }

    public class MvxMainThreadPump : MonoBehaviour
    {
        void Update() { MvxMainThread.Pump(); }
    }

    public interface IMvxDataConsumer { }
}
