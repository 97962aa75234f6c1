/* Stands in for UnityEngine.Transform: the hierarchy (parent, children, Find) and the local pose (position, rotation,
   scale) composed through the parent chain; Translate and Rotate in self space. */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        internal Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>A child by name or "a/b" path; inactive ones too.</summary>
        public Transform Find(string n) => Walk(this, n.Split('/'), 0, false);

        internal static Transform Walk(Transform t, string[] parts, int i, bool activeOnly)
        {
            if (i == parts.Length) return t;
            foreach (var c in t.children)
            {
                if (c.name != parts[i] || activeOnly && !c.gameObject.activeSelf) continue;
                var r = Walk(c, parts, i + 1, activeOnly);
                if (r != null) return r;
            }
            return null;
        }

        internal string Path => _parent == null ? name : _parent.Path + "/" + name;

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t._parent) if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                // The kept world scale is divided axis by axis by the new parent's lossyScale with
                // rotation ignored, unlike Unity, which fits it through the rotated world matrix,
                // so results part where a rotated level is scaled unevenly.
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Engine.Deactivated(gameObject);
            else if (!was && now) Engine.Activated(gameObject);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InversePoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>
        /// lossyScale multiplies the local scales down the parent chain axis by axis and leaves
        /// every rotation out, whereas Unity derives it from the world matrix, so the two can
        /// differ once a rotation meets a non-uniform scale.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>Moves along the object's own axes (rotation only, not scale).</summary>
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        /// <summary>Turns about the object's own axes (Euler z, x, y).</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);

        internal Vector3 TransformPoint(Vector3 p)
        {
            var w = localPosition + localRotation * Vector3.Scale(p, localScale);
            return _parent == null ? w : _parent.TransformPoint(w);
        }
        internal Vector3 InversePoint(Vector3 w) => InverseDir((_parent == null ? w : _parent.InversePoint(w)) - localPosition, false);
        /// <summary>A world direction into local space; with chain false only this level's rotation and scale.</summary>
        internal Vector3 InverseDir(Vector3 d, bool chain)
        {
            if (chain && _parent != null) d = _parent.InverseDir(d, true);
            d = Quaternion.Inverse(localRotation) * d;
            return new Vector3(d.x / localScale.x, d.y / localScale.y, d.z / localScale.z);
        }

        /// <summary>Replaces this plain Transform by a RectTransform with the same pose and family.</summary>
        internal RectTransform ToRect()
        {
            var r = new RectTransform { gameObject = gameObject, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            r._parent = _parent;
            r.children = children;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = r;
            foreach (var c in children) c._parent = r;
            gameObject.components[0] = r;
            gameObject.transform = r;
            return r;
        }
    }
}
