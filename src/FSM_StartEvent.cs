using UnityEngine;

public class FSM_StartEvent : FSM_State
{
    public FSM_StartEvent(string name, EOA4Application application)
        : base(name, application)
    {
    }

    /// <summary>
    /// Runs the stage's start event once, then moves on to the opening. A fresh stage runs the
    /// event through the stage system, and a resumed round just fades in. Either way, update waits
    /// for StartEventDone and then replaces this state with OpenningState, after which end enables
    /// stage info and readies the stage.
    /// </summary>
    public override void begin()
    {
        base.begin();
        Debug.Log("Start Event begin");

        if (stageSystem.getBackupData().CurrentRound == null)
        {
            // If runStartEvent returns false, the flag is set at once, so update advances on its
            // next frame.
            if (!stageSystem.runStartEvent())
            {
                stageSystem.StartEventDone = true;
            }
        }
        else
        {
            gameApplication.StartToFade(null, 1f, 1f, 2f, null);
            stageSystem.StartEventDone = true;

        }

    }

    public override void update()
    { 
        if(stageSystem.StartEventDone)
        {
            gameApplication.PopState();
            gameApplication.PushState("OpenningState");
        }
    }

    public override void end()
    {
        Debug.Log("Start Event end");
        stageSystem.enableStageInfo();
        stageSystem.ready();
    }

    public override void resume()
    {

    }
}
