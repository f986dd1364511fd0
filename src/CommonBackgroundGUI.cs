/*
 * The common background screen: the frame that NGUIChildGUI puts behind a screen whose
 * enableCommonBackground is set, and the base of screens drawn on it.
 */
public class CommonBackgroundGUI : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "CommonBackgroundGUI";

    private CommonBackgroundGUI() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    protected CommonBackgroundGUI(string name) : base(name)
    {
    }
}
