// Stand-in for uSequencer's USEventBase: an event that its USSequencer fires at FireTime, processes for Duration seconds, then ends.
using UnityEngine;

namespace WellFired
{
    public class USEventBase : MonoBehaviour
    {
        public GameObject AffectedObject;
        public float FireTime;
        public float Duration;
        bool fired, ended;

        public USSequencer Sequence { get; private set; }

        public virtual void FireEvent() { }

        public virtual void ProcessEvent(float runningTime) { }

        public virtual void EndEvent() { }

        internal void Run(USSequencer sequence, float time, bool finished)
        {
            Sequence = sequence;
            if (ended || (!fired && time < FireTime))
                return;
            if (!fired)
            {
                fired = true;
                FireEvent();
            }
            if (!finished && time < FireTime + Duration)
                ProcessEvent(time - FireTime);
            else
            {
                ended = true;
                EndEvent();
            }
        }
    }
}
