// Stand-in for uSequencer's USSequencer: plays the USEventBase events on its child objects at their fire times on the player loop.
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        bool playing;

        public float Duration { get; set; }
        public float RunningTime { get; private set; }
        public float PlaybackRate { get; set; } = 1f;

        public void Play() { playing = true; }

        public void Pause() { playing = false; }

        void Update()
        {
            if (!playing)
                return;
            RunningTime = Mathf.Min(RunningTime + Time.deltaTime * PlaybackRate, Duration);
            bool finished = RunningTime >= Duration;
            foreach (USEventBase e in GetComponentsInChildren<USEventBase>())
            {
                e.Run(this, RunningTime, finished);
                if (!playing)
                    return;
            }
            if (finished)
                playing = false;
        }
    }
}
