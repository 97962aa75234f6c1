/* Stands in for UnityEngine.Object: name, identity, a destroyed object equal to null, Destroy at the end of the
   frame, DontDestroyOnLoad, Instantiate (clones a whole tree) and FindObjectOfType (active objects only). */
using System;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        /// <summary>Takes effect at the end of the frame; a GameObject takes its children along.</summary>
        public static void Destroy(Object obj) { if (Alive(obj) && !Engine.doomed.Contains(obj)) Engine.doomed.Add(obj); }
        public static void DestroyObject(Object obj) => Destroy(obj);

        /// <summary>Keeps the object's root over scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        /// <summary>Clones the object's whole tree (see Cloner) and places the clone's root at position/rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Cloner.Clone(original, out GameObject root);
            root.transform.position = position;
            root.transform.rotation = rotation;
            Engine.Activated(root);
            return clone;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Engine.comps)
                if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
            return null;
        }
    }
}
