/*
 * The message box screen of OKCancelBoxState: the message and the OK and Cancel buttons with their
 * texts.
 */
using UnityEngine;

public class UIOKCancelBox : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIOKCancelBox";

    public UILabel LabelMessage;
    public UIButton ButtonOK;
    public UILabel LabelOK;
    public UIButton ButtonCancel;
    public UILabel LabelCancel;

    private UIOKCancelBox() : base(GUI_SMARTOBJECT_NAME)
    {
    }
}
