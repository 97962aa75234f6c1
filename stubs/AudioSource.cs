/* Stands in for Unity's AudioSource and AudioClip: keeps the clip, volume and play state; no sound is made. */
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        bool _paused;

        public void Play() { isPlaying = true; _paused = false; }
        public void Stop() { isPlaying = false; _paused = false; }
        public void Pause() { _paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying = isPlaying || _paused; _paused = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
