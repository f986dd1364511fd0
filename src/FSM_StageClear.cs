/*
 * Runs the stage-cleared screen. begin hides the battle UI panels, fetches the existing
 * UIStageClear and UIReward GUIs, reports a player win when the stage status is SUCCESS, applies
 * the stage-clear rewards, starts the completion music and hooks the buttons. Closing the reward
 * panel replaces this state with RankLeavelUp or EndEventState. end unhooks the buttons and
 * updates per-role level, use and death records in the angel guide system.
 */
using UnityEngine;

public class FSM_StageClear : FSM_State
{
    // Gui

    private UIStageClear uiStageClear;
    private UIReward uiReward;

    public FSM_StageClear(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();
        Debug.Log("Stage Clear begin");

        stageSystem.uiVS.Hide();
        stageSystem.uiHUD.Hide();
        stageSystem.uiUnitInfo.Hide();
        stageSystem.uiSkillTip.Hide();
        stageSystem.uiTileInfo.Hide();
        stageSystem.uiDamage.Hide();
        stageSystem.uiLootDrop.Hide();

        // Both panels are fetched with GetGUI rather than created here, and end only hides them
        // without deleting.
        uiStageClear = gameApplication.guiManager.GetGUI(typeof(UIStageClear).Name) as UIStageClear;
        uiReward = gameApplication.guiManager.GetGUI(typeof(UIReward).Name) as UIReward;
        gameApplication.guiManager.Initialize();
        
        if (stageSystem.stageStatus == STAGE_STATUS.SUCCESS)
        {
            stageSystem.OnBattleEnd(Faction.FACTION.PLAYER);
        }
        //show reward
        stageSystem.DoStageClear();

        AudioClip clip = ResourceManager.Instance.GetMusic("m_StageComplete");
        MusicControlSystem.PlayBackgroundMusic(clip);
        // resume is reused to attach the button handlers, and end calls suspend to detach them, so
        // the two stay paired.
        resume();

        uiStageClear.Show();
        // The reward panel is handed to the clear panel and hidden here, so the clear panel is
        // what appears first.
        uiStageClear.setUI = uiReward;
        uiReward.Hide();
    }

    public override void end()
    {
        Debug.Log("Stage Clear end");
        suspend();
        uiStageClear.Hide();
        uiReward.Hide();
        uiReward = null;
        uiStageClear = null;

        // Faction 0 is treated as the player's team. Each of its units counts as used, and units
        // that are destroyed also count as a death.
        Faction team = stageSystem.getFaction(0);
        foreach (UnitTB unit in team.allUnitList)
        {
            SetAngelGuide();

            gameApplication.m_AngelGuideSystem.AddUseCount(unit.GetRoleID());
            if (unit.IsDestroyed())
            {
                gameApplication.m_AngelGuideSystem.AddDieCount(unit.GetRoleID());                
            }
        }
        MusicControlSystem.StopBackgroundMusic();
    }

    public override void suspend()
    {
        EventDelegate.Remove(uiReward.ButtonClose.onClick, onButtonCloseClick);
        EventDelegate.Remove(uiStageClear.nextBtn.onClick, onClick);
        uiReward.onCloseButtonClick -= onButtonCloseClick;
    }
    public override void resume()
    {
        EventDelegate.Add(uiReward.ButtonClose.onClick, onButtonCloseClick);
        EventDelegate.Add(uiStageClear.nextBtn.onClick, onClick);
        uiReward.onCloseButtonClick += onButtonCloseClick;
    }
    private void onButtonCloseClick()
    {
        UIButton btn = UIButton.current;
        gameApplication.PopState();
        Debug.Log(stageSystem.IsGotoRankLevelUp());
        // The pop happens before either push, so the follow-up state replaces this one instead of
        // stacking over it.
        if (stageSystem.IsGotoRankLevelUp())
        {
            gameApplication.PushState("RankLeavelUp");
        }
        else
        {
            gameApplication.PushState("EndEventState");
        }
    }

    private void onClick()
    {
        uiStageClear.Hide();
        uiStageClear.Show();
    
    }

    private void SetAngelGuide()
    {
        StageBonusData bonusData = EOA4Application.instance.m_StageSystem.getStageBonus();
        foreach (StageBonusData.RoleState objInfo in bonusData.Roles)
        {
            Debug.LogWarning("objInfo.RoleGUID:" + objInfo.RoleGUID);

            // A max level is recorded only for roles whose level rose. BeforeLV 5 and AfterLV 7
            // records 7, while equal levels record nothing.
            if (objInfo.AfterLV > objInfo.BeforeLV)
            {
                //set level data
                gameApplication.m_AngelGuideSystem.SetMaxLv(objInfo.RoleGUID, objInfo.AfterLV);
            }
        }
    }
}
