/* Stands in for Unity's immediate-mode GUI and GUIUtility: the state and the texts of the current frame are kept
   (the host's screen prints them), nothing is drawn. */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawTexture(Rect position, Texture image) { }
        internal static readonly List<string> texts = new List<string>();   // drawn in the current frame
        public static string TextArea(Rect position, string text) { texts.Add(text); return text; }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
    }
}
