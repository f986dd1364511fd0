/*
 * Runs the army info screen as a game state: begin creates army, unit, member-list and skill-tip
 * UIs, shows them, fills them through ResetUI and then hooks the handlers. Choosing a member goes
 * through SetSelectButton, which fills the unit panel, bust photo, leader button and pet button
 * for that member. suspend unhooks handlers, hides the panels and destroys any avatar; resume
 * rehooks them and rebuilds everything through ResetUI. The role and pet buttons push further
 * states, and the avatar helpers build and tear down a model together with its own cropped camera.
 */
using UnityEngine;

/// <summary>
/// Pairs a member's role data with the atlas and sprite names used for its head icon.
/// </summary>
public class RoleIcon
{
    public RoleData roledata;
    public string AtlasHeadName;
    public string SpriteHeadName;
}

public class ArmyInfoState : EOA4ScenesState
{
    /// <summary>
    /// Name given to the GameObject created for the avatar camera.
    /// </summary>
    public const string cameraName = "avatatCamera";
    UIArmyInfo uiArmyInfo;
    UIUnitInfo uiUnitInfo;
    UIMemberList uiMemberList;
    UISkillTip uiSkillTip;

    /// <summary>
    /// 模型相關
    /// </summary>
    public GameObject myAvatar;
    /// <summary>
    /// Avatar camera and its GameObject are reused by InitialAvatarCamera while they exist, and
    /// DestroyAvatar removes both.
    /// </summary>
    public Camera avatarCamera;
    public GameObject objCamera;

    public ArmyInfoState
        (
            string name, string sceneName, GameFramework.GameApplication gameApplication
        )
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("ArmyInfoState begin");
        base.begin();
        uiArmyInfo = gameApplication.guiManager.AddGUI<UIArmyInfo>(typeof(UIArmyInfo).Name);
        uiUnitInfo = gameApplication.guiManager.AddGUI<UIUnitInfo>(typeof(UIUnitInfo).Name);
        uiMemberList = gameApplication.guiManager.AddGUI<UIMemberList>(typeof(UIMemberList).Name);
        uiSkillTip = gameApplication.guiManager.AddGUI<UISkillTip>(typeof(UISkillTip).Name);
        // Set before guiManager.Initialize, so the unit panel is initialised without its common
        // background.
        uiUnitInfo.enableCommonBackground = false;
        gameApplication.guiManager.Initialize();

        uiArmyInfo.Show();
        uiUnitInfo.Show();
        uiMemberList.Show();
        ResetUI();
        AddCallBack();
    }

    public override void end()
    {
        // Handlers are removed before the GUIs are deleted, because RemoveCallBack reads their
        // button fields.
        RemoveCallBack();
        gameApplication.guiManager.DeleteGUI(typeof(UIArmyInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIUnitInfo).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UIMemberList).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UISkillTip).Name);
        DestroyAvatar();
        uiArmyInfo = null;
        uiUnitInfo = null;
        uiMemberList = null;
        uiSkillTip = null;

        Debug.Log("ArmyInfoState End");
    }

    public override void suspend()
    {
        RemoveCallBack();
        uiUnitInfo.Hide();
        uiMemberList.Hide();
        // The buttons are hidden one by one because uiArmyInfo itself stays visible while another
        // state is on top.
        uiArmyInfo.ButtonClose.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectRole.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectPet.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectLeader.gameObject.SetActive(false);
        uiArmyInfo.SpriteBust.gameObject.SetActive(false);
        DestroyAvatar();
    }

    public override void resume()
    {
        AddCallBack();
        uiArmyInfo.Show();
        uiUnitInfo.Show();
        uiMemberList.Show();
        // After the buttons are restored, the pet button is switched off here and set again when
        // ResetUI calls CheckPetButton for the selected member.
        ChangeJobState state = gameApplication.gameStateService.getState(typeof(ChangeJobState).Name) as ChangeJobState;
        uiArmyInfo.ButtonClose.gameObject.SetActive(true);
        uiArmyInfo.ButtonSelectRole.gameObject.SetActive(true);
        uiArmyInfo.ButtonSelectPet.gameObject.SetActive(false);
        uiArmyInfo.ButtonSelectLeader.gameObject.SetActive(true);
        uiArmyInfo.SpriteBust.gameObject.SetActive(true);

        ResetUI();
    }

    public override void update()
    {
        base.update();
    }

    private void AddCallBack()
    {
        UIEventListener.Get(uiArmyInfo.ButtonClose.gameObject).onClick += OnButtonCloseClick;
        uiArmyInfo.onCloseButtonClick += new GameFramework.BaseGUI.CloseButtonClick(OnRightCloseClick);
        UIEventListener.Get(uiArmyInfo.ButtonSelectRole.gameObject).onClick += OnButtonSelectRoleClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectLeader.gameObject).onClick += OnButtonSelectLeaderClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectPet.gameObject).onClick += OnButtonSelectPetClick;

        uiUnitInfo.OnShowTip += OnShowTip;
        uiUnitInfo.OnHideTip += OnHideTip;
        // Handlers are hooked only on the first oneMemberPage buttons, so ButtonMembers must hold
        // at least that many entries.
        for (int i = 0; i < uiMemberList.oneMemberPage; i++)
        {
            UIEventListener.Get(uiMemberList.ButtonMembers[i].gameObject).onClick += OnButtonMemberClick;
        }
    }

    private void RemoveCallBack()
    {
        UIEventListener.Get(uiArmyInfo.ButtonClose.gameObject).onClick -= OnButtonCloseClick;
        uiArmyInfo.onCloseButtonClick -= new GameFramework.BaseGUI.CloseButtonClick(OnRightCloseClick);
        UIEventListener.Get(uiArmyInfo.ButtonSelectRole.gameObject).onClick -= OnButtonSelectRoleClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectLeader.gameObject).onClick -= OnButtonSelectLeaderClick;
        UIEventListener.Get(uiArmyInfo.ButtonSelectPet.gameObject).onClick -= OnButtonSelectPetClick;

        uiUnitInfo.OnShowTip -= OnShowTip;
        uiUnitInfo.OnHideTip -= OnHideTip;
        for (int i = 0; i < uiMemberList.oneMemberPage; i++)
        {
            UIEventListener.Get(uiMemberList.ButtonMembers[i].gameObject).onClick -= OnButtonMemberClick;
        }
    }

    private void ResetUI()
    {
        // The member data is reloaded before the page is computed, so that SelectBtnIndex is read
        // against the current party.
        uiMemberList.pageIndex = 0;
        uiArmyInfo.SetUILabel();
        SetRankAndMoney();
        uiMemberList.GetMemberData(gameApplication.m_GameDataSystem.GetRolesInParty());
        if (uiMemberList.SelectBtnIndex != 0)
        {
            // SelectBtnIndex counts across all pages: with oneMemberPage 5, index 7 gives page 7/5
            // = 1 and slot 7%5 = 2, which is passed to SetSelectButton below.
            uiMemberList.pageIndex = uiMemberList.SelectBtnIndex / uiMemberList.oneMemberPage;
        }
        uiMemberList.RefreshMemberList();
        EOA4Application.instance.StartCoroutine(uiMemberList.ResetScrollViewPosition());
        SetSelectButton(uiMemberList.SelectBtnIndex % uiMemberList.oneMemberPage);
        uiArmyInfo.CheckPetButton(uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex).roledata);
        SetFeatPrgBar();
    	uiMemberList.SetArmyTypeIcon();
    }

    private void OnButtonCloseClick(GameObject go)
    {
        Debug.Log("OnButtonCloseClick " + "");
        gameApplication.PopState();
    }

    private void OnRightCloseClick()
    {
        Debug.Log("OnButtonCloseClick " + "");
        // The right-side close only pops the state while isPlaying is true, unlike ButtonClose,
        // which always pops.
        if (isPlaying)
            gameApplication.PopState();
    }

    private void OnButtonMemberClick(GameObject go)
    {
        UIButton btn = go.GetComponentInChildren<UIButton>();
        // The button's userData holds an int slot index, and the cast throws if it holds anything
        // else.
        int val = (int)btn.userData;
        SetSelectButton(val);
    }

    private void SetSelectButton(int val)
    {
        // The member list decides whether the slot is a valid selection; on false nothing else
        // changes.
        bool result = uiMemberList.SetSelectButton(val);

        if (!result)
            return;
        RoleIcon info = uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex);
        // Builds the displayed stats from the member's role GUID, army GUID and level.
        RoleAbility data = gameApplication.m_GameDataSystem.CreateRoleAbility(info.roledata.roleGUID, info.roledata.armyGUID, info.roledata.Lv);
        uiUnitInfo.setUnit(data, UIUnitInfo.UITYPE.ADVANCE);
        uiArmyInfo.ButtonSelectRole.isEnabled = true;
        uiArmyInfo.SetHalfLengthPhoto(info.roledata.roleGUID);
        UpdateLeaderButton(info.roledata.roleGUID);
        uiArmyInfo.CheckPetButton(uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex).roledata);
    }

    private void UpdateLeaderButton(int LeaderID)
    {
        // The leader button is disabled when the shown member is already the leader, so it can't
        // be reassigned to the same role.
        if (gameApplication.m_GameDataSystem.leaderID == LeaderID)
        {
            uiArmyInfo.ButtonSelectLeader.isEnabled = false;
        }
        else
        {
            uiArmyInfo.ButtonSelectLeader.isEnabled = true;
        }
    }

    private void OnButtonSelectRoleClick(GameObject go)
    {
        // Guards the push, because the pushed state works on the selected member and an index
        // outside the result list would have no role.
        if (uiMemberList.SelectBtnIndex < 0 || uiMemberList.SelectBtnIndex >= uiMemberList.GetResultList().Count)
        {
            Debug.LogError("uiMemberList.SelectBtnIndex error " + uiMemberList.SelectBtnIndex + " " + uiMemberList.GetResultList().Count);
            return;
        }
        gameApplication.PushState(typeof(ArmyTransferState).Name);
    }

    public void SetRankAndMoney()
    {
        int money = gameApplication.m_GameDataSystem.GetMoney();
        int armyRank = gameApplication.m_GameDataSystem.GetTroop();
        TroopDBF rankData = GameDataDB.TroopDB.GetData(armyRank);
        string rankName = GameDataDB.GetString(rankData.TroopNameID);
        uiArmyInfo.LabelMoney.text = money.ToString();
        uiArmyInfo.LabelRankName.text = rankName;
        // Sprite names follow the rank number, so rank 3 selects "RankStar_3" in that atlas.
        string armyRankSpriteName = string.Format("RankStar_{0}", armyRank);
        Utility.ChangeAtlasSprite(uiArmyInfo.SpriteRankValue, "Atlas_CjangeJob01", armyRankSpriteName);
    }

    public void InitialAvatarCamera()
    {
        // Reuses an existing camera object; after DestroyAvatar the destroyed object compares
        // equal to null in Unity, so a new one is created.
        if (objCamera == null)
        {
            objCamera = new GameObject(cameraName, typeof(Camera));
        }
        avatarCamera = objCamera.GetComponent<Camera>();
        // Renders only the single layer returned by GetLayerChangeJob, on top of lower-depth
        // cameras.
        avatarCamera.cullingMask = 1 << LayerManager.GetLayerChangeJob();
        avatarCamera.depth = 6f;
        avatarCamera.transform.position = new Vector3(100, 50, 0);
        // Clearing only depth keeps whatever earlier cameras drew, so the model is layered over
        // the UI.
        avatarCamera.clearFlags = CameraClearFlags.Depth;
        avatarCamera.orthographic = true;
        avatarCamera.orthographicSize = uiArmyInfo.avatarSize;

        //加上 camera 裁減其他畫面的 script
        UIViewport viewPortscript = avatarCamera.gameObject.GetComponent<UIViewport>();
        // UIViewport is added only if absent, so repeated calls don't stack components.
        if (null == viewPortscript)
        {
            viewPortscript = avatarCamera.gameObject.AddComponent<UIViewport>();
        }
        // The viewport is cropped to the rectangle between the two marker sprites, measured
        // through the UI camera.
        viewPortscript.topLeft = uiArmyInfo.SpriteLeftTop.transform;
        viewPortscript.bottomRight = uiArmyInfo.SpriteRightBottom.transform;
        viewPortscript.sourceCamera = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
        viewPortscript.fullSize = uiArmyInfo.viewPortSize;
    }

    public void DestroyAvatar()
    {
        if (avatarCamera != null)
        {
            UIViewport viewPortscript = avatarCamera.GetComponent<UIViewport>();
            if (viewPortscript != null)
            {
                // Removes the viewport script and the Camera component before destroying the
                // avatar and the camera object itself.
                GameObject.DestroyImmediate(viewPortscript);
            }
            GameObject.DestroyImmediate(avatarCamera);
        }
        if (myAvatar != null)
        {
            GameObject.DestroyImmediate(myAvatar);
        }
        if (objCamera != null)
        {
            GameObject.DestroyImmediate(objCamera);
        }
    }

    public void CreateArmyAvatar(int roleID, int selectArmyID)
    {
        myAvatar = Avatar.GenerateAvatar(roleID, selectArmyID);

        UnitAnimation myAnimationComp = myAvatar.GetComponent<UnitAnimation>();
        // The stand animation is started only when this call adds the UnitAnimation component; an
        // avatar that already has one keeps its current state.
        if (null == myAnimationComp)
        {
            myAnimationComp = myAvatar.AddComponent<UnitAnimation>();
            myAnimationComp.Play(AnimationType.AniStand);
        }

        // hack 成透明材質
        Utility.ChangeTransparentShader(myAvatar.GetComponentsInChildren<Renderer>());

        // Moves the model onto the UI layer so it draws together with the interface.
        LayerSwitch.changeLayer(myAvatar, LayerManager.GetLayerUI(), true);

        myAvatar.transform.parent = uiArmyInfo.AvatarRoot.transform;
        myAvatar.transform.localPosition = Vector3.zero;
        myAvatar.transform.localRotation = Quaternion.identity;
        // UI units are much smaller than model units, so the model is scaled up 150 times under
        // AvatarRoot.
        myAvatar.transform.localScale = Vector3.one * 150;

        // Ties the model's render order to the rank sprite.
        RenderQueueModifier script = myAvatar.AddComponent<RenderQueueModifier>();
        script.m_target = uiArmyInfo.SpriteRankValue;
    }

    private void OnButtonSelectLeaderClick(GameObject go)
    {
        RoleIcon info = uiMemberList.GetRoleIcon(uiMemberList.SelectBtnIndex);
        // Stores the new leader in the shared game data, then disables the leader button and
        // refreshes the list.
        gameApplication.m_GameDataSystem.leaderID = info.roledata.roleGUID;
        UpdateLeaderButton(info.roledata.roleGUID);
        uiMemberList.RefreshMemberList();
    }

    public string GetCameraName()
    {
        return cameraName;
    }

    public void SetFeatPrgBar()
    {
        int feat = gameApplication.m_GameDataSystem.GetFeat();
        int TroopID = gameApplication.m_GameDataSystem.GetTroop();
        int needFeat;
        TroopDBF data = GameDataDB.TroopDB.GetData(TroopID);
        needFeat = data.NeedFeat;
        // Float division gives the fill ratio: feat 30 with NeedFeat 120 gives 0.25 and the label
        // "30/120". A NeedFeat of 0 yields Infinity, or NaN when feat is also 0, rather than
        // throwing.
        uiArmyInfo.SliderFeat.value = (float)feat / (float)needFeat;
        uiArmyInfo.LabelSliderFeat.text = string.Format("{0}/{1}", feat, needFeat);
    }

    private void OnShowTip(int GUID)
    {
        // The unit panel raises these events with a skill GUID, and the shared tip UI is filled
        // and shown for it.
        uiSkillTip.SetSkillTip(GUID);
        uiSkillTip.Show();
    }
    private void OnHideTip()
    {
        uiSkillTip.Hide();
    }

    private void OnButtonSelectPetClick(GameObject go)
    {
        // PetInfoState is pushed on top, so this state is suspended rather than ended.
        gameApplication.PushState(typeof(PetInfoState).Name);
    }
}
