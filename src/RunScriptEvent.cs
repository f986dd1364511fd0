/*
 * Sequencer event that hands a named script to the event system; when pauseSEQ is set, the
 * sequence is passed along too.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/執行Script")]
[USequencerFriendlyName("執行Script")]
public class RunScriptEvent : USEventBase
{
    public string scriptName;
    public bool pauseSEQ;

    public override void FireEvent()
    {
        // scriptName is read without a null check; an empty name does nothing.
        if (0 < scriptName.Length)
        {
            if (pauseSEQ)
            {
                EOA4Application.instance.m_EventSystem.AddScript(scriptName, Sequence);
            }
            else
            {
                EOA4Application.instance.m_EventSystem.AddScript(scriptName);
            }
            
        }
    }

    public override void ProcessEvent(float runningTime)
    {

    }
}
