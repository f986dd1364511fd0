/*
 * Holds the system menu's grid, eight buttons and eight labels as fields set on the component,
 * with no behaviour of its own; the constructor only passes the panel name to the base GUI class.
 */
using UnityEngine;

internal class UISystemOption : NGUIChildGUI
{
	const string GUI_SMARTOBJECT_NAME		= "UISystemOption";

	public UIGrid buttonGrid;

	public UIButton buttonSysSetting;
	public UIButton buttonSysSave;
	public UIButton buttonSysLoad;
	public UIButton buttonHelp;
	public UIButton buttonSysBackToMenu;
	public UIButton buttonSysLeaveGame;
	public UIButton buttonSysReturn;
    public UIButton buttonSysGotoBigMap;

	public UILabel LabelSysSetting;
	public UILabel LabelSysSave;
	public UILabel LabelSysLoad;
	public UILabel LabelHelp;
	public UILabel LabelSysBackToMenu;
	public UILabel LabelSysLeaveGame;
	public UILabel LabelSysReturn;
    public UILabel LabelSysGotoBigMap;
	

	/// <summary>
	/// The constructor is private, so the panel cannot be created with new from other code.
	/// </summary>
	private UISystemOption() : base(GUI_SMARTOBJECT_NAME)
	{
		
	}

}
