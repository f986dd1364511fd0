/*
 * Fills a unit information window from a RoleAbility in one of three layouts. For class changes it
 * also tints each stat to show whether a new class raises or lowers it. Awake sets localized
 * captions, then rebinds many label fields to their child "Label(value)" labels, so later code
 * writes numbers beside the captions instead of over them. setUnit always clears the advanced
 * panel first, stores the ability and type, then fills the base panel or the advanced panel (plus
 * the portrait layer for FULL) and activates the matching roots. The advanced fill draws a
 * five-corner stat chart as a runtime mesh and records which skill icon holds which skill, so the
 * press and release handlers can raise tip events by skill GUID.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NGUI child window whose base constructor receives the fixed GUI name; GetUIName exposes the same
/// constant without an instance.
/// </summary>
public class UIUnitInfo : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIUnitInfo";

    /// <summary>
    /// Root of the simple layout; setUnit activates it only for SIMPLE.
    /// </summary>
    public UIPanel uiBase;
    public UISprite picture;
    public UILabel army;
    public UISprite armyPic;
    public UILabel roleName;
    public UILabel lv;
    public UILabel hp_B;
    public UILabel mp_B;
    /// <summary>
    /// atk_B, hit_B, heal_B and ave_B start as caption labels and Awake reassigns each to its child
    /// value label, while hp_B and mp_B keep pointing at their captions.
    /// </summary>
    public UILabel atk_B;
    public UILabel hit_B;
    public UILabel heal_B;
	public UILabel ave_B;
    public UILabel hpValue;
    public UILabel mpValue;
    public UISlider progessHP;
    public UISlider progessMP;
    public UISprite SpriteJobPicB;

    /// <summary>
    /// Root of the advanced layout, active for both ADVANCE and FULL.
    /// </summary>
    public UIPanel uiAdvance;
    public UILabel growUp;
	public UILabel move;
    /// <summary>
    /// hp_A through ave_A, moveWay, moveValue and the six element labels are likewise rebound to
    /// their child value labels in Awake.
    /// </summary>
    public UILabel hp_A;
    public UILabel atk_A;
    public UILabel heal_A;
    public UILabel hit_A;
	public UILabel ave_A;
    public UILabel moveWay;
    public UILabel moveValue;
    public UILabel attribute;
    public UILabel lLight;
    public UILabel lDark;
    public UILabel lEarth;
    public UILabel lWater;
    public UILabel lFire;
    public UILabel lWind;
    public UILabel skill;
    /// <summary>
    /// skillIcon and skillAttrIcon are indexed in parallel by a skill's position in the ability's
    /// SkillList.
    /// </summary>
    public UISprite[] skillIcon;
    public UISprite[] skillAttrIcon;
    public UIWidget Pentagon;
    /// <summary>
    /// Local positions of the five chart corners, in the same order as the fractions passed to
    /// SetPentagon: HP, Heal, Hit, AVE, ATK.
    /// </summary>
    public UnityEngine.Transform[] PentagonPoints;

    public UILabel LabelAdvanceRoleName;
    public UILabel LabelAdvanceLv;
    public UILabel LabelAdvanceArmy;
    public UILabel LabelAdvanceHP;
    public UILabel LabelAdvanceMP;
    public UILabel LabelProgressBarAdvanceHP;
    public UILabel LabelProgressBarAdvanceMP;
    public UISlider ProgressBarAdvanceHP;
    public UISlider ProgressBarAdvanceMP;
    public UILabel LabelAdvanceATK;
    public UILabel LabelAdvanceHeal;
    public UILabel LabelAdvanceHit;
    public UILabel LabelAdvanceAVE;
    public UILabel LabelAdvanceATKValue;
    public UILabel LabelAdvanceHealValue;
    public UILabel LabelAdvanceHitValue;
    public UILabel LabelAdvanceAVEValue;
    public UILabel LabelMPReg;
    public UILabel LabelMPRegValue;
    public UISprite SpriteJobPicA;

    /// <summary>
    /// Portrait layer, shown only for FULL.
    /// </summary>
    public UIPanel uiFull;
    public UISprite SpritePortrait;


    public event onClick OnClickButtonCloseDelegate;
    public event onShowTip OnShowTip;
    public event onHideTip OnHideTip;
    public delegate void onClick();
    /// <summary>
    /// Raised with the GUID of the skill whose icon was pressed.
    /// </summary>
    public delegate void onShowTip(int GUID);
    public delegate void onHideTip();

    /// <summary>
    /// Ability currently shown; setUnit stores it before any fill method reads it.
    /// </summary>
    private RoleAbility targetAbility;

    /// <summary>
    /// Used as the orthographic size of the chart camera in InitialPentagonCamera.
    /// </summary>
    public int avatarSize = 2;
    public int viewPortSize = 3;

    private UIUnitInfo() : base(GUI_SMARTOBJECT_NAME)
    {    
    }

    

    /// <summary>
    /// Layout from the last setUnit call that got past the null check; it holds SIMPLE, the enum's
    /// zero value, until then.
    /// </summary>
    private UITYPE uiType;

    public UITYPE getType
    {
        get
        {
            return uiType;
        }
    }



    /// <summary>
    /// Created on the first SetPentagon call and reused afterwards.
    /// </summary>
    private MeshFilter PentagonMeshFilter;
    private MeshRenderer PentagonMeshRenderer;

    /// <summary>
    /// Binds the close button, localizes captions, rebinds value labels, hooks the skill icons and
    /// opens page 1. Each caption write must stay before its FindChild rebinding, because
    /// afterwards the field points at the child and a caption would land in the value slot.
    /// </summary>
    public void Awake()
    {
        EventDelegate.Add(ButtonClose.onClick, OnClickButtonClose);
        if (this.PentagonMeshRenderer == null)
        {
            this.PentagonMeshRenderer = Pentagon.gameObject.GetComponent<MeshRenderer>();
        }

        lbPage1.text = GameDataDB.GetString(5091);
        lbPage2.text = GameDataDB.GetString(5090);
        this.hp_B.text = GameDataDB.GetString(5020);
        this.mp_B.text = GameDataDB.GetString(5021);
        this.atk_B.text = GameDataDB.GetString(5023);
        this.hit_B.text = GameDataDB.GetString(5024);
        this.heal_B.text = GameDataDB.GetString(5025);
        this.ave_B.text = GameDataDB.GetString(5026);
        this.LabelAdvanceHP.text = GameDataDB.GetString(5020);
        this.LabelAdvanceMP.text = GameDataDB.GetString(5021);
        this.LabelAdvanceATK.text = GameDataDB.GetString(5023);
        this.LabelAdvanceHeal .text = GameDataDB.GetString(5025);
        this.LabelAdvanceHit.text = GameDataDB.GetString(5024);
        this.LabelAdvanceAVE.text = GameDataDB.GetString(5026);
        // FindChild looks for a direct child named "Label(value)"; if none exists the result is
        // null and reading gameObject on the next line throws.
        Transform valueTransform = this.atk_B.transform.FindChild("Label(value)");
        this.atk_B = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.hit_B.transform.FindChild("Label(value)");
        this.hit_B = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.heal_B.transform.FindChild("Label(value)");
        this.heal_B = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.ave_B.transform.FindChild("Label(value)");
        this.ave_B = valueTransform.gameObject.GetComponent<UILabel>();

        this.growUp.text = GameDataDB.GetString(5040);
        this.attribute.text = GameDataDB.GetString(5042);
        this.skill.text = GameDataDB.GetString(5043);
        this.hp_A.text = GameDataDB.GetString(5044);
        this.atk_A.text = GameDataDB.GetString(5045);
        this.heal_A.text = GameDataDB.GetString(5046);
        this.hit_A.text = GameDataDB.GetString(5047);
        this.ave_A.text = GameDataDB.GetString(5048);
        this.moveWay.text = GameDataDB.GetString(5049);
        this.moveValue.text = GameDataDB.GetString(5050);
        valueTransform = this.hp_A.transform.FindChild("Label(value)");
        this.hp_A = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.atk_A.transform.FindChild("Label(value)");
        this.atk_A = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.heal_A.transform.FindChild("Label(value)");
        this.heal_A = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.hit_A.transform.FindChild("Label(value)");
        this.hit_A = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.ave_A.transform.FindChild("Label(value)");
        this.ave_A = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform= this.moveWay.transform.FindChild("Label(value)");
        this.moveWay = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.moveValue.transform.FindChild("Label(value)");
        this.moveValue = valueTransform.gameObject.GetComponent<UILabel>();
        this.lLight.text = GameDataDB.GetString(5051);
        this.lDark.text = GameDataDB.GetString(5052);
        this.lEarth.text = GameDataDB.GetString(5053);
        this.lWater.text = GameDataDB.GetString(5054);
        this.lFire.text = GameDataDB.GetString(5055);
        this.lWind.text = GameDataDB.GetString(5056);
        valueTransform = this.lLight.transform.FindChild("Label(value)");
        this.lLight = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.lDark.transform.FindChild("Label(value)");
        this.lDark = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.lEarth.transform.FindChild("Label(value)");
        this.lEarth = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.lWater.transform.FindChild("Label(value)");
        this.lWater = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.lFire.transform.FindChild("Label(value)");
        this.lFire = valueTransform.gameObject.GetComponent<UILabel>();
        valueTransform = this.lWind.transform.FindChild("Label(value)");
        this.lWind = valueTransform.gameObject.GetComponent<UILabel>();

        // Each skill icon gets a UIEventTrigger, added if absent, so press and release reach
        // onHoverOver and onHoverOut; setUnitAdvance later keys skillInfo by that same component.
        if (this.skillIcon != null)
        {
            foreach (UISprite item in this.skillIcon)
            {
                UIEventTrigger trigger = item.gameObject.GetComponent<UIEventTrigger>();
                if (null == trigger)
                {
                    trigger = item.gameObject.AddComponent<UIEventTrigger>();
                }
                EventDelegate.Add(trigger.onPress, onHoverOver);
                EventDelegate.Add(trigger.onRelease, onHoverOut);
            }
        }


        // Starts on page 1; tab clicks arrive through UIEventListener, not through the toggles'
        // change events.
        SwitchPageEvent(INFOPAGE.PAGE1);
        UIEventListener.Get(tgPage1.gameObject).onClick += ClickEvent;
        UIEventListener.Get(tgPage2.gameObject).onClick += ClickEvent;

        GameObject popUI_EquipList = ResourceManager.Instance.GetGUI("UIMemberList", true);
    }

    /// <summary>
    /// Runs on press of a skill icon, where UIEventTrigger.current is the trigger that fired. Icons
    /// not filled by the last setUnitAdvance are absent from skillInfo and raise nothing, as does a
    /// missing subscriber.
    /// </summary>
    public void onHoverOver()
    {
        if (skillInfo.ContainsKey(UIEventTrigger.current) && OnShowTip != null)
        {
            SkillDBF skillData = skillInfo[UIEventTrigger.current];
            OnShowTip(skillData.GUID);
        }
    }

    /// <summary>
    /// Runs on release and raises the hide event whenever it has a subscriber, even if no tip was
    /// shown.
    /// </summary>
    public void onHoverOut()
    {
        if (OnHideTip != null)
        {
            OnHideTip();
        }
    }

    /// <summary>
    /// Unwraps the unit's ability; a null unit logs an error and leaves the window unchanged.
    /// </summary>
    public void setUnit(UnitTB unit, UITYPE type)
    {
        if (unit == null)
        {
            Debug.LogError("UIUnitInfo->空單位!!");
            return;
        }

        setUnit(unit.ability, type);
    }


    /// <summary>
    /// A null ability logs and returns before anything is cleared. Otherwise the advanced panel is
    /// always reset first, so values and colors from an earlier unit or comparison never carry
    /// over, even for SIMPLE. A type outside the three members falls through the switch: nothing is
    /// filled and no panel visibility changes, though the target and type are still stored.
    /// </summary>
    public void setUnit(RoleAbility roleAB, UITYPE type)
    {
        if (roleAB == null)
        {
            Debug.LogError("UIUnitInfo->空單位!!");
            return;
        }

        ClearUnitAdvance();

        this.targetAbility = roleAB;
        this.uiType = type;

        switch (type)
        {
            case UITYPE.SIMPLE:
                setUnitBase();
                this.uiBase.gameObject.SetActive(true);
                this.uiAdvance.gameObject.SetActive(false);
                this.uiFull.gameObject.SetActive(false);
                break;
            case UITYPE.ADVANCE:
                setUnitAdvance();
                this.uiBase.gameObject.SetActive(false);
                this.uiAdvance.gameObject.SetActive(true);
                this.uiFull.gameObject.SetActive(false);
                break;
            // FULL fills the advanced panel too and shows it together with the portrait layer.
            case UITYPE.FULL:
                setUnitAdvance();
                setUnitFull();
                this.uiBase.gameObject.SetActive(false);
                this.uiAdvance.gameObject.SetActive(true);
                this.uiFull.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Looks up army, army ability, role and role image records from the role's GUIDs and fills the
    /// simple panel, including the head picture, army icon and job icon.
    /// </summary>
    private void setUnitBase()
    {
        ArmyDBF data = GameDataDB.ArmyDB.GetData(this.targetAbility.Role.armyGUID);
        ArmyAbilityDBF armyImageData = GameDataDB.ArmyAbilityDB.GetData(data.ArmyAbility);
        RoleDBF roleData = GameDataDB.RoleDB.GetData(this.targetAbility.Role.roleGUID);
        RoleImageDBF imgData = GameDataDB.RoleImageDB.GetData(roleData.RoleImage);

        ArmyTypeDBF ir = targetAbility.Role.getArmyType();
        TextureManagerDBF texMag = GameDataDB.TextureManagerDB.GetData(ir.LargeIcon);

        Utility.ChangeAtlasSprite(this.picture, imgData.AtlasHead, imgData.SpriteHead2);
        Utility.ChangeAtlasSprite(this.armyPic, data.ArmyIconID);

        this.army.text = GameDataDB.GetString(armyImageData.ArmyName);
        this.roleName.text = GameDataDB.GetString(roleData.RoleName);

        // The level text is the localized prefix followed directly by the number, with no
        // separator.
        this.lv.text = GameDataDB.GetString(5022)+ this.targetAbility.Role.Lv.ToString();

        // Mathf.Round sends halves to the even integer, so 12.5 shows as 12 and 13.5 as 14.
        this.atk_B.text = Mathf.Round(this.targetAbility.ATK).ToString();
        this.hit_B.text = Mathf.Round(targetAbility.Hit).ToString();
        this.heal_B.text = Mathf.Round(this.targetAbility.Heal).ToString();
        this.ave_B.text = Mathf.Round(this.targetAbility.AVE).ToString();

        this.hpValue.text = targetAbility.HP.ToString() + "/" + targetAbility.MaxHP.ToString();
        this.mpValue.text = targetAbility.MP.ToString() + "/" + targetAbility.MaxMP.ToString();

        // Bar fill ratio: HP 30 with MaxHP 120 gives 0.25.
        this.progessHP.value = (float)targetAbility.HP / (float)targetAbility.MaxHP;
        this.progessMP.value = (float)targetAbility.MP / (float)targetAbility.MaxMP;

        Utility.ChangeAtlasSprite(this.SpriteJobPicB, texMag.AtlasName, texMag.TextureName);


    }

    /// <summary>
    /// Maps each filled skill icon's trigger to its skill; rebuilt on every advanced fill and read
    /// by onHoverOver.
    /// </summary>
    Dictionary<UIEventTrigger, SkillDBF> skillInfo = new Dictionary<UIEventTrigger, SkillDBF>();
    /// <summary>
    /// Fills the advanced panel. Current stats come from the ability, while the growth labels,
    /// movement type and chart read the ArmyAbility record reached through the role's army.
    /// </summary>
    private void setUnitAdvance()
    {
        ArmyDBF data = GameDataDB.ArmyDB.GetData(this.targetAbility.Role.armyGUID);
        ArmyAbilityDBF armyDB =GameDataDB.ArmyAbilityDB.GetData(data.ArmyAbility);
        RoleDBF roleData = GameDataDB.RoleDB.GetData(this.targetAbility.Role.roleGUID);
        ArmyTypeDBF ir = targetAbility.Role.getArmyType();
        TextureManagerDBF texMag = GameDataDB.TextureManagerDB.GetData(ir.LargeIcon);

        Utility.ChangeAtlasSprite(SpriteJobPicA, texMag.AtlasName, texMag.TextureName);

        LabelAdvanceRoleName.text = GameDataDB.GetString(roleData.RoleName);
        LabelAdvanceLv.text = GameDataDB.GetString(5022) + this.targetAbility.Role.Lv.ToString();
        LabelAdvanceArmy.text = GameDataDB.GetString(armyDB.ArmyName);
        LabelProgressBarAdvanceHP.text = targetAbility.HP.ToString() + "/" + targetAbility.MaxHP.ToString();
        LabelProgressBarAdvanceMP.text = targetAbility.MP.ToString() + "/" + targetAbility.MaxMP.ToString();
        ProgressBarAdvanceHP.value = (float)targetAbility.HP / (float)targetAbility.MaxHP;
        ProgressBarAdvanceMP.value = (float)targetAbility.MP / (float)targetAbility.MaxMP;
        LabelAdvanceATKValue.text = Mathf.Round(this.targetAbility.ATK).ToString();
        LabelAdvanceHealValue.text = Mathf.Round(this.targetAbility.Heal).ToString();
        LabelAdvanceHitValue.text = Mathf.Round(this.targetAbility.Hit).ToString();
        LabelAdvanceAVEValue.text = Mathf.Round(this.targetAbility.AVE).ToString();
        LabelMPReg.text = GameDataDB.GetString(5057);
        LabelMPRegValue.text = targetAbility.RestoreMP.ToString();

        this.hp_A.text = armyDB.HP.ToString();
        this.atk_A.text = armyDB.ATK.ToString();
        this.heal_A.text = armyDB.Heal.ToString();
        this.hit_A.text = armyDB.Hit.ToString();
        this.ave_A.text = armyDB.AVE.ToString();
        // An action type other than these three leaves moveWay empty, because ClearUnitAdvance
        // blanked it just before.
        switch(armyDB.ActionType)
        {
            case UnitActionType.Walk:
                this.moveWay.text = GameDataDB.GetString(5080);
                break;
            case UnitActionType.Hover:
                this.moveWay.text = GameDataDB.GetString(5081);
                break;
            case UnitActionType.Fly:
                this.moveWay.text = GameDataDB.GetString(5082);
                break;
        }
        this.moveValue.text = targetAbility.MaxAP.ToString();
        this.lLight.text = targetAbility.Light.ToString();
        this.lDark.text = targetAbility.Dark.ToString();
        this.lEarth.text = targetAbility.Earth.ToString();
        this.lWater.text = targetAbility.Water.ToString();
        this.lFire.text = targetAbility.Fire.ToString();
        this.lWind.text = targetAbility.Wind.ToString();

        // Chart fractions in corner order HP, Heal, Hit, AVE, ATK, each clamped to 0..1. HP 10
        // gives 10/20 = 0.5, Heal 9 gives 9/6, clamped to 1, and a negative value gives 0.
        float[] percent = new float[5];

        percent[0] = Mathf.Clamp((float)armyDB.HP/ 20f, 0f, 1f);
        percent[1] = Mathf.Clamp((float)armyDB.Heal / 6f, 0f, 1f);
        percent[2] = Mathf.Clamp((float)armyDB.Hit / 6f, 0f, 1f);
        percent[3] = Mathf.Clamp((float)armyDB.AVE / 6f, 0f, 1f);
        percent[4] = Mathf.Clamp((float)armyDB.ATK / 6f, 0f, 1f);
        

        this.SetPentagon(percent);

      
        // Every icon is hidden first so slots past the new list stay hidden; a null SkillList
        // entry leaves its slot hidden and unmapped, while later skills keep their own index.
        for (int i = 0; i < this.skillIcon.Length; i++)
        {
            this.skillIcon[i].gameObject.SetActive(false);
        }
        skillInfo.Clear();

        for (int j = 0; j < targetAbility.SkillList.Count; j++)
        {
            if (targetAbility.SkillList[j] != null)
            {
                this.skillIcon[j].gameObject.SetActive(true);
                this.skillInfo.Add(skillIcon[j].GetComponent<UIEventTrigger>(), targetAbility.SkillList[j]);
                Utility.ChangeAtlasSprite(skillIcon[j], targetAbility.SkillList[j].getAtlasName(), targetAbility.SkillList[j].SkillIcon);
                Utility.ChangeAtlasSprite(skillAttrIcon[j], targetAbility.SkillList[j].getAtlasName(), targetAbility.SkillList[j].getElementSprite());
            }
        }

        // Fills the introduction text with the army's name and description, then returns to page
        // 1.
        SetIntroduceInfo(GameDataDB.GetString(armyDB.ArmyName), GameDataDB.GetString(armyDB.DynNoteID));
        SwitchPageEvent(INFOPAGE.PAGE1);  //顯示角色技能資訊
    }

    public void SetIntroduceInfo(string Title, string Content)
    {
        lbSelfTitle.text = Title;
        lbSelfContent.text = Content;
    }


    /// <summary>
    /// Shows the role's bust portrait and sets the window title; setUnit calls it only for FULL,
    /// after setUnitAdvance.
    /// </summary>
    private void setUnitFull()
    {
        Debug.Log("setUnitFull ");
        RoleImageDBF imgData = this.targetAbility.Role.getRoleImage();

        Utility.ChangeAtlasSprite(SpritePortrait, imgData.AtlasBust, imgData.SpriteBust);
        LabelTitle.text = GameDataDB.GetString(5006);

    }



    
    /// <summary>
    /// Builds a fan mesh. Vertex 0 is the center, and vertices 1 to 5 are the corner markers, each
    /// pulled toward the center by its fraction: 0.5 puts a corner halfway, and 0 collapses it onto
    /// the center. All vertices share z = -0.1.
    /// </summary>
    private void SetPentagon(float[] percent)
    {
        if (PentagonMeshFilter == null)
        {
            this.PentagonMeshFilter = Pentagon.gameObject.AddComponent<MeshFilter>();
        }
        this.PentagonMeshFilter.mesh.Clear();
        Mesh mesh = this.PentagonMeshFilter.mesh;

        mesh.Clear();
        Vector3[] vpoints = new Vector3[6];
        vpoints[0] = Vector3.zero + new Vector3(0,0,-0.1f);
        vpoints[1] = new Vector3(PentagonPoints[0].localPosition.x, PentagonPoints[0].localPosition.y, -0.1f);
        vpoints[2] = new Vector3(PentagonPoints[1].localPosition.x, PentagonPoints[1].localPosition.y, -0.1f);
        vpoints[3] = new Vector3(PentagonPoints[2].localPosition.x, PentagonPoints[2].localPosition.y, -0.1f);
        vpoints[4] = new Vector3(PentagonPoints[3].localPosition.x, PentagonPoints[3].localPosition.y, -0.1f);
        vpoints[5] = new Vector3(PentagonPoints[4].localPosition.x, PentagonPoints[4].localPosition.y, -0.1f);

        // Scaling x and y moves a corner along its line from the local origin: a marker at (100,
        // 40) with fraction 0.5 becomes (50, 20).
        for (int i = 1; i < 6; i++)
        {
            vpoints[i] = new Vector3(vpoints[i].x * percent[i - 1], vpoints[i].y * percent[i - 1], vpoints[i].z);
        }

        List<Vector3> mshPos = new List<Vector3>();
        for (int i = 0; i < 6; i++)
        {
            mshPos.Add(vpoints[i]);
        }
        mesh.vertices = mshPos.ToArray();


        // Five triangles, each the center plus two neighbouring corners, with (0,1,5) closing the
        // ring; the winding order decides which side faces the camera.
        List<int> mshFace = new List<int>();
        mshFace.Add(0); mshFace.Add(2); mshFace.Add(1);
        mshFace.Add(0); mshFace.Add(3); mshFace.Add(2);
        mshFace.Add(0); mshFace.Add(4); mshFace.Add(3);
        mshFace.Add(0); mshFace.Add(5); mshFace.Add(4);
        mshFace.Add(0); mshFace.Add(1); mshFace.Add(5);
        mesh.triangles = mshFace.ToArray();

        // UVs are fixed per vertex and do not follow the fractions.
        Vector2[] uv = new Vector2[6];
        uv[0] = new Vector2(0.5f, 0.5f);
        uv[1] = new Vector2(0.5f, 0.0f);
        uv[2] = new Vector2(0.0f, 0.0f);
        uv[3] = new Vector2(0.0f, 1f);
        uv[4] = new Vector2(1f, 1f);
        uv[5] = new Vector2(1f, 0.0f);
        mesh.uv = uv;

        // Every vertex is white with 0.9 alpha.
        Color[] color = new Color[6];
        color[0] = new Color(1f, 1f, 1f, 0.9f);
        color[1] = new Color(1f, 1f, 1f, 0.9f);
        color[2] = new Color(1f, 1f, 1f, 0.9f);
        color[3] = new Color(1f, 1f, 1f, 0.9f);
        color[4] = new Color(1f, 1f, 1f, 0.9f);
        color[5] = new Color(1f, 1f, 1f, 0.9f);
        mesh.colors = color;
   
        // Bounds are recomputed after the vertices change, so culling uses the new extent.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        // The renderer is fetched again in case Awake found none; the Pentagon material is
        // assigned on every call.
        if (this.PentagonMeshRenderer == null)
        {
            this.PentagonMeshRenderer = Pentagon.gameObject.GetComponent<MeshRenderer>();
        }
        this.PentagonMeshRenderer.material = ResourceManager.Instance.GetMaterial("Pentagon", true);

        // Switching the object off and on runs the disable and enable callbacks of its components.
        this.Pentagon.gameObject.SetActive(false);
        this.Pentagon.gameObject.SetActive(true);
    }
    








    /// <summary>
    /// Relays the close button click to subscribers, if any.
    /// </summary>
    private void OnClickButtonClose()
    {
        if (OnClickButtonCloseDelegate != null)
        {
            OnClickButtonCloseDelegate();
        }
    }



    /// <summary>
    /// Resets the advanced panel to empty texts, a zero chart and white colors. The white reset is
    /// what lets CompareTwoArmy leave unchanged stats white, since it only recolors values that
    /// differ.
    /// </summary>
    public void ClearUnitAdvance()
    {
        LabelProgressBarAdvanceHP.text = "0/0";
        LabelProgressBarAdvanceMP.text = "0/0";
        LabelAdvanceATKValue.text = string.Empty;
        LabelAdvanceHealValue.text = string.Empty;
        LabelAdvanceHitValue.text = string.Empty;
        LabelAdvanceAVEValue.text = string.Empty;
        this.hp_A.text = string.Empty;
        this.atk_A.text = string.Empty;
        this.heal_A.text = string.Empty;
        this.hit_A.text = string.Empty;
        this.ave_A.text = string.Empty;
        this.moveWay.text = string.Empty;
        this.moveValue.text = string.Empty;
        this.lLight.text = string.Empty;
        this.lDark.text = string.Empty;
        this.lEarth.text = string.Empty;
        this.lWater.text = string.Empty;
        this.lFire.text = string.Empty;
        this.lWind.text = string.Empty;

        // All fractions at zero collapse every corner onto the center, leaving a chart with no
        // area.
        float[] percent = new float[5];
        percent[0] = 0;
        percent[1] = 0;
        percent[2] = 0;
        percent[3] = 0;
        percent[4] = 0;
        this.SetPentagon(percent);

        // Only sprite names are reset here; icon visibility is handled in setUnitAdvance.
        for (int i = 0; i < skillIcon.Length; i++)
        {
            Utility.ChangeAtlasSprite(skillIcon[i], string.Empty, string.Empty);
            Utility.ChangeAtlasSprite(skillAttrIcon[i], string.Empty, string.Empty);
        }


        LabelProgressBarAdvanceHP.color = Color.white;
        LabelProgressBarAdvanceMP.color = Color.white;
        LabelAdvanceATKValue.color = Color.white;
        LabelAdvanceHealValue.color = Color.white;
        LabelAdvanceHitValue.color = Color.white;
        LabelAdvanceAVEValue.color = Color.white;
        this.hp_A.color = Color.white;
        this.atk_A.color = Color.white;
        this.heal_A.color = Color.white;
        this.hit_A.color = Color.white;
        this.ave_A.color = Color.white;
        moveValue.color = Color.white;
        this.lLight.color = Color.white;
        this.lDark.color = Color.white;
        this.lEarth.color = Color.white;
        this.lWater.color = Color.white;
        this.lFire.color = Color.white;
        this.lWind.color = Color.white;
    }



    /// <summary>
    /// Shows newAbility through setUnit, which first resets colors to white. It then marks each
    /// stat red when the new value is lower and green when higher, and equal values stay white. For
    /// example, old ATK 40 and new ATK 35 tints the ATK value red. The tinted labels belong to the
    /// advanced panel, so with SIMPLE they are hidden.
    /// </summary>
    public void CompareTwoArmy(RoleAbility oldAbility, RoleAbility newAbility, UITYPE type)
    {

        this.setUnit(newAbility, type);

        if (oldAbility.MaxHP > newAbility.MaxHP)
            LabelProgressBarAdvanceHP.color = Color.red;
        if (oldAbility.MaxHP < newAbility.MaxHP)
            LabelProgressBarAdvanceHP.color = Color.green;
        if (oldAbility.MaxMP > newAbility.MaxMP)
            LabelProgressBarAdvanceMP.color = Color.red;
        if (oldAbility.MaxMP < newAbility.MaxMP)
            LabelProgressBarAdvanceMP.color = Color.green;
        if (oldAbility.ATK > newAbility.ATK)
            LabelAdvanceATKValue.color = Color.red;
        if (oldAbility.ATK < newAbility.ATK)
            LabelAdvanceATKValue.color = Color.green;
        if (oldAbility.Heal > newAbility.Heal)
            LabelAdvanceHealValue.color = Color.red;
        if (oldAbility.Heal < newAbility.Heal)
            LabelAdvanceHealValue.color = Color.green;
        if (oldAbility.Hit > newAbility.Hit)
            LabelAdvanceHitValue.color = Color.red;
        if (oldAbility.Hit < newAbility.Hit)
            LabelAdvanceHitValue.color = Color.green;
        if (oldAbility.AVE > newAbility.AVE)
            LabelAdvanceAVEValue.color = Color.red;
        if (oldAbility.AVE < newAbility.AVE)
            LabelAdvanceAVEValue.color = Color.green;

        // Growth colors compare the records returned by each role's getArmyAbility, while the
        // displayed growth numbers came from setUnitAdvance's own lookup through the army.
        ArmyAbilityDBF oldGrow = oldAbility.Role.getArmyAbility();
        ArmyAbilityDBF newGrow = newAbility.Role.getArmyAbility();
        if (oldGrow.HP > newGrow.HP)
            this.hp_A.color = Color.red;
        if (oldGrow.HP < newGrow.HP)
            this.hp_A.color = Color.green;
        if (oldGrow.ATK > newGrow.ATK)
            this.atk_A.color = Color.red;
        if (oldGrow.ATK < newGrow.ATK)
            this.atk_A.color = Color.green;
        if (oldGrow.Heal > newGrow.Heal)
            this.heal_A.color = Color.red;
        if (oldGrow.Heal < newGrow.Heal)
            this.heal_A.color = Color.green;
        if (oldGrow.Hit > newGrow.Hit)
            this.hit_A.color = Color.red;
        if (oldGrow.Hit < newGrow.Hit)
            this.hit_A.color = Color.green;
        if (oldGrow.AVE > newGrow.AVE)
            this.ave_A.color = Color.red;
        if (oldGrow.AVE < newGrow.AVE)
            this.ave_A.color = Color.green;
        // Move value and element colors compare the abilities' current values.
        if (oldAbility.MaxAP > newAbility.MaxAP)
            this.moveValue.color = Color.red;
        if (oldAbility.MaxAP < newAbility.MaxAP)
            this.moveValue.color = Color.green;
        if (oldAbility.Light > newAbility.Light)
            this.lLight.color = Color.red;
        if (oldAbility.Light < newAbility.Light)
            this.lLight.color = Color.green;
        if (oldAbility.Dark > newAbility.Dark)
            this.lDark.color = Color.red;
        if (oldAbility.Dark < newAbility.Dark)
            this.lDark.color = Color.green;
        if (oldAbility.Earth > newAbility.Earth)
            this.lEarth.color = Color.red;
        if (oldAbility.Earth < newAbility.Earth)
            this.lEarth.color = Color.green;
        if (oldAbility.Water > newAbility.Water)
            this.lWater.color = Color.red;
        if (oldAbility.Water < newAbility.Water)
            this.lWater.color = Color.green;
        if (oldAbility.Fire > newAbility.Fire)
            this.lFire.color = Color.red;
        if (oldAbility.Fire < newAbility.Fire)
            this.lFire.color = Color.green;
        if (oldAbility.Wind > newAbility.Wind)
            this.lWind.color = Color.red;
        if (oldAbility.Wind < newAbility.Wind)
            this.lWind.color = Color.green;


    }

    /// <summary>
    /// 讀LastRoleData與職業ID
    /// </summary>
    /// <param name="roledata"></param>
    /// <param name="newArmyID"></param>
    public void CompareTwoArmy(RoleData roledata, int newArmyID)
    {
        // Both abilities are built for the same role and level and differ only in army, so every
        // tint reflects the class change; the layout is always ADVANCE.
        RoleAbility oldAB = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(roledata.roleGUID, roledata.armyGUID, roledata.Lv);
        RoleAbility newAB = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(roledata.roleGUID, newArmyID, roledata.Lv);

        CompareTwoArmy(oldAB, newAB, UITYPE.ADVANCE);
    }

    public static string GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }


    public GameObject objCamera ;
    public Camera pentagonCamera;
    /// <summary>
    /// Creates a child camera once, then on every call sets it to render only the change-job layer
    /// over the UI. It uses depth 6, a depth-only clear that keeps what lower-depth cameras drew,
    /// an orthographic size from avatarSize, and the UI camera's position, clip planes and rect.
    /// </summary>
    public void InitialPentagonCamera()
    {
        if (objCamera == null)
        {
            objCamera = new GameObject("UnitInfoCamera", typeof(Camera));
            objCamera.transform.parent = this.gameObject.transform;
        }

        // If no camera renders the UI layer this is null, and reading its transform below throws.
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
        pentagonCamera = objCamera.GetComponent<Camera>();
        // The mask holds only that layer's bit: layer 9 would give 1 << 9 = 512.
        pentagonCamera.cullingMask = (1) << LayerManager.GetLayerChangeJob();
        pentagonCamera.depth = 6.0f;
        pentagonCamera.transform.position = uiCamera.transform.position;
        pentagonCamera.clearFlags = CameraClearFlags.Depth;
        pentagonCamera.orthographic = true;
        pentagonCamera.orthographicSize = avatarSize;
        pentagonCamera.nearClipPlane = uiCamera.nearClipPlane;
        pentagonCamera.farClipPlane = uiCamera.farClipPlane;
        pentagonCamera.rect = uiCamera.rect;

        // UIViewport, added if absent, restricts the camera to the screen rectangle between the
        // two corner sprites as seen from the UI camera.
        UIViewport viewport = pentagonCamera.gameObject.GetComponent<UIViewport>();
        if (viewport == null)
        {
            viewport = pentagonCamera.gameObject.AddComponent<UIViewport>();
        }

        viewport.topLeft = SpriteLeftTop_Info.transform;
        viewport.bottomRight = SpriteRightBottom_Info.transform;
        viewport.sourceCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
        viewport.fullSize = 1.0f;
    }


    public UISprite SpriteLeftTop_Info;
    public UISprite SpriteRightBottom_Info;

    public UIWidget InfoPage1;
    public UIWidget InfoPage2;


    public UIToggle tgPage1;
    public UIToggle tgPage2;
    public UILabel lbPage1;
    public UILabel lbPage2;

    public UILabel lbSelfTitle;
    public UILabel lbSelfContent;

    /// <summary>
    /// Receives clicks from either tab toggle and ignores any other object.
    /// </summary>
    void ClickEvent(GameObject gb)
    {
        if (gb == tgPage1.gameObject)
        {
            SwitchPageEvent(INFOPAGE.PAGE1);
        }
        else if (gb == tgPage2.gameObject)
        {
            SwitchPageEvent(INFOPAGE.PAGE2);
        }
    }

    /// <summary>
    /// Shows one page, hides the other, then sets both toggles to match. PAGEMAX matches neither
    /// case, so the pages stay as they were and both toggles are set false.
    /// </summary>
    void SwitchPageEvent(INFOPAGE page)
    {
        switch (page)
        {
            case INFOPAGE.PAGE1:
                InfoPage1.gameObject.SetActive(true);
                InfoPage2.gameObject.SetActive(false);
                break;
            case INFOPAGE.PAGE2:
                InfoPage2.gameObject.SetActive(true);
                InfoPage1.gameObject.SetActive(false);
                break;
        }

        tgPage1.value = (page == INFOPAGE.PAGE1);
        tgPage2.value = (page == INFOPAGE.PAGE2);
    }


    /// <summary>
    /// Every time the window opens it returns to page 1.
    /// </summary>
    public override void Show()
    {
        base.Show();
        SwitchPageEvent(INFOPAGE.PAGE1);
    }

    /// <summary>
    /// Forces the tab state for a page. Afterwards both toggles get tgPage1's group, so a different
    /// group on tgPage2 is replaced.
    /// </summary>
    void SetToAssignToggle(INFOPAGE page)
    {
        SwitchPageEvent(page); 
        int groupTemp = tgPage1.group;

        //暫時所屬的group歸零，不參與互斥
        tgPage1.group = 0;
        tgPage2.group = 0;

        switch (page)
        {
            case INFOPAGE.PAGE1:
                tgPage1.value = true;
                tgPage2.value = false;
                break;
            case INFOPAGE.PAGE2:
                tgPage1.value = false;
                tgPage2.value = true;
                break;
        }

        tgPage1.group = groupTemp;
        tgPage2.group = groupTemp;
    }

    /// <summary>
    /// SwitchPageEvent treats PAGEMAX as neither page.
    /// </summary>
    public enum INFOPAGE
    {
        PAGE1 = 0,
        PAGE2 = 1,
        PAGEMAX = 2,
    }

    /// <summary>
    /// SIMPLE shows only the base panel, ADVANCE only the advanced panel, and FULL the advanced
    /// panel plus the portrait layer.
    /// </summary>
    public enum UITYPE
    {
        SIMPLE = 0,
        ADVANCE = 1,
        FULL = 2,
    }
}
