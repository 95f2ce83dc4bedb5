// Stand-in for the Unity player's frame loop (not Unity API): the host and the tests run frames with
// it. A frame: pending Starts, FixedUpdate, Update, coroutines, invokes, LateUpdate, the OnGUI pass, end-of-frame
// coroutines, then the frame's destroys and a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static string pendingScene;

        /// <summary>Builds a scene's objects after SceneManager.LoadScene has cleared the old ones.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        class Invocation { public MonoBehaviour owner; public string method; public float at; public float rate; }

        internal static void Register(Component c) { if (c is MonoBehaviour mb) behaviours.Add(mb); }
        internal static void Unregister(Component c) { if (c is MonoBehaviour mb) behaviours.Remove(mb); }

        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Real time moves on only by the delta passed to RunFrame, not by the wall clock that
            // Unity's realtimeSinceStartup reads.
            Time.realtimeSinceStartup += deltaTime;

            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Messages.Send(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, with the frame's delta; Unity runs it
            // zero or more times per frame on its fixed timestep.
            ForEachStarted("FixedUpdate");
            ForEachStarted("Update");
            foreach (var co in coroutines.ToList())
                if (!co.done && !co.endOfFrame && co.Ready()) co.Step();
            foreach (var inv in invokes.ToList())
            {
                if (inv.owner.destroyed || Time.time < inv.at || !invokes.Contains(inv)) continue;
                if (inv.rate > 0f) inv.at += inv.rate; else invokes.Remove(inv);
                Messages.Send(inv.owner, inv.method);
            }
            ForEachStarted("LateUpdate");
            GUILayout.BeginPass();
            // OnGUI runs once per frame here, in a single pass that both draws and answers input;
            // Unity calls it several times per frame, once for each GUI event such as layout,
            // repaint and input.
            ForEachStarted("OnGUI");
            foreach (var co in coroutines.ToList())
                if (!co.done && co.endOfFrame) { co.endOfFrame = false; co.Step(); }
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroys.ToList())
                if (Time.time >= d.at) { destroys.Remove(d); Object.DestroyImmediate(d.obj); }
            if (pendingScene != null) LoadScene();
        }

        static void ForEachStarted(string message)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, message);
        }

        static void LoadScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in GameObject.all.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && !go.isAsset) Object.DestroyImmediate(go);
            SceneBuilder?.Invoke(name);
        }

        /// <summary>For tests: destroys every object and clears timers, coroutines and the clock.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToList())
                if (go.transform.parent == null) Object.DestroyImmediate(go);
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            QuitRequested = false;
            Resources.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add((obj, Time.time + delay));
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines)
                if (co.owner == (object)owner && match(co)) co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner) { StopCoroutine(owner, c => true); }

        internal static void StopAll(MonoBehaviour owner)
        {
            StopCoroutines(owner);
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        // ---------- invokes ----------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        /// <summary>Not Unity API: the app goes to the background (true) or comes back (false);
        /// every active behaviour gets OnApplicationPause.</summary>
        public static void SendApplicationPause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
        }

        internal static void SendToAll(string message, object value)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.isActiveAndEnabled) Messages.Send(mb, message, value);
        }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine; yielding one waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        int resumeFrame;
        float resumeAt = float.MinValue;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (owner.destroyed) { done = true; return false; }
            if (waitFor != null) return waitFor.done && Time.frameCount >= resumeFrame;
            return Time.frameCount >= resumeFrame && Time.time >= resumeAt;
        }

        // Runs until the next yield that has to wait; a yielded IEnumerator runs to its end first.
        internal void Step()
        {
            waitFor = null;
            resumeAt = float.MinValue;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var y = top.Current;
                resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: endOfFrame = true; return;
                    case Coroutine c: waitFor = c; resumeFrame = 0; return;
                    default: return;
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
