/*
 * The stage reward screen: OpenUIForStage shows the money, feat, and the role and army won in the
 * stage just cleared; ButtonClose (or the right-click cancel) closes it.
 */
using UnityEngine;

public class UIReward : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIReward";

    public UILabel LabelMoney;
    public UILabel LabelFeat;
    public UILabel LabelRole;
    public UILabel LabelArmy;

    private UIReward() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public void OpenUIForStage()
    {
        StageBonusData bonus = EOA4Application.instance.m_StageSystem.getStageBonus();

        LabelTitle.text = GameDataDB.GetString(5504);
        LabelMoney.text = bonus.Money.ToString();
        LabelFeat.text = bonus.Feat.ToString();

        LabelRole.gameObject.SetActive(bonus.RoleGUID != 0);
        if (bonus.RoleGUID != 0)
            LabelRole.text = GameDataDB.GetRoleName(bonus.RoleGUID);

        ArmyDBF army = GameDataDB.ArmyDB.GetData(bonus.ArmyGUID);
        LabelArmy.gameObject.SetActive(army != null);
        if (army != null)
            LabelArmy.text = GameDataDB.GetString(army.GetArmyAbilityDBF().ArmyName);

        Show();
    }
}
