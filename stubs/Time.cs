/* Stands in for Unity's Time: frames of a fixed 1/30 s, so runs repeat exactly. */
namespace UnityEngine
{
    public static class Time
    {
        internal static int frames;   // frames run so far

        public static float deltaTime => 1f / 30f;
        public static float time => (float)(frames / 30.0);
        public static float realtimeSinceStartup => time;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
    }
}
