/*
 * Sequencer event that fades out the background music over fadeTime when it fires.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("停止音樂")]
[USequencerEvent("Telsalia/播放音樂音效/停止音樂")]
public class  StopMusicEvent : USEventBase
{
    public float fadeTime;

    public override void FireEvent()
    {
        MusicControlSystem.Fade_StopBackgroundMusic(fadeTime);
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
