/*
 * Runs the game-over screen. begin hides the battle UI panels, creates the UIGameOver GUI, puts a
 * grayscale effect on the main camera, reports an enemy win when the stage status is FAIL, starts
 * the game-over music and shows the panel. All four buttons share one handler that branches on
 * UIButton.current to restart the stage, go to the main menu, open a load, or continue to the end
 * event. end removes the grayscale component and the GUI.
 */
using UnityEngine;
using GameFramework;
using System.Collections.Generic;

public class FSM_StageFail : FSM_State
{
    // Gui      
    private UIGameOver uiGameOver;
    private GrayscaleEffect Grayscale;

    public FSM_StageFail(string name, EOA4Application application)
        : base(name, application)
    {

    }

    public override void begin()
    {
        base.begin();
        Debug.Log("Stage Fail begin");

        stageSystem.uiVS.Hide();
        stageSystem.uiHUD.Hide();
        stageSystem.uiUnitInfo.Hide();
        stageSystem.uiSkillTip.Hide();
        stageSystem.uiTileInfo.Hide();
        stageSystem.uiDamage.Hide();
        stageSystem.uiLootDrop.Hide();

        uiGameOver = gameApplication.guiManager.AddGUI<UIGameOver>(typeof(UIGameOver).Name);
        gameApplication.guiManager.Initialize();

        Camera camera = stageSystem.GetMainCamera();

        // An existing GrayscaleEffect is reused instead of adding a second one. end destroys
        // whichever component is held, including one that was already on the camera.
        if (camera.gameObject.GetComponent<GrayscaleEffect>() == null)
        {
            Grayscale = camera.gameObject.AddComponent<GrayscaleEffect>();
            Grayscale.shader = Shader.Find("Hidden/Grayscale Effect");
            Grayscale.enabled = true;
        }
        else
        {
            Grayscale = camera.gameObject.GetComponent<GrayscaleEffect>();
        }

        if (stageSystem.stageStatus == STAGE_STATUS.FAIL)
        {
            stageSystem.OnBattleEnd(Faction.FACTION.ENEMY);
        }
        connect();

        AudioClip clip = ResourceManager.Instance.GetMusic("m_Gameover");
        MusicControlSystem.PlayBackgroundMusic(clip);
        bool bNeverGameOver = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bNeverGameOver;

        QuestDBF questDBF = GameDataDB.QuestDB.GetData(stageSystem.questGUID);

        // Continue is hidden by default. It is shown only when the quest exists, has type 0 or the
        // change-chapter story type, and the never-game-over setting is on.
        uiGameOver.buttonContinue.gameObject.SetActive(false);
        if (questDBF != null)
        {
            if (questDBF.Type == 0 || questDBF.Type == QuestDBF.MissionType.TYPE_ChangeChapter_STORY)
            {
                uiGameOver.buttonContinue.gameObject.SetActive(bNeverGameOver);
            }
        }

        uiGameOver.Show();
    }

    public override void end()
    {
        Debug.Log("Stage Fail end");
        if (Grayscale != null)
        {
            Object.Destroy(Grayscale);
        }
        Grayscale = null;
        disconnect();
        gameApplication.guiManager.DeleteGUI(typeof(UIGameOver).Name);
        MusicControlSystem.StopBackgroundMusic();
    }

    public override void suspend()
    {
        disconnect();
    }
    public override void resume()
    {
        connect();
    }

    /// <summary>
    /// The four registrations must match disconnect one for one. suspend and resume rely on this to
    /// stop clicks while another state, such as a load screen, is on top.
    /// </summary>
    private void connect()
    {
        EventDelegate.Add(uiGameOver.buttonRestart.onClick, onClick);
        EventDelegate.Add(uiGameOver.buttonMainMenu.onClick, onClick);
        EventDelegate.Add(uiGameOver.buttonLoadSave.onClick, onClick);
        EventDelegate.Add(uiGameOver.buttonContinue.onClick, onClick);
    }

    private void disconnect()
    {
        EventDelegate.Remove(uiGameOver.buttonRestart.onClick, onClick);
        EventDelegate.Remove(uiGameOver.buttonMainMenu.onClick, onClick);
        EventDelegate.Remove(uiGameOver.buttonLoadSave.onClick, onClick);
        EventDelegate.Remove(uiGameOver.buttonContinue.onClick, onClick);
    }

    private void onClick()
    {
        // UIButton.current identifies the button that raised the click, which lets one handler
        // serve all four buttons.
        if (uiGameOver.buttonRestart == UIButton.current)
        {
            int stageGUID = stageSystem.stageGUID;
            int questGUID = stageSystem.questGUID;
            gameApplication.ChangeStageStateByLoading(stageGUID, questGUID);
        }
        else if (uiGameOver.buttonMainMenu == UIButton.current)
        {
            gameApplication.changeStateByLoading("GameMenuState");
        }
        else if (uiGameOver.buttonLoadSave == UIButton.current)
        {
            gameApplication.PushLoadState();
        }
        else if (uiGameOver.buttonContinue == UIButton.current)
        {
            gameApplication.m_StageSystem.DoFinishQuestID();
            // The quest is marked finished before EndEventState replaces this state.
            gameApplication.PushStateAndPopLastState("EndEventState");
        }
    }
}
