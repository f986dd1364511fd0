/*
 * An empty reward screen that only passes its GUI name to its base.
 */
using UnityEngine;

public class UIFinishQuestReward : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIFinishQuestReward";
    UIFinishQuestReward() : base(GUI_SMARTOBJECT_NAME)
    {
    }
}
