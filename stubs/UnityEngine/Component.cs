// Stand-in for UnityEngine.Component and Behaviour: the link to the owning GameObject, lookups that
// go through it, and the enabled flag with its OnEnable/OnDisable messages.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }

        /// <summary>
        /// Only compares strings, so an undefined tag gives false; Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        internal virtual void DestroyNow()
        {
            if (destroyed) return;
            if (this is Behaviour b) b.Deactivate();
            if (this is MonoBehaviour mb)
            {
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                PlayerLoop.StopAll(mb);
            }
            destroyed = true;
            go.components.Remove(this);
            PlayerLoop.Unregister(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken;
        internal bool onEnableSent;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go == null || !go.activeInHierarchy || !awoken) return;
                if (value) Enable(); else Disable();
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && !destroyed && go != null && go.activeInHierarchy; } }

        // The object became active in the hierarchy (or the component was added to an active one).
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                if (this is MonoBehaviour mb) Messages.Send(mb, "Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabledField) Enable();
        }

        internal void Deactivate()
        {
            Disable();
            if (this is MonoBehaviour mb) PlayerLoop.StopCoroutines(mb);
        }

        void Enable()
        {
            if (onEnableSent) return;
            onEnableSent = true;
            if (this is MonoBehaviour mb) Messages.Send(mb, "OnEnable");
        }

        void Disable()
        {
            if (!onEnableSent) return;
            onEnableSent = false;
            if (this is MonoBehaviour mb) Messages.Send(mb, "OnDisable");
        }
    }
}
