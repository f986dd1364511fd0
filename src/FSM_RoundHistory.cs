/*
 * Shows a round-history panel over the stage and lets the player close it or restore an earlier
 * round. begin creates the UIRoundHistory GUI, subscribes to its events and fills it with the
 * backup's history count and the current round ID. suspend, resume and end pair disconnect with
 * connect, so the handlers stay attached only while this state is on top. Restoring pops states
 * down to StageState, then pushes LoadStageState with the chosen round.
 */
using UnityEngine;
using GameFramework;

public class FSM_RoundHistory : FSM_State
{
    private UIRoundHistory uiRoundHistory;
    public FSM_RoundHistory(string name, EOA4Application application) : base(name, application)
    {

    }

    public override void begin()
    {
        base.begin();
        Debug.Log("Enter RoundHistory begin");
        
        uiRoundHistory = gameApplication.guiManager.AddGUI<UIRoundHistory>(typeof(UIRoundHistory).Name);
        connect();
        gameApplication.guiManager.Initialize();
        uiRoundHistory.Show();
        uiRoundHistory.SetRoundRecord(stageSystem.getBackupData().History.Count, stageSystem.roundID);
        
    }
    public override void update()
    {
        base.update();
        
    }
    public override void resume()
    {
        base.resume();
        // resume fetches the panel again through AddGUI before reconnecting, so connect subscribes
        // on whatever instance guiManager returns now.
        uiRoundHistory = gameApplication.guiManager.AddGUI<UIRoundHistory>(typeof(UIRoundHistory).Name);
        connect();
    }
    public override void suspend()
    {
        base.suspend();
        disconnect();
    }
    public override void end()
    {
        base.end();
        Debug.Log("Enter RoundHistory end");
        disconnect();
        
        uiRoundHistory.Hide();
        gameApplication.guiManager.DeleteGUI(typeof(UIRoundHistory).Name);
    }

    private void connect()
    {
        uiRoundHistory.RestoreRound += onRestoreRound;
        uiRoundHistory.onCloseButtonClick += ClicktoCancel;
        UIEventListener.Get(uiRoundHistory.btnClose.gameObject).onClick += OnBtnClose;
    }

    /// <summary>
    /// Must mirror connect exactly, because C# delegates keep duplicate subscriptions and a missed
    /// removal would fire a handler twice after the next resume.
    /// </summary>
    private void disconnect()
    {
        uiRoundHistory.RestoreRound -= onRestoreRound;
        uiRoundHistory.onCloseButtonClick -= ClicktoCancel;
        UIEventListener.Get(uiRoundHistory.btnClose.gameObject).onClick -= OnBtnClose;
    }

    private void OnBtnClose(GameObject go)
    {
        gameApplication.PopState();
    }

    private void ClicktoCancel()
    {
        // The panel's close event and the close button both end up popping this state.
        OnBtnClose(null);
    }

    private void onRestoreRound(int round)
    {
        GameState state = gameApplication.GetCurrentGameState();
        // The do-while pops at least once, which removes this state itself, and keeps popping
        // until the top state is named "StageState". For example, with StageState, X and
        // RoundHistory stacked, two pops leave StageState on top.
        do
        {
            gameApplication.PopState();
            state = gameApplication.GetCurrentGameState();
        } while (state.name != "StageState");

        // The chosen round is stored on the LoadStageState object before it is pushed, so the
        // value is set by the time that state begins.
        FSM_LoadStage fsm_load = (FSM_LoadStage)gameApplication.GetGameStateByName("LoadStageState");
        fsm_load.round = round;
        gameApplication.PushState("LoadStageState");
    }
}
