// Stand-in for UnityEngine's animation types: Animator keeps the parameters it is given; legacy
// Animation keeps its clips as states and marks the ones played; AnimationCurve evaluates its keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { ClampForever = 8 }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>No controller ever runs; the animator counts as initialized while it is active and enabled.</summary>
        public bool isInitialized { get { return isActiveAndEnabled; } }

        /// <summary>
        /// Any name is stored, including ones no controller defines, whereas Unity warns that the
        /// parameter does not exist.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        /// <summary>
        /// Nothing here reads this flag or clip, so no clip starts by itself; Unity plays the
        /// default clip at start when the flag is set.
        /// </summary>
        public bool playAutomatically { get; set; } = true;

        public bool isPlaying { get { return states.Any(s => s.playing); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public bool Play(string animation)
        {
            var state = states.FirstOrDefault(s => s.name == animation);
            if (state == null) return false;
            // Other states keep playing and time never advances, so isPlaying stays true once
            // anything is played; Unity stops the others in the layer and ends a non-looping clip.
            state.playing = true;
            return true;
        }

        public void Rewind(string name)
        {
            foreach (var s in states) if (s.name == name) s.time = 0f;
        }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }

    public class AnimationState
    {
        internal bool playing;
        internal AnimationClip clip;

        public string name { get; set; }
        internal float time;

        // Unity's tracked reference: true while the state exists.
        public static implicit operator bool(AnimationState state) { return state != null; }
        public float speed { get; set; } = 1f;
        float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationCurve> curves = new List<AnimationCurve>();

        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }

        internal float length
        {
            get { return curves.Select(c => c.keys.Length > 0 ? c.keys[c.keys.Length - 1].time : 0f).DefaultIfEmpty(0f).Max(); }
        }

        /// <summary>
        /// Path, type and property are ignored, so the curve only feeds length and animates
        /// nothing, unlike Unity.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add(curve); }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public Keyframe[] keys { get; set; }

        /// <summary>Hermite interpolation between the keys, clamped at both ends.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                     + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}
