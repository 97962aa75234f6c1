/* Stands in for Unity's immediate-mode GUI and GUIUtility: the state is kept, nothing is drawn. */
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawTexture(Rect position, Texture image) { }
        public static string TextArea(Rect position, string text) { return text; }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
    }
}
