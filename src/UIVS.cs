/*
 * The battle's versus panel: the acting unit on the left and the target on the right (name, level,
 * HP and MP), with the skill each side uses and its chance to hit; the right side's counter attack
 * shows only when ShowCounterInfo is called.
 */
using UnityEngine;

public class UIVS : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIVS";

    /// <summary>
    /// Root of the left side. Hiding it hides that side's name, level, HP, MP and head, while the
    /// skill icon, skill name and hit rate are switched separately through SetHitInfoActive.
    /// </summary>
    public UIPanel uiBase_L;
    public UILabel LabelName_L;
    public UILabel LabelLv_L;
    public UILabel LabelHP_L;
    public UILabel LabelMP_L;
    public UISprite SpriteHead_L;
    public UISprite SpriteSkill_L;
    public UILabel LabelSkill_L;
    public UILabel LabelHit_L;

    public UIPanel uiBase_R;
    public UILabel LabelName_R;
    public UILabel LabelLv_R;
    public UILabel LabelHP_R;
    public UILabel LabelMP_R;
    public UISprite SpriteHead_R;
    public UISprite SpriteSkill_R;
    public UILabel LabelSkill_R;
    public UILabel LabelHit_R;

    private UIVS() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        // Both sides and the whole screen start hidden; setLeftUnits and setRightUnits switch
        // their side back on.
        enableTween = false;
        HideLeft();
        HideRight();
        Hide();
    }

    public void setUnits(UnitTB left, UnitTB right)
    {
        setLeftUnits(left);
        setRightUnits(right);
    }

    /// <summary>
    /// Fills the left side and shows it, but hides its skill icon, name and hit rate. Call
    /// SetHitSkillIcon after this, since calling it before would have its widgets hidden again.
    /// </summary>
    public void setLeftUnits(UnitTB unit)
    {
        SetUnit(unit, LabelName_L, LabelLv_L, LabelHP_L, LabelMP_L, SpriteHead_L);
        uiBase_L.gameObject.SetActive(true);
        SetHitInfoActive(false, SpriteSkill_L, LabelSkill_L, LabelHit_L);
    }

    /// <summary>
    /// Same as the left side, but the right skill widgets stay hidden until ShowCounterInfo.
    /// SetHitBackSkillIcon alone never shows them.
    /// </summary>
    public void setRightUnits(UnitTB unit)
    {
        SetUnit(unit, LabelName_R, LabelLv_R, LabelHP_R, LabelMP_R, SpriteHead_R);
        uiBase_R.gameObject.SetActive(true);
        SetHitInfoActive(false, SpriteSkill_R, LabelSkill_R, LabelHit_R);
    }

    public void HideLeft()
    {
        uiBase_L.gameObject.SetActive(false);
    }

    public void HideRight()
    {
        uiBase_R.gameObject.SetActive(false);
    }

    public void SetHitSkillIcon(SkillState state)
    {
        SetSkill(state, SpriteSkill_L, LabelSkill_L);
        SetHitInfoActive(true, SpriteSkill_L, LabelSkill_L, LabelHit_L);
    }

    public void SetHitSkillValue(float value)
    {
        // Rounds to a whole percent: 72.6 gives "73%". Mathf.RoundToInt rounds halves to even, so
        // 72.5 gives "72%".
        LabelHit_L.text = string.Format("{0}%", Mathf.RoundToInt(value));
    }

    public void ShowCounterInfo()
    {
        SetHitInfoActive(true, SpriteSkill_R, LabelSkill_R, LabelHit_R);
    }

    /// <summary>
    /// Changes only the right skill's icon and name, not whether they are visible.
    /// </summary>
    public void SetHitBackSkillIcon(SkillState state)
    {
        SetSkill(state, SpriteSkill_R, LabelSkill_R);
    }

    public void SetHitBackSkillValue(float value)
    {
        LabelHit_R.text = string.Format("{0}%", Mathf.RoundToInt(value));
    }

    public void HideHitInfo()
    {
        SetHitInfoActive(false, SpriteSkill_L, LabelSkill_L, LabelHit_L);
        SetHitInfoActive(false, SpriteSkill_R, LabelSkill_R, LabelHit_R);
    }

    /// <summary>
    /// HP and MP show as current over maximum, for example 35 HP of 120 gives "35/120". The level
    /// text comes from string 5031 with the role's level as its argument. When the role has no
    /// image, the head sprite is left as it was, so it can still show the previous unit.
    /// </summary>
    private void SetUnit(UnitTB unit, UILabel name, UILabel lv, UILabel hp, UILabel mp, UISprite head)
    {
        RoleAbility ability = unit.ability;
        name.text = GameDataDB.GetRoleName(unit.GetRoleID());
        lv.text = string.Format(GameDataDB.GetString(5031), ability.Role.Lv);
        hp.text = string.Format("{0}/{1}", ability.HP, ability.MaxHP);
        mp.text = string.Format("{0}/{1}", ability.MP, ability.MaxMP);

        RoleImageDBF image = ability.Role.getRoleImage();
        if (image != null)
            Utility.ChangeAtlasSprite(head, image.AtlasHead, image.SpriteHead2);
    }

    /// <summary>
    /// state and state.dbf are used without a null check, so both must be set.
    /// </summary>
    private void SetSkill(SkillState state, UISprite icon, UILabel label)
    {
        Utility.ChangeAtlasSprite(icon, state.dbf.getAtlasName(), state.dbf.SkillIcon);
        label.text = GameDataDB.GetString(state.dbf.SkillName);
    }

    private void SetHitInfoActive(bool active, UISprite icon, UILabel skill, UILabel hit)
    {
        icon.gameObject.SetActive(active);
        skill.gameObject.SetActive(active);
        hit.gameObject.SetActive(active);
    }
}
