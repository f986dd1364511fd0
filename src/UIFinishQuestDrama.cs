/*
 * An empty quest-result screen that only passes its GUI name to its base.
 */
using UnityEngine;

public class UIFinishQuestDrama : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIFinishQuestDrama";
    UIFinishQuestDrama() : base(GUI_SMARTOBJECT_NAME)
    {
    }
}
