/*
 * An empty quest effect screen that only passes its GUI name to its base.
 */
using UnityEngine;

public class UIFinishQuestEffect : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIFinishQuestEffect";
    UIFinishQuestEffect() : base(GUI_SMARTOBJECT_NAME)
    {
    }
}
