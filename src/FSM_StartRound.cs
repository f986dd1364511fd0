/*
 * Calls startRound when the state begins. Then, on the first update where isPlaying is true, it
 * replaces itself with RoundState.
 */
using UnityEngine;

public class FSM_StartRound : FSM_State
{
    public FSM_StartRound(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("StartRound begin");

        stageSystem.startRound();

    }

    public override void update()
    {
        if (isPlaying)
        {
            gameApplication.PushStateAndPopLastState("RoundState");
        }
    }

    public override void end()
    {
        Debug.Log("StartRound end");
    }

    public override void resume()
    {

    }
}
