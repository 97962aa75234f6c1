/* Stands in for UnityEngine.SceneManagement: the build's scenes are the layouts that Host.RegisterScene names, in
   that order. A load happens at the start of the next frame: what DontDestroyOnLoad does not keep is destroyed,
   then the layout builds the scene, with Awake/OnEnable held back until it returns. */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene _active;
        static string _pending;
        static AsyncOperation _op;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) { _pending = sceneName; _op = null; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            _pending = sceneName;
            return _op = new AsyncOperation();
        }

        internal static void Reset() { _pending = null; _op = null; _active = default; }

        /// <summary>Engine: the load asked for, at the start of a frame (an async one once activation is allowed).</summary>
        internal static void LoadPending()
        {
            if (_pending == null) return;
            if (_op != null)
            {
                _op.progress = 0.9f;
                if (!_op.allowSceneActivation) return;
            }
            string name = Path.GetFileNameWithoutExtension(_pending);   // a name or a path "Assets/.../Name.unity"
            var op = _op;
            _pending = null;
            _op = null;
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.keep) Engine.DestroyNow(go);
            _active = new Scene { name = name };
            Host.Print("[scene] " + name);
            Engine.deferDepth++;
            try { scenes[index].build(); }
            finally { Engine.deferDepth--; }
            Engine.Sync();
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < SceneManager.scenes.Count ? "Assets/Scenes/" + SceneManager.scenes[buildIndex].name + ".unity" : "";
    }
}
