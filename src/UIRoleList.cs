/*
 * Shows the pre-battle list of roles that can be sent into a stage, and keeps the stage system's
 * chosen-GUID list in step with toggle clicks. Show takes the stage system's chosen list, role
 * table, ignore set, force set and limit. It then builds the displayed set with LoadRoleListData,
 * creates one toggle per displayed role and fills them with SetAllToggleData. A toggle maps back
 * to its role through the index in its userData: that index selects an entry in toggleList, and
 * the entry's GUID keys m_showRoleAbilitys. Click handling edits m_chooseList and then redraws
 * every toggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class UIRoleList : CommonBackgroundGUI
{
    private const string GUI_ROLELIST_NAME = "UIRoleList";

    public UIToggle toggle;
    public UIScrollView ScrollView;
    public UIGrid Grid;

    public UIButton ok;
    public UILabel title;
    public UILabel count;
    public UILabel okLB;

    /// <summary>
    /// Entry i is the toggle for the i-th role that SetAllToggleData enumerates from
    /// m_showRoleAbilitys. GenerateToggles rebuilds the list to the same count.
    /// </summary>
    public List<UIToggleObject> toggleList;

    private List<int> m_chooseList;
    private Dictionary<int, RoleAbility> m_roleAbilitys;
    /// <summary>
    /// Roles actually listed: forced roles first, then every non-pet role that is not ignored. It
    /// is rebuilt on each Show.
    /// </summary>
    private Dictionary<int, RoleAbility> m_showRoleAbilitys;

    private HashSet<int> m_ignoreGUID;                                  // 不要出現的會員
    private HashSet<int> m_forceChooseGUID;                             // 強制選取出場會員
    private int m_maxChooseCount;                                       // 最大可選取角色(包含強制出場會員)
    #region private func
    private UIRoleList() : base(GUI_ROLELIST_NAME)
    {
        m_showRoleAbilitys = new Dictionary<int, RoleAbility>();
        toggleList = new List<UIToggleObject>();
    }

    /// <summary>
    /// 初始化UIRoleList最一開始會執行的動作（註冊事件等等）
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        okLB.text = GameDataDB.GetString(2010);
    }

    /// <summary>
    /// 顯示OKGUIObject
    /// </summary>
    public override void Show()
    {
        base.Show();

        // 初始化選取出場角色暫存名單
        m_chooseList = EOA4Application.instance.m_StageSystem.chooseGUID;
        m_roleAbilitys = EOA4Application.instance.m_StageSystem.tempRoleList;
        m_ignoreGUID = EOA4Application.instance.m_StageSystem.ignoreGUID;
        m_forceChooseGUID = EOA4Application.instance.m_StageSystem.forceChooseGUID;
        m_maxChooseCount = EOA4Application.instance.m_StageSystem.maxChooseCount;
        // 強制出場會員不在出場位置上時不佔名額，上限加一
        foreach (int forceChooseGUID in m_forceChooseGUID)
        {
            // getUnit must return a unit with a tile for each forced GUID. For example, a limit of
            // 4 with two forced roles, one of them off a placement tile, becomes 5.
            if (!EOA4Application.instance.m_StageSystem.getUnit(forceChooseGUID).occupiedTile.openForPlacement)
            {
                m_maxChooseCount++;
            }
        }

        // The displayed set must be built before the toggles are created, because GenerateToggles
        // sizes the list from it.
        LoadRoleListData();
        // StartCoroutine runs GenerateToggles up to its first yield immediately, so all toggles
        // exist before SetAllToggleData indexes them. Only the bounds refresh waits a frame.
        StartCoroutine(GenerateToggles());
        SetAllToggleData();

        // Re-measures and repositions the scroll view again half a second later.
        StartCoroutine(DelayRefreshScrollView());
    }
    /// <summary>
    /// 角色是否為強制選取出場的角色
    /// </summary>
    /// <param name="GUID">角色GUID</param>
    /// <returns></returns>
    private bool isForceChoose(int GUID)
    {
        return m_forceChooseGUID.Contains(GUID);
    }
    private bool isIgnoreGUID(int GUID)
    {
        return m_ignoreGUID.Contains(GUID);
    }

    /// <summary>
    /// True when the chosen count reaches the limit. Forced roles count toward it.
    /// </summary>
    private bool isFullSelectCount()
    {
        return m_chooseList.Count >= m_maxChooseCount;
    }

    /// <summary>
    /// 產生toggles
    /// </summary>
    private IEnumerator GenerateToggles()
    {
        // Old toggle objects are destroyed and the list is cleared, so repeated Show calls don't
        // pile up rows.
        foreach (UIToggleObject toggleData in toggleList)
        {
            NGUITools.Destroy(toggleData.m_main.gameObject);
        }
        toggleList.Clear();
        for (int i = 0; i < m_showRoleAbilitys.Count; i++ )
        {
            UIToggleObject toggleData = new UIToggleObject();
            // Each toggle is cloned from the template toggle as a child of the grid.
            GameObject go = NGUITools.AddChild(Grid.gameObject, toggle.gameObject);
            Grid.AddChild(go.transform);

            UIToggle uiToggle = go.GetComponent<UIToggle>();
            toggleData.SetData(uiToggle);
            toggleList.Add(toggleData);
        }
        yield return null;

        ScrollView.InvalidateBounds();
    }

    private void LoadRoleListData()
    {
        m_showRoleAbilitys.Clear();


        //先加入強制出場會員顯示名單
        foreach (int forceChooseGUID in m_forceChooseGUID)
        {
            // A forced role missing from the stage role table gets a newly created RoleAbility, so
            // it is listed anyway.
            if (!m_showRoleAbilitys.ContainsKey(forceChooseGUID))
            {
                if (m_roleAbilitys.ContainsKey(forceChooseGUID))
                {
                    m_showRoleAbilitys.Add(forceChooseGUID, m_roleAbilitys[forceChooseGUID]);
                }
                else
                {
                    m_showRoleAbilitys.Add(forceChooseGUID, EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(forceChooseGUID));
                }

            }
            // Forced roles are added to the chosen list here, so they are selected and counted
            // before any click.
            if ( !m_chooseList.Contains(forceChooseGUID) )
            {
                m_chooseList.Add(forceChooseGUID);
            }
        }

        //再加入可出場會員
        foreach (int em_roleAbilityGUID in m_roleAbilitys.Keys)
        {
            // Pets and ignored GUIDs are left out. Forced roles already added are skipped, so no
            // GUID appears twice.
            if (!isIgnoreGUID(em_roleAbilityGUID) && !m_roleAbilitys[em_roleAbilityGUID].IsPet())
            {
                if (m_showRoleAbilitys.ContainsKey(em_roleAbilityGUID))
                {
                    continue;
                }
                m_showRoleAbilitys.Add(em_roleAbilityGUID, m_roleAbilitys[em_roleAbilityGUID]);
            }
        }
    }
    private void SetAllToggleData()
    {
        int Index = 0;
        // Index follows the same dictionary enumeration that GenerateToggles used for its count.
        // userData stores the index so the click and hover handlers can map a toggle back to its
        // role.
        foreach (RoleAbility roleAbility in m_showRoleAbilitys.Values)
        {
            if (Index >= m_showRoleAbilitys.Count)
                continue;

            toggleList[Index].GUID = roleAbility.Role.roleGUID;
            toggleList[Index].m_main.userData = Index;
            toggleList[Index].m_content.text = GameDataDB.GetRoleName(roleAbility.Role.roleGUID);
            toggleList[Index].m_content.SetDirty();
            // The level text is built from a format string in the string table.
            toggleList[Index].m_lv.text = string.Format(GameDataDB.GetString(5031), roleAbility.Role.Lv.ToString());
            toggleList[Index].m_lv.SetDirty();

            RoleDBF roleDB = GameDataDB.RoleDB.GetData(roleAbility.Role.roleGUID);

            // A role missing from RoleDB gets an empty portrait.
            if ( roleDB == null )
            {
                Utility.ChangeAtlasSprite( toggleList[Index].m_picture, null, null);
            }
            else
            {
                RoleImageDBF imageDB = GameDataDB.RoleImageDB.GetData(roleDB.RoleImage);
                Utility.ChangeAtlasSprite(toggleList[Index].m_picture, imageDB.AtlasHead, imageDB.SpriteHead2);
            }
            ArmyDBF armyDB = GameDataDB.ArmyDB.GetData(roleAbility.Role.armyGUID);
            Utility.ChangeAtlasSprite(toggleList[Index].m_armyPic, armyDB.ArmyIconID);

            // Toggle state is recomputed from m_chooseList on every redraw, which also reverts a
            // click that the handler rejected.
            toggleList[Index].m_main.value = m_chooseList.Contains(roleAbility.Role.roleGUID);

            // Only selected toggles get the fight caption and checkmark. Forced roles use the
            // constraint checkmark sprite and string 5003.
            if (toggleList[Index].m_main.value == true)
            {
                if (m_forceChooseGUID.Contains(roleAbility.Role.roleGUID)) // 這個判斷式是 如果在強制選取名單之中 強制出場會員
                {
                    toggleList[Index].m_fight.text = GameDataDB.GetString(5003);
                    toggleList[Index].m_checkmark.spriteName = "BattleChaSetSelectComment(Constraint)";
                }
                else
                {
                    toggleList[Index].m_fight.text = GameDataDB.GetString(5002);
                    toggleList[Index].m_checkmark.spriteName = "BattleChaSetSelectComment";
                }
                toggleList[Index].m_fight.SetDirty();
            }

            toggleList[Index].m_main.gameObject.SetActive(true);

            Index++;
        }

        LabelTitle.text = GameDataDB.GetString(5005);
        title.text = GameDataDB.GetString(5004);
        // For example, three chosen roles with a limit of five read "3/5".
        count.text = m_chooseList.Count.ToString() + "/" + m_maxChooseCount;

        // At the limit, every unchosen listed role has its mask shown. Masks are hidden again only
        // when a non-forced role is deselected in OnToggleMouseClick.
        if ( isFullSelectCount() )
        {
            foreach (int GUID in m_showRoleAbilitys.Keys)
            {
                if (!m_chooseList.Contains(GUID))
                {
                    Debug.Log("open Mask:" + GUID);
                    GetToggleByGUID(GUID).m_Mask.SetActive(true);
                    
                }
            }
        }

    }
    #endregion
    #region public func
    /// <summary>
    /// Forced roles can't be toggled. A chosen role is removed, and an unchosen role is added only
    /// while under the limit, playing its fight voice clip if one loads. Every path then redraws
    /// all toggles and returns the clicked role's ability.
    /// </summary>
    public RoleAbility OnToggleMouseClick(GameObject go)
    {
        UIToggle toggleComponent = go.GetComponent<UIToggle>();
        // userData holds the index set in SetAllToggleData.
        int ToggleIndex = (int)toggleComponent.userData;

        // 點選到非強制出場會員
        if (!isForceChoose(toggleList[ToggleIndex].GUID))
        {
            if (m_chooseList.Contains(toggleList[ToggleIndex].GUID))
            {
                // 如果m_chooseList有 這個角色的GUID那就砍掉
                m_chooseList.Remove(toggleList[ToggleIndex].GUID);
                // Removing a role frees a slot, so every mask is cleared. SetAllToggleData shows
                // them again only if the list is still full.
                foreach (UIToggleObject t in toggleList)
                {
                    t.m_Mask.SetActive(false);
                }
            }
            else if (!isFullSelectCount())
            {
                // 目前出場總數是否已滿
                // 未達出場上限 可以再加入
                m_chooseList.Add(toggleList[ToggleIndex].GUID);
                // The role and its BattleOs entry are looked up without null checks, so both must
                // exist for the voice clip lookup.
                RoleDBF roleDB = GameDataDB.RoleDB.GetData(toggleList[ToggleIndex].GUID);
                BattleOSDBF os = GameDataDB.BattleOSDB.GetData(roleDB.BattleOs);
                AudioClip clip = ResourceManager.Instance.GetOS(os.Fight, true);
                if (clip != null)
                {
                    MusicControlSystem.PlaySound(clip, 1);
                }
            }
            else
            {
                // 已達出場上限 就不讓選取 把toggle關閉
                toggleComponent.value = false;
            }
        }
        else
        {
            Debug.LogWarning("GUID=[" + toggleList[ToggleIndex].GUID + "] 強制選取角色!");
        }

        SetAllToggleData();
        return m_showRoleAbilitys[toggleList[ToggleIndex].GUID];

    }
    /// <summary>
    /// Returns the hovered role's ability without changing the selection.
    /// </summary>
    public RoleAbility onToggleMouseHover(GameObject go)
    {
        UIToggle toggleComponent = go.GetComponent<UIToggle>();
        int ToggleIndex = (int)toggleComponent.userData;
        return m_showRoleAbilitys[toggleList[ToggleIndex].GUID];
    }
    /// <summary>
    /// Confirmation is allowed only when at least one role is chosen. Forced roles count, since
    /// LoadRoleListData added them.
    /// </summary>
    public bool OnEventClick( GameObject go )
    {
        // 確定用的 NGUI void OnEventClick

        if (m_chooseList.Count <= 0)
        {
            return false;
        }

        return true;

    }

    public RoleAbility GetRoleAbility(int index)
    {
        return m_showRoleAbilitys[toggleList[index].GUID];
    }

    /// <summary>
    /// Highlights the toggle at index by giving it the H sprite and every other toggle the N
    /// sprite.
    /// </summary>
    public void SetLockRoleList(int index)
    {
        foreach (var t in toggleList)
        {
            UIButton button = t.m_main.gameObject.GetComponent<UIButton>();
            button.normalSprite = "BattleChaSetSelect_N";
        }
        UIButton button2 = toggleList[index].m_main.gameObject.GetComponent<UIButton>();
        button2.normalSprite = "BattleChaSetSelect_H";
    }

    private IEnumerator DelayRefreshScrollView()
    {
        yield return new WaitForSeconds(0.5f);
        ScrollView.InvalidateBounds();
        ScrollView.UpdatePosition();
    }


    /// <summary>
    /// Linear search over toggleList. Returns null when no toggle holds the GUID.
    /// </summary>
    public UIToggleObject GetToggleByGUID(int GUID)
    {
        for (int i = 0; i < toggleList.Count; i++)
        {
            if (toggleList[i].GUID == GUID)
            {
                return toggleList[i];
            }
        }

        return null;
    }

    #endregion
}
