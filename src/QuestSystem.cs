/*
 * Tracks the progress of every quest in GameDataDB.QuestDB: allQuestList holds one QuestData per
 * GUID, and nowQuestList holds the IDs of accepted quests that are not yet finished. Initialize
 * must run first, because it creates both collections and stores the application that the other
 * methods use. NewGame or Load then fills allQuestList with fresh entries. To complete a quest,
 * the caller sets m_finishQuestID and calls FinishQuest, which moves the chapter counters in
 * m_GameDataSystem forward, then accepts the next quest and every quest that has become reachable,
 * opening map node pairs through AddAcceptQuest.
 */
using System.Collections.Generic;

public class QuestSystem : ISerializeGameFileStream
{
    /// <summary>
    /// Keyed by quest GUID; SetAllNewQuest creates one entry per QuestDB row, and Load only
    /// replaces entries whose key already exists.
    /// </summary>
    public Dictionary<int, QuestData> allQuestList;
    /// <summary>
    /// Kept in acceptance order, and GetCurrentMainStoryQuestGUID returns the first story quest
    /// found in that order.
    /// </summary>
    public List<int> nowQuestList;
    /// <summary>
    /// Must hold a key of allQuestList when FinishQuest runs; FinishQuest and Load both reset it to
    /// 0.
    /// </summary>
    public int m_finishQuestID;

    private EOA4Application gameApplication;

    public bool isAcceptDramaEnd = false;
    public bool isFinishDramaEnd = false;
    /// <summary>
    /// Cleared at the start of every FinishQuest and set only by a chapter-change quest, so it
    /// describes the latest completion only.
    /// </summary>
    public bool isChangeChapter = false;

    public bool isEndEffect = false;

    public void Initialize(EOA4Application gameApplication)
    {
        allQuestList = new Dictionary<int, QuestData>();
        nowQuestList = new List<int>();
        this.gameApplication = gameApplication;
    }

    public void NewGame()
    {
        allQuestList.Clear();
        nowQuestList.Clear();

        // The Clear calls above are required, because SetAllNewQuest uses Dictionary.Add, which
        // throws on a GUID that is already present.
        SetAllNewQuest();
    }

    public void SetAllNewQuest()
    {
        // Rewinds the table's ordered cursor so that the count calls to GetDataByOrder below walk
        // every row from the first; null rows are skipped.
        GameDataDB.QuestDB.ResetByOrder();
        int count = GameDataDB.QuestDB.GetDataSize();

        for (int i = 0; i < count; i++)
        {
            QuestData data = new QuestData();
            QuestDBF questDbf = GameDataDB.QuestDB.GetDataByOrder();
            if (questDbf != null)
            {
                data.GUID = questDbf.GUID;
                data.isFinish = false;
                data.isReachCondition = false;
                data.isAccept = false;
                data.FinishCount = 0;
                allQuestList.Add(data.GUID, data);
            }
        }

        return;
    }

    /// <summary>
    /// A quest is reachable when chapter progress has reached its chapter and schedule and its
    /// required predecessor has been finished often enough; both checks always run.
    /// </summary>
    public bool CheckAccessConditions(QuestDBF questDbf)
    {
        bool ret_val = false;
        bool ret_val2 = false;

        ret_val = CheckProgress(questDbf);
        
        // 필요선행 미션 완료여부
        ret_val2 = IsPredecessorQuestFinish(questDbf.GetFinishQuest, questDbf.GetFinishQuestTimes);

        return (ret_val2 && ret_val);
    }


    /// <summary>
    /// An empty name queues nothing and returns false; otherwise the result of AddScript is
    /// returned.
    /// </summary>
    public bool runEvent(string EventName)
    {
        if (EventName.Length > 0)
        {
            return gameApplication.m_EventSystem.AddScript(EventName);
        }
        return false;
    }

    public void FinishQuest()
    {
        isChangeChapter = false;

        // The indexer throws if m_finishQuestID is not a key, so the caller must set a valid ID
        // first.
        allQuestList[m_finishQuestID].isFinish = true;
        allQuestList[m_finishQuestID].isAccept = false;
        allQuestList[m_finishQuestID].FinishCount++;

        nowQuestList.Remove(m_finishQuestID);

        QuestDBF questDbf = GameDataDB.QuestDB.GetData(m_finishQuestID);

        if (questDbf != null)
        {
            // Example: finishing a main-story quest at chapter 2, part 3 moves progress to part 4,
            // while a chapter-change quest moves it to chapter 3, part 0.
            switch (questDbf.Type)
            {
                // 챕터 진도로 인해 챕터이전 퀘스트 해금되는거 방지
                case QuestDBF.MissionType.TYPE_MAIN_STORY:
                    gameApplication.m_GameDataSystem.ChapterPart++;
                    break;
                case QuestDBF.MissionType.TYPE_ChangeChapter_STORY:
                    gameApplication.m_GameDataSystem.Chapter++;
                    gameApplication.m_GameDataSystem.ChapterPart = 0;
                    isChangeChapter = true;
                    break;
            }
        }

        // update next quest
        AddAcceptQuest(questDbf.NextQuest);

        // Reflash accept flag
        foreach ( QuestData quest in allQuestList.Values)
        {
            // This has to run after the chapter counters change above, because CheckProgress reads
            // them to decide reachability.
            QuestDBF dbf = GameDataDB.QuestDB.GetData(quest.GUID);
            quest.isReachCondition = CheckAccessConditions(dbf);
        }

        // additional accept quest
        foreach ( QuestData quest in allQuestList.Values)
        {
            // Finished quests are never accepted again here, because isFinish stays true once set;
            // already accepted ones are skipped as well.
            if (quest.isFinish == false && quest.isReachCondition == true)
            {
                if (quest.isAccept == false)
                {
                    AddAcceptQuest(quest.GUID);
                }
            }
        }

        gameApplication.m_AngelGuideSystem.SetQuestFinish( m_finishQuestID );
        m_finishQuestID = 0;
    }

    /// <summary>
    /// Duplicates and ID 0 are ignored, so calling this again for an accepted quest opens no routes
    /// twice.
    /// </summary>
    public void AddAcceptQuest(int questID)
    {
        if (nowQuestList.Contains(questID) || questID == 0) return;
        nowQuestList.Add(questID);

        QuestDBF dbf = GameDataDB.QuestDB.GetData(questID);
        if (dbf != null)
        {
            UnityEngine.Debug.Log(dbf.EnableZoneStart1);

            // Each of the four zone pairs is registered only when both its start and its end are
            // non-zero.
            if (dbf.EnableZoneStart1 != 0 && dbf.EnableZoneEnd1 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(dbf.EnableZoneStart1, dbf.EnableZoneEnd1);
            }

            if (dbf.EnableZoneStart2 != 0 && dbf.EnableZoneEnd2 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(dbf.EnableZoneStart2, dbf.EnableZoneEnd2);
            }

            if (dbf.EnableZoneStart3 != 0 && dbf.EnableZoneEnd3 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(dbf.EnableZoneStart3, dbf.EnableZoneEnd3);
            }

            if (dbf.EnableZoneStart4 != 0 && dbf.EnableZoneEnd4 != 0)
            {
                gameApplication.m_GameDataSystem.AddNewNodePair(dbf.EnableZoneStart4, dbf.EnableZoneEnd4);
            }
        }
        allQuestList[questID].isAccept = true;
    }

    /// <summary>
    /// ID 0 stands for no quest and counts as finished; an ID that is not in allQuestList counts as
    /// unfinished.
    /// </summary>
    public bool IsFinishQuest(int questID)
    {
        if (questID == 0) return true;
        if (allQuestList.ContainsKey(questID) == true)
            return allQuestList[questID].isFinish;
        
        else
            return false;
    }
    
    /// <summary>
    /// Example with a quest at chapter 2, schedule 3: chapter 3 gives true, chapter 2 part 3 gives
    /// true, chapter 2 part 2 gives false, and chapter 1 gives false.
    /// </summary>
    private bool CheckProgress(QuestDBF quest)
    {
        bool ret_val = false;

        if (gameApplication.m_GameDataSystem.Chapter > quest.GetChapter)
        {
            ret_val = true;
        }
        else if (quest.GetChapter == gameApplication.m_GameDataSystem.Chapter)
        {
            if (gameApplication.m_GameDataSystem.ChapterPart >= quest.GetSchedule)
            {
                ret_val = true;
            }
        }

        return ret_val;
    }

    /// <summary>
    /// Returns 0 when no accepted quest is of a main-story or chapter-change type.
    /// </summary>
    public int GetCurrentMainStoryQuestGUID()
    {
        foreach (int questGUID in nowQuestList)
        {
            QuestDBF dbf = GameDataDB.QuestDB.GetData(questGUID);
            if (dbf != null)
            {
                switch (dbf.Type)
                {
                    case QuestDBF.MissionType.TYPE_MAIN_STORY:
                    case QuestDBF.MissionType.TYPE_ChangeChapter_STORY:
                        return questGUID;
                }
            }
        }

        return 0;
    }
    
    /// <summary>
    /// Writes the record count, then every QuestData; nowQuestList is not written, because Load
    /// rebuilds it from the isAccept flags.
    /// </summary>
    public void Save(GameFileStream gameFilestream, string version)
    {
        gameFilestream.WriteInt(allQuestList.Count);
        foreach (QuestData questData in allQuestList.Values)
        {
            gameFilestream.WriteObjData(questData);
        }
    }

    public void Load(GameFileStream gameFilestream, string version)
    {   
        allQuestList.Clear();
        nowQuestList.Clear();
        // Fresh defaults are created first, so quests with no record in the save still exist,
        // unfinished and unaccepted.
        SetAllNewQuest();

        int count = gameFilestream.ReadInt();
        for (int i = 0; i < count; i++)
        {
            object obj;
            gameFilestream.ReadObjData(out obj);
            if (obj != null)
            {
                QuestData questData = obj as QuestData;
                if (allQuestList.ContainsKey(questData.GUID))
                {
                    allQuestList[questData.GUID] = questData;
                }
                
                // Rebuilds nowQuestList from the saved acceptance flags, in the order the records
                // were read.
                if (questData.isAccept)
                {
                    nowQuestList.Add(questData.GUID);
                }
            }


        }
        m_finishQuestID = 0;

        return;
    }
    
    /// <summary>
    /// Example: a predecessor finished once fails a requirement of 2; FinishQuest raises
    /// FinishCount by one on each completion.
    /// </summary>
    public bool IsPredecessorQuestFinish(int questID, int FinishCount)
    {
        if (questID == 0) return true;

        if (allQuestList.ContainsKey(questID) == true)
            return allQuestList[questID].isFinish && (allQuestList[questID].FinishCount >= FinishCount);

        else
            return false;
    }
}
