/*
 * Sequencer event that stops the loop sound named SoundName when it fires.
 */
using UnityEngine;

using WellFired;

[USequencerFriendlyName("停止循環音效")]
[USequencerEvent("Telsalia/播放音樂音效/停止循環音效")]
public class StopSoundEvent : USEventBase
{
    public string SoundName;

    public override void FireEvent()
    {
        MusicControlSystem.StopLoopSound(SoundName);
    }

    public override void ProcessEvent(float runningTime)
    {
        

    }
}
