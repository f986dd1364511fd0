/*
 * Sequencer event that fades out the environment sound when it fires; it does nothing while
 * running.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("停止環境音樂")]
[USequencerEvent("Telsalia/播放音樂音效/停止環境音樂")]
public class StopEnvironmentMusicEvent : USEventBase
{
    public override void FireEvent()
    {
        MusicControlSystem.FadeStopEnvironmentSound();
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
