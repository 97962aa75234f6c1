/* Stands in for Unity's Resources: prefabs from the layouts that Host.RegisterResource names (each built once, as a
   template that never lives; only its clones do), ScriptableObjects from <app folder>/Resources/PATH.json through
   JsonUtility, and for art with no file (material, texture, sprite, ...) a blank placeholder named after the path.
   An untyped load of a path that is no prefab gives a material. Each path gives the same object every time. */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            if (loaded.TryGetValue((path, t), out Object o)) return o;
            bool prefab = t.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(t);
            if (prefabs.TryGetValue(path, out var build) && prefab)
            {
                if (!loaded.TryGetValue((path, typeof(GameObject)), out Object go))
                {
                    Engine.templateDepth++;
                    try { go = loaded[(path, typeof(GameObject))] = build(); }
                    finally { Engine.templateDepth--; }
                }
                o = t.IsAssignableFrom(typeof(GameObject)) ? go : ((GameObject)go).GetComponent(t);
            }
            else if (prefab && t != typeof(Object)) return null;
            else if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                o = ScriptableObject.CreateInstance(t);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
            }
            else
            {
                if (t == typeof(Object)) t = typeof(Material);
                o = t.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(1, 1)
                    : t == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f))
                    : (Object)Activator.CreateInstance(t, true);
            }
            if (o is null) return null;
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return loaded[(path, systemTypeInstance)] = o;
        }

        internal static void Reset()
        {
            foreach (var o in loaded.Values) o.destroyed = true;
            loaded.Clear();
        }
    }
}
