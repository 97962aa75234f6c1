/* Stands in for UnityEngine.GameObject: components, active state, layer, tag, Find by name or "a/b/c" path,
   SendMessage. Objects made while a prefab layout builds are templates: never live, only their clones. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool template = Engine.templateDepth > 0;
        internal bool keep;                 // DontDestroyOnLoad
        internal bool active = true;

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is accepted here; Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Type t = Array.Find(types, x => typeof(Transform).IsAssignableFrom(x)) ?? typeof(Transform);
            transform = (Transform)Activator.CreateInstance(t, true);
            transform.gameObject = this;
            components.Add(transform);
            if (!template) Engine.objects.Add(this);
            foreach (var x in types) if (!typeof(Transform).IsAssignableFrom(x)) AddComponent(x);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was && !value) Engine.Deactivated(this);
            else if (!was && activeInHierarchy) Engine.Activated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return transform is RectTransform ? transform : transform.ToRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!template) Engine.comps.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        /// <summary>Depth first from this object; inactive children only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null) return own;
            }
            foreach (var child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (c is T t) list.Add(t);
            foreach (var child in transform.children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>Calls the named method on every MonoBehaviour here that has it.</summary>
        public void SendMessage(string methodName)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && Engine.Send(c, methodName)) any = true;
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by "a/b/c" path from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
                return Engine.objects.Find(g => g.name == name && g.activeInHierarchy);
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var g in Engine.objects)
            {
                if (g.transform.parent != null || g.name != parts[0] || !g.activeSelf) continue;
                var t = Transform.Walk(g.transform, parts, 1, true);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }
}
