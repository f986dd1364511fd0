// Stand-in for the Unity engine: an audio source keeps its clip, volume and playing state and makes no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private float endTime;

        // A clip that is not looped stops once its length has passed.
        public bool isPlaying { get { return playing && (loop || Time.time < endTime); } }

        public void Play()
        {
            playing = clip != null;
            endTime = Time.time + (clip != null ? clip.length : 0f);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }
}
