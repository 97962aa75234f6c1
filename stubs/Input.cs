/* Stands in for Unity's Input: the mouse (button 0) as the host's device input sets it for each frame. */
namespace UnityEngine
{
    public static class Input
    {
        internal static bool down, up;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }
}
