/*
 * Starts the battle after role selection. begin creates the unit-info panel, calls OnBattleStart,
 * then branches on the backup data. With no saved round it calls pushShowPicState(1), and when the
 * state above returns, resume replaces this state with StartRoundState. With a saved round it
 * replaces itself with LoadStageState using round -1.
 */
using UnityEngine;

public class FSM_StartBattle : FSM_State
{
    public FSM_StartBattle(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("Start Battle begin");

        stageSystem.uiUnitInfo = gameApplication.guiManager.AddGUI<UIUnitInfo>(typeof(UIUnitInfo).Name);
        stageSystem.uiUnitInfo.enableCommonBackground = true;
        stageSystem.uiUnitInfo.enableTween = true;
        gameApplication.guiManager.Initialize();

        stageSystem.OnBattleStart();

        // The two unit-info flags are assigned again after OnBattleStart, so they hold true
        // whatever that call did to them.
        stageSystem.uiUnitInfo.enableCommonBackground = true;
        stageSystem.uiUnitInfo.enableTween = true;

        if (stageSystem.getBackupData().CurrentRound == null)
        {
            stageSystem.pushShowPicState(1);
        }
        else
        {
            gameApplication.PopState();
            FSM_LoadStage fsm_load = (FSM_LoadStage)gameApplication.GetGameStateByName("LoadStageState");
            fsm_load.round = -1;
            gameApplication.PushState("LoadStageState");
        }
    }

    public override void end()
    {
        Debug.Log("Start Battle end");
    }

    public override void resume()
    {
        gameApplication.PopState();
        gameApplication.PushState("StartRoundState");
    }
}
