/*
 * Shows one pet's army choices with stats, skills and a 3D model. SetData stores the owner list
 * and the pet and resets the selection to the pet's own army. Refresh then finds the owner by
 * OwnerGUID, gathers valid army ids from the pet role's three army trees, fills the army buttons,
 * and hands off to SetInfo and SetAvatar. Clicking a button stores SelectedArmy and raises
 * OnSelected, but the display only changes at the next Refresh. Hovering over a skill icon raises
 * the tip events through the skills map that SetInfo builds, so SetInfo has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIArmyInfoPet : NGUIChildGUI
{
    /// <summary>
    /// Raised from OnClick with the clicked army id and whether that army is in the pet's unlocked
    /// list.
    /// </summary>
    public delegate void OnSelectedHandler(int ArmyGUID, bool canChangeArmy);
    public delegate void OnShowSkillTipHandler(SkillDBF dbf);
    public delegate void OnHideSkillTipHandler();
    public event OnSelectedHandler OnSelected;
    public event OnShowSkillTipHandler OnShowSkillTip;
    public event OnHideSkillTipHandler OnHideSkillTip;

    const string GUI_SMARTOBJECT_NAME = "UIArmyInfoPet";
    public UIButton ButtonChangeArmy;
    public UIButton ButtonBack;

    public UILabel LabelChangeArmy;
    public UILabel LabelBack;
    public UILabel LabelRoleName;
    public UILabel LabelLevel;

    /// <summary>
    /// One entry per skill icon slot. SetInfo fills them in order and needs at least as many slots
    /// as the valid skills it finds.
    /// </summary>
    [SerializeField]
    SkillPattern[] SpriteSkills;

    /// <summary>
    /// Rows of the stat table: index 0 is the army name, 1 to 8 are HP, MP, MP restore, ATK, Heal,
    /// Hit, AVE and AP, 9 is the movement type, and 10 to 15 are the six elements. At least 16 rows
    /// are needed.
    /// </summary>
    [SerializeField]
    AttributeData[] Attributes;
    [SerializeField]
    UITable ArmyRoot;

    Dictionary<int, GameObject> ArmyList;
    PetData CurrentPet;
    List<RoleData> Owners = new List<RoleData>();
	
	int CurrentArmy;
    /// <summary>
    /// The army being previewed. When it equals the pet's armyGUID, SetInfo hides the comparison
    /// labels.
    /// </summary>
    int SelectedArmy;

    /// <summary>
    /// Fixed button slots; the i-th army found by Refresh goes into the i-th slot.
    /// </summary>
    [SerializeField]
    List<ArmyPattern> ArmyButton;

    RoleData Owner;

    GameObject CurrentAvatar;
    [SerializeField]
    UIWidget AvatarRoot;

    UIArmyInfoPet() : base(GUI_SMARTOBJECT_NAME) { }

    /// <summary>
    /// The owner's level, copied in Refresh and passed to CreateRoleAbility so the stats match that
    /// level.
    /// </summary>
    int OwnerLV;

    /// <summary>
    /// Maps each visible skill icon GameObject to its skill record. SetInfo rebuilds it and
    /// OnSkillTip reads it.
    /// </summary>
    Dictionary<GameObject, SkillDBF> skills;

    /// <summary>
    /// Caption labels. Initialize writes indexes 1 to 16 and leaves 0 alone, so at least 17 entries
    /// are needed.
    /// </summary>
    [SerializeField]
    UILabel[] stringLabels;

    public override void Initialize()
    {
        base.Initialize();
        foreach (var i in ArmyButton)
        {
            // Connects each slot's click to OnClick and its toggle change to OnChange.
            EventDelegate.Add(i.Button.onClick, OnClick);
            EventDelegate.Add(i.Selected.onChange, OnChange);
        }

        foreach (var i in SpriteSkills)
        {
            // A UIEventListener is added to each skill icon so that hovering reports through
            // OnSkillTip.
            UIEventListener l = i.Icon.gameObject.AddComponent<UIEventListener>();
            l.onHover += OnSkillTip;
        }

        stringLabels[1].text = GameDataDB.GetString(5020);
        stringLabels[2].text = GameDataDB.GetString(5021);
        stringLabels[3].text = GameDataDB.GetString(2018);
        stringLabels[4].text = GameDataDB.GetString(5023);
        stringLabels[5].text = GameDataDB.GetString(5025);
        stringLabels[6].text = GameDataDB.GetString(5024);
        stringLabels[7].text = GameDataDB.GetString(5026);
        stringLabels[8].text = GameDataDB.GetString(5050);
        stringLabels[9].text = GameDataDB.GetString(5049);
        stringLabels[10].text = GameDataDB.GetString(1062);
        stringLabels[11].text = GameDataDB.GetString(1063);
        stringLabels[12].text = GameDataDB.GetString(1064);
        stringLabels[13].text = GameDataDB.GetString(1065);
        stringLabels[14].text = GameDataDB.GetString(1066);
        stringLabels[15].text = GameDataDB.GetString(1067);
        stringLabels[16].text = GameDataDB.GetString(37);

        LabelTitle.text = GameDataDB.GetString(2022);
    }

    public static String GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }

    public void SetData(RoleData[] owners, PetData pet, int[] armys)
    {
        // The pet's own army becomes both the current and the selected army, so the first Refresh
        // shows no comparison. A null pet throws at armyGUID.
        Owners.Clear();
        Owners.AddRange(owners);
        CurrentPet = pet;
		CurrentArmy = pet.armyGUID;
		SelectedArmy = pet.armyGUID;
        Refresh();
    }

    /// <summary>
    /// When run as a coroutine, waits one frame with yield return null and then redraws.
    /// </summary>
    System.Collections.IEnumerator AsyncRefresh()
    {
        yield return null;
        Refresh();
    }

    public void Refresh()
    {
        if (CurrentPet != null)
        {
            Owner = null;
            List<int> models = new List<int>();
            for (int i = 0; i < Owners.Count; i++)
            {
                if (Owners[i].roleGUID == CurrentPet.OwnerGUID)
                {
                    Owner = Owners[i];
                }
            }

            // If no role in Owners matches the pet's OwnerGUID, Refresh stops and the previous
            // display stays. If several match, the last one wins.
            if (Owner == null)
                return;
            OwnerLV = Owner.Lv;

            RoleDBF role = GameDataDB.RoleDB.GetData(CurrentPet.roleGUID);
            LabelRoleName.text = GameDataDB.GetString(role.RoleName);
            LabelLevel.text = GameDataDB.GetString(5022) + OwnerLV.ToString();
            if (role != null)
            {
                // Army ids are gathered from the three trees in order, and only ids found in
                // ArmyDB are kept. Duplicates across trees are kept too, each taking its own
                // button; for example, trees [101, 102], [103] and [] give three buttons.
                ArmyTreeDBF tree = GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID1);
                if (tree != null)
                {
                    foreach (var armyGUID in tree.Armys)
                    {
                        if (GameDataDB.ArmyDB.GetData(armyGUID) != null)
                        {
                            models.Add(armyGUID);
                        }
                    }
                }


                tree = GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID2);
                if (tree != null)
                {
                    foreach (var armyGUID in tree.Armys)
                    {
                        if (GameDataDB.ArmyDB.GetData(armyGUID) != null)
                        {
                            models.Add(armyGUID);
                        }
                    }
                }

                tree = GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID3);
                if (tree != null)
                {
                    foreach (var armyGUID in tree.Armys)
                    {
                        if (GameDataDB.ArmyDB.GetData(armyGUID) != null)
                        {
                            models.Add(armyGUID);
                        }
                    }
                }
            }
            else
            {
                return;
            }

            // Slot i shows models[i]. Ids beyond the slot count are dropped, and slots beyond
            // models.Count keep whatever they showed before.
            for (int i = 0; i < models.Count; i++)
            {
                int ArmyGUID = models[i];
                // Enable means the army is in the pet's unlocked list; Current marks the army the
                // pet has now.
                ArmyPattern pat = SetArmyPattern(i, CurrentPet.roleGUID, ArmyGUID, CurrentPet.unLockArmy.Contains(ArmyGUID), CurrentPet.armyGUID == ArmyGUID);
                if (pat != null)
                    pat.Selected.value = SelectedArmy == ArmyGUID;
            }
            
            // Stats compare the pet's current army with SelectedArmy, and the model is built for
            // the selected army.
            SetInfo(CurrentPet, SelectedArmy);
            SetAvatar(CurrentPet.roleGUID, SelectedArmy);
        }
    }

    /// <summary>
    /// Returns null for an index past the button list so that Refresh can skip it. Locked armies
    /// get a disabled toggle and a head tinted opaque black. The rank sprite name comes from the
    /// army's TroopLv, so TroopLv 3 gives "RankStar_3". The ArmyGUID is stored on the slot for
    /// OnClick.
    /// </summary>
    ArmyPattern SetArmyPattern(int index, int RoleGUID, int ArmyGUID, bool Enable, bool Current)
    {
        if (index >= ArmyButton.Count)
            return null;

        ArmyPattern pat = ArmyButton[index];

        if (pat != null)
        {
            RoleDBF role = GameDataDB.RoleDB.GetData(RoleGUID);
            ArmyDBF army = GameDataDB.ArmyDB.GetData(ArmyGUID);
            RoleImageDBF image = GameDataDB.RoleImageDB.GetData(role.RoleImage);

            Utility.ChangeAtlasSprite(pat.Head, image.AtlasArmy, ArmyGUID.ToString());
            pat.Current.SetActive(Current);
            pat.Selected.enabled = Enable;
            pat.Selected.activeSprite.enabled = Enable;
            pat.Head.color = Enable ? Color.white : new Color(0, 0, 0, 1);

            pat.Rank.spriteName = string.Format("RankStar_{0}", army.TroopLv);
            pat.ArmyGUID = ArmyGUID;
        }

        return pat;
    }

    /// <summary>
    /// value1 is the current stat and value2 the compared one. The result is red when the compared
    /// value is lower, green when it is higher and white when they are equal; for example, MaxHP
    /// 500 against 450 gives red.
    /// </summary>
    Color AdjustmentColor(int value1, int value2)
    {
        return (value1 > value2) ? Color.red : (value1 < value2) ? Color.green : Color.white;
    }

    Color AdjustmentColor(float value1, float value2)
    {
        return (value1 > value2) ? Color.red : (value1 < value2) ? Color.green : Color.white;
    }

    /// <summary>
    /// The Current labels always show the pet's own army at OwnerLV. The abilities for the compared
    /// army are only built when selectedArmyGUID differs.
    /// </summary>
    public void SetInfo(PetData current, int selectedArmyGUID)
    {
        RoleDBF role = GameDataDB.RoleDB.GetData(current.roleGUID);

        RoleAbility roleAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(current.roleGUID, current.armyGUID, OwnerLV);
        ArmyDBF armyAbility = GameDataDB.ArmyDB.GetData(current.armyGUID);
        RoleAbility newAbility = null;
        ArmyDBF newArmyAbility = null;

        if (selectedArmyGUID != current.armyGUID)
        {
            newAbility = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(current.roleGUID, selectedArmyGUID, OwnerLV);
            newArmyAbility = GameDataDB.ArmyDB.GetData(selectedArmyGUID);
        }

        int index = 0;
        Attributes[index].Current.text = GameDataDB.GetString(armyAbility.GetArmyAbilityDBF().ArmyName); index++;
        Attributes[index].Current.text = roleAbility.MaxHP.ToString(); index++;
        Attributes[index].Current.text = roleAbility.MaxMP.ToString(); index++;
        Attributes[index].Current.text = roleAbility.RestoreMP.ToString(); index++;
        Attributes[index].Current.text = roleAbility.ATK.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Heal.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Hit.ToString(); index++;
        Attributes[index].Current.text = roleAbility.AVE.ToString(); index++;
        Attributes[index].Current.text = roleAbility.MaxAP.ToString(); index++;
        // A movement type other than Walk, Hover or Fly leaves the label's earlier text in place,
        // but index still advances.
        switch (armyAbility.GetArmyAbilityDBF().ActionType)
        {
            case UnitActionType.Walk:
                Attributes[index].Current.text = GameDataDB.GetString(5080);
                break;
            case UnitActionType.Hover:
                Attributes[index].Current.text = GameDataDB.GetString(5081);
                break;
            case UnitActionType.Fly:
                Attributes[index].Current.text = GameDataDB.GetString(5082);
                break;
        }
        index++;
        Attributes[index].Current.text = roleAbility.Light.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Dark.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Earth.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Water.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Fire.ToString(); index++;
        Attributes[index].Current.text = roleAbility.Wind.ToString();

        ArmyAbilityDBF a;
        // When the same army is selected, every comparison label is hidden and the skills come
        // from the current army.
        if (newAbility == null)
        {
            for (int i = 0; i < Attributes.Length; i++)
            {
                Attributes[i].Selected.gameObject.SetActive(false);
            }

            a = armyAbility.GetArmyAbilityDBF();
        }
        else
        {
            // Comparison rows follow the same index order as the Current labels. The name and
            // movement rows get text only, with no comparison colour.
            index = 0;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = GameDataDB.GetString(newArmyAbility.GetArmyAbilityDBF().ArmyName); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.MaxHP.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.MaxHP, newAbility.MaxHP); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.MaxMP.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.MaxMP, newAbility.MaxMP); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.RestoreMP.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.RestoreMP, newAbility.RestoreMP); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.ATK.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.ATK, newAbility.ATK); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Heal.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Heal, newAbility.Heal); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Hit.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Hit, newAbility.Hit); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.AVE.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.AVE, newAbility.AVE); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.MaxAP.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.MaxAP, newAbility.MaxAP); index++;
            Attributes[index].Selected.gameObject.SetActive(true); switch (newArmyAbility.GetArmyAbilityDBF().ActionType)
            {
                case UnitActionType.Walk:
                    Attributes[index].Selected.text = GameDataDB.GetString(5080);
                    break;
                case UnitActionType.Hover:
                    Attributes[index].Selected.text = GameDataDB.GetString(5081);
                    break;
                case UnitActionType.Fly:
                    Attributes[index].Selected.text = GameDataDB.GetString(5082);
                    break;
            }
            index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Light.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Light, newAbility.Light); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Dark.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Dark, newAbility.Dark); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Earth.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Earth, newAbility.Earth); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Water.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Water, newAbility.Water); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Fire.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Fire, newAbility.Fire); index++;
            Attributes[index].Selected.gameObject.SetActive(true); Attributes[index].Selected.text = newAbility.Wind.ToString(); Attributes[index].Selected.color = AdjustmentColor(roleAbility.Wind, newAbility.Wind);
            a = newArmyAbility.GetArmyAbilityDBF();
        }

        // All skill icons are hidden first, so slots left over from an earlier army with more
        // skills do not stay visible.
        foreach (SkillPattern s in SpriteSkills)
        {
            s.Icon.gameObject.SetActive(false);
        }
        if (a != null)
        {
            int i = 0;
            skills = new Dictionary<GameObject, SkillDBF>();
            List<int> skillList = new List<int>();
            // The role's own skill comes first, then the army's skills. An id missing from SkillDB
            // is skipped without using a slot, so ids [10, 99, 11] with 99 missing fill slots 0
            // and 1.
            skillList.Add(role.RoleSkill);
            skillList.AddRange(a.SkillList);
            foreach (int ID in skillList)
            {
                SkillDBF dbf = GameDataDB.SkillDB.GetData(ID);
                if (dbf != null)
                {
                    Utility.ChangeAtlasSprite(SpriteSkills[i].Icon, dbf.getAtlasName(), dbf.SkillIcon);
                    Utility.ChangeAtlasSprite(SpriteSkills[i].Element, dbf.getAtlasName(), dbf.getElementSprite());
                    SpriteSkills[i].Icon.gameObject.SetActive(true);
                    skills.Add(SpriteSkills[i++].Icon.gameObject, dbf);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the preview model. The old one is destroyed, and the new one gets
    /// Utility.ChangeTransparentShader on its renderers and is moved to the UI layer. It then sits
    /// at AvatarRoot's origin, scaled by 150, with a RenderQueueModifier pointed at AvatarRoot.
    /// </summary>
    public void SetAvatar(int RoleGUID, int ArmyGUID)
    {
        if (null != CurrentAvatar)
        {
            UnityEngine.GameObject.Destroy(CurrentAvatar);
        }
        CurrentAvatar = Avatar.GenerateAvatar(RoleGUID, ArmyGUID);
        Utility.ChangeTransparentShader(CurrentAvatar.GetComponentsInChildren<Renderer>());
        LayerSwitch.changeLayer(CurrentAvatar, LayerManager.GetLayerUI(), true);
        CurrentAvatar.transform.parent = AvatarRoot.transform;
        CurrentAvatar.transform.localPosition = Vector3.zero;
        CurrentAvatar.transform.localRotation = Quaternion.identity;
        CurrentAvatar.transform.localScale = Vector3.one * 150; ;
		RenderQueueModifier renderCustomer = CurrentAvatar.AddComponent(typeof(RenderQueueModifier)) as RenderQueueModifier;
		renderCustomer.m_target = AvatarRoot;
    }

    /// <summary>
    /// Finds the slot whose button raised the click. SelectedArmy only changes when a handler is
    /// subscribed to OnSelected, and nothing is redrawn here.
    /// </summary>
    void OnClick()
    {
        foreach (var i in ArmyButton)
        {
            if (i.Button == UIButton.current)
            {
                if (OnSelected != null)
                {
                    SelectedArmy = i.ArmyGUID;
                    OnSelected(i.ArmyGUID, CurrentPet.unLockArmy.Contains(i.ArmyGUID));
                }
            }
        }
    }

    void OnChange()
    {
    }

    /// <summary>
    /// Icons not found in skills are ignored. A true state raises OnShowSkillTip with that icon's
    /// skill, and a false state raises OnHideSkillTip. SetInfo must have built skills before any
    /// hover arrives.
    /// </summary>
    void OnSkillTip(GameObject go, bool state)
    {
        if (skills.ContainsKey(go))
        {
            if (state)
            {
                if (OnShowSkillTip != null)
                    OnShowSkillTip(skills[go]);
            }
            else
            {
                if (OnHideSkillTip != null)
                    OnHideSkillTip();
            }
        }
    }

    /// <summary>
    /// One stat row: Current holds the current army's value and Selected the compared army's value,
    /// which is hidden when there is no comparison.
    /// </summary>
    [Serializable]
    class AttributeData
    {
        public UILabel Current;
        public UILabel Selected;
    }

    /// <summary>
    /// One army button slot; SetArmyPattern writes ArmyGUID and OnClick reads it back.
    /// </summary>
    [Serializable]
    class ArmyPattern
    {
        public GameObject Root;
        public GameObject Current;
        public UISprite Head;

        public int ArmyGUID;
        public UISprite Rank;

        public UIButton Button;
        public UIToggle Selected;
    }

    /// <summary>
    /// One skill slot: the skill icon and its element sprite.
    /// </summary>
    [Serializable]
    class SkillPattern
    {
        public UISprite Icon;
        public UISprite Element;
    }
}
