/*
 * Serializable records for save files: SaveHeader holds a save's summary (chapter, play time,
 * zone, quest, round, stage and date), and SystemSaveHeader holds m_MaxCompleteGame.
 */
using System;

[Serializable]
public class SaveTime
{
    public int m_Year;
    public int m_Month;
    public int m_Day;
}

[Serializable]
public class SaveHeader
{
    public string m_GameVersion;

    public int m_Chapter;
    public int m_ChapterPart;
    public float m_PlayTimes;

    public int m_ZoneGUID;

    public SaveTime m_SaveTime;

    public int m_QuestGUID;

    public int m_RoundID;
    public int m_StageID;

    /// <summary>
    /// Creates SaveTime, so m_SaveTime is never null right after construction.
    /// </summary>
    public SaveHeader()
    {
        m_SaveTime = new SaveTime();
    }
}

[Serializable]
public class SystemSaveHeader
{
    public int m_MaxCompleteGame;
}
