/* Stands in for Unity's Application: the data folders, the frame rate setting and the system language. */
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH if set, else LocalApplicationData/Game; read on every access.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The machine's language from LANG: en… English, ja… Japanese, anything else Unknown.</summary>
        public static SystemLanguage systemLanguage { get; set; } = Language(Environment.GetEnvironmentVariable("LANG") ?? "");
        static SystemLanguage Language(string lang) =>
            lang.StartsWith("en") ? SystemLanguage.English : lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.Unknown;
    }

    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional, Unknown }
}
