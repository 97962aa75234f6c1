/* The engine stand-in's runtime (Unity's player loop, no Unity counterpart by name): the live objects, the
   life-cycle messages found by reflection on the real type, coroutines, end-of-frame destroys and one frame. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();   // live, in creation order
        internal static readonly List<Component> comps = new List<Component>();        // live, except transforms
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();             // Destroy, at the end of the frame
        internal static int templateDepth, deferDepth;   // a prefab layout / a scene layout is building
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a parameterless method of the component's real type (or its bases); false if none.</summary>
        internal static bool Send(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (var t = key.Item1; m == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                if (m.Invoke(c, null) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
            return true;
        }

        /// <summary>Awake once, then OnEnable if enabled, for a component on an active live object.</summary>
        internal static void Wake(Component c)
        {
            if (c.gameObject.template || deferDepth > 0 || c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.onEnabled && !c.destroyed && (!(c is Behaviour b) || b._enabled) && c.gameObject.activeInHierarchy)
            {
                c.onEnabled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.onEnabled) return;
            c.onEnabled = false;
            Send(c, "OnDisable");
        }

        /// <summary>The object became active in the hierarchy: wake it and its active children.</summary>
        internal static void Activated(GameObject go)
        {
            if (go.template || deferDepth > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) if (go.activeInHierarchy) Wake(c);
            foreach (var t in go.transform.children.ToArray()) Activated(t.gameObject);
        }

        /// <summary>The object left the hierarchy's active part: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Disable(c);
            foreach (var co in coroutines) if (co.owner.gameObject == go) co.done = true;
            foreach (var t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Deactivated(t.gameObject);
        }

        /// <summary>After a scene layout: Awake/OnEnable in creation order for what is active.</summary>
        internal static void Sync()
        {
            for (int i = 0; i < comps.Count; i++) if (comps[i].gameObject.activeInHierarchy) Wake(comps[i]);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivated(go);
                Kill(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                Disable(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c.awoken && !(c is Transform)) Send(c, "OnDestroy");
            foreach (var t in go.transform.children.ToArray()) Kill(t.gameObject);
            foreach (var c in go.components) Kill(c);
            go.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            foreach (var co in coroutines) if (co.owner == c) co.done = true;
        }

        static bool Live(Component c) => !c.destroyed && (!(c is Behaviour b) || b._enabled) && c.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var c in comps.ToArray()) if (c.started && Live(c)) Send(c, message);
        }

        /// <summary>One frame: scene load, input, Start, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
        internal static void Frame(Action input)
        {
            SceneManagement.SceneManager.LoadPending();
            input?.Invoke();
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour && !c.started && c.awoken && Live(c)) { c.started = true; Send(c, "Start"); }
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            GUI.texts.Clear();
            Each("OnGUI");
            Resume(true);
            while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); DestroyNow(o); }
            Input.down = Input.up = false;
            Time.frames++;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.eof != endOfFrame) continue;
                bool ready = endOfFrame || (co.op != null ? co.op.isDone : co.wait != null ? co.wait.done
                    : Time.frames >= co.frame && Time.time >= co.until - 1e-4f);
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        internal static void Step(Coroutine co)
        {
            co.frame = Time.frames + 1;
            co.until = 0f;
            co.eof = false;
            co.op = null;
            co.wait = null;
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                switch (e.Current)
                {
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    case WaitForSeconds w: co.until = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.eof = true; return;
                    case AsyncOperation op: co.op = op; return;
                    case Coroutine other: co.wait = other; return;
                    default: return;   // null and anything else: the next frame
                }
            }
        }

        /// <summary>Forgets everything; what was live compares equal to null from now on.</summary>
        internal static void Reset()
        {
            foreach (var c in comps) c.destroyed = true;
            foreach (var g in objects) { g.destroyed = true; g.transform.destroyed = true; }
            objects.Clear();
            comps.Clear();
            coroutines.Clear();
            doomed.Clear();
            templateDepth = deferDepth = 0;
        }
    }
}
