/*
 * Finishes the quest in QuestSystem.m_finishQuestID, pushed by the world map: the finish screen
 * shows a moment, then the quest's finish event runs until its script calls FinishQuestDramaDone (at
 * once when there is none). The quest is then finished, its money and feat are given with the
 * reward screen (and the promotion screen on a troop rank up), and the flow goes on to the chapter
 * change, the new zones, or back to the map.
 */
using UnityEngine;
using GameFramework;

public class QFSM_FinishQuestDrama : EOA4ScenesState
{
    private const float SHOW_TIME = 1.5f;

    private enum Step { Opening, Drama, Reward }

    private Step step;
    private float time;
    private QuestSystem questSystem;
    private UIFinishQuestDrama uiDrama;
    private UIFinishQuestReward uiReward;
    private UIFinishQuestPromotion uiPromotion;

    public QFSM_FinishQuestDrama(string name, EOA4Application gameApplication)
        : base(name, string.Empty, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        questSystem = gameApplication.m_QuestSystem;
        uiDrama = gameApplication.guiManager.AddGUI<UIFinishQuestDrama>(typeof(UIFinishQuestDrama).Name);
        uiReward = gameApplication.guiManager.AddGUI<UIFinishQuestReward>(typeof(UIFinishQuestReward).Name);
        uiPromotion = gameApplication.guiManager.AddGUI<UIFinishQuestPromotion>(typeof(UIFinishQuestPromotion).Name);
        gameApplication.guiManager.Initialize();
        uiReward.Hide();
        uiPromotion.Hide();

        step = Step.Opening;
        time = 0f;
        uiDrama.Show();
    }

    public override void end()
    {
        gameApplication.guiManager.DeleteGUI(typeof(UIFinishQuestDrama).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIFinishQuestReward).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIFinishQuestPromotion).Name);
    }

    public override void update()
    {
        base.update();
        time += Time.deltaTime;

        switch (step)
        {
            case Step.Opening:
                if (time < SHOW_TIME)
                    return;
                uiDrama.Hide();
                questSystem.isFinishDramaEnd = false;
                QuestDBF dbf = GameDataDB.QuestDB.GetData(questSystem.m_finishQuestID);
                if (dbf == null || !questSystem.runEvent(dbf.FinishEvent))
                    questSystem.isFinishDramaEnd = true;
                step = Step.Drama;
                break;

            case Step.Drama:
                if (!questSystem.isFinishDramaEnd)
                    return;
                GiveReward(GameDataDB.QuestDB.GetData(questSystem.m_finishQuestID));
                questSystem.FinishQuest();
                step = Step.Reward;
                time = 0f;
                break;

            case Step.Reward:
                if (time < SHOW_TIME)
                    return;
                if (questSystem.isChangeChapter)
                    gameApplication.PushStateAndPopLastState(GameDefine.QFSM_ChangeChapter);
                else if (gameApplication.m_GameDataSystem.newNodePair.Count > 0)
                    gameApplication.PushStateAndPopLastState(GameDefine.QFSM_ShowNewZone);
                else
                    PopState();
                break;
        }
    }

    private void GiveReward(QuestDBF dbf)
    {
        if (dbf == null)
            return;

        gameApplication.m_GameDataSystem.AddMoney(dbf.Money);
        if (gameApplication.m_GameDataSystem.AddFeat(dbf.Feat))
            uiPromotion.Show();
        uiReward.Show();
    }
}
