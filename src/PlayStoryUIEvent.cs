/*
 * Sequencer event that pauses its sequence on a story screen. FireEvent pushes the story state
 * with this event attached and pauses. Update resumes the sequence once exePlay becomes true.
 */
using UnityEngine;

using WellFired;

[USequencerEvent("Telsalia/播放StoryUI")]
[USequencerFriendlyName("播放StoryUI")]
public class PlayStoryUIEvent : USEventBase
{
    public int StoryGUID = 0;
    public bool FadeInOut;
    /// <summary>
    /// This class only ever clears the flag; a true value must be set by other code.
    /// </summary>
    [HideInInspector]
    public bool exePlay = false;

    public override void FireEvent()
    {
	    // Outside play mode, or above normal playback speed, the story screen is skipped and the
	    // sequence keeps running.
	    if (!Application.isPlaying) {
		    return;
	    }
		
	    if (Sequence.PlaybackRate > 1.0f)
		    return;
		
	    EOA4Application.instance.PushStoryState(StoryGUID, this, FadeInOut);
	    Sequence.Pause();
	    exePlay = false;
    }

    public override void ProcessEvent(float runningTime)
    {

    }

    public void Update() {
	    if (exePlay) {
		    Sequence.Play();
		    exePlay = false;
	    }
    }
}
