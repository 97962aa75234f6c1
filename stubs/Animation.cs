/* Stands in for Unity's Animation: Play marks it playing until Stop; nothing moves. */
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }
}
