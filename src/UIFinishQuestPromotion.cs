/*
 * An empty promotion screen that only passes its GUI name to its base.
 */
using UnityEngine;

public class UIFinishQuestPromotion : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIFinishQuestPromotion";
    UIFinishQuestPromotion() : base(GUI_SMARTOBJECT_NAME)
    {
    }
}
