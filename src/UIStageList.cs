/*
 * Stage entry that labels its button from string 5514 on Show and hides again straight away when
 * QuestID is 0, so only entries with a quest stay visible.
 */
using UnityEngine;
using ConfigData;

internal class UIStageList : NGUIChildGUI 
{
	#region Variables
	
	private const string GUI_SMARTOBJECT_NAME = "UIStageList";

	#endregion Variables
	
	private UIStageList() : base(GUI_SMARTOBJECT_NAME)
	{
	}
	
	#region Properties

	#endregion Properties

	#region Methods
	
	public override void Show()
	{
		base.Show();
		
		StageButtons.buttonName.text = GameDataDB.GetString(5514);
		
		if(QuestID == 0)
		{
			Hide();
			return;
		}
	}
	#endregion Methods
	public UIStageButton 	StageButtons;
    public int				QuestID;
    public UISprite 		frame;
}
