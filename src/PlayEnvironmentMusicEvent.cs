/*
 * Sequencer event that loads MusicName through the resource manager and plays it as the
 * environment sound at volume, looping if Loop is set; a name with no clip is skipped.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("播放環境音樂")]
[USequencerEvent("Telsalia/播放音樂音效/播放環境音樂")]
public class PlayEnvironmentMusicEvent : USEventBase
{
    public string MusicName;
	public bool Loop;
	public float volume = 1.0f;
    public override void FireEvent()
    {
		AudioClip clip = ResourceManager.Instance.GetMusic(MusicName, true);
		if (clip!=null)
		{
			MusicControlSystem.PlayEnvironmentSound(clip, volume, Loop);
		}
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
