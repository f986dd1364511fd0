/*
 * Sequencer event that plays an act on the first UnitAnimation found on the affected object or its
 * children. It uses actName when that is set and actNum otherwise.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放Act")]
[USequencerFriendlyName("播放Act")]
public class PlayActDataEvent : USEventBase
{
    public int actNum;
    public string actName;

    UnitAnimation unitAnim;

    public override void FireEvent()
    {
        // Without a UnitAnimation the event does nothing.
        unitAnim = AffectedObject.GetComponentInChildren<UnitAnimation>();
        if (unitAnim)
        {
            if (string.IsNullOrEmpty(actName))
            {
                unitAnim.Play(actNum);
            }
            else
            {
                unitAnim.Play(actName);
            }
        }
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
