/*
 * The progress of one quest (QuestDBF row GUID); QuestSystem keeps one for each row and saves them.
 */
public class QuestData
{
    public int GUID;
    public bool isAccept;
    public bool isFinish;
    public bool isReachCondition;
    public int FinishCount;
}
