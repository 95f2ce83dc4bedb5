// Stand-in for DOTween's TweenSettingsExtensions, TweenExtensions and ShortcutExtensions (namespace
// DG.Tweening): settings chained on a tween, play/kill control, and the Transform and Component shortcuts
// the game uses. Shortcut tweens have the transform as their target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t is Tweener tw) { tw.ease = ease; tw.easeCurve = null; }
            return t;
        }

        /// <summary>The curve gives the eased position for each point of a loop.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t is Tweener tw) tw.easeCurve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            // Only the ease is copied here, whereas DOTween's SetAs applies all the settings held
            // in the TweenParams.
            return t.SetEase(tweenParams.ease);
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.Duration, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.Duration, null, callback);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Add(atPosition, t, null);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.Add(atPosition, null, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Resumes a paused tween (tweens play from creation).</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.nested && !t.completed) t.isPlaying = true;
            return t;
        }

        /// <summary>Kills the tween, first jumping to its end (with OnComplete) if complete is true.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active || t.nested) return;
            if (complete && !t.completed && !float.IsInfinity(t.FullDuration))
            {
                t.autoKill = false;
                t.Goto(t.FullDuration);
            }
            DOTween.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, DOTween.To(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, DOTween.To(() => target.localPosition.x, x =>
            {
                var p = target.localPosition; p.x = snapping ? (float)Math.Round(x) : x; target.localPosition = p;
            }, endValue, duration));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, DOTween.To(() => target.localPosition.y, y =>
            {
                var p = target.localPosition; p.y = snapping ? (float)Math.Round(y) : y; target.localPosition = p;
            }, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcut(target, DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Turns to the given Euler angles; FastBeyond360 goes the full way past 360.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // mode is never read: every mode tweens the Euler values straight to endValue, whereas
            // in DOTween Fast takes the shortest way round.
            return Shortcut(target, DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration));
        }

        /// <summary>Shakes the local rotation by up to punch, vibrato times, settling back where it started.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is never read in this stub, unlike DOTween.
            var t = new ValueTweener<Vector3>(() => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration,
                (start, p, e) => start + p * ((1f - e) * (float)Math.Sin(e * vibrato * Math.PI)));
            return Shortcut(target, DOTween.Add(t));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DORewind(this Component target, bool includeDelay = true)
        {
            // includeDelay is ignored here, unlike DOTween.
            return DOTween.Rewind(target);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.Play(target);
        }

        static Tweener Shortcut(Transform target, Tweener t)
        {
            t.target = target;
            return t;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }
    }
}
