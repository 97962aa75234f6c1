/* Instantiate's copy of a tree (Unity's serialization, no class of that name): each component is a new instance made
   by its parameterless constructor, so field initialisers run; serialized fields are copied (public ones not
   [NonSerialized], [SerializeField] ones; all fields of the engine's own types), with references into the tree
   pointing at the clones, also inside arrays and List<T>; [Serializable] classes are deep-copied and UnityEvents are
   re-bound to the clones (UnityEvent.RebindTo). The clone starts inactive; Instantiate then wakes it. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static T Clone<T>(T original, out GameObject root) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            root = Make(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is GameObject g) ((GameObject)pair.Value).active = g.active;
            return (T)map[original];
        }

        static GameObject Make(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.active = false;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform s = src.transform, t = go.transform;
            t.SetParent(parent, false);
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            // Beyond local position, rotation and scale, a RectTransform gets only its sizeDelta
            // here, while Unity's Instantiate copies its whole layout, anchors and pivot included.
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            map[src] = go;
            map[s] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                if (!go.template) Engine.comps.Add(n);
                map[c] = n;
            }
            foreach (var child in s.children) Make(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (t.Assembly == engine || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        f.SetValue(dst, Copy(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
        }

        /// <summary>What Unity's serializer keeps: simple values, objects, [Serializable] classes, arrays and lists of them.</summary>
        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Plain(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Plain(t.GetGenericArguments()[0]);
            return Plain(t);
        }

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Deep(t);

        /// <summary>Copied member by member: the engine's own value kinds (vectors, UnityEvent, ...) and [Serializable] ones.</summary>
        static bool Deep(Type t) => !t.IsInterface && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
            && (t.Assembly == engine || t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false));

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l when l.GetType().IsGenericType && l.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
            }
            Type t = v.GetType();
            if (!Deep(t) || t.IsValueType && t.Assembly == engine) return v;
            object n = t.IsValueType ? v : t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map);
            Func<object, object> to = x => x is Object u && map.TryGetValue(u, out Object c) ? c : x;
            t.GetMethod("RebindTo", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(n, new object[] { to });
            return n;
        }
    }
}
