/* The host stand-in: plays Unity's part around the scripts. It holds the build's scenes and prefab layouts, runs
   frames of 1/30 s, turns device-input commands (wait, click, tap, swipe, drag, screen, quit) into input and UI
   events, and prints the run's lines ("[scene] NAME", the logs, what the service stand-ins are asked). */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        const int Steps = 5;   // frames of pointer movement in a swipe or a drag

        public static TextWriter Out = Console.Out;
        public static void Print(string line) => Out.WriteLine(line);

        public static void RegisterScene(string name, Action build)
        {
            int i = SceneManager.scenes.FindIndex(s => s.name == name);
            if (i < 0) SceneManager.scenes.Add((name, build)); else SceneManager.scenes[i] = (name, build);
        }
        public static void RegisterResource(string path, Func<GameObject> build) => Resources.prefabs[path] = build;

        /// <summary>Forgets all objects, loads, loaded resources, time and input; registrations stay.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Time.frames = 0;
            Input.down = Input.up = false;
            Input.mousePosition = Vector3.zero;
            Debug.unityLogger.logEnabled = true;
        }

        public static void Boot(string scene) => SceneManager.LoadScene(scene);
        public static void Frame() => Engine.Frame(null);
        public static void Wait(float seconds) { for (int i = Mathf.RoundToInt(seconds * 30f); i > 0; i--) Frame(); }

        /// <summary>Boots the scene, runs its first frame, then each input line until quit or the end.</summary>
        public static void Run(string scene, TextReader input)
        {
            Boot(scene);
            Frame();
            string line;
            while ((line = input.ReadLine()) != null && Command(line)) { }
        }

        /// <summary>One device-input command; false on quit.</summary>
        public static bool Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int n = w.Length;
            float F(int i) => float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
            string rest = line.Substring(w[0].Length).Trim();
            switch (w[0])
            {
                case "quit": return false;
                case "wait" when n == 2: Wait(F(1)); break;
                case "screen": PrintScreen(); break;
                case "tap" when n == 3: Swipe(new Vector2(F(1), F(2)), new Vector2(F(1), F(2)), 0); break;
                case "swipe" when n == 5: Swipe(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), Steps); break;
                case "click" when n >= 2:
                    Engine.Frame(() =>
                    {
                        var go = Target(rest);
                        var e = Event(Input.mousePosition, Vector2.zero, Input.mousePosition);
                        Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
                        Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
                        Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
                    });
                    break;
                case "drag" when n >= 6:
                    Drag(string.Join(" ", w, 1, n - 5), new Vector2(F(n - 4), F(n - 3)), new Vector2(F(n - 2), F(n - 1)));
                    break;
                default: Print("[host] unknown command: " + line); break;
            }
            return true;
        }

        /// <summary>The active object at the path; "PATH#N" is the N-th (from 0) of several with the same path.</summary>
        static GameObject Target(string path)
        {
            int hash = path.LastIndexOf('#'), n = 0;
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
            var go = Engine.objects.FindAll(g => g.activeInHierarchy && g.transform.Path == path).ElementAtOrDefault(n);
            if (go == null) Print("[host] no active object " + path);
            return go;
        }

        /// <summary>Button 0 down at a for a frame, held over the steps, up at b on the next frame.</summary>
        static void Swipe(Vector2 a, Vector2 b, int steps)
        {
            Engine.Frame(() => { Input.mousePosition = a; Input.down = true; });
            for (int i = 1; i < steps; i++)
            {
                Vector3 p = a + (b - a) * ((float)i / steps);
                Engine.Frame(() => Input.mousePosition = p);
            }
            Engine.Frame(() => { Input.mousePosition = b; Input.up = true; });
        }

        /// <summary>Begin-drag at a, drag events moving to b over the steps, end-drag; the mouse position follows.</summary>
        static void Drag(string path, Vector2 a, Vector2 b)
        {
            GameObject go = null;
            Engine.Frame(() =>
            {
                go = Target(path);
                Input.mousePosition = a;
                var e = Event(a, Vector2.zero, a);
                Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
            });
            Vector2 last = a;
            for (int i = 1; i <= Steps; i++)
            {
                Vector2 p = a + (b - a) * ((float)i / Steps), d = p - last;
                last = p;
                Engine.Frame(() =>
                {
                    Input.mousePosition = p;
                    var e = Event(p, d, a);
                    Send<IDragHandler>(go, h => h.OnDrag(e));
                });
            }
            Engine.Frame(() =>
            {
                var e = Event(b, Vector2.zero, a);
                Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
            });
        }

        static PointerEventData Event(Vector2 position, Vector2 delta, Vector2 press) =>
            new PointerEventData(null) { position = position, delta = delta, pressPosition = press };

        /// <summary>To each active, enabled component of the object that handles the event (as ExecuteEvents).</summary>
        static void Send<T>(GameObject go, Action<T> call)
        {
            if (go == null) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is T h) || c.destroyed || c is Behaviour b && !b.enabled || !go.activeInHierarchy) continue;
                try { call(h); }
                catch (Exception x) { Debug.LogException(x); }
            }
        }

        /// <summary>Prints the active texts, the interactable buttons, the colliders with the point to tap and the GUI's texts.</summary>
        static void PrintScreen()
        {
            var cam = Camera.main;
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                string path = go.transform.Path;
                foreach (var c in go.components)
                {
                    if (c is Text t && t.enabled)
                        Print("text " + path + " \"" + t.text?.Replace("\n", "\\n") + "\"");
                    else if (c is Button btn && btn.enabled && btn.IsInteractable())
                        Print("button " + path);
                    else if (c is BoxCollider box && box.enabled && cam != null)
                    {
                        var p = cam.WorldToScreenPoint(box.transform.TransformPoint(box.center));
                        Print("collider " + path + " " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
                    }
                }
            }
            foreach (var s in GUI.texts) Print("gui \"" + s.Replace("\n", "\\n") + "\"");
        }
    }
}
