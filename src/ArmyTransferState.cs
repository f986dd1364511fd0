/*
 * Drives a screen where the player picks a roster member, browses that member's army trees,
 * previews each army on a 3D avatar, and unlocks or switches to an army. begin fetches or creates
 * the UI panels, fills them through UpdateUIAboutTransfer and then wires the click handlers, which
 * end, suspend and resume remove or restore. Every selection funnels into UpdateUIAboutTransfer,
 * which resolves an army ID and calls UpdateSelectArmy to rebuild the preview avatar and work out
 * m_changeJobStyle. The transfer button reads m_changeJobStyle and m_saveArmyID to pick an action:
 * change army directly, confirm an unlock through OKCancelBoxState, or do nothing. For units of
 * type eAlloy, a change builds three extra avatars and hands them to PlayMotionState inside a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameFramework;

public class ArmyTransferState : EOA4ScenesState
{
    /// <summary>
    /// The role shown in every panel; UpdateUIAboutTransfer refreshes it from the member list on
    /// each call, and other methods read roledata from it without a null check.
    /// </summary>
    private RoleIcon m_selectRole;
    private UIArmyInfo m_uiArmyInfo;
    private UIArmyTree m_uiArmyTree;
    private UIMemberList m_uiMemberList;
    private UIUnitInfo m_uiUnitInfo;
    private UIChangeJob m_uiChangeJob;
    private UISkillTip m_uiSkillTip;
    private ArmyInfoState m_armyInfoState;
    /// <summary>
    /// Set in processChangeJobStyle and by OnUnlockArmy; OnButtonArmyTransferClick branches on it.
    /// </summary>
    private ChangeJobStyle m_changeJobStyle;
    /// <summary>
    /// Preview avatar parented under the army info panel; DestroyAvatar destroys it and
    /// CreateArmyAvatar replaces it, and drag rotation acts on it.
    /// </summary>
    private GameObject m_myAvatar;
    private Camera m_avatarCamera;
    public GameObject m_objCamera;
    /// <summary>
    /// The die, color and new avatars are built only for eAlloy units and queued as actors for
    /// PlayMotionState.
    /// </summary>
    private GameObject m_dieAvatar;
    private GameObject m_colorAvatar;
    private GameObject m_newAvatar;

    /// <summary>
    /// Either the resolved army ID shown last, or -1 once begin has reset it; resume passes it back
    /// into UpdateUIAboutTransfer, and the transfer button acts on it.
    /// </summary>
    private int m_saveArmyID = -1;
    /// <summary>
    /// Cleared while ShowMotion_Finish runs its fade and waits, and set again just before
    /// PlayMotionState is pushed.
    /// </summary>
    public bool isShowMotionFinish=true;
    /// <summary>
    /// Filled by the unlock rule check when the player tries to learn an army; end sets it back to
    /// Success.
    /// </summary>
    private ENUM_UnlockResult result;

    public ArmyTransferState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

	public override void begin()
	{
        Debug.Log("ArmyTransferState begin");
		base.begin();

        // UIArmyTree and UIChangeJob are created here and deleted in end, while the other panels
        // are only looked up and are just hidden when the state ends.
        m_uiArmyInfo = gameApplication.guiManager.GetGUI(UIArmyInfo.GetUIName()) as UIArmyInfo;
        m_uiArmyTree = gameApplication.guiManager.AddGUI<UIArmyTree>(typeof(UIArmyTree).Name, 0, true);
        m_uiMemberList = gameApplication.guiManager.GetGUI(UIMemberList.GetUIName()) as UIMemberList;
        m_uiUnitInfo = gameApplication.guiManager.GetGUI(UIUnitInfo.GetUIName()) as UIUnitInfo;
        m_uiChangeJob = gameApplication.guiManager.AddGUI<UIChangeJob>(typeof(UIChangeJob).Name, 0, true);
        m_uiSkillTip = gameApplication.guiManager.GetGUI(UISkillTip.GetUIName()) as UISkillTip;

        // Runs after both AddGUI calls, so the new panels are set up along with the existing ones.
        gameApplication.guiManager.Initialize();
        m_saveArmyID = -1;
        // Only the close button applies on this screen; the role, pet and leader selectors are
        // hidden, as is the close button of the change-job panel.
        m_uiArmyInfo.ButtonClose.gameObject.SetActive(true);
        m_uiArmyInfo.ButtonSelectRole.gameObject.SetActive(false);
        m_uiArmyInfo.ButtonSelectPet.gameObject.SetActive(false);
        m_uiArmyInfo.ButtonSelectLeader.gameObject.SetActive(false);
        m_uiChangeJob.ButtonClose.gameObject.SetActive(false);

        // Passing -1 shows the army the selected role already has; handlers are wired afterwards,
        // so the first fill cannot trigger them.
        UpdateUIAboutTransfer(-1);
        AddCallBack();


	}

	public override void end()
	{
        Debug.Log("ArmyTransferState End");
        // Handlers are removed while the panel references are still set, because RemoveCallBack
        // goes through them.
        RemoveCallBack();

        gameApplication.guiManager.DeleteGUI(typeof(UIArmyTree).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIChangeJob).Name);

        m_uiArmyInfo.ButtonClose.gameObject.SetActive(false);
        // DestroyAvatar builds a new avatar camera at the end, so that camera object is destroyed
        // on the next line.
        DestroyAvatar();
        GameObject.DestroyImmediate(m_objCamera);
        uiHide();

        result = ENUM_UnlockResult.Success;

        // The references are cleared, so any call that needs the panels will fail until begin runs
        // again.
        m_uiArmyInfo = null;
        m_uiArmyTree = null;
        m_uiMemberList = null;
        m_uiUnitInfo = null;
        m_uiChangeJob = null;
        m_uiSkillTip = null;
	}

	public override void suspend()
	{
        // While another state is on top, this screen takes no clicks and its close button is
        // hidden; resume reverses both.
        RemoveCallBack();
        m_uiArmyInfo.ButtonClose.gameObject.SetActive(false);
	}

	public override void resume()
	{
        AddCallBack();
        // m_saveArmyID normally holds a resolved army ID at this point, so the default switch
        // branch runs and the same army is shown again.
        UpdateUIAboutTransfer(m_saveArmyID);
	}

	public override void update()
	{
		base.update();
	}

    /// <summary>
    /// Must mirror RemoveCallBack handler for handler; a subscription added here without its
    /// removal would fire once more after every resume.
    /// </summary>
    void AddCallBack() 
    {
        UIEventListener.Get(m_uiArmyInfo.ButtonClose.gameObject).onClick += OnButtonCloseClick;
        UIEventListener.Get(m_uiArmyInfo.SpriteRotatinArea.gameObject).onDrag += OnUIArmyInfoDrag;
        m_uiArmyInfo.onCloseButtonClick += OnRightCloseClick;

        for (int i = 0; i < m_uiArmyTree.PageButtons.Count; i++)
        {
            UIEventListener.Get(m_uiArmyTree.PageButtons[i].gameObject).onClick += OnButtonPageClick;
        }

        for(int i = 0;i<m_uiArmyTree.ArmyButtons.Count;i++)
        {
            UIEventListener.Get(m_uiArmyTree.ArmyButtons[i].gameObject).onClick += OnArmyButtonsClick;
        }

        // Only the first oneMemberPage member buttons are wired, not every entry in ButtonMembers.
        for (int i = 0; i < m_uiMemberList.oneMemberPage; i++)
        {
            UIEventListener.Get(m_uiMemberList.ButtonMembers[i].gameObject).onClick += OnSelectMemberListClick;
        }

        m_uiUnitInfo.OnShowTip += OnShowTip;
        m_uiUnitInfo.OnHideTip += OnHideTip;

        UIEventListener.Get(m_uiChangeJob.ButtonChangeJob.gameObject).onClick += OnButtonArmyTransferClick;

    }

    void RemoveCallBack() 
    {
        UIEventListener.Get(m_uiArmyInfo.ButtonClose.gameObject).onClick -= OnButtonCloseClick;
        UIEventListener.Get(m_uiArmyInfo.SpriteRotatinArea.gameObject).onDrag -= OnUIArmyInfoDrag;
        m_uiArmyInfo.onCloseButtonClick -= OnRightCloseClick;

        for (int i = 0; i < m_uiArmyTree.PageButtons.Count; i++)
        {
            UIEventListener.Get(m_uiArmyTree.PageButtons[i].gameObject).onClick -= OnButtonPageClick;
        }

        for (int i = 0; i < m_uiArmyTree.ArmyButtons.Count; i++)
        {
            UIEventListener.Get(m_uiArmyTree.ArmyButtons[i].gameObject).onClick -= OnArmyButtonsClick;
        }

        for (int i = 0; i < m_uiMemberList.oneMemberPage; i++)
        {
            UIEventListener.Get(m_uiMemberList.ButtonMembers[i].gameObject).onClick -= OnSelectMemberListClick;
        }

        m_uiUnitInfo.OnShowTip -= OnShowTip;
        m_uiUnitInfo.OnHideTip -= OnHideTip;
        UIEventListener.Get(m_uiChangeJob.ButtonChangeJob.gameObject).onClick -= OnButtonArmyTransferClick;
    }

    private void uiHide() 
    {
        m_uiArmyInfo.Hide();
        m_uiMemberList.Hide();
        m_uiUnitInfo.Hide();
        m_uiArmyTree.Hide();
        m_uiChangeJob.Hide();
        m_uiSkillTip.Hide();
    }

    /// <summary>
    /// Shows only the panels that are hidden; the skill tip is left out and appears only through
    /// OnShowTip.
    /// </summary>
    private void uiShow() 
    {   
        
        if (!m_uiMemberList.IsVisible()) 
        {
            m_uiMemberList.Show();
        }

        if (!m_uiUnitInfo.IsVisible())
        {
            m_uiUnitInfo.Show();
        }

        if (!m_uiArmyTree.IsVisible()) 
        {
            m_uiArmyTree.Show();
        }

        if (!m_uiArmyInfo.IsVisible()) 
        {
            m_uiArmyInfo.Show();
        }

        if (!m_uiChangeJob.IsVisible()) 
        {
            m_uiChangeJob.Show();
        }

    }

    /// <summary>
    /// For a non-pet the icon is stored as given. For a pet, the summoned role is found through the
    /// role's skill (skill, then SummonRoleID, role record, image record), and a new icon is built
    /// with the SpriteHead2 head. If any lookup fails, the error is logged and m_selectRole stays
    /// as it was.
    /// </summary>
    public void SetSelectRole(RoleIcon role, bool isPet)
    {
        if (!isPet)
        {
            m_selectRole = role;
        }
        else
        {
            SkillDBF rs = GameDataDB.SkillDB.GetData(role.roledata.getRole().RoleSkill);
            if (rs == null) 
            {
                Debug.LogError("ArmyTreeState Pet SetSelectRole Error");
                return;
            }
            RoleData rd = gameApplication.m_GameDataSystem.GetRole(rs.SummonRoleID);
            if (rd == null) 
            {
                Debug.LogError("ArmyTreeState Pet GetRole Error");
                return;
            }

            RoleDBF roleDB = GameDataDB.RoleDB.GetData(rd.roleGUID);
            if (roleDB == null)
            {
                Debug.LogError("ArmyTreeState Pet Get RoleDBF error ");
                return;
            }

            RoleImageDBF roleImageDB = GameDataDB.RoleImageDB.GetData(roleDB.RoleImage);
            if (roleImageDB == null)
            {
                Debug.LogError("ArmyTreeState Pet Get RoleImageDBF error ");
                return;
            }

            RoleIcon ri = new RoleIcon();

            ri.roledata = rd;
            ri.AtlasHeadName = roleImageDB.AtlasHead;
            ri.SpriteHeadName = roleImageDB.SpriteHead2;
            m_selectRole = ri;
        }
    }

    /// <summary>
    /// armyID is either a real army ID or a sentinel: -1 uses the selected role's current army, and
    /// -2, -3 and -4 select tree pages 0, 1 and 2, taking the army that page selects. For example,
    /// a click on page button 1 passes -3, so SetSelectArmyTree(1) runs and its return value
    /// becomes the army shown. index is passed to SetArmyIcon, and callers other than the army
    /// buttons leave it at -1.
    /// </summary>
    private void UpdateUIAboutTransfer(int armyID, int index = -1)
    {
        // The member list's current selection always becomes the role, so a pet chosen earlier
        // through SetSelectRole is replaced here.
        SetSelectRole(m_uiMemberList.GetRoleIcon(m_uiMemberList.SelectBtnIndex), false);
        m_uiArmyTree.SetSelectRole(m_selectRole);
        m_uiArmyTree.GetArmyList();
        switch (armyID)
        {
            case -1:
                m_uiArmyTree.SetPageBySelectRole();
                // The page is switched to fit the role before its army is read, so the tree and
                // the army shown stay in step.
                armyID = m_selectRole.roledata.armyGUID;
                break;
            case -2:
                armyID = m_uiArmyTree.SetSelectArmyTree(0);
                break;
            case -3:
                armyID = m_uiArmyTree.SetSelectArmyTree(1);
                break;
            case -4:
                armyID = m_uiArmyTree.SetSelectArmyTree(2);
                break;
            default:
                break;
        }

        m_uiMemberList.RefreshMemberList();
        m_uiMemberList.SetArmyTypeIcon();
        m_uiMemberList.SetSelectMark();
        // Stats are built from the role's current army and level, not from the army being
        // previewed; CompareTwoArmy later sets the previewed army against it.
        RoleAbility rae = gameApplication.m_GameDataSystem.CreateRoleAbility(m_selectRole.roledata.roleGUID, m_selectRole.roledata.armyGUID, m_selectRole.roledata.Lv);
        m_uiUnitInfo.setUnit(rae,UIUnitInfo.UITYPE.ADVANCE);
        m_uiArmyTree.RefreshPageMark();
        m_uiArmyTree.RefreshPageLabel();
        m_uiArmyTree.SetArmyIcon(index);
        m_uiArmyInfo.LabelTitle.text = m_uiArmyTree.GetTitleStr();

        UpdateSelectArmy(armyID);
        uiShow();
        m_uiArmyInfo.ButtonClose.gameObject.SetActive(true);
        // Stores the resolved ID, never the sentinel, so later clicks on the same army are ignored
        // and the transfer button acts on this ID.
        m_saveArmyID = armyID;
    }

    private void UpdateSelectArmy(int armyID)
    {
        Debug.Log("btnIndex selectArmyID " + armyID);
        SetArmyIntroduction(armyID);
        m_uiUnitInfo.CompareTwoArmy(m_selectRole.roledata, armyID);
        // Rebuilds the preview camera and avatar from scratch each time another army is shown.
        DestroyAvatar();
        CreateArmyAvatar(m_selectRole.roledata.roleGUID, armyID);
        processChangeJobStyle(armyID);
    }

    /// <summary>
    /// A zero or negative ID clears both labels, because there is no army record to read.
    /// </summary>
    private void SetArmyIntroduction(int armyID)
    {
        if (armyID <= 0)
        {
            m_uiChangeJob.LabelArmyName.text = string.Empty;
            m_uiChangeJob.LabelSpriteArmyIntroduction.text = string.Empty;
            return;
        }

        ArmyDBF armyDB = GameDataDB.ArmyDB.GetData(armyID);
        ArmyAbilityDBF abDB = GameDataDB.ArmyAbilityDB.GetData(armyDB.ArmyAbility);
        m_uiChangeJob.LabelArmyName.text = GameDataDB.GetString(abDB.ArmyName);
        m_uiChangeJob.LabelSpriteArmyIntroduction.text = GameDataDB.GetString(abDB.DynNoteID);
    }

    /// <summary>
    /// For an unlocked army, ChangeJob is chosen only if CheckChildArmy and CheckFatherArmy both
    /// pass and the army is not the current one; anything else is Watch. For a locked army,
    /// LearnJob is chosen only if both CheckSiblingArmy and CheckFatherArmy pass; anything else is
    /// Watch. The switch below sets the button state for the result, and all three styles use the
    /// same label string.
    /// </summary>
    private void processChangeJobStyle(int armyID) 
    {
        RoleData rd = m_selectRole.roledata;
        if (m_uiArmyTree.IsInUnlock(armyID))
        {
            //判断是否子兵种
            if (!rd.CheckChildArmy(armyID) || armyID == rd.armyGUID || !rd.CheckFatherArmy(armyID))
            {
                m_changeJobStyle = ChangeJobStyle.Watch;
            }
            else 
            {
                m_changeJobStyle = ChangeJobStyle.ChangeJob;
            }
        }
        else 
        {
            if (!(rd.CheckSiblingArmy(armyID)&&rd.CheckFatherArmy(armyID)))
            {
                m_changeJobStyle = ChangeJobStyle.Watch;
            }
            else 
            {
                m_changeJobStyle = ChangeJobStyle.LearnJob;
            }
        }
  
        switch (m_changeJobStyle) 
        {
            case ChangeJobStyle.ChangeJob:
                if (m_selectRole.roledata.armyGUID == armyID)
                {
                    SetChangeJobBtnState(false);
                }
                else 
                {
                    SetChangeJobBtnState(true);
                }
                
                m_uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
                break;
            case ChangeJobStyle.LearnJob:
                SetChangeJobBtnState(true);
                m_uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
                break;
            case ChangeJobStyle.Watch:
                SetChangeJobBtnState(false);
                m_uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// A disabled button is also deactivated, so in Watch mode it disappears instead of showing
    /// grayed out.
    /// </summary>
    private void SetChangeJobBtnState(bool state)
    {
        m_uiChangeJob.ButtonChangeJob.isEnabled = state;
        if (state)
        {
            m_uiChangeJob.ButtonChangeJob.SetState(UIButtonColor.State.Normal, false);
        }
        else 
        {
            m_uiChangeJob.ButtonChangeJob.SetState(UIButtonColor.State.Disabled, false);
        }
        m_uiChangeJob.ButtonChangeJob.gameObject.SetActive(state);
    }

    /// <summary>
    /// Writes the new army to the role's data straight away, for every unit type. Only eAlloy units
    /// get the motion sequence; every other type gets an OK box whose message is formatted with the
    /// role name and the new army name.
    /// </summary>
    private void OnChangeJob(int NewArmyID) 
    {
        OKCancelBoxState state = gameApplication.GetGameStateByName("OKCancelBoxState") as OKCancelBoxState; 

        RoleData roled = m_selectRole.roledata;
        roled.armyGUID = NewArmyID;


        if (roled.Type == UnitType.eAlloy) 
        {
            // Set to Watch so the transfer button does nothing more for this role. The three
            // avatars are built from roled after its army has already changed.
            m_changeJobStyle = ChangeJobStyle.Watch;
            ChangeDieAvatar(roled);
            ChangeColorAvatar(roled);
            ChangeNewAvatar(roled);

            // Clicks are unhooked before the coroutine starts, so no input lands while the fade
            // and motion are being set up.
            RemoveCallBack();
            gameApplication.StartCoroutine(ShowMotion_Finish());
           
        }
        else
        {
            string msg = string.Format(GameDataDB.GetString(6182), roled.GetRoleName(), roled.GetArmyName());
            gameApplication.PushOkBox(msg);
        }
    }

    /// <summary>
    /// Three motion entries are added to PlayMotionState, then the screen fades. After 0.5 s the
    /// preview camera is switched off, and after another 0.5 s the UI is hidden and PlayMotionState
    /// is pushed.
    /// </summary>
    IEnumerator ShowMotion_Finish() 
    {
        isShowMotionFinish=false;
        motionData newData = new motionData();

        PlayMotionState state = gameApplication.GetGameStateByName("PlayMotionState") as PlayMotionState;
        newData.actName = "changearmy";
        newData.sourceActor = m_dieAvatar;
        state.data.Add(newData);
        newData.actName = "changearmy";
        newData.sourceActor = m_colorAvatar;
        state.data.Add(newData);
        newData.actName = "changearmy_finish";
        newData.sourceActor = m_newAvatar;
        state.data.Add(newData);

        state.environment = "changearmy";
        state.currentCamera = Camera.main;
        state.nextLayer = LayerManager.GetLayerSuperSkill();
        state.type = PlayMotionType.multiple;

        gameApplication.StartToFade(null,0f,1f,0.5f,null);

        yield return new WaitForSeconds(0.5f);
        m_avatarCamera.enabled = false;
        yield return new WaitForSeconds(0.5f);

        uiHide();

        gameApplication.PushState("PlayMotionState");
        isShowMotionFinish = true;
    }

    /// <summary>
    /// The body uses the role image's DieBody together with the army's parts. The result is wrapped
    /// in a new "Actor" root and m_dieAvatar is pointed at that root, so the motion drives the
    /// wrapper and its UnitAnimation, not the bare mesh.
    /// </summary>
    public void ChangeDieAvatar(RoleData role)
    {
        if (role == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
            return;
        }

        RoleDBF roleDBF = role.getRole();
        if (roleDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() roleDBF = null"));
            return;
        }

        ArmyDBF armyDBF = role.getArmy();
        if (armyDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() armyDBF = null"));
            return;
        }

        RoleImageDBF roleImageDBF = role.getRoleImage();

        m_dieAvatar = Avatar.GenerateAvatar(roleImageDBF.DieBody, roleImageDBF.Face, roleImageDBF.Hair, armyDBF.Parts1, armyDBF.Parts2, armyDBF.Parts3,
        roleImageDBF.Parts1, roleImageDBF.Parts2, roleImageDBF.Parts3, string.Empty, string.Empty, armyDBF.isAvatar);

        GameObject rootPlayer = new GameObject("Actor");

        m_dieAvatar.transform.parent = rootPlayer.transform;
        m_dieAvatar.transform.localPosition = Vector3.zero;
        m_dieAvatar.transform.localScale = Vector3.one;
        m_dieAvatar.transform.localRotation = Quaternion.identity;

        m_dieAvatar.name = roleImageDBF.DieBody;

        // From here m_dieAvatar is the wrapper; the mesh object is reached only through its child.
        m_dieAvatar = rootPlayer;

        m_dieAvatar.AddComponent<UnitAnimation>();

        SetUpdateWhenOffscreen(m_dieAvatar);
    }


    public void ChangeColorAvatar(RoleData role)
    {
        if (role == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
            return;
        }

        RoleDBF roleDBF = role.getRole();
        if (roleDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() roleDBF = null"));
            return;
        }

        ArmyDBF armyDBF = role.getArmy();
        if (armyDBF == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() armyDBF = null"));
            return;
        }

        RoleImageDBF roleImageDBF = role.getRoleImage();


        GameObject hair_ss = ResourceManager.Instance.GetPlayer(roleImageDBF.Hair, true);
        Renderer[] rs = hair_ss.GetComponentsInChildren<Renderer>();


        for (int i = 0; i < rs.Length; i++) 
        {

            List<Material> mats = new List<Material>();
            for (int k = 0; k < rs[i].materials.Length; k++)
            {
                mats.Add(ResourceManager.Instance.GetMaterial("changearmy_b", true));
            }

            // Swaps sharedMaterials and keeps the slot count the same, so every submesh gets the
            // changearmy_b material.
            rs[i].sharedMaterials = mats.ToArray();

        }

        GameObject parts1 = null;
        switch (roleDBF.GUID)
        {
            case 9:
                parts1 = ResourceManager.Instance.GetPlayer("a042_p1_changearmy", true);
                break;
            case 10:
                parts1 = ResourceManager.Instance.GetPlayer("r010_p1_changearmy", true);
                break;
            case 13:
                parts1 = ResourceManager.Instance.GetPlayer("r013_p1_changearmy", true);
                break;
            case 14:
                parts1 = ResourceManager.Instance.GetPlayer("r014_p1_changearmy", true);
                break;
        }

        m_colorAvatar = Avatar.GenerateAvatar(ResourceManager.Instance.GetPlayer("changearmy_b", true), ResourceManager.Instance.GetPlayer("changearmy_f", true), hair_ss, null, null, null,
        parts1, null, null, null, null,armyDBF.isAvatar);

        GameObject rootPlayer = new GameObject("Actor");

        m_colorAvatar.transform.parent = rootPlayer.transform;
        m_colorAvatar.transform.localPosition = Vector3.zero;
        m_colorAvatar.transform.localScale = Vector3.one;
        m_colorAvatar.transform.localRotation = Quaternion.identity;

        m_colorAvatar.name = "changearmy_b";

        m_colorAvatar = rootPlayer;
        m_colorAvatar.AddComponent<UnitAnimation>();
        // Only the first renderer found under the root gets the UV scroller, at 0.8 in both
        // directions.
        Renderer rds=m_colorAvatar.GetComponentInChildren<Renderer>();

        if (null != rds)
        {
            M_UVScroller_All_Mask uvScroller = rds.gameObject.AddComponent<M_UVScroller_All_Mask>();
            if (uvScroller != null)
            {
                uvScroller.mainTextureVerticalSpeed = 0.8f;
                uvScroller.mainTextureHorizontalSpeed = 0.8f;
            }
        }



        SetUpdateWhenOffscreen(m_colorAvatar);
    }

    /// <summary>
    /// Builds the avatar for the new army from the army's body and parts plus the role's face and
    /// hair. It is not wrapped in a root, unlike the other two.
    /// </summary>
    public void ChangeNewAvatar(RoleData role)
    {
        if (role == null)
        {
            Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
            return;
        }

        RoleDBF roleDBF = role.getRole();
        ArmyDBF armyDBF = role.getArmy();
        RoleImageDBF roleImageDBF = role.getRoleImage();



        m_newAvatar = Avatar.GenerateAvatar(armyDBF.Body,roleImageDBF.Face, roleImageDBF.Hair, armyDBF.Parts1, armyDBF.Parts2, armyDBF.Parts3,
        roleImageDBF.Parts1, roleImageDBF.Parts2, roleImageDBF.Parts3, string.Empty, string.Empty,armyDBF.isAvatar);


        m_newAvatar.AddComponent<UnitAnimation>();
        SetUpdateWhenOffscreen(m_newAvatar);

    }

    /// <summary>
    /// Stops skinned meshes from being culled when their bounds leave the view, which keeps them
    /// animating during the motion sequence.
    /// </summary>
    void SetUpdateWhenOffscreen(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        SkinnedMeshRenderer[] skins = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer sk in skins)
        {
            sk.updateWhenOffscreen = true;
        }
    }

    /// <summary>
    /// The rank sprite name comes from the troop number; for example, troop 3 gives "RankStar_3" in
    /// the change-job atlas.
    /// </summary>
    private void SetRankAndMoney() 
    {
        int money = gameApplication.m_GameDataSystem.GetMoney();
        int troop = gameApplication.m_GameDataSystem.GetTroop();
        TroopDBF troopDBF = GameDataDB.TroopDB.GetData(troop);
        string rankName = GameDataDB.GetString(troopDBF.TroopNameID);
        m_uiArmyInfo.LabelMoney.text = money.ToString();
        m_uiArmyInfo.LabelRankName.text = rankName;
        string atlasRank = string.Format("RankStar_{0}", troop);
        Utility.ChangeAtlasSprite(m_uiArmyInfo.SpriteRankValue, "Atlas_CjangeJob01", atlasRank);
    }

    //call back

    private void OnButtonCloseClick(GameObject go)
    {
        Debug.Log("OnButtonCloseClick ");
        // Leaving this screen pops the state, and end then tears down the panels and avatar.
        gameApplication.PopState();
    }

    private void OnRightCloseClick()
    {
        Debug.Log("OnRightCloseClick ");
        if(isPlaying)
        gameApplication.PopState();
    }

    private void OnButtonPageClick(GameObject go)
    {
        Debug.Log("OnButtonPageClick ");
        UIButton btn = go.GetComponentInChildren<UIButton>();
        int btnIndex = (int)btn.userData;
        // A click on the page already selected is ignored; page indexes other than 0 to 2 fall
        // through and do nothing.
        if (btnIndex == m_uiArmyTree.GetSelectPage()) 
        {
            return;
        }
		switch (btnIndex) 
        {
            case 0:
                UpdateUIAboutTransfer(-2);
                break;
            case 1:
                UpdateUIAboutTransfer(-3);
                break;
            case 2:
                UpdateUIAboutTransfer(-4);
                break;
        }
    }

    private void OnArmyButtonsClick(GameObject go)
    {
        UIButton btn = go.GetComponentInChildren<UIButton>();
        int btnIndex = (int)btn.userData;
        // Clicks are ignored for armies not in the player's army set and for the army already on
        // show.
        int armyID = m_uiArmyTree.GetArmyIDByBtnIndex(btnIndex);
        if (!m_uiArmyTree.IsInMyArmys(armyID)) 
        {
            return;
        }

        if (m_saveArmyID == armyID) 
        {
            return;
        }

        UpdateUIAboutTransfer(armyID,btnIndex);


    }

    private void OnSelectMemberListClick(GameObject go)
    {
        Debug.Log("OnSelectMemberListClick ");
        UIButton btn  = go.GetComponentInChildren<UIButton>();
        int btnIndex = (int)btn.userData;
        // The list decides whether the selection changed; if not, no refresh is made.
        if(!m_uiMemberList.SetSelectButton(btnIndex))
            return;

        UpdateUIAboutTransfer(-1);
    }

    /// <summary>
    /// Each drag event turns the avatar by a fixed rotateSpeed degrees around Y, in the direction
    /// opposite to the horizontal drag. The drag distance plays no part; for example, delta.x = 12
    /// and delta.x = 1 both give -rotateSpeed.
    /// </summary>
    private void OnUIArmyInfoDrag(GameObject go, Vector2 delta) 
    {
        Quaternion rot = Quaternion.Euler(new Vector3(0, m_uiArmyInfo.rotateSpeed, 0));
        if (delta.x != 0f)
        {
            m_myAvatar.gameObject.transform.Rotate(rot.eulerAngles * (-delta.x / Mathf.Abs(delta.x)));
        }
    }

    private void OnShowTip(int GUID) 
    {
        m_uiSkillTip.SetSkillTip(GUID);
        m_uiSkillTip.Show();
    }

    private void OnHideTip() 
    {
        m_uiSkillTip.Hide();
    }

    /// <summary>
    /// ChangeJob switches at once to the saved army. LearnJob runs the unlock rules: a failure
    /// shows a plain OK box with the message, and a pass shows OK/Cancel with the army ID attached.
    /// Watch does nothing.
    /// </summary>
    private void OnButtonArmyTransferClick(GameObject go)
    {
        Debug.Log("OnButtonArmyTransferClick ");
        switch (m_changeJobStyle) 
        {
            case ChangeJobStyle.ChangeJob:
                OnChangeJob(m_saveArmyID);
                break;
            case ChangeJobStyle.LearnJob:
                string msg = string.Empty;
                OKCancelBoxState state = gameApplication.gameStateService.getState("OKCancelBoxState") as OKCancelBoxState;
                result = m_uiArmyTree.CheckUnlockRules(m_saveArmyID, out msg);
                
                if (result!= ENUM_UnlockResult.Success)
                {
                    state.SetBoxType(BoxStyle.OK);
                    state.SetDisplayMsg(msg);
                    state.SetButtonOK(GameDataDB.GetString(6057));
                }
                else
                {
                    state.SetBoxType(BoxStyle.OK_Cancel);
                    state.SetDisplayMsg(msg);
                    state.SetButtonOK(GameDataDB.GetString(6057));
                    state.SetButtonCancel(GameDataDB.GetString(6060));
                    state.SetIntPara(m_saveArmyID);
                    // Delegates run in the order they are added, so the army is unlocked and paid
                    // for before OnChangeJob switches the role to it.
                    state.ClickButtonOK_Int += OnUnlockArmy;
                    state.ClickButtonOK_Int += OnChangeJob;
                }

                gameApplication.PushState("OKCancelBoxState");
                break;
            case ChangeJobStyle.Watch:
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Searches only the current page's tree for the army. If it is there, the army is added to the
    /// player's set and to the role's unlocked list when missing, the tree icons refresh, CostMoney
    /// is taken off and the money and rank labels refresh. If the army is not on that page, nothing
    /// is unlocked or charged.
    /// </summary>
    private void OnUnlockArmy(int armyID) 
    {
        int pageIndex = m_uiArmyTree.GetSelectPage();
        RoleData rd = m_selectRole.roledata;
        ArmyTreeDBF amDB = rd.getArmyTree(pageIndex);
        foreach (int id in amDB.Armys)
        {
            if (id == armyID)
            {
                HashSet<int> myArmys = gameApplication.m_GameDataSystem.GetMyArmys();
                if (!myArmys.Contains(id))
                {
                    gameApplication.m_GameDataSystem.AddToMyArmys(id);
                }
                if (!rd.unLockArmy.Contains(id))
                {
                    rd.unLockArmy.Add(id);
                }
                m_uiArmyTree.SetArmyTreeIcon(pageIndex);
                ArmyDBF adb = GameDataDB.ArmyDB.GetData(armyID);
                // The cost is taken off by adding its negative, for example CostMoney 500 gives
                // AddMoney(-500).
                gameApplication.m_GameDataSystem.AddMoney(-adb.CostMoney);
                SetRankAndMoney();
                m_changeJobStyle = ChangeJobStyle.ChangeJob;
                Debug.Log("UnlockArmy armyID = " + armyID + " val+ " + id +" money "+ adb.CostMoney);
                break;
            }
        }
    }

    //avtar
    public void InitialAvatarCamera() 
    {
        // Reuses the existing camera object if there is one; DestroyAvatar clears it first, so in
        // practice each call creates a new one.
        if (m_objCamera == null)
        {
            m_objCamera = new GameObject("avatatCamera", new System.Type[]{
            typeof(Camera)});
        }

        m_avatarCamera = m_objCamera.GetComponent<Camera>();
        // The camera renders only the change-job layer and clears depth alone, so it draws over
        // what is already on screen; depth 6 sets its order against other cameras.
        m_avatarCamera.cullingMask = (1 << LayerManager.GetLayerChangeJob());
        m_avatarCamera.depth = 6;
        m_avatarCamera.transform.position = new Vector3(100, 50, 0);
        m_avatarCamera.clearFlags = CameraClearFlags.Depth;
        m_avatarCamera.orthographic = true;
        m_avatarCamera.orthographicSize = m_uiArmyInfo.avatarSize;

        UIViewport view = m_avatarCamera.gameObject.GetComponent<UIViewport>();

        if (view == null)
        {
            view = m_avatarCamera.gameObject.AddComponent<UIViewport>();
        }

        // UIViewport places this camera's view in the rectangle between the two marker sprites on
        // the army info panel.
        view.topLeft = m_uiArmyInfo.SpriteLeftTop.transform;
        view.bottomRight = m_uiArmyInfo.SpriteRightBottom.transform;
        view.sourceCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI()); ;
        view.fullSize = m_uiArmyInfo.viewPortSize;
    }


    /// <summary>
    /// Removes the viewport component, the camera component, the preview avatar and the camera
    /// object, then builds a new camera, so the state always leaves with one avatar camera in
    /// place.
    /// </summary>
    private void DestroyAvatar()
    {
        #region 带角色预览
        if (m_avatarCamera != null)
        {
            UIViewport viewport = m_avatarCamera.GetComponent<UIViewport>();
            if (viewport != null)
            {
                GameObject.DestroyImmediate(viewport);
            }
            GameObject.DestroyImmediate(m_avatarCamera);
        }

        if (m_myAvatar != null)
        {
            GameObject.DestroyImmediate(m_myAvatar);
        }
        
        
        if (m_objCamera != null)
        {
            GameObject.DestroyImmediate(m_objCamera);
        }
        InitialAvatarCamera();
        #endregion
    }
    public void CreateArmyAvatar(int roleID, int selectArmyID)
    {
        // UnitAnimation is added, and stand played, only when the generated avatar lacks one; an
        // existing component is left to run as it is.
        m_myAvatar = Avatar.GenerateAvatar(roleID, selectArmyID);
        UnitAnimation pav = m_myAvatar.GetComponent<UnitAnimation>();

        if (null == pav)
        {
            pav = m_myAvatar.AddComponent<UnitAnimation>();
            pav.Play(AnimationType.AniStand);
        }

        Utility.ChangeTransparentShader(m_myAvatar.GetComponentsInChildren<Renderer>());

        // Moves the avatar onto the UI layer so it draws with the army info panel; the scale of
        // 150 sizes it for that panel's space.
        LayerSwitch.changeLayer(m_myAvatar, LayerManager.GetLayerUI(), true);

        #region

        m_myAvatar.transform.parent = m_uiArmyInfo.AvatarRoot.transform;
        m_myAvatar.transform.localPosition = Vector3.zero;
        m_myAvatar.transform.localRotation = Quaternion.identity;
        m_myAvatar.transform.localScale = Vector3.one * 150;
        // The render queue is tied to the rank sprite, so the avatar sorts against that widget.
        RenderQueueModifier rqm = m_myAvatar.AddComponent<RenderQueueModifier>();
        rqm.m_target = m_uiArmyInfo.SpriteRankValue;
        #endregion

    }

}
