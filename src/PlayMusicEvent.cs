/*
 * Sequencer event that loads MusicName and fades it in as background music over fadeTime, looping
 * if Loop is set; a missing clip is skipped.
 */
using UnityEngine;

using WellFired;

[USequencerFriendlyName("PlayMusic")]
[USequencerEvent("Telsalia/播放音樂音效/播放音樂")]
public class PlayMusicEvent : USEventBase
{
    public string MusicName;
    public float fadeTime;
    public bool Loop;

    public override void FireEvent()
    {
        AudioClip clip = ResourceManager.Instance.GetMusic(MusicName,true);
		if (clip!=null)
		{
			MusicControlSystem.Fade_PlayBackgroundMusic(clip, fadeTime,Loop);
		}
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
