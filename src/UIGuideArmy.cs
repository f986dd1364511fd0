/*
 * An army guide screen that passes its name to the base and adds nothing else.
 */
using EOA4Lib;
using UnityEngine;

public class UIGuideArmy : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideArmy";
    private UIGuideArmy() : base(GUI_SMARTOBJECT_NAME) { }

}
