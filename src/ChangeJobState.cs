/*
 * Drives the screen where a party member's army is previewed, learned or changed, with its
 * behaviour picked by a ChangeJobStyle set before the state starts. Callers set the role, the
 * starting army and the style through the public setters. begin then builds the UI, and
 * SetSelectArmy refreshes the labels, the stat comparison, the preview avatar held by
 * ArmyInfoState and the action button. Clicking the button either changes the army at once or,
 * when learning, pushes a confirmation box whose OK runs UnlockArmy and then ChangeJob. For eAlloy
 * units ChangeJob builds three avatars and hands them to PlayMotionState; other units get a
 * message box.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameFramework;
public class ChangeJobState : EOA4ScenesState
{
	
	/// <summary>
	/// UIChangeJob is created in begin and deleted in end; the other panels are fetched from the
	/// GUI manager and are only shown, hidden or queried here.
	/// </summary>
	private UIChangeJob uiChangeJob;
	private UIUnitInfo uiUnitInfo;
	private UIArmyInfo uiArmyInfo;
	private UIArmyTree uiArmyTree;
	private UISkillTip uiSkillTip;
	/// <summary>
	/// Owns the rotating preview avatar and its camera, so this state rebuilds and destroys that
	/// avatar through it rather than holding the avatar itself.
	/// </summary>
	private ArmyInfoState armyinfostate;
	
	/// <summary>
	/// Returned as-is by GetMotionData; ShowMotion_Finish writes to PlayMotionState's own list, not
	/// this one.
	/// </summary>
	public List<motionData> data;
	
	/// <summary>
	/// False only during the one-second lead-in of ShowMotion_Finish, and OnRightCloseClick refuses
	/// to pop the state while it is false.
	/// </summary>
	private bool isShowMotionFinish = true;
	
	/// <summary>
	/// The three avatars handed to PlayMotionState; the die and colour fields end up referring to
	/// an "Actor" parent object, while the new one refers to the generated avatar itself.
	/// </summary>
	private GameObject dieAvatar;
	private GameObject ColorAvatar;
	private GameObject NewAvatar;
	
	private RoleIcon originalRole;			//original role in partymenu
	private int chooseArmyID;				//current choosen army, may be the same as designated by originalrole
	
	private ChangeJobStyle uiStyle;			//modify this var by setting different ui type, as well as presentation
	
    public ChangeJobState(string name, string sceneName, GameApplication gameApplication)
		: base(name, sceneName, gameApplication)
    {		    
    }

    /// <summary>
    /// originalRole must be set before this runs, because SetSelectArmy reads
    /// originalRole.roledata; chooseArmyID and uiStyle likewise come from SetChooseArmyID and
    /// SetUIStyle.
    /// </summary>
    public override void begin()
    {
        Debug.Log("ChangeJobState begin");
		
        base.begin();

        uiChangeJob = gameApplication.guiManager.AddGUI<UIChangeJob>(typeof(UIChangeJob).Name, 0, true);
		uiUnitInfo = (gameApplication.guiManager.GetGUI(UIUnitInfo.GetUIName()) as UIUnitInfo);
		uiArmyInfo = (gameApplication.guiManager.GetGUI(UIArmyInfo.GetUIName()) as UIArmyInfo);
		uiArmyTree = (gameApplication.guiManager.GetGUI(UIArmyTree.GetUIName()) as UIArmyTree);		
		uiSkillTip = (gameApplication.guiManager.GetGUI(UISkillTip.GetUIName()) as UISkillTip);
		
		armyinfostate = (gameApplication.GetGameStateByName("ArmyInfoState") as ArmyInfoState);
		
        gameApplication.guiManager.Initialize();
		
		// The army button stays hidden on this screen; the label setup on the next line activates
		// the change-job button but leaves it disabled until SetSelectArmy decides its state.
		uiChangeJob.ButtonArmy.gameObject.SetActive(false);		
		SetChangeJobBtnLabel();		
		
		AddCallBack();
		
		uiChangeJob.Show();	
		uiUnitInfo.Show();
		
		if (uiArmyTree.IsVisible())
			uiArmyTree.Hide();
		
		// Runs last, so the labels, the stat comparison, the avatar and the button state all
		// reflect the starting army once the panels are shown.
		SetSelectArmy(chooseArmyID);
		
    }

    /// <summary>
    /// Callbacks are removed before the GUI is deleted because RemoveCallBack dereferences
    /// uiChangeJob's buttons; the panel references are nulled afterwards, and begin fetches them
    /// again on the next run.
    /// </summary>
    public override void end()
    {
		RemoveCallBack();
       
        gameApplication.guiManager.DeleteGUI(typeof(UIChangeJob).Name);
		
		armyinfostate.DestroyAvatar();

        Debug.Log("ChangeJobState End");
		
		uiUnitInfo.Hide();
		uiSkillTip.Hide();
		
		uiChangeJob = null;
		uiUnitInfo = null;
		uiArmyInfo = null;
		uiArmyTree = null;
		uiSkillTip = null;
		
    }

    /// <summary>
    /// While another state sits on top, clicks and drags are detached and the preview avatar is
    /// destroyed; resume rebuilds both.
    /// </summary>
    public override void suspend()
    {
		RemoveCallBack();
		armyinfostate.DestroyAvatar();
    }

    /// <summary>
    /// Reattaches the callbacks and the avatar camera, then re-shows the panels only if UIChangeJob
    /// is hidden, as it is after ShowMotion_Finish hid them before pushing PlayMotionState.
    /// </summary>
    public override void resume()
    {
		AddCallBack();
		
		armyinfostate.InitialAvatarCamera();
		
		if (!uiChangeJob.IsVisible())
		{
			uiChangeJob.ShowNow();
			uiUnitInfo.ShowNow();
			uiArmyInfo.ShowNow();
		}
		
		SetChangeJobBtnLabel();
		// Recreates the avatar destroyed in suspend. After a learn-and-change of a non-eAlloy
		// unit, uiStyle is ChangeJob (set by UnlockArmy) and armyGUID now equals chooseArmyID, so
		// the button comes back disabled; after an eAlloy change the style is Watch, so the button
		// is hidden.
		SetSelectArmy(chooseArmyID);
    }
	
    public override void update()
    {
		base.update();
		
		
    }
	
	/// <summary>
	/// Each += here is matched by a -= in RemoveCallBack, and both touch uiChangeJob, uiArmyInfo
	/// and uiUnitInfo, so those must be fetched before either method is called.
	/// </summary>
	void AddCallBack()
	{
		UIEventListener.Get(uiChangeJob.ButtonClose.gameObject).onClick += OnButtonCloseClick;
		uiChangeJob.onCloseButtonClick += OnRightCloseClick;
		
		UIEventListener.Get(uiChangeJob.ButtonChangeJob.gameObject).onClick += OnButtonChangeJobClick;
		
		// Drags over the army info rotation area spin the preview avatar through OnUIArmyInfoDrag.
		UIEventListener.Get(uiArmyInfo.SpriteRotatinArea.gameObject).onDrag += OnUIArmyInfoDrag;
		
		uiUnitInfo.OnShowTip += OnShowTip;
		uiUnitInfo.OnHideTip += OnHideTip;
	}
	
	/// <summary>
	/// Removing a handler that is not attached does nothing, so calling this twice in a row, as
	/// ChangeJob followed by suspend can, is harmless.
	/// </summary>
	void RemoveCallBack()
	{
		UIEventListener.Get(uiChangeJob.ButtonClose.gameObject).onClick -= OnButtonCloseClick;
		uiChangeJob.onCloseButtonClick -= OnRightCloseClick;
		
		UIEventListener.Get(uiChangeJob.ButtonChangeJob.gameObject).onClick -= OnButtonChangeJobClick;
		
		UIEventListener.Get(uiArmyInfo.SpriteRotatinArea.gameObject).onDrag -= OnUIArmyInfoDrag;
		
		uiUnitInfo.OnShowTip -= OnShowTip;
		uiUnitInfo.OnHideTip -= OnHideTip;
	}

    /// <summary>
    /// Pops the state unconditionally, unlike OnRightCloseClick, which waits for the motion lead-in
    /// to end.
    /// </summary>
    void OnButtonCloseClick(GameObject go)
    {
        Debug.Log("ChangeJobState end");
        gameApplication.PopState();
    }
	
	void OnRightCloseClick()
	{
        Debug.Log("ChangeJobState end");
		// isPlaying comes from the base state; closing is ignored while ShowMotion_Finish is
		// between starting its fade and pushing PlayMotionState.
		if (isPlaying && isShowMotionFinish)
			gameApplication.PopState();
	}

	/// <summary>
	/// An army ID of zero or below clears both labels. Otherwise the army record's ArmyAbility ID
	/// leads to the ability record, whose ArmyName and DynNoteID are string IDs resolved through
	/// GameDataDB.GetString.
	/// </summary>
	void SetArmyIntroduction(int armyID)
	{
		if (armyID <= 0)
		{
			uiChangeJob.LabelArmyName.text = string.Empty;
			uiChangeJob.LabelSpriteArmyIntroduction.text = string.Empty;
			return;
		}
		ArmyDBF data = GameDataDB.ArmyDB.GetData(armyID);
		ArmyAbilityDBF data2 = GameDataDB.ArmyAbilityDB.GetData(data.ArmyAbility);
		uiChangeJob.LabelArmyName.text = GameDataDB.GetString(data2.ArmyName);
		
		uiChangeJob.LabelSpriteArmyIntroduction.text = GameDataDB.GetString(data2.DynNoteID);
	}

	/// <summary>
	/// Turning the button off also forces its Disabled look through SetState; turning it on changes
	/// nothing but isEnabled.
	/// </summary>
	void SetChangeJobBtnState(bool state)
	{
		uiChangeJob.ButtonChangeJob.isEnabled = state;			//only the function of button
		
		if (state)
		{
		}
		else
		{
			uiChangeJob.ButtonChangeJob.SetState(UIButtonColor.State.Disabled, false);
		}
		
	}
	
	/// <summary>
	/// Activates the button, sets its label according to the style and leaves it disabled;
	/// SetSelectArmy, which begin and resume call afterwards, then enables or hides it.
	/// </summary>
	void SetChangeJobBtnLabel()
	{
		
		uiChangeJob.ButtonChangeJob.gameObject.SetActive(true);
		
		if (uiStyle == ChangeJobStyle.ChangeJob)
		{
			uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
		}
		else if (uiStyle == ChangeJobStyle.LearnJob) 
		{
			uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
		}		
		else if (uiStyle == ChangeJobStyle.Watch)
		{
			uiChangeJob.LabelButtonChangeJob.text = GameDataDB.GetString(6167);
		}
		
		SetChangeJobBtnState(false);
		
	}
	
	
	
    /// <summary>
    /// Each drag event turns the avatar by a fixed rotateSpeed about Y, opposite to the sign of
    /// delta.x, however far the pointer moved. For example, rotateSpeed 5 with delta.x 12 gives a
    /// sign of 1, so Rotate gets (0,-5,0); delta.x -3 gives (0,5,0).
    /// </summary>
    void OnUIArmyInfoDrag(GameObject go, Vector2 delta)
    {
        Quaternion q = Quaternion.Euler(new Vector3(0, uiArmyInfo.rotateSpeed, 0));
        ArmyInfoState gameState = gameApplication.GetGameStateByName("ArmyInfoState") as ArmyInfoState;
        // Zero horizontal movement is skipped, which also keeps delta.x / |delta.x| from dividing
        // zero by zero.
        if (delta.x != 0)
        {
            gameState.myAvatar.gameObject.transform.Rotate(q.eulerAngles * ( - delta.x / Mathf.Abs(delta.x)));
        }		
    }
	
	/// <summary>
	/// The order is required: the flag blocks the right close button, PlayMotionState is
	/// configured, a 0.5 s fade starts, the avatar camera is switched off after half a second, the
	/// panels are hidden after a full second, and only then is PlayMotionState pushed.
	/// </summary>
	IEnumerator ShowMotion_Finish()
	{		
		isShowMotionFinish = false;
		
		// Add is called three times, in the order die avatar, colour avatar, then new avatar, the
		// last with the changearmy_finish action.
		motionData data = new motionData();
		PlayMotionState state = EOA4Application.instance.GetGameStateByName("PlayMotionState") as PlayMotionState;		
		
		data.actName = "changearmy";
		data.sourceActor = dieAvatar;
		state.data.Add(data);

	
		data.actName = "changearmy";
		data.sourceActor = ColorAvatar;
		state.data.Add(data);		
		
		data.actName = "changearmy_finish";
		data.sourceActor = NewAvatar;
		state.data.Add(data);
		
		state.environment = "changearmy";		
		state.currentCamera = Camera.main;

		state.nextLayer = LayerManager.GetLayerSuperSkill();		
		
		state.type = PlayMotionType.multiple;		
		
		gameApplication.StartToFade(null, 0, 1, 0.5f, null);	
		
		yield return new WaitForSeconds(0.5f);

		// The avatar camera may be null, so it is checked before it is disabled.
		if (null != armyinfostate.avatarCamera)
		{
			armyinfostate.avatarCamera.enabled = false;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		uiChangeJob.Hide();
		uiUnitInfo.Hide();
		uiArmyInfo.Hide();	
		
		EOA4Application.instance.PushState("PlayMotionState");
		
		// The flag is reset only after the push, so the right close button stays blocked for the
		// whole lead-in.
		isShowMotionFinish = true;
	}	
	
	/// <summary>
	/// When role, its role record or its army record is missing, only an error is logged and
	/// dieAvatar keeps its previous value.
	/// </summary>
	public void ChangeDieAvatar(RoleData role)
	{
		if (null == role)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
			return;
		}
		
		RoleDBF roleDBF = role.getRole();
		if (null == roleDBF)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() roleDBF = null"));
			return;
		}
		ArmyDBF armyDBF = role.getArmy();
		if (null == armyDBF)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() armyDBF = null"));
			return;
		}
		RoleImageDBF roleImage = role.getRoleImage();
	
		// Built like the normal avatar, but with the role image's DieBody as the body.
		dieAvatar = Avatar.GenerateAvatar(roleImage.DieBody, roleImage.Face, roleImage.Hair,
						armyDBF.Parts1, armyDBF.Parts2, armyDBF.Parts3,
						roleImage.Parts1, roleImage.Parts2, roleImage.Parts3,
						string.Empty, string.Empty, armyDBF.isAvatar);
	
		//generate actor point--------
		GameObject actor = new GameObject("Actor");
		// The avatar is parented under a fresh "Actor" object with its local transform reset, and
		// the field is then repointed at that parent, so UnitAnimation and the motion data act on
		// the wrapper rather than on the generated model.
		dieAvatar.transform.parent = actor.transform;
		dieAvatar.transform.localPosition = Vector3.zero;
		dieAvatar.transform.localScale = Vector3.one;
		dieAvatar.transform.localRotation = Quaternion.identity;
			
		dieAvatar.name = roleImage.DieBody;
		
		dieAvatar = actor;
		dieAvatar.AddComponent<UnitAnimation>();
		
		// Applies to every SkinnedMeshRenderer under the wrapper, including the child avatar's.
		SetUpdateWhenOffscreen(dieAvatar);
	}
	
	/// <summary>
	/// Builds the transition avatar from the role's hair with every material slot swapped for the
	/// changearmy_b material, a changearmy_b body and changearmy_f face from ResourceManager, an
	/// optional GUID-specific first part, and a UV scroller on one renderer.
	/// </summary>
	public void ChangeColorAvatar(RoleData role)
	{
		if (null == role)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
			return;
		}
		
		RoleDBF roleDBF = role.getRole();
		if (null == roleDBF)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() roleDBF = null"));
			return;
		}
		ArmyDBF armyDBF = role.getArmy();
		if (null == armyDBF)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() armyDBF = null"));
			return;
		}
		RoleImageDBF roleImage = role.getRoleImage();
		
		//the hair will changed color, u should add name and texture first--------
		GameObject hair = ResourceManager.Instance.GetPlayer(roleImage.Hair);
		Renderer[] renderer = hair.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderer.Length; i++)
		{
			// One material is fetched per existing slot, so the replacement array keeps the
			// renderer's slot count; for example, a renderer with 2 materials gets 2 changearmy_b
			// entries.
			List<Material> mat = new List<Material>();
			for (int j = 0; j < renderer[i].materials.Length; j++)
				mat.Add(ResourceManager.Instance.GetMaterial("changearmy_b"));
			renderer[i].sharedMaterials = mat.ToArray();
		}
		
		//change parts of the player
		GameObject newparts1 = null;
		// Only role GUIDs 9, 10, 13 and 14 get a replacement first part; any other GUID passes
		// null for it.
		switch (roleDBF.GUID)
		{
		case 9:
  		newparts1 = ResourceManager.Instance.GetPlayer("a042_p1_changearmy");
  		break;
  	case 10:
  		newparts1 = ResourceManager.Instance.GetPlayer("r010_p1_changearmy");
  		break;	
  	case 13:
  		newparts1 = ResourceManager.Instance.GetPlayer("r013_p1_changearmy");
  		break;	
  	case 14:
  		newparts1 = ResourceManager.Instance.GetPlayer("r014_p1_changearmy");
  		break;				
		}
		//generate--------
		ColorAvatar = Avatar.GenerateAvatar(
						ResourceManager.Instance.GetPlayer("changearmy_b"), 
						ResourceManager.Instance.GetPlayer("changearmy_f"),
						hair,
						null, null, null,
						newparts1, null, null,
						null, null, armyDBF.isAvatar);
		
		//generate actor point--------
		GameObject actor = new GameObject("Actor");
		ColorAvatar.transform.parent = actor.transform;
		ColorAvatar.transform.localPosition = Vector3.zero;
		ColorAvatar.transform.localScale = Vector3.one;
		ColorAvatar.transform.localRotation = Quaternion.identity;
			
		ColorAvatar.name = "changearmy_b";
		
		// As in ChangeDieAvatar, the field ends up on the "Actor" wrapper.
		ColorAvatar = actor;
		ColorAvatar.AddComponent<UnitAnimation>();

		// Only the first Renderer found under the wrapper gets the scroller, with 0.8 on both
		// axes, and nothing is added if there is no renderer.
		Renderer r = ColorAvatar.GetComponentInChildren<Renderer>();
		if (null != r)
		{
			M_UVScroller_All_Mask script = r.gameObject.AddComponent<M_UVScroller_All_Mask>();
			if (script != null)
			{
				script.mainTextureVerticalSpeed = 0.8f;
				script.mainTextureHorizontalSpeed = 0.8f;
			}
		}
			
		SetUpdateWhenOffscreen(ColorAvatar);
	}
	
	/// <summary>
	/// Sets Unity's updateWhenOffscreen so the skinned meshes keep updating even when they are not
	/// visible; a null object is ignored.
	/// </summary>
	private void SetUpdateWhenOffscreen(GameObject obj)
	{
		if (null == obj)
			return;
		
		SkinnedMeshRenderer[] sm = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer item in sm)
		{
			item.updateWhenOffscreen = true;		
		}
	}
	
	/// <summary>
	/// Unlike the other two builders, this one null-checks only role and makes no "Actor" wrapper;
	/// UnitAnimation goes directly on the generated avatar, whose body is the army's Body.
	/// </summary>
	public void ChangeNewAvatar(RoleData role)
	{
		if (null == role)
		{
			Debug.LogError(string.Format("ChangeDieAvatar() role = null"));
			return;
		}
		
		RoleDBF roleDBF = role.getRole();
		ArmyDBF armyDBF = role.getArmy();
		RoleImageDBF roleImage = role.getRoleImage();
		
		NewAvatar = Avatar.GenerateAvatar(armyDBF.Body, roleImage.Face, roleImage.Hair, 
						armyDBF.Parts1, armyDBF.Parts2, armyDBF.Parts3,
						roleImage.Parts1, roleImage.Parts2, roleImage.Parts3,
						string.Empty, string.Empty, armyDBF.isAvatar);			
		
		NewAvatar.AddComponent<UnitAnimation>();
		SetUpdateWhenOffscreen(NewAvatar);

	}	
	
	/// <summary>
	/// Refreshes everything tied to the chosen army: the labels, the stat comparison against the
	/// role's current army, and the preview avatar, which is destroyed and recreated for this role
	/// and army.
	/// </summary>
	void SetSelectArmy(int armyID)
	{
		chooseArmyID = armyID;

		SetArmyIntroduction(chooseArmyID);
		
		//placed number
		uiUnitInfo.CompareTwoArmy(originalRole.roledata, chooseArmyID);
		
		armyinfostate.DestroyAvatar();
		armyinfostate.CreateArmyAvatar(originalRole.roledata.roleGUID, chooseArmyID);
		
		//btn status
		if (uiStyle == ChangeJobStyle.ChangeJob)
		{
			// In ChangeJob style the button is enabled only when the chosen army differs from the
			// current one; for example, armyGUID 3 with chooseArmyID 3 disables it, while 5
			// enables it. LearnJob always enables it.
			if (originalRole.roledata.armyGUID == chooseArmyID)
				SetChangeJobBtnState(false);
			else
				SetChangeJobBtnState(true);
		}
		else if  (uiStyle == ChangeJobStyle.LearnJob)
			SetChangeJobBtnState(true);
		else if (uiStyle == ChangeJobStyle.Watch)
		{
			// Watch style both disables and hides the button, leaving the screen view-only.
			SetChangeJobBtnState(false);
			uiChangeJob.ButtonChangeJob.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only stores the ID; the screen reflects it at the next begin or resume, both of which pass
	/// it to SetSelectArmy.
	/// </summary>
	public void SetChooseArmyID(int armyID)
	{
		chooseArmyID = armyID;
	}
	
	public void SetOriginalRole(RoleIcon role)
	{
		originalRole = role;
	}
	
	public RoleIcon GetOriginalRole()
	{
		return originalRole;
	}
	
	/// <summary>
	/// In ChangeJob style the chosen army is applied at once. In LearnJob style UnlockArmy and
	/// ChangeJob are both added to the OK box's ClickButtonOK_Int and the box is pushed; multicast
	/// handlers run in the order added, so the army is unlocked and paid for before the change. Any
	/// other style does nothing.
	/// </summary>
	void OnButtonChangeJobClick(GameObject go)
	{
		if (uiStyle == ChangeJobStyle.ChangeJob)
		{
			ChangeJob(chooseArmyID);
			return;
		}
		
		//unlock army, set RoleIcon.roleData.unlockarmy, check type
		if (uiStyle == ChangeJobStyle.LearnJob)
		{
			OKCancelBoxState okCancelBox = gameApplication.GetGameStateByName("OKCancelBoxState") as OKCancelBoxState;
			okCancelBox.ClickButtonOK_Int += UnlockArmy;
			okCancelBox.ClickButtonOK_Int += ChangeJob;
			gameApplication.PushState("OKCancelBoxState");
		}
		
	}
	
	/// <summary>
	/// Fills the skill tip for the GUID reported by UIUnitInfo's OnShowTip and then shows it.
	/// </summary>
	void OnShowTip(int GUID)
	{
		uiSkillTip.SetSkillTip(GUID);
		uiSkillTip.Show();
	}
	
	void OnHideTip()
	{
		uiSkillTip.Hide();
	}
	
	public void SetUIStyle(ChangeJobStyle style)
	{
		uiStyle = style;
	}
		
	public List<motionData> GetMotionData()
	{
		return data;
	}
	
	/// <summary>
	/// Acts only when armyID is on the army tree page currently selected for the selected role;
	/// otherwise nothing changes. The two unlock lists are guarded by Contains, so repeated calls
	/// add no duplicates, while the cost is deducted on every matching call.
	/// </summary>
	void UnlockArmy(int armyID)
	{
		int page = uiArmyTree.GetSelectPage();
		RoleData currentRole = uiArmyTree.GetSelectRole().roledata;
		ArmyTreeDBF armyTreeDBF = currentRole.getArmyTree(page);			//get the dbf of this page of armytree

		//traverse this page
		foreach (int id in armyTreeDBF.Armys)
		{
			if (id == armyID)
			{
				//check if army is unlocked
				HashSet<int> unlockArmys = EOA4Application.instance.m_GameDataSystem.GetMyArmys();
				// Unlock state lives in two places, the game data system's set of owned armies and
				// the role's own unLockArmy list, and both are updated.
				if (!unlockArmys.Contains(id))
				{
					EOA4Application.instance.m_GameDataSystem.AddToMyArmys(id);
				}
				
				//refresh state pack
				if (!currentRole.unLockArmy.Contains(id))
				{
					currentRole.unLockArmy.Add(id);
				}
				
				//refresh armytreeui in state pack
				uiArmyTree.SetArmyTreeIcon(page);

				//set money
				ArmyDBF armyDBF = GameDataDB.ArmyDB.GetData(armyID);
				// The army's CostMoney is passed negated; for example, a cost of 300 calls
				// AddMoney(-300).
				gameApplication.m_GameDataSystem.AddMoney(- armyDBF.CostMoney); 
				
				//refresh armyinfo
				armyinfostate.SetRankAndMoney();
				// From here on the screen behaves in ChangeJob style, so on resume SetSelectArmy
				// enables the button only for an army other than the role's current one.
				SetUIStyle(ChangeJobStyle.ChangeJob);
				
				Debug.Log("UnlockArmy armyID = " + armyID + " val+ " + id + " money " + armyDBF.CostMoney);
				break;
			}
		}
	}

	
	//----------------------------------------------------------
	void ChangeJob(int NewArmyID)
	{
		// chooseArmyID is written into the role's armyGUID first, before the avatars are built and
		// before the message text is formatted from the role.
		OKCancelBoxState okCancelBox = gameApplication.GetGameStateByName("OKCancelBoxState") as OKCancelBoxState;
		RoleData originalRoleData = originalRole.roledata;			//原始的角色data
		originalRoleData.armyGUID = chooseArmyID;					//直接转职
		
		//if player, show the motion, if not, show the dialog
		if (originalRoleData.Type == UnitType.eAlloy)			
		{
			// Watch style plus RemoveCallBack leave the screen inert while the sequence runs, and
			// on resume SetSelectArmy hides the button.
			SetUIStyle(ChangeJobStyle.Watch);
			
			ChangeDieAvatar(originalRoleData);
			ChangeColorAvatar(originalRoleData);
			ChangeNewAvatar(originalRoleData);
			
			RemoveCallBack();
			gameApplication.StartCoroutine(ShowMotion_Finish());			//the anim will on the correct state-------
		}
		else
		{
			// Other unit types get an OK-only box whose text is format string 6182 filled with the
			// role name and army name; the change itself is already stored above.
			string msg = string.Format(GameDataDB.GetString(6182), originalRoleData.GetRoleName(), originalRoleData.GetArmyName());			
			okCancelBox.SetBoxType(BoxStyle.OK);
			okCancelBox.SetDisplayMsg(msg);
			okCancelBox.SetButtonOK(GameDataDB.GetString(6057));			
			gameApplication.PushState("OKCancelBoxState");
		}
	}
}
