/*
 * The tooltip screen, kept by the application from the start; it stays hidden.
 */
using UnityEngine;

public class UINewToolTip : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UINewToolTip";

    private UINewToolTip() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        Hide();
    }
}
