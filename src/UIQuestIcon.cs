/*
 * The quest marks of the world map: ShowQuestIcon puts a mark of the quest's type on a zone, kept by
 * zone in the main, sub or loop list (the loop list holds the zone's level mark); BigMapState moves
 * them over their nodes. HideIcon removes them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestIcon : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIQuestIcon";

    public GameObject MainQuestIcon;
    public GameObject SubQuestIcon;
    public UILabel LoopQuestLevel;

    /// <summary>
    /// Each dictionary is keyed by zone ID and holds at most one clone per zone, so showing a quest
    /// type twice on one zone reuses the mark already there. Main-story and chapter-change quests
    /// share MainQuestList.
    /// </summary>
    public Dictionary<int, GameObject> MainQuestList = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> SubQuestList = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> LoopQuestList = new Dictionary<int, GameObject>();

    private UIQuestIcon() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        // The three templates stay hidden. Only the clones made by AddIcon are switched on, so a
        // template never shows as a mark itself.
        MainQuestIcon.SetActive(false);
        SubQuestIcon.SetActive(false);
        LoopQuestLevel.gameObject.SetActive(false);
    }

    public void ShowQuestIcon(QuestDBF.MissionType type, int zoneID)
    {
        // Mission types other than the four listed add no mark.
        switch (type)
        {
            case QuestDBF.MissionType.TYPE_MAIN_STORY:
            case QuestDBF.MissionType.TYPE_ChangeChapter_STORY:
                AddIcon(MainQuestList, MainQuestIcon, zoneID);
                break;
            case QuestDBF.MissionType.TYPE_SUB_STORY:
                AddIcon(SubQuestList, SubQuestIcon, zoneID);
                break;
            case QuestDBF.MissionType.TYPE_LOOP:
                GameObject level = AddIcon(LoopQuestList, LoopQuestLevel.gameObject, zoneID);
                // The loop clone is a label, and its text is set on every call, even when the
                // zone's clone already existed.
                level.GetComponent<UILabel>().text = GameDataDB.GetString(GameDefine.STAGE_LOOP_ZONE_LEVEL_STRING_ID);
                break;
        }
    }

    public void HideIcon()
    {
        ClearIcons(MainQuestList);
        ClearIcons(SubQuestList);
        ClearIcons(LoopQuestList);
    }

    /// <summary>
    /// Returns the zone's existing clone if there is one. Otherwise it clones the template under
    /// this screen's object, names it after the template with the zone ID appended (zone 12 gives a
    /// name ending in 12), switches it on and records it.
    /// </summary>
    private GameObject AddIcon(Dictionary<int, GameObject> list, GameObject template, int zoneID)
    {
        GameObject icon;
        if (!list.TryGetValue(zoneID, out icon))
        {
            icon = NGUITools.AddChild(gameObject, template);
            icon.name = template.name + zoneID;
            icon.SetActive(true);
            list.Add(zoneID, icon);
        }
        return icon;
    }

    /// <summary>
    /// Every clone is destroyed and the dictionary is emptied, so a later ShowQuestIcon makes fresh
    /// clones instead of returning destroyed objects.
    /// </summary>
    private void ClearIcons(Dictionary<int, GameObject> list)
    {
        foreach (GameObject icon in list.Values)
            NGUITools.Destroy(icon);
        list.Clear();
    }
}
