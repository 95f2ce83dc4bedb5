// Stand-in for UnityEngine.Transform: the parent/child tree (Find by "a/b" path, GetChild, foreach)
// and local/world position, rotation and scale computed through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentField;
        readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public bool hasChanged { get; set; } = true;

        void Changed()
        {
            foreach (var t in SelfAndDescendants()) t.hasChanged = true;
        }

        // ---------- hierarchy ----------
        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // No check stops a parent that is this transform or one of its descendants, which
            // Unity refuses.
            if (parent == parentField) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            var before = GameObject.Snapshot(gameObject);
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = parent != null ? parent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Changed();
            GameObject.ApplyActivation(before);
        }

        internal void SetParentRaw(Transform parent)
        {
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
        }

        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentField) if (t == parent) return true;
            return false;
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                // Unity's Find returns null for a missing child, but under a placeholder object
                // this creates the child instead.
                if (next == null && t.gameObject.isPlaceholder)
                {
                    next = new GameObject(part, !t.root.gameObject.isAsset) { isPlaceholder = true }.transform;
                    next.SetParentRaw(t);
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        // ---------- local values ----------
        public Vector3 localPosition { get { return localPos; } set { localPos = value; Changed(); } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; Changed(); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; Changed(); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // ---------- world values ----------
        public Vector3 position
        {
            get { return parentField != null ? parentField.TransformPoint(localPos) : localPos; }
            set { localPosition = parentField != null ? parentField.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentField != null ? parentField.rotation * localRot : localRot; }
            set { localRotation = parentField != null ? Quaternion.Inverse(parentField.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            // Multiplies scales component by component and ignores rotation, while Unity takes
            // lossyScale from the world matrix, which differs when a child is rotated under a
            // parent with uneven scale.
            get { return parentField != null ? Vector3.Scale(parentField.lossyScale, localScl) : localScl; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentField != null ? parentField.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = parentField != null ? parentField.InverseTransformPoint(p) : p;
            var v = Quaternion.Inverse(localRot) * (local - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // ---------- rotation helpers ----------
        // Rotations are about the object's own axes (Unity's default Space.Self).
        public void Rotate(Vector3 eulerAngles) { localRotation = localRot * Quaternion.Euler(eulerAngles); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal override void DestroyNow()
        {
            destroyed = true;
        }
    }
}
