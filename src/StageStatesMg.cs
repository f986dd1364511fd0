/*
 * Battle-stage game states for a stack-based state machine run by gameApplication, which pushes
 * and pops them by name. All of them read and change shared battle data through stageSystem. The
 * opening cutscene hands off to SelectRolesState. Each round pushes an NPC spawn display and waits
 * on WaitForSpawn, then steps through phases until changeToNextPhase fails or the battle ends. A
 * phase pushes a picture state and stays idle until resumed. Most states unhook their UI handlers
 * in suspend and rehook them in resume, so a covered state does not react to clicks meant for the
 * state above it.
 */
using UnityEngine;
using GameFramework;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the units spawned at the start of a round one by one, then releases the waiting FSM_Round
/// and pops itself.
/// </summary>
public class FSM_NPCSpawn : FSM_State
{
	#region
	/// <summary>
	/// Filled by stageSystem.OnNPCSpawn in begin, walked by Display, and cleared and nulled in end.
	/// </summary>
	List<UnitTB> NPCs;
	#endregion

	#region
	public FSM_NPCSpawn(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
	#endregion
	
	#region
	public override void begin()
	{
		base.begin();
		
		NPCs = new List<UnitTB>();
		Debug.Log("NPCSpawn begin");

		// The list is handed to OnNPCSpawn to fill. On round 1 it is emptied afterwards, so
		// Display shows nothing and hands control back at once.
		stageSystem.OnNPCSpawn(NPCs);
		if (stageSystem.roundID == 1)
		{
			NPCs.Clear();
		}

		stageSystem.uiDamage.Hide();

		//change layer
		foreach (UnitTB unit in NPCs)
		{
			// Moves each new unit onto the dead-unit layer so it stays out of view until Display
			// reaches it.
			LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitDie(), true);
		}

		gameApplication.StartCoroutine(Display());
	}
	
	public override void end ()
	{
		base.end();
		NPCs.Clear();
		NPCs = null;

		stageSystem.uiDamage.Show();

		Debug.Log("NPCSpawn end");
	}
	#endregion
	
	#region
	/// <summary>
	/// For each unit: switch it to the AI layer, pan the camera to it, place the arrival effect,
	/// then wait the camera pan time plus 0.5 s. With three units and a 1 s pan, that is 4.5 s
	/// before the round resumes.
	/// </summary>
	IEnumerator Display()
	{
		foreach (UnitTB unit in NPCs)
		{
			LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitAI(), true);

			CameraControl.instance.AutoMoveCam( unit.transform.position );
			
			GameObject Effect = ResourceManager.Instance.GetEffect("monster_arrival01", true);
			if(null != Effect)
			{
				Effect.transform.position = unit.transform.position;
			}
			
			yield return new WaitForSeconds(CameraControl.instance.autoMoveTime);
			yield return new WaitForSeconds(0.5f);
		}
		
		FSM_Round state = gameApplication.GetGameStateByName("RoundState") as FSM_Round;
		
		// FSM_Round.update returns early while this flag is true, so clearing it here lets phase
		// handling start.
		state.WaitForSpawn = false;
		
		// Popped last, after the flag is cleared, so the round state sees WaitForSpawn false when
		// it is active again.
		gameApplication.PopState();
	}
	#endregion
}


/// <summary>
/// Shows the stage map with every unit on it and pops itself when the close button is clicked.
/// </summary>
public class FSM_OpenMap : FSM_State
{
	#region
	UIStageMap uiMap;
	#endregion
	
	#region
	public FSM_OpenMap(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
	#endregion
	
	#region
	public override void begin()
	{
		base.begin();
		Debug.Log("OpenMap begin");
		
		uiMap = stageSystem.uiMap;
		uiMap.SetMapTexture(stageSystem.stageGUID);
		// Builds the map's square grid from the grid manager's width and length before units are
		// placed on it.
		uiMap.CreateSquares(stageSystem.gridManager.width, stageSystem.gridManager.length);
		
		List<int> walkableTiles = new List<int>();
		foreach (Tile tile in stageSystem.gridManager.allTiles)
		{
			if (tile.walkable)
			{
				int index = tile.getRow() * stageSystem.gridManager.width + tile.getColumn();
				walkableTiles.Add(index);
			}
		}
		
		List<UnitTB> units = stageSystem.allUnits;
		uiMap.setPlayer(units);

		// The same handler is attached both to the close button's EventDelegate list and to the
		// map's own close event, so either route pops this state.
		EventDelegate.Add(uiMap.ButtonClose.onClick, OnClick);
		uiMap.onCloseButtonClick += OnClick;
		
		uiMap.Show();
	}
	
	public override void end ()
	{
		base.end();

		Debug.Log("OpenMap end");
		EventDelegate.Remove(uiMap.ButtonClose.onClick, OnClick);
		uiMap.onCloseButtonClick -= OnClick;
		uiMap.Hide();
	}
	
	/// <summary>
	/// Detaches both close handlers while another state is on top, so a click cannot pop that state
	/// instead of this one.
	/// </summary>
	public override void suspend()
	{
		EventDelegate.Remove(uiMap.ButtonClose.onClick, OnClick);
		uiMap.onCloseButtonClick -= OnClick;
	}
	
	public override void resume()
	{
		EventDelegate.Add(uiMap.ButtonClose.onClick, OnClick);
		uiMap.onCloseButtonClick += OnClick;
	}
	
	public void OnClick()
	{
		gameApplication.PopState();
	}
	#endregion
}


/// <summary>
/// Plays the opening cutscene on a fresh stage, then fades in and switches to SelectRolesState.
/// When there is no cutscene it switches at once.
/// </summary>
class FSM_Openning : FSM_State
{
	#region
	GameObject control;
	WellFired.USSequencer cutscene;
	/// <summary>
	/// Seconds left in the current wait step. It is reset to 1.0 at each step.
	/// </summary>
	float delay;
	/// <summary>
	/// 0 waits out the post-cutscene delay, 1 waits out the fade, and 2 means the hand-off is done
	/// and update does nothing more.
	/// </summary>
	int Step;
	#endregion
	
	#region
	public FSM_Openning(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
	#endregion
	
	#region
	public override void begin()
	{
		base.begin();
		stageSystem.disableCamera();
		
		Debug.Log("Openning begin");
		
		control = GameObject.Find("OpenningInfo");
		delay = 1.0f;
		
		
		// A null CurrentRound in the backup data picks the fresh-start path. Otherwise cutscene is
		// set to null, so the first update skips straight to role selection.
		if (null == stageSystem.getBackupData().CurrentRound)
		{
			if( control )
			{
				// If OpenningInfo is missing, cutscene is not assigned here and update takes the
				// skip path.
				cutscene =	control.GetComponentInChildren<WellFired.USSequencer>();
				if (null != cutscene)
				{
					cutscene.Play();
				}
				Step = 0;
			}

			// The opening music is looked up from the stage's data row. A clip is started with a 1
			// s fade only if the resource manager returns one.
			StageDBF stageDBF = GameDataDB.StageDB.GetData( stageSystem.stageGUID );

			AudioClip BGM = ResourceManager.Instance.GetMusic( stageDBF.BattleOpeningBGM, true );
			if(null != BGM)
			{
				MusicControlSystem.Fade_PlayBackgroundMusic(BGM, 1.0f, true);
			}
		}	
		else
		{
			cutscene = null;
		}
	}
	
	public override void update()
	{
		// With no cutscene, this state is replaced by SelectRolesState and the camera disabled in
		// begin is turned back on.
		if (null == cutscene)
		{
			gameApplication.PopState();
			gameApplication.PushState("SelectRolesState");
			stageSystem.enableCamera();
			return;
		}
		
		// Does nothing until the sequencer's running time reaches its duration.
		if (cutscene.Duration > cutscene.RunningTime)
		{
			return;
		}
		
		if (Step == 0)
		{
			// Step 0 adds 1 s after the cutscene ends, then hides the cutscene object, starts the
			// fade, re-enables the camera and arms a second 1 s wait.
			delay -= Time.deltaTime;
			
			if (0 > delay)
			{
				control.SetActive(false);
				gameApplication.StartToFade(null, 1.0f, 0.0f, 0.5f, null);
				stageSystem.enableCamera();
				Step = 1;
				delay = 1.0f;
			}
			return;
		}
		
		if (Step == 1)
		{
			delay -= Time.deltaTime;
			
			if (0 > delay)
			{
				gameApplication.PopState();
				gameApplication.PushState("SelectRolesState");
				// Set to 2 so later update calls fall through every branch and do not pop or push
				// a second time.
				Step = 2;
			}
			return;
		}
	}
	
	public override void end ()
	{
		Debug.Log("Openning end");
		
		control = null;
		cutscene = null;
	}
	
	public override void suspend()
	{
		Debug.Log("Openning suspend");
	}
	
	public override void resume()
	{
		Debug.Log("Openning resume");
	}
	#endregion
	
}


/// <summary>
/// Runs one faction's turn. On a player turn it wires the HUD and tile clicks to unit selection,
/// and on an AI turn it only manages the ad banner.
/// </summary>
public class FSM_Phase : FSM_State
{
	#region
	/// <summary>
	/// String ID passed to PushOkCancelBox for the end-of-phase question.
	/// </summary>
	const int FinishPhaseStringID = 2012;
	UIUnitInfo uiUnitInfo;
	UIVS uiVS;
	UIHUD uiHUD;
	UIDamage uiDamage;
	UILootDrop uiLootDrop;
	/// <summary>
	/// Allows the end-phase prompt at most once per begin. It is set only for player phases and
	/// cleared once the prompt has been handled.
	/// </summary>
	bool showDialog;
	/// <summary>
	/// True from the end of begin until resume, which keeps update idle while the pushed picture
	/// state is on top.
	/// </summary>
	bool showedPic;
	Faction faction;
	NormalSetting normalSetting;

	/// <summary>
	/// Set in begin for player phases and cleared on the first update that acts on it, so
	/// auto-selection runs once per begin.
	/// </summary>
	public bool doAutoSelectUnit = false;
	#endregion
	
	#region

	public FSM_Phase(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
	#endregion


    #region
    public override void begin()
    {
        Debug.Log("Phase begin");

        uiUnitInfo = stageSystem.uiUnitInfo;
        uiVS = stageSystem.uiVS;
        uiHUD = stageSystem.uiHUD;
        uiDamage = stageSystem.uiDamage;
        uiLootDrop = stageSystem.uiLootDrop;
        showedPic = false;
        showDialog = false;

        stageSystem.OnNewPhase();

        faction = stageSystem.getCurrentFaction();
        if (stageSystem.isPlayerPhase())
        {
            AdBanner.ins.HideBanner();
			doAutoSelectUnit = true;
            showDialog = true;
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
            UIEventListener.Get(uiHUD.Option.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
            uiHUD.showCommands();

            uiLootDrop.Show();
            AddCallBackUIHUD();
        }
        else
        {
            // On AI phases the banner is shown unless the purchased state is set.
            if (!gameApplication.GetPurchasedState())
                AdBanner.ins.ShowBanner();
            else
                AdBanner.ins.HideBanner();
        }

        //delay to update show panle
        showedPic = true;
        // The pushed state is chosen by faction ID plus 3, so faction 0 pushes state 3 and faction
        // 1 pushes state 4.
        stageSystem.pushShowPicState(stageSystem.getCurrentFaction().factionID + 3);
    }
	/// <summary>
	/// Picks the next unit to control and selects it through the normal left-click path. Priority
	/// runs from a unit that was moved but has not finished acting, to the units after the last
	/// controlled one, to a wrap-around from the start.
	/// </summary>
	private void autoSelectUnit()
	{
		Faction faction=stageSystem.getCurrentFaction();
		UnitTB unitAvailable = null;
		UnitTB lastUnit = stageSystem.getLastControlledUnit();

		int index = faction.allUnitList.IndexOf(lastUnit);
		// IndexOf already returns -1 when the last unit is missing; -1 marks "no previous unit"
		// for the passes below.
		if(index<0)index=-1;
		UnitTB[] allUnits=faction.allUnitList.ToArray();

		//判断可操作角色列表中是否有角色最初所在位置和当前位置不一致的【没有预览或预览时没有移动】
		if (index == -1) {
			// Runs only when no previous unit is known. It takes the first live, unfinished unit
			// whose current tile differs from its recorded last position.
			for (int i = 0; i < allUnits.Length; i++) {
					UnitTB unit = allUnits [i];
				if (unit.IsDestroyed () || unit.IsActionCompleted ())
						continue;
				if (unit.getLastPosition () == null)
						continue;
				if (unit.occupiedTile != unit.getLastPosition ().tile) {
							unitAvailable = unit;
							break;
						}
					}
				}

		if (null == unitAvailable) {
			// Scans forward from the unit after the last controlled one. With 4 units and a last
			// index of 1, it checks 2 and 3.
			for (int i = index + 1; i < allUnits.Length; i++) {
					UnitTB unit = allUnits [i];
				if (unit.IsDestroyed ())
						continue;
				if (!unit.IsActionCompleted ()) {
					unitAvailable = unit;
					break;
				}
			}
		}

		if (null == unitAvailable && index >= 0) {
			// Wraps around to index 0 and continues up to and including the last controlled unit,
			// so in that example it checks 0 and 1 next.
			for (int i = 0; i < index + 1; i++) {
				UnitTB unit = allUnits [i];
				if (unit.IsDestroyed ())
						continue;
				if (!unit.IsActionCompleted ()) {
					unitAvailable = unit;
					break;
				}
			}
		}

		// Routed through the left-click handler, so a selectable unit is made the controlled unit
		// and MoveState is pushed.
		if (null != unitAvailable)
			onTileMouseClick (unitAvailable.occupiedTile, 0);
	}
	#endregion

	#region
	public override void update()
	{
		base.update ();
		
		// This local shadows the faction field and is re-read from stageSystem each frame.
		Faction faction = stageSystem.getCurrentFaction();

		UnitTB unit = stageSystem.getControlledUnit();

		// Nothing runs until the base class reports playing and the picture state has been resumed
		// from.
		if (!isPlaying)
		{
			return;
		}
		
		if (showedPic)
		{
			return;
		}

        if (stageSystem.isEndBattle())
        {
            // When the battle ends mid-phase, every unit of the current faction is marked done
            // before this state pops.
            faction.allDone();
            gameApplication.PopState();
            return;
        }

        //自动选择角色，因为有角色在自动移动，所以要到最后一帧在自动选择
        if (doAutoSelectUnit && stageSystem.isPlayerPhase())
        {
            // The flag is cleared before selecting, so this block runs at most once per begin even
            // when no unit is found.
            doAutoSelectUnit = false;

            autoSelectUnit();

            // 本onUpdate后自动选角色没有选择到，因此下一帧应该显示结束phase框
            if (null == stageSystem.getControlledUnit() && showDialog)
            {
                normalSetting = EOA4Application.instance.m_NormalSettingSystem.GetNormalSetting();
                if (normalSetting.m_bEndRoundAsk)
                {
                    gameApplication.PushOkCancelBox(FinishPhaseStringID, new OKCancelBoxState.OKCancelCallBack(doFinishPhase), new OKCancelBoxState.OKCancelCallBack(doNotFinishPhase));
                }
                else
                {
                    doFinishPhase();
                }
                showDialog = false;
            }
        }
	}
	
	public override void end()
	{
		AdBanner.ins.HideBanner();
		
		// Handlers were attached only on player phases, so they are removed only on player phases.
		// The HUD views are hidden whatever the phase.
		if (stageSystem.isPlayerPhase())
		{
			UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
			// Removing a new delegate works because C# delegate equality compares target and
			// method, so it matches the instance added in begin.
			UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
			UIEventListener.Get(uiHUD.Option.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
			UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
			deinitDelegate();
			RemoveCallBackUIHUD();
		}
		
		uiHUD.Hide();
		uiUnitInfo.Hide();
		uiVS.Hide();
		uiLootDrop.Hide();
		
		uiHUD = null;
		uiUnitInfo = null;
		uiVS = null;
		
		Debug.Log("Phase end");
	}
	
	public override void suspend()
	{
		// Unhooks HUD clicks so presses while another state is on top do not reach this phase. The
		// null check covers a suspend after end has cleared uiHUD.
		if (stageSystem.isPlayerPhase())
		{
			deinitDelegate();
			if (null != uiHUD)
			{
				UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
				UIEventListener.Get(uiHUD.Option.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
				UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
				UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= new UIEventListener.VoidDelegate(onClick);
				RemoveCallBackUIHUD();
			}
		}
		
		stageSystem.hideTileInfo();
	}
	
	public override void resume()
	{
		base.resume ();
		
		if (stageSystem.isPlayerPhase())
		{
			initDelegate();
			UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
			UIEventListener.Get(uiHUD.Option.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
			UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
			UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += new UIEventListener.VoidDelegate(onClick);
			uiHUD.showCommands();
			uiLootDrop.Show();
			AddCallBackUIHUD();
		}
		// Clearing this lets update run again once the state pushed in begin, or any later one,
		// has popped.
		showedPic = false;


		AISystem ai = stageSystem.getAISystem();
		if (ai)
		{
			// Hands this phase back to the AI system, if one exists, as its current state.
			ai.SetCurrentState(this);
		}
	}
	#endregion
	
	#region
	protected override void onTileMouseEnter(Tile tile)
	{
		if (null != tile.unit)
		{
			stageSystem.showRightUnitInfo(tile.unit);
			// The cursor is chosen only when the tile holds a unit. Empty tiles reset it to
			// Normal.
			stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor(tile));
		}
		else
		{
			stageSystem.SetMouseCursor(CursorType.Normal);
		}
		stageSystem.showTileInfo(tile);
        stageSystem.OnPhaseHoverEnter(tile);
	}
	
	protected override void onTileMouseExit(Tile tile)
	{
		stageSystem.hideRightUnitInfo();
		stageSystem.hideTileInfo();
		stageSystem.OnPhaseHoverExit(tile);
	}
	
	protected override void onTileMouseOver(Tile tile)
	{
		base.onTileMouseOver (tile);
	}
	
	protected override void onTileMouseClick(Tile tile, int button)
	{
		base.onTileMouseClick(tile, button);
		if (button == 1)
		{
			// Right click while holding either Shift key turns a unit that can be controlled by 90
			// degrees about the world Y axis.
			if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) && null != tile.unit && stageSystem.canControl(tile.unit))
			{
				tile.unit.transform.Rotate(0.0f, 90.0f, 0.0f, Space.World);
			}
		}
		else if (button == 0)
		{
			if (null != tile.unit)
			{
				if (stageSystem.canControl(tile.unit))
				{
					// A unit that has finished acting is only inspected. The full info panel opens
					// only while uiHUD.showInfoFlag is set, and the camera pans to the unit.
					if (tile.unit.IsActionCompleted())
					{
						if (uiHUD.showInfoFlag)
						{
							stageSystem.showFullUnitInfo(tile.unit);
						}
						
						CameraControl.instance.AutoMoveCam(tile.transform.position);
					}
					else
					{
						// The tile is stored as the controlled unit before MoveState is pushed, so
						// the move state has its unit when it begins.
						stageSystem.setControlledUnit(tile);
						gameApplication.PushState("MoveState");
					}
				}
				else
				{
					stageSystem.showFullUnitInfo(tile.unit);
					CameraControl.instance.AutoMoveCam(tile.transform.position);
				}
			}
		}
	}

	/// <summary>
	/// Tells HUD buttons apart by GameObject name, so the four buttons need distinct names. EndTurn
	/// is tested first.
	/// </summary>
	void onClick(GameObject go)
	{
		if (go.name == uiHUD.EndTurn.name)
		{
			stageSystem.endPhase();
			return;
		}
		
		if (go.name == uiHUD.Option.name)
		{
			stageSystem.pushSystemOptionState();
			return;
		}
		
		if (go.name == uiHUD.StageInfo.name)
		{
			stageSystem.pushStageMapState();
			return;
		}

		if (go.name == uiHUD.RoundRecord.name)
		{
			stageSystem.pushRoundHistoryState();
			return;
		}
	}

	protected override void onMouseClick(int button)
	{
		base.onMouseClick(button);
	
		if (button == 1)
		{
			// A right click away from tiles cycles to the next unit that can act, using the same
			// rules as the start-of-phase auto-selection.
			autoSelectUnit();
		}		
	}

	/// <summary>
	/// Sends the end-turn button's object through onClick, so confirming the prompt follows the
	/// same endPhase path as clicking End Turn.
	/// </summary>
	void doFinishPhase()
	{
		onClick( uiHUD.EndTurn.gameObject );
	}

	void doNotFinishPhase()
	{
	}

    void OnButtonPlayerListClick(GameObject go)
    {
        UIButton btn = go.GetComponentInChildren<UIButton>();
        // The button's userData holds its list index. Only the upper bound is checked against
        // uiHUD.Buttons.Count.
        int index = (int)btn.userData;

        uiHUD.ClearSelectMark();
        if (index >= uiHUD.Buttons.Count)
        {
            Debug.LogError("OnButtonPlayerListClick error: " + index);
            return;
        }

        UnitTB unit = uiHUD.GetPlayerInList(index);
        if (unit == null) { Debug.LogError("OnButtonPlayerListClick unit == null "); return; }

        // showInfoFlag is off during the simulated click, so a finished unit only gets a camera
        // pan and no full info panel. It is turned back on afterwards.
        uiHUD.showInfoFlag = false;
        onTileMouseClick(unit.occupiedTile, 0);
        if (!unit.IsActionCompleted())
        {
            uiHUD.SetSelectMark(index);
        }
        else
        {
            CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
        }
        uiHUD.showInfoFlag = true;
    }

    void OnButtonPetListClick(GameObject go)
    {
        UIButton btn = go.GetComponentInChildren<UIButton>();
        int index = (int)btn.userData;

        uiHUD.ClearSelectMark();
        if (index >= uiHUD.PetBtns.Count)
        {
            Debug.LogError("OnButtonPlayerListClick error: " + index);
            return;
        }

        UnitTB unit = uiHUD.GetPetInList(index);
        if (unit == null) { Debug.LogError("OnButtonPlayerListClick unit == null "); return; }

        uiHUD.showInfoFlag = false;
        onTileMouseClick(unit.occupiedTile, 0);
        if (!unit.IsActionCompleted())
        {
            uiHUD.SetPetSelectMark(index);
        }
        else
        {
            CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
        }
        uiHUD.showInfoFlag = true;
    }

    /// <summary>
    /// Each call adds one more handler per list button, so it has to be balanced by
    /// RemoveCallBackUIHUD, or a single click would fire the handler more than once.
    /// </summary>
    void AddCallBackUIHUD()
    {
        for (int i = 0; i < uiHUD.Buttons.Count; i++)
        {
            UIEventListener.Get(uiHUD.Buttons[i].gameObject).onClick += OnButtonPlayerListClick;
        }

        for(int i=0;i<uiHUD.PetBtns.Count;i++)
        {
            UIEventListener.Get(uiHUD.PetBtns[i].gameObject).onClick += OnButtonPetListClick;
        }
    }

    void RemoveCallBackUIHUD()
    {
        for (int i = 0; i < uiHUD.Buttons.Count; i++)
        {
            UIEventListener.Get(uiHUD.Buttons[i].gameObject).onClick -= OnButtonPlayerListClick;
        }

        for (int i = 0; i < uiHUD.PetBtns.Count; i++)
        {
            UIEventListener.Get(uiHUD.PetBtns[i].gameObject).onClick -= OnButtonPetListClick;
        }
    }
	#endregion
}

/// <summary>
/// Shows the rank-up panel with the troop's stars and a sound, then replaces itself with
/// EndEventState when it is closed.
/// </summary>
public class FSM_RankLevelUp : FSM_State
{
	#region
	private UIRankLevelUp uiRankLevelUp;
	#endregion

	#region
	public FSM_RankLevelUp(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
  #endregion

	#region
	public override void begin()
	{
        Debug.Log("FSM_RankLevelUp begin");

		base.begin();
		// The panel is created here and deleted again in end, so each visit gets a new instance.
		uiRankLevelUp = gameApplication.guiManager.AddGUI<UIRankLevelUp>(typeof(UIRankLevelUp).Name, 0, true);
		gameApplication.guiManager.Initialize();

        uiRankLevelUp.SetStar(gameApplication.m_GameDataSystem.GetTroop());

		uiRankLevelUp.Show();

        AudioClip newRoleSound = ResourceManager.Instance.GetSound("s_sys_NewRole", true);
        MusicControlSystem.PlaySound(newRoleSound, 1);

		AddCallback();
	}

	public override void update()
	{
	}

	public override void end()
	{
        Debug.Log("FSM_RankLevelUp end");

        RemoveCallback();

        uiRankLevelUp.Hide();

		MusicControlSystem.StopBackgroundMusic();

		gameApplication.guiManager.DeleteGUI(typeof(UIRankLevelUp).Name);
	}

	public override void suspend()
	{
		RemoveCallback();
	}
	
	public override void resume()
	{
		AddCallback();
	}

	
	private void RemoveCallback()
	{
		EventDelegate.Remove(uiRankLevelUp.CloseRankLevelUp.onClick, onButtonCloseClick);
	}
	
	private void AddCallback()
	{
		EventDelegate.Add(uiRankLevelUp.CloseRankLevelUp.onClick, onButtonCloseClick);
	}
	
	private void onButtonCloseClick()
	{
		// Pops before pushing, so EndEventState takes this state's place on the stack.
		gameApplication.PopState();
		gameApplication.PushState("EndEventState");
	}
	#endregion
}

/// <summary>
/// Lets the player choose which roles take part. Toggling a role places its unit on the field or
/// removes it, and OK unwinds the stack past this state.
/// </summary>
public class FSM_RoleList : FSM_State
{
	private UIRoleList uiRoleList;
	private UIUnitInfo uiUnitInfo;
	private UISkillTip uiSkillTip;
	/// <summary>
	/// The role clicked last. The info panel goes back to it when the pointer leaves a hovered
	/// toggle.
	/// </summary>
	private RoleAbility LockRoleAB;
	List<UnitTB> allUnit=new List<UnitTB>();
	
	public FSM_RoleList(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
	
	public override void begin()
	{
		Debug.Log("Role List begin");
		base.begin();
		uiRoleList = gameApplication.guiManager.AddGUI<UIRoleList>(typeof(UIRoleList).Name, 0, true);
		uiUnitInfo = gameApplication.guiManager.AddGUI<UIUnitInfo>(typeof(UIUnitInfo).Name, 0, true);
		uiUnitInfo.enableTween=false;
		uiUnitInfo.enableCommonBackground=false;
		gameApplication.guiManager.Initialize();
		uiRoleList.Show();
		// The first role starts as the locked one in both the info panel and the list.
		LockRoleAB=uiRoleList.GetRoleAbility(0);
		uiUnitInfo.setUnit(LockRoleAB, UIUnitInfo.UITYPE.ADVANCE);
		uiRoleList.SetLockRoleList(0);
		uiUnitInfo.Show();
		
		// The skill tip is fetched, not created, so end only hides it and does not delete it.
		uiSkillTip = gameApplication.guiManager.GetGUI(typeof(UISkillTip).Name) as UISkillTip;
		AddCallback();
	}
	
	public override void end()
	{
		RemoveCallback();


		gameApplication.guiManager.DeleteGUI(typeof(UIUnitInfo).Name);
		gameApplication.guiManager.DeleteGUI(typeof(UIRoleList).Name);
		uiSkillTip.Hide();
		uiSkillTip = null;
		uiUnitInfo.Hide();
		uiUnitInfo=null;
		Debug.Log("Role List end");
	}
	
	public override void suspend()
	{
		base.suspend();
		RemoveCallback();
	}
	
	public void RemoveCallback()
	{
		// Turns the info panel's tween back on and gives camera control back. AddCallback undoes
		// both steps, so the two calls must stay paired.
		uiUnitInfo.enableTween=true;
		UIEventListener.Get(uiRoleList.ok.gameObject).onClick -= OnOKClick;
		
		foreach (UIToggleObject OB in uiRoleList.toggleList)
		{
			UIEventListener.Get(OB.m_main.gameObject).onClick -= OnToggleMouseClick;
			UIEventListener.Get(OB.m_main.gameObject).onHover -= OnToggleMouseHover;
		}
		
		uiUnitInfo.OnShowTip -= OnShowTip;
		uiUnitInfo.OnHideTip -= OnHideTip;
		CameraControl.controled(true);
		deinitDelegate();
	}
	
	public override void resume()
	{
		base.resume();
		AddCallback();
	}
	
	public void AddCallback()
	{
		uiUnitInfo.enableTween=false;
		UIEventListener.Get(uiRoleList.ok.gameObject).onClick += OnOKClick;
		
		foreach (UIToggleObject OB in uiRoleList.toggleList)
		{
			UIEventListener.Get(OB.m_main.gameObject).onClick += OnToggleMouseClick;
			UIEventListener.Get(OB.m_main.gameObject).onHover += OnToggleMouseHover;
		}
		
		uiUnitInfo.OnShowTip += OnShowTip;
		uiUnitInfo.OnHideTip += OnHideTip;
		initDelegate();
		CameraControl.controled(false);
	}
	
	public void OnToggleMouseClick(GameObject go)
	{
		// The clicked role becomes the locked one. The toggle's userData, read as an int, marks
		// its row in the list.
		RoleAbility ret = uiRoleList.OnToggleMouseClick(go);
        UIToggle toggle = go.GetComponent<UIToggle>();
        LockRoleAB = ret;
        uiUnitInfo.setUnit(LockRoleAB, UIUnitInfo.UITYPE.ADVANCE);
        uiRoleList.SetLockRoleList((int)toggle.userData);

        if (toggle.value)
        {
            UnitTB unit = stageSystem.getUnit(ret.Role.roleGUID);
			
			if (null != unit)
			{
                // Only a unit for which canSwitch is true is replaced: it is destroyed, its tile
                // is set walkable again, and the role is created anew. With no unit yet, the role
                // is just created.
                if (unit.canSwitch())
                {
                    Tile tile_ = unit.occupiedTile;
                    unit.DestroySelf(true, false, true);
                    tile_.SetState(_TileState.Walkable);
                    stageSystem.createChooseUnit(ret, true);
                }
			}
			else
			{
				stageSystem.createChooseUnit(ret, true);
            }
		}
        else
        {
            UnitTB unit = stageSystem.getUnit(ret.Role.roleGUID);

			// Unchecking removes a unit only when canSwitch is true for it, and frees its tile.
			if (null != unit )
			{
                if (unit.canSwitch())
                {
                    Tile tile_ = unit.occupiedTile;
                    unit.DestroySelf(true, false, true);
                    tile_.SetState(_TileState.Walkable);
                }
			}
		}
	}
	
	public void OnToggleMouseHover(GameObject go, bool state)
	{
		if (state)
		{
			RoleAbility ret = uiRoleList.onToggleMouseHover(go);
			uiUnitInfo.setUnit(ret, UIUnitInfo.UITYPE.ADVANCE);
		}
		else
		{
			uiUnitInfo.setUnit(LockRoleAB, UIUnitInfo.UITYPE.ADVANCE);
		}
		uiUnitInfo.Show();
	}
	
	public void OnOKClick(GameObject go)
	{
		// Does nothing unless the list accepts the OK click.
		if (!uiRoleList.OnEventClick(go))
		{
			return;
		}

		GameFramework.GameState state = gameApplication.GetGameStateByName("RoleListState");
		if (null != state)
		{
			// Pops every state above RoleListState and then RoleListState itself. If RoleListState
			// is not registered, nothing is popped.
			for (GameFramework.GameState current = gameApplication.GetCurrentGameState();	null != current && state != current; current = gameApplication.GetCurrentGameState())
			{
				gameApplication.PopState();
			}
			gameApplication.PopState();
		}
	}
	
	private void OnShowTip(int GUID)
	{
		uiSkillTip.SetSkillTip(GUID);
		uiSkillTip.Show();
	}
	
	private void OnHideTip()
	{
		uiSkillTip.Hide();
	}
}

/// <summary>
/// Drives one round: it waits for the NPC spawn display, then moves to the next phase each time the
/// current one is done, until the battle ends or no phase is left.
/// </summary>
public class FSM_Round : FSM_State
{
	#region
	UIDamage uiDamage;
	
	/// <summary>
	/// Cleared by FSM_NPCSpawn once its display finishes. While it is true, update does nothing.
	/// </summary>
	public bool WaitForSpawn;
	#endregion
	
	#region
	
	public FSM_Round(string name, EOA4Application application) :
		base(name, application)
	{
		
	}
	#endregion
	
	#region
	public override void begin()
	{
		Debug.Log("Round begin");
		
		uiDamage = stageSystem.uiDamage;
		uiDamage.Show();

		stageSystem.OnNewRound();

        // With skipOnNewPhaseAndNewRound set, no spawn state is pushed, so the flag has to be
        // cleared here or update would never proceed.
        if (stageSystem.skipOnNewPhaseAndNewRound)
        {
            WaitForSpawn = false;
        }
        else
        {
            WaitForSpawn = true;
            stageSystem.pushNPCSpawn();
        }

    }
	
	public override void update()
	{
		if (WaitForSpawn)
		{
			return;
		}
		
		if (stageSystem.isCurrentPhaseDone())
		{
			// The end of the battle is checked only while isPlaying is true, and it takes priority
			// over moving to the next phase.
			if (isPlaying && stageSystem.isEndBattle())
			{
				stageSystem.changeToEndRound();
				return;
			}
			
			bool ret = stageSystem.changeToNextPhase();
			
			// A false result is taken as no phase left in this round, and the round is replaced by
			// TileState.
			if (false == ret)
			{
				gameApplication.PopState();
				gameApplication.PushState("TileState");
			}
		}
	}
	
	public override void end ()
	{
		WaitForSpawn = true;
		Debug.Log("Round end");
	}

	#endregion
}
