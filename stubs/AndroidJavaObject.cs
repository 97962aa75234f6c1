/* Stands in for Unity's Java bridge (AndroidJavaObject/AndroidJavaClass) and the Android side the game reaches:
   jp.app.ana.Plugin (SavePicture copies into Pictures/ under the data path, GetDpi, others print [android]),
   UnityPlayer.currentActivity, android.net.Uri.parse and the share Intent (startActivity prints [share]). */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string _class;
        string _uri;                                                          // android.net.Uri: its text
        readonly Dictionary<string, object> _intent = new Dictionary<string, object>(); // setX values and extras

        public AndroidJavaObject(string className, params object[] args) { _class = className; }

        public void Call(string method, params object[] args) { Call<object>(method, args); }

        /// <summary>
        /// No Java runs: putExtra stores an extra, any other method but startActivity stores its
        /// first argument under its name, and every call returns this object as T; Unity's Call
        /// invokes the Java method and returns its result.
        /// </summary>
        public T Call<T>(string method, params object[] args)
        {
            if (method == "startActivity")
            {
                var i = ((AndroidJavaObject)args[0])._intent;
                Func<string, string> get = k => i.TryGetValue(k, out object v) ? v.ToString().Replace("\n", "\\n") : "";
                Host.Print("[share] startActivity package=" + get("setPackage") + " action=" + get("setAction") + " type=" + get("setType")
                    + " text=" + get("android.intent.extra.TEXT") + " stream=" + get("android.intent.extra.STREAM"));
            }
            else if (method == "putExtra") _intent[(string)args[0]] = args[1];
            else _intent[method] = args[0];
            return (T)(object)this;
        }

        public void CallStatic(string method, params object[] args) { CallStatic<object>(method, args); }

        public T CallStatic<T>(string method, params object[] args)
        {
            switch (_class + "." + method)
            {
                case "android.net.Uri.parse":
                    return (T)(object)new AndroidJavaObject("android.net.Uri") { _uri = (string)args[0] };
                case "jp.app.ana.Plugin.GetDpi":
                    return (T)(object)480f;
                case "jp.app.ana.Plugin.SavePicture":
                    string dir = Path.Combine(Application.persistentDataPath, "Pictures");
                    string to = Path.Combine(dir, Path.GetFileName((string)args[0]));
                    Directory.CreateDirectory(dir);
                    File.Copy((string)args[0], to, true);
                    Host.Print("[picture] " + to);
                    return default(T);
            }
            Host.Print(("[android] " + method + " " + string.Join(" ", args).Replace("\n", "\\n")).TrimEnd());
            return default(T);
        }

        /// <summary>
        /// Ignores the field name; Unity reads the named static field.
        /// </summary>
        public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject("android.app.Activity"); } // UnityPlayer.currentActivity

        public void Dispose() { }

        public override string ToString() { return _uri ?? _class; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
