// Stand-in for DOTween's tween types (namespace DG.Tweening): Tween, Tweener, Sequence, TweenParams,
// the callback/getter/setter delegates and the Ease, LoopType and RotateMode values the game uses.
// A tween plays from creation, is advanced by DOTween's runner each frame after the one it was made
// in, takes its start value when it first runs, reaches its end value after its duration (times its
// loops; -1 loops forever), then runs OnComplete and, unless SetAutoKill(false), is killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutSine, InCirc, InExpo, OutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { FastBeyond360 }

    public class TweenParams
    {
        internal Ease ease = Ease.Linear;

        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
    }

    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal bool autoKill = true;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal bool isPlaying = true;
        internal bool active = true;      // false once killed
        internal bool nested;             // part of a Sequence, which drives it
        internal int bornFrame;
        internal float elapsed;           // time into the whole tween, all loops
        internal bool started;
        internal bool completed;

        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : Duration * Math.Max(1, loops); }
        }

        /// <summary>Moves to time t (clamped to the whole length) and runs the callbacks passed on the way.</summary>
        internal void Goto(float t)
        {
            if (!active) return;
            float full = FullDuration;
            if (Duration <= 0f) full = 0f;
            if (t > full) t = full;
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (!active) return;
            }
            float from = elapsed;
            elapsed = t;
            Render(from, t);
            if (!active) return;
            if (t >= full && !completed)
            {
                completed = true;
                if (!nested) isPlaying = false;
                if (onComplete != null) onComplete();
                if (!nested && autoKill) DOTween.Remove(this);
            }
        }

        /// <summary>Back to the start values, not started, paused.</summary>
        internal virtual void Rewind()
        {
            if (started) Render(elapsed, 0f, true);
            elapsed = 0f;
            completed = false;
            isPlaying = false;
        }

        internal virtual void Startup() { }

        internal void Render(float from, float to) { Render(from, to, false); }

        /// <summary>Shows time 'to' having been at 'from'; rewinding runs no callbacks.</summary>
        internal abstract void Render(float from, float to, bool rewinding);
    }

    public abstract class Tweener : Tween
    {
        internal float duration;
        internal Ease ease = Ease.Linear;
        internal AnimationCurve easeCurve;

        internal override float Duration { get { return duration; } }

        internal override void Render(float from, float to, bool rewinding)
        {
            if (rewinding) { Apply(0f, 0); return; }
            if (duration <= 0f) { Apply(1f, 0); return; }
            int loop = (int)Math.Floor(to / duration);
            float pos = to - loop * duration;
            if (loop > 0 && pos == 0f) { loop--; pos = duration; }
            float p = pos / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Apply(Evaluate(p), loopType == LoopType.Incremental ? loop : 0);
        }

        float Evaluate(float p)
        {
            if (easeCurve != null) return easeCurve.Evaluate(p);
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - p * p);
                case Ease.InExpo: return p == 0f ? 0f : (float)Math.Pow(2, 10 * (p - 1));
                case Ease.OutBounce:
                    if (p < 1 / 2.75f) return 7.5625f * p * p;
                    if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5 / 2.75) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
                default: return p;
            }
        }

        /// <summary>Sets the value at eased position e of a loop; 'increments' whole changes are added
        /// for incremental loops.</summary>
        internal abstract void Apply(float e, int increments);
    }

    /// <summary>A tween of one value from its start (read at startup, or given) to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;   // (start, end, e) -> value; e may fall outside 0..1
        readonly bool hasStart;
        T start;
        readonly T end;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        internal ValueTweener(DOSetter<T> setter, T start, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.setter = setter; this.start = start; this.end = end; this.duration = duration; this.lerp = lerp;
            hasStart = true;
        }

        internal override void Startup() { if (!hasStart) start = getter(); }

        internal override void Apply(float e, int increments)
        {
            setter(lerp(start, end, e + increments));
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        float duration;

        internal override float Duration { get { return duration; } }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween.active = true;
                tween.nested = true;
                tween.isPlaying = true;
            }
            items.Add(new Item { at = at, tween = tween, callback = callback });
            duration = Math.Max(duration, at + (tween != null ? tween.FullDuration : 0f));
        }

        internal void AddInterval(float interval) { duration += interval; }

        internal override void Render(float from, float to, bool rewinding)
        {
            if (rewinding)
            {
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween != null) items[i].tween.Rewind();
                return;
            }
            if (duration <= 0f) { Play(-1f, 0f); return; }
            int fromLoop = from <= 0f ? -1 : (int)Math.Floor(from / duration);
            if (from > 0f && from == fromLoop * duration) fromLoop--;
            int toLoop = (int)Math.Floor(to / duration);
            if (to > 0f && to == toLoop * duration) toLoop--;   // the end of a loop belongs to that loop
            for (int loop = Math.Max(0, fromLoop); loop <= toLoop && active; loop++)
            {
                float a = loop == fromLoop ? from - loop * duration : -1f;
                if (loop > 0 && loop != fromLoop)
                    for (int i = items.Count - 1; i >= 0; i--)
                        if (items[i].tween != null) items[i].tween.Rewind();
                Play(a, Math.Min(duration, to - loop * duration));
            }
        }

        // Runs the parts between local times a (exclusive; -1 = before the start) and b (inclusive).
        void Play(float a, float b)
        {
            foreach (var item in items.ToArray())
            {
                if (!active) return;
                if (item.callback != null)
                {
                    if (a < item.at && item.at <= b) item.callback();
                }
                else if (item.at <= b && a < item.at + item.tween.FullDuration)
                {
                    item.tween.Goto(b - item.at);
                }
            }
        }
    }
}
