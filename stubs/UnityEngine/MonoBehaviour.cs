// Stand-in for UnityEngine.MonoBehaviour: coroutines, Invoke/InvokeRepeating, and the by-name Unity
// messages (Awake, Start, Update, ...) found by reflection on private, protected or public methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(this, c => c == routine); }

        /// <summary>
        /// When the call comes due, a name with no matching method is passed over silently, because
        /// Messages.Send just returns false; Unity logs an error for such an Invoke.
        /// </summary>
        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
    }

    // Finds and calls Unity messages by name; an exception in a message is logged, as Unity does.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, bool allowArg)
        {
            lock (cache)
            {
                var key = (type, allowArg ? name + "/1" : name);
                if (cache.TryGetValue(key, out var found)) return found;
                MethodInfo m = null;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (cand.Name == name && !cand.IsGenericMethodDefinition && (cand.GetParameters().Length == 0 || (allowArg && cand.GetParameters().Length == 1)))
                        { m = cand; if (cand.GetParameters().Length == 0) break; }
                cache[key] = m;
                return m;
            }
        }

        internal static bool Send(MonoBehaviour target, string name) { return Send(target, name, null, false); }

        internal static bool Send(MonoBehaviour target, string name, object value) { return Send(target, name, value, true); }

        static bool Send(MonoBehaviour target, string name, object value, bool allowArg)
        {
            var m = Find(target.GetType(), name, allowArg);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Update included; Unity allows this only for some messages, such as Start, and
                // reports an error for a coroutine Update.
                if (result is IEnumerator routine && !target.destroyed && target.go.activeInHierarchy) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
    }
}
