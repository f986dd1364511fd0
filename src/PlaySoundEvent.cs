/*
 * Sequencer event that plays SoundName. A Times of 0 starts it as a loop sound, and any other
 * value is passed on as the play count.
 */
using UnityEngine;

using WellFired;

[USequencerFriendlyName("播放音效")]
[USequencerEvent("Telsalia/播放音樂音效/播放音效")]
public class PlaySoundEvent : USEventBase
{
    public string SoundName;
    public int Times = 1;

    public override void FireEvent()
    {
	    if (Times == 0)
    	{
            MusicControlSystem.PlayLoopSound(SoundName);
        }
        else
        {
		    MusicControlSystem.PlaySound(SoundName, Times);
	    }
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
