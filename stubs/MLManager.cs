/* Stands in for the UnityMyMultiLanguage plugin: reads a language's texts from Languages/NAME.txt beside the
   assembly (KEY=value lines), falling back to Japanese. */
using System;
using System.IO;

namespace UnityMyMultiLanguage
{
    public static class MLManager
    {
        public static MLTexts Texts { get; private set; }

        public static void Init() { LoadLanguage("Japanese"); }

        public static void LoadLanguage(string name)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Languages");
            string file = Path.Combine(dir, name + ".txt");
            if (!File.Exists(file)) file = Path.Combine(dir, "Japanese.txt");
            var texts = new MLTexts();
            foreach (string line in File.ReadAllLines(file))
            {
                int i = line.IndexOf('=');
                if (i > 0) typeof(MLTexts).GetField(line.Substring(0, i))?.SetValue(texts, line.Substring(i + 1));
            }
            Texts = texts;
        }
    }

    public class MLTexts
    {
        public string GAME_LOCALNOTIFICATION;
        public string GIMMICK_TUTORIAL_1_ARROW;
        public string GIMMICK_TUTORIAL_2_BRIDGE;
        public string GIMMICK_TUTORIAL_3_ELEVATOR;
        public string GIMMICK_TUTORIAL_4_CONVEYOR;
        public string GIMMICK_TUTORIAL_5_SWITCH;
        public string GIMMICK_TUTORIAL_6_LIGHT_BLOCK;
    }
}
