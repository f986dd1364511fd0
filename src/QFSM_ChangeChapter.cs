/*
 * Shows the name of the chapter just begun after a chapter-change quest, then goes on to the new
 * zones or back to the map.
 */
using UnityEngine;
using GameFramework;

public class QFSM_ChangeChapter : EOA4ScenesState
{
    private const float SHOW_TIME = 3f;

    private UIChangeChapter uiChangeChapter;
    private float time;

    public QFSM_ChangeChapter(string name, EOA4Application gameApplication)
        : base(name, string.Empty, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        uiChangeChapter = gameApplication.guiManager.AddGUI<UIChangeChapter>(typeof(UIChangeChapter).Name);
        gameApplication.guiManager.Initialize();
        uiChangeChapter.SetChapterString(gameApplication.m_GameDataSystem.Chapter);
        uiChangeChapter.Show();
        time = 0f;
    }

    public override void end()
    {
        uiChangeChapter.Hide();
        gameApplication.guiManager.DeleteGUI(typeof(UIChangeChapter).Name);
    }

    public override void update()
    {
        base.update();
        time += Time.deltaTime;
        if (time < SHOW_TIME)
            return;

        if (gameApplication.m_GameDataSystem.newNodePair.Count > 0)
            gameApplication.PushStateAndPopLastState(GameDefine.QFSM_ShowNewZone);
        else
            PopState();
    }
}
