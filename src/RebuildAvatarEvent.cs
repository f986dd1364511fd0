/*
 * Sequencer event that calls Rebuild on the affected object's AvatarEditorInfo, doing nothing when
 * the object has none.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/重建Avatar")]
[USequencerFriendlyName("重建Avatar")]
public class RebuildAvatarEvent : USEventBase
{   
    public override void FireEvent()
    {				
		AvatarEditorInfo info = AffectedObject.GetComponent<AvatarEditorInfo>();
		if (null!=info) 
		{
			info.Rebuild();
		}
    }

    public override void ProcessEvent(float runningTime)
    {
		
    }
}
