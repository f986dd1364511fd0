/// <summary>
/// Pre-battle screen with three buttons (stageMap, startBattle, roleList) and a tip label.
/// Initialize fills their captions from the string table, and OpenUI and CloseUI only call Show and
/// Hide.
/// </summary>
public class UISelectRoles : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UISelectRoles";

	public UIButton stageMap,startBattle,roleList;
	public UILabel stringSB, stringRL, stringSM, stringTip;
	#region private func
	private UISelectRoles(): base(GUI_SMARTOBJECT_NAME)
	{

	}
	
	/// <summary>
	/// 初始化UISelectRoles最一開始會執行的動作（註冊事件等等）
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
        stringSB.text = GameDataDB.GetString(5000);
        stringRL.text = GameDataDB.GetString(5001);
        stringSM.text = GameDataDB.GetString(5501);
        stringTip.text = GameDataDB.GetString(27);
	}

    public void OpenUI()
    {
        Show();
    }

    public void CloseUI()
    {
        Hide();
    }
	#endregion
}
