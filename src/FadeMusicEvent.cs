/*
 * Sequencer event that fades the background music to volume over fadeTime when it fires;
 * ProcessEvent does nothing.
 */
using UnityEngine;
using WellFired;


[USequencerFriendlyName("FadeMusic")]
[USequencerEvent("Telsalia/播放音樂音效/淡入淡出音樂(調整大小聲)")]
public class FadeMusicEvent : USEventBase
{
    public float volume;
    public float fadeTime;

    public override void FireEvent()
    {
        MusicControlSystem.FadeBackgroundMusic(volume, fadeTime);
       
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
