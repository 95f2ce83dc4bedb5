// Stand-in for DOTween's DOTween class (namespace DG.Tweening): creating tweens and sequences, and
// controlling them by id or target. A hidden runner component advances the live tweens by
// Time.deltaTime on the engine's player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static DOTweenRunner runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, e) => (int)System.Math.Round(a + (b - a) * e)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e));
        }

        /// <summary>A tween of a value that exists only in the setter, from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(setter, startValue, endValue, duration, (a, b, e) => a + (b - a) * e));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>True while a tween with this id or target is alive (playing or paused).</summary>
        public static bool IsTweening(object targetOrId)
        {
            return Find(targetOrId).Count > 0;
        }

        /// <summary>Rewinds and pauses the tweens with this id or target.</summary>
        public static int Rewind(object targetOrId)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Rewind();
            return found.Count;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        internal static int Play(object targetOrId)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Play();
            return found.Count;
        }

        static List<Tween> Find(object targetOrId)
        {
            var found = new List<Tween>();
            if (targetOrId == null) return found;
            foreach (var t in live)
                if (t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))) found.Add(t);
            return found;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tween.bornFrame = Time.frameCount;
            live.Add(tween);
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.active = false;
            live.Remove(tween);
        }

        /// <summary>Advances the playing tweens made before this frame.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (var t in live.ToArray())
                if (t.active && t.isPlaying && t.bornFrame < Time.frameCount) t.Goto(t.elapsed + deltaTime);
        }
    }

    /// <summary>DOTween's hidden component that runs the tweens each frame.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }
}
