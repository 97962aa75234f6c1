/* Stands in for Unity's AsyncOperation, as SceneManager.LoadSceneAsync returns it: progress stops at 0.9 while
   allowSceneActivation is false; the load then happens at the start of a frame and isDone becomes true. */
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
