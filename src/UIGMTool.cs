/*
 * The GM tool screen, kept by the application from the start; it stays hidden.
 */
using UnityEngine;

public class UIGMTool : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGMTool";

    private UIGMTool() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        Hide();
    }
}
