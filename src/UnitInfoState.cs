/*
 * Shows a unit's detail panel as a state and compares the unit's current ability with a newly
 * created ability for the same role, army and level. The panel and skill tip are fetched by name
 * rather than created, so they must already exist, and end only hides them. Close events pop the
 * state, and tip events show or hide the skill tip.
 */
using UnityEngine;
using GameFramework;

public class UnitInfoState : EOA4ScenesState
{
    private UIUnitInfo uiUnitInfo;
    private UnitTB uiUnit;
    private UIUnitInfo.UITYPE uiType;  // 大类显示类型
    private UISkillTip uiSkillTip;

    public UnitInfoState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("UnitInfoState begin");

        base.begin();

        uiUnitInfo = gameApplication.guiManager.GetGUI(typeof(UIUnitInfo).Name) as UIUnitInfo;
        uiSkillTip = gameApplication.guiManager.GetGUI(typeof(UISkillTip).Name) as UISkillTip;

        gameApplication.guiManager.Initialize();

        // SetUnit must be called before begin, because uiUnit is read here without any check.
        RoleAbility leftAbility = uiUnit.ability;
        // Built only from the role's GUIDs and level, so it is a separate object from the unit's
        // own ability.
        RoleAbility rightAbility = gameApplication.m_GameDataSystem.CreateRoleAbility(uiUnit.ability.Role.roleGUID, uiUnit.ability.Role.armyGUID, uiUnit.ability.Role.Lv);

        // The newly created ability is passed first and the unit's own ability second.
        uiUnitInfo.CompareTwoArmy(rightAbility, leftAbility, uiType);
        #region 回调设定emm..

        // Both the close button delegate and the panel's close event lead to OnClickButtonClose.
        // end and suspend remove all four subscriptions.
        uiUnitInfo.OnClickButtonCloseDelegate += OnClickButtonClose;
        uiUnitInfo.onCloseButtonClick += OnClickButtonClose;
        uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;

        #endregion

        uiUnitInfo.Show();
    }

    public override void end()
    {
        Debug.Log("UnitInfoState End");
        uiUnitInfo.Hide();
        uiSkillTip.Hide();
        uiUnitInfo.OnClickButtonCloseDelegate -= OnClickButtonClose;
        uiUnitInfo.onCloseButtonClick -= OnClickButtonClose;
        uiUnitInfo.OnShowTip -= OnShowTip;
        uiUnitInfo.OnHideTip -= OnHideTip;
    }

    public override void suspend()
    {
        uiUnitInfo.OnClickButtonCloseDelegate -= OnClickButtonClose;
        uiUnitInfo.onCloseButtonClick -= OnClickButtonClose;
        uiUnitInfo.OnShowTip -= OnShowTip;
        uiUnitInfo.OnHideTip -= OnHideTip;
    }

    public override void resume()
    {
        uiUnitInfo.OnClickButtonCloseDelegate += OnClickButtonClose;
        uiUnitInfo.onCloseButtonClick += OnClickButtonClose;
        uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;
    }

    public override void update()
    {
        base.update();
    }

    public void SetUnit(UnitTB unit)
    {
        uiUnit = unit;
    }

    /// <summary>
    /// Like SetUnit, this takes effect only if called before begin.
    /// </summary>
    public void SetUIType(UIUnitInfo.UITYPE type)
    {
        uiType = type;
    }

    public void OnClickButtonClose()
    {
        Debug.Log("OnClickButtonClose ");

        gameApplication.PopState();
    }

    private void OnShowTip(int GUID)
    {
        // The GUID is passed to the tip unchanged.
        uiSkillTip.SetSkillTip(GUID);
        uiSkillTip.Show();
    }

    private void OnHideTip()
    {
        uiSkillTip.Hide();
    }

}
