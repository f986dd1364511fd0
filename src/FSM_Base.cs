/*
 * Battle-flow states of a stage, each an FSM_State on EOA4Application's state stack, which pushes,
 * pops and swaps them by name; stageSystem holds the battle they act on. EnterStage hands straight
 * to StartEventState, and LoadStage restores a saved round under RoundState and PhaseState. In a
 * phase, Move picks, moves and commands the controlled unit and pushes SelectTargetState for a
 * skill, while Fight hands one attack to a BattleFieldController, which pops Fight when done.
 * EndRound goes to StartRoundState, DisplayLastUnitState or StageFailState; DisplayLastUnit leads
 * to StageClearState, EndEvent to LeaveStageState, and LeaveStage loads the big map, the next
 * combo stage or the ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SYS = System;
using UnityEngine.Events;
/// <summary>
/// Shows the player unit that finished the stage, then goes on to StageClearState once control
/// comes back to it.
/// </summary>
public class FSM_DisplayLastUnit : FSM_State
{
    public FSM_DisplayLastUnit(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("End DisplayLastUnit begin");

        // The camera work runs over time as a coroutine on the application, so begin returns at
        // once.
        gameApplication.StartCoroutine(ChangeCameraToLastUnit());
    }

    public override void end()
    {
        base.end();

        // The final kill is credited to the last player unit stageSystem records, which
        // ChangeCameraToLastUnit may have replaced with a random living unit.
        gameApplication.m_AngelGuideSystem.AddFinalKillCount(this.stageSystem.getLastPlayerUnit().GetRoleID());

        Debug.Log("End DisplayLastUnit end");
    }

    public override void suspend()
    {
        base.suspend();
    }

    public override void resume()
    {
        base.resume();

		// When a state pushed on top has been popped, this state swaps itself for StageClearState.
		// It pops first, so StageClearState replaces it instead of stacking on it.
		gameApplication.PopState();
        gameApplication.PushState("StageClearState");
    }

    IEnumerator ChangeCameraToLastUnit()
    {
        stageSystem.gridManager.hideIndicatorCursor();
        
        float duration = 0.5f;
        UnitTB unit = stageSystem.getLastPlayerUnit();
        // If the recorded unit is missing or dead, a random living unit of faction 0 takes its
        // place. It is stored back so that end credits the same unit. With three living units,
        // Random.Range(0, 3) picks index 0, 1 or 2.
        if (null == unit || unit.IsDestroyed())
        {
            Faction f = stageSystem.getFaction(0);
            List<UnitTB> liveUnit = new List<UnitTB>();
            foreach (UnitTB u in f.allUnitList)
            {
                if (u.IsDestroyed())
                {
                    continue;
                }

                liveUnit.Add(u);
            }

            if (liveUnit.Count > 0)
            {
                int i = UnityEngine.Random.Range(0, liveUnit.Count);
                unit = liveUnit[i];
                this.stageSystem.setLastPlayerUnit(unit);
            }
            
        }

        // With no living unit at all, the camera step is skipped and only the picture state is
        // pushed.
        if (null != unit)
        {

            foreach (UnitTB u in stageSystem.allUnits)
            {
                if (u != unit)
                {
                    // Every other unit is moved, children included, onto the dead-unit layer,
                    // leaving the shown unit on its own layer.
                    LayerSwitch.changeLayer(u.gameObject, LayerManager.GetLayerUnitDie(), true);
                }
            }

            // The camera goal is 3 units in front of the unit and 1.5 units above it in world
            // space, reached from the unit's Point001 in duration seconds.
            Vector3 target = unit.transform.position + unit.transform.forward * 3.0f + unit.transform.up * 1.5f;
            // Turned off first so CameraControl no longer holds its position while the rig is
            // placed at the unit and the main camera tweens.
            CameraControl.instance.fixCameraPositon = false;
            CameraControl.instance.transform.position = unit.getPoint001().position;
            iTween.MoveTo(CameraControl.instance.mainCam.gameObject, iTween.Hash("position", target, "time", duration, "islocal", false));

            unit.pushAttackState("StageClear", null, new List<GameObject>());

            // Waits out the tween before the picture state is pushed.
            yield return new WaitForSeconds(duration);
        }

        stageSystem.pushShowPicState(2);
    }
}

/// <summary>
/// Runs the stage's end event, then waits for stageSystem.EndEventDone before handing over to
/// LeaveStageState.
/// </summary>
public class FSM_EndEvent : FSM_State
{
    public FSM_EndEvent(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("End Event begin");

		// Frees unused assets and forces a garbage collection before the event starts.
		Resources.UnloadUnusedAssets();
		GC.Collect();

		stageSystem.disableStageInfo();

        stageSystem.clearTileEffect();
        
        // A false result means there is no end event to play. The flag is set here so the first
        // update leaves at once; otherwise the running event has to set EndEventDone.
        if (!stageSystem.runEndEvent())
        {
            stageSystem.EndEventDone = true;
        }
    }

    public override void update()
    {
        if (stageSystem.EndEventDone)
        {
            // Checked on every update; this state is replaced by LeaveStageState.
            gameApplication.PushStateAndPopLastState("LeaveStageState");
        }
    }

    public override void end()
    {
        Debug.Log("End Event end");
    }

    public override void suspend()
    {
    }

    public override void resume()
    {
    }
}

/// <summary>
/// Decides what follows a round: the next round, or the outcome screen once the stage is cleared.
/// </summary>
public class FSM_EndRound : FSM_State
{
    private UIDamage uiDamage;
    private bool changedState;

    public FSM_EndRound(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("End Round begin");
        
        uiDamage = stageSystem.uiDamage;
        uiDamage.Hide();
        
        // Keeps the outcome state from being pushed again on later updates while StageClear stays
        // set.
        changedState = false;
    }

    public override void update()
    {
        if (stageSystem.StageClear)
        {
            if (!changedState)
            {
                // SUCCESS leads to DisplayLastUnitState and FAIL to StageFailState; any other
                // status pushes nothing but still marks the change as made.
                if (stageSystem.stageStatus == STAGE_STATUS.SUCCESS)
                {
					gameApplication.PushStateAndPopLastState("DisplayLastUnitState");
                }
                else if (stageSystem.stageStatus == STAGE_STATUS.FAIL)
                {
					gameApplication.PushStateAndPopLastState("StageFailState");
                }

                changedState = true;
            }
        }
        else
        {
			// Without a clear, the round loop goes on at StartRoundState.
			gameApplication.PushStateAndPopLastState("StartRoundState");
        }
    }

    public override void end()
    {
        base.end();

		Resources.UnloadUnusedAssets();
		GC.Collect();

        Debug.Log("End Round end");
    }
}

/// <summary>
/// Passes through at once: it hides stage info, takes camera control from the player, then swaps
/// itself for StartEventState.
/// </summary>
public class FSM_EnterStage : FSM_State
{
    public FSM_EnterStage(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Enter Stage begin");

        stageSystem.disableStageInfo();
        CameraControl.controled(false);

        gameApplication.PopState();
        gameApplication.PushState("StartEventState");
    }

    public override void update()
    {
        base.update();

        
    }

    public override void end()
    {
        base.end();

        Debug.Log("Enter Stage end");
    }
}

/// <summary>
/// Carries out the attack of unit, which has to be set before the state is pushed.
/// </summary>
class FSM_Fight : FSM_State
{
    public UnitTB unit;
    public bool Acting = true;

    public FSM_Fight(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Fight begin");
        
        // Acting follows the player's setting for showing super skills; BattleFieldController
        // passes its negation to onAttack.
        Acting = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow;

        stageSystem.uiHUD.Hide();
        stageSystem.uiLootDrop.Hide();
        stageSystem.uiDamage.disableUnitTitle();
        

        // Adds the negative of the unit's AP to its final values, so a unit with 5 AP gets a
        // change of -5.
        unit.ability.Final.AddDeltaAP(-unit.ability.AP);
        unit.keepLastPosition();

        CameraControl.controled(false);

        // The controller lives on a new object; after the attack and any counter it pops this
        // state and destroys that object.
        GameObject go = new GameObject("BattleFieldController");
        // In the enemy phase the AI system is told that this fight is its current state.
        if (!stageSystem.isPlayerPhase())
        {
            AISystem aiSys = stageSystem.getAISystem();
            if (null != aiSys)
            {
                aiSys.SetCurrentState(this);
            }
        }
        BattleFieldController controller = go.AddComponent<BattleFieldController>();
        controller.StartAttack(unit,Acting,stageSystem);
    }

    public override void end()
    {
        Debug.Log("Fightt end");
        // Camera control goes back to the player only in the player phase.
        if (stageSystem.isPlayerPhase())
        {
            CameraControl.controled(true);
        }
        stageSystem.uiDamage.enableUnitTitle();
    }
}

public class FSM_LeaveStage : FSM_State
{
    public FSM_LeaveStage(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("LeaveStage begin");

        MusicControlSystem.FadeStopEnvironmentSound();
        MusicControlSystem.Fade_StopBackgroundMusic(1.0f);

        // EndOfGame leads to the ending. Otherwise a ComboStage of 0 returns to the big map, and
        // any other value is the GUID of the stage loaded next with the same quest.
        if (!stageSystem.EndOfGame)
        {
            StageDBF stageData = GameDataDB.StageDB.GetData(stageSystem.stageGUID);
            if (stageData.ComboStage == 0)
            {
                gameApplication.BigMapAndMainMenuForward(InAppBillingCheckState.Enum_IABType.BigMap);
            }
            else
            {
                gameApplication.ChangeStageStateByLoading(stageData.ComboStage, stageSystem.questGUID);
            }
        }
        else
        {
            gameApplication.changeStateByLoading("EndingState");
        }
    }

    public override void update()
    {
    }

    public override void end()
    {
        Debug.Log("LeaveStage end");
    }

    public override void resume()
    {
    }
}

/// <summary>
/// Restores a saved round. round has to be set before the push, and -1 is its starting value.
/// </summary>
public class FSM_LoadStage : FSM_State
{
	public int round = -1;

	public FSM_LoadStage(string name, EOA4Application application)
        : base(name,application)
    {
    }

	public override void begin()
	{
	    base.begin();

	    Debug.Log("Load Stage begin");

        stageSystem.restoreRound(round);

	    // The switch to the round states waits in a coroutine while the fade runs.
	    gameApplication.StartCoroutine(changeToRoundState());

        gameApplication.StartToFade(null, 1.0f, 0.0f, 2f, null);
	}

	public override void update()
	{
	    
	}

	public override void end()
	{
	    Debug.Log("Load Stage end");

	    base.end();
	}

    IEnumerator changeToRoundState()
    {
        yield return new WaitForSeconds(0.5f);

        // After half a second, this state pops itself and pushes RoundState with PhaseState on
        // top.
        gameApplication.PopState();

        // The flag is up only while the two pushes run, so only this restore sees it.
        stageSystem.skipOnNewPhaseAndNewRound = true;

        gameApplication.PushState("RoundState");
        gameApplication.PushState("PhaseState");

        stageSystem.skipOnNewPhaseAndNewRound = false;
    }
}

/// <summary>
/// The state in which the controlled unit is chosen, moved and given a command. In the player phase
/// it hooks up the HUD and command bar; in the enemy phase it hands over to the AI at double speed.
/// </summary>
public class FSM_Move : FSM_State
{
    private UICommand uiCommand;
    private UISkillTip uiSkillTip;
    private UIHUD uiHUD;
    private UITileInfo uiTileInfo;
    private UILootDrop uiLootDrop;
    
    /// <summary>
    /// These two flags ask the next update to rebuild the command bar and redraw the move range;
    /// begin and resume set both.
    /// </summary>
    private bool refreshUICommand;
    private bool redrawMoveScope;
    /// <summary>
    /// True from a successful Move until MoveDone; while it is set, HUD and list clicks are
    /// ignored.
    /// </summary>
    private bool UnitMoving;

    UnitTB selectRole;


    public FSM_Move(string name, EOA4Application application)
        : base(name,application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Move begin");

        uiCommand = stageSystem.uiCommand;
        uiSkillTip = stageSystem.uiSkillTip;
        uiTileInfo = stageSystem.uiTileInfo;
        
        UnitTB unit = stageSystem.getControlledUnit();
        uiHUD = stageSystem.uiHUD;
        uiLootDrop = stageSystem.uiLootDrop;


        // A unit with no recorded position gets one now, so Escape, a click back on the start tile
        // and CancelStep have a tile to return to.
        UnitPosition position = unit.getLastPosition();
        if (position == null)
        {
            unit.keepLastPosition();
        }
        stageSystem.showLeftUnitInfo(unit);

        uiHUD.GetPlayerDataAll();

        refreshUICommand = true;
        redrawMoveScope = true;

        // Each hook added here is removed in both suspend and end and added again in resume, so
        // the hooks act only while this state is on top.
        if (stageSystem.isPlayerPhase())
        {
            uiCommand.click += new UICommand.SkillButtonEvent(onSkillClick);
            uiCommand.showTip += new UICommand.SkillButtonEvent(onShowTip);
            uiCommand.hideTip += new UICommand.SkillButtonEvent(onHideTip);
            UIEventListener.Get(uiCommand.btnIdleCancel.button.gameObject).onClick += onClick;
            uiCommand.btnStandby.root.gameObject.SetActive(true);

            initDelegate();

            uiHUD.SetSelectMark(unit);
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.StageClear.gameObject).onClick += onClick; 
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += onClick; 
            UIEventListener.Get(uiHUD.Option.gameObject).onClick += onClick; 
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += onClick; 
            unit.onMoveDone += MoveDone;

            uiHUD.showCommands();
            uiLootDrop.Show();
            AddCallBackUIHUD();
        }
        else
        {
            // The enemy phase runs at double time scale; suspend and end set it back to 1.
            Time.timeScale = 2f;
            AISystem aiSys = stageSystem.getAISystem();
            if (aiSys)
            {
                aiSys.SetCurrentState(this);
            }
        }

        #region Help
        //根据回合ID设置tip显示
        if (stageSystem.isPlayerPhase() && stageSystem.roundID == 1)
        {
            // Only on round 1 of the player phase do these help tips get a chance to show for the
            // stage.
            gameApplication.m_HelpSystem.Help1(stageSystem.stageGUID);
            gameApplication.m_HelpSystem.Help3(stageSystem.stageGUID);
            gameApplication.m_HelpSystem.Help4(stageSystem.stageGUID);
            gameApplication.m_HelpSystem.Help6(stageSystem.stageGUID);
        }
        #endregion

        UnitMoving = false;
    }

    public override void update()
    {
        base.update();

        if (!isPlaying)
        {
            return;
        }

        UnitTB unit = stageSystem.getControlledUnit();

        // Once the battle has ended, this state leaves at once.
        if (stageSystem.isEndBattle())
        {
            gameApplication.PopState();
            return;
        }

        if (null == unit)
        {
            return;
        }

        if (stageSystem.isPlayerPhase())
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape first undoes a move: the unit goes back and that spot is recorded again.
                // Only with no move to undo does it open the system options.
                if (unit.canRestoreLastPosition())
                {
                    unit.restoreLastPosition();
                    unit.keepLastPosition();
                }
                else
				{
					stageSystem.pushSystemOptionState();
                }
                // Clears the input state, so the same key release is not read again elsewhere this
                // frame.
                Input.ResetInputAxes();
            }
			else if (Input.GetKeyUp(KeyCode.F3))
			{
				// F3 and F4 act as clicks on the stage info and round record buttons.
				onClick(uiHUD.StageInfo.gameObject);
			}
			else if (Input.GetKeyUp(KeyCode.F4))
			{
				onClick(uiHUD.RoundRecord.gameObject);
			}
        }

        if (unit.IsActionCompleted())
        {
            // A finished unit with no unit under control: while the faction still has units to
            // act, this state pops back; once all are done, control returns to the finished unit's
            // tile.
            if (null == stageSystem.getControlledUnit())
            {
                if (!stageSystem.getCurrentFaction().isAllDone())
                {
                    gameApplication.PopState();
                }
                else
                {
                    stageSystem.setControlledUnit(unit.occupiedTile);
                }
            }
           
        }


        if (refreshUICommand)
        {
            refreshUICommand = false;

            if (null != unit)
            {
                uiCommand.setUnit(unit);

                if (stageSystem.isPlayerPhase())
                {
                    uiCommand.Show();
                }
                // A unit left with no command buttons finishes its action at once. The next unit
                // is auto-selected only in the player phase.
                if (uiCommand.buttonCount == 0)
                {
                    this.UnitActionCompleted(stageSystem.isPlayerPhase());
                }
            }
        }

        if (redrawMoveScope)
        {
            redrawMoveScope = false;
            stageSystem.drawMoveScope();
        }
    }

    /// <summary>
    /// Declares a win: it pops states until RoundState is current and replaces it with
    /// EndRoundState, which sees StageClear and goes on to DisplayLastUnitState.
    /// </summary>
    void StageClear()
    {
        this.stageSystem.StageClear = true;
        this.stageSystem.stageStatus = STAGE_STATUS.SUCCESS;
        
		while(EOA4Application.instance.GetCurrentGameState().name != "RoundState")
			EOA4Application.instance.PopState();
		EOA4Application.instance.PushStateAndPopLastState("EndRoundState");
    }

    public override void end()
    {
        UnitTB unit = stageSystem.getControlledUnit();
        if (null != unit)
        {
            // A unit left with its action unfinished and some move range is put back where it
            // started.
            if (!unit.IsActionCompleted() && unit.GetUnitMovementRange() > 0)
            {
                unit.restoreLastPosition();
            }
            unit.onMoveDone -= MoveDone;
        }

        stageSystem.clearWalkableList();
 
        uiCommand.Hide();
        uiSkillTip.Hide();
        stageSystem.hideVS();

        Debug.Log("Move end");
        if (stageSystem.isPlayerPhase())
        {
            deinitDelegate();
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.StageClear.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= onClick;
            uiCommand.click -= new UICommand.SkillButtonEvent(onSkillClick);
            uiCommand.showTip -= new UICommand.SkillButtonEvent(onShowTip);
            uiCommand.hideTip -= new UICommand.SkillButtonEvent(onHideTip);
            UIEventListener.Get(uiCommand.btnIdleCancel.button.gameObject).onClick -= onClick;
            RemoveCallBackUIHUD();

            uiHUD.ClearSelectMark(); 
        }

        // Control is cleared last, after the hooks that use the unit have been removed.
        stageSystem.setControlledUnit(null);

        Time.timeScale = 1f;
    }

    public override void suspend()
    {
        // Another state is going on top: the enemy phase's double speed is dropped until resume
        // sets it again.
        if (!stageSystem.isPlayerPhase())
        {
            Time.timeScale = 1f;
        }

        UnitTB unit = stageSystem.getControlledUnit();

        if (stageSystem.isPlayerPhase())
        {
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.StageClear.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= onClick;
            uiCommand.click -= new UICommand.SkillButtonEvent(onSkillClick);
            uiCommand.showTip -= new UICommand.SkillButtonEvent(onShowTip);
            uiCommand.hideTip -= new UICommand.SkillButtonEvent(onHideTip);
            UIEventListener.Get(uiCommand.btnIdleCancel.button.gameObject).onClick -= onClick;

            deinitDelegate();
            unit.onMoveDone -= MoveDone;
            RemoveCallBackUIHUD();
        }
        uiCommand.Hide();
        uiSkillTip.Hide();
        uiTileInfo.Hide(true);
        stageSystem.clearWalkableList();
        stageSystem.clearHostileList();
    }

    public override void resume()
    {
        UnitTB unit = stageSystem.getControlledUnit();
        
        if (stageSystem.isPlayerPhase())
        {
            initDelegate();
            uiCommand.click += new UICommand.SkillButtonEvent(onSkillClick);
            uiCommand.showTip += new UICommand.SkillButtonEvent(onShowTip);
            uiCommand.hideTip += new UICommand.SkillButtonEvent(onHideTip);
            UIEventListener.Get(uiCommand.btnIdleCancel.button.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.StageClear.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += onClick;
            if (null != unit)
            {
                unit.onMoveDone += MoveDone;
            }

            uiHUD.showCommands();
            uiLootDrop.Show();
            // The left info panel is redrawn only when CheckLeftUnitInfo reports it missing.
            if (!stageSystem.CheckLeftUnitInfo())
            {
                stageSystem.showLeftUnitInfo(unit);
            }

            
            AddCallBackUIHUD();
        }
        else
        {
            Time.timeScale = 2f;
        }

        refreshUICommand = true;
        redrawMoveScope = true;

        // If the state that was on top left no unit under control, this state pops too.
        if (null == stageSystem.getControlledUnit())
        {
            gameApplication.PopState();
        }

        // Reset so the first list click after a resume selects its unit instead of opening full
        // info.
        selectRole = null;
    }

    /// <summary>
    /// Ends the controlled unit's turn: it is marked as moved and attacked, PhaseState is
    /// optionally told to pick the next unit, and this state pops.
    /// </summary>
    public void UnitActionCompleted(bool AutoSelectUnit)
    {
        UnitTB unit = stageSystem.getControlledUnit();

        unit.moved = true;
        unit.attacked = true;

        unit.ActionCompleted();

        FSM_Phase fsm = (gameApplication.GetGameStateByName("PhaseState") as FSM_Phase);
        if (AutoSelectUnit)
        {
            fsm.doAutoSelectUnit = true;
        }

        gameApplication.PopState();
        // Runs after the pop to clear the hover info left over the unit's tile.
        this.onTileMouseExit(unit.occupiedTile);
    }

    void onClick(GameObject go)
    {
        Debug.Log("Click " + go.name);
        if (UnitMoving)
        {
            return;
        }

        // Buttons are told apart by their object names.
        if (go.name == this.uiHUD.EndTurn.name)
        {
            stageSystem.endPhase();
        }
        else if (go.name == this.uiHUD.Option.name)
        {
			stageSystem.pushSystemOptionState();
        }
		else if (go.name == this.uiHUD.StageInfo.name)
		{
			stageSystem.pushStageMapState();
		}
		else if (go.name == this.uiHUD.RoundRecord.name)
		{
			stageSystem.pushRoundHistoryState();
		}
        else if (go.name == this.uiCommand.btnIdleCancel.button.name)
        {
            CancelStep();
        }
        else if (go.name == this.uiHUD.StageClear.name)
        {
            StageClear(); 
        }
    }

    /// <summary>
    /// Pops this state and the two beneath it, then pushes LoadStageState. Its round is set first
    /// because its begin reads that value.
    /// </summary>
    void onRestoreRound(int round)
    {
        gameApplication.PopState();
        gameApplication.PopState();
        gameApplication.PopState();
        FSM_LoadStage fsm = (gameApplication.GetGameStateByName("LoadStageState") as FSM_LoadStage);
        fsm.round = round;
        gameApplication.PushState("LoadStageState");
    }

    void onSkillClick(int GUID)
    {
        UnitTB unit = stageSystem.getControlledUnit();

        SkillState skillState = unit.getSkillSystem().GetSkillByGUID(GUID);
        // A skill the unit has but cannot use with its current MP ignores the click; an unknown
        // GUID, -1 among them, passes on.
        if (skillState != null && skillState.IsAvailable(unit.ability.MP) != _AbilityStatus.Success)
        {
            return;
        }

		uiCommand.gameObject.SetActive(false);
        uiSkillTip.Hide();

        // -1 ends the unit's action with no skill and auto-selects the next unit.
        if (GUID == -1)
        {
            this.UnitActionCompleted(true);
        }
        else
        {
            uiCommand.bSelectSkill = true;

            FSM_SelectTarget fsm = (gameApplication.GetGameStateByName("SelectTargetState") as FSM_SelectTarget);
            // SelectTargetState reads skillGUID in its own flow, so the value is set before the
            // push.
            fsm.skillGUID = GUID;
            gameApplication.PushState("SelectTargetState");
        }
    }

    void onShowTip(int GUID)
    {
        // Tips show only for GUIDs above 0, so -1 shows none.
        if (GUID > 0)
        {
            uiSkillTip.SetSkillTip(GUID);
            uiSkillTip.Show();
        }
    }

    void onHideTip(int GUID)
    {
        uiSkillTip.Hide();
    }

    protected override void onTileMouseEnter(Tile tile)
    {
        this.stageSystem.OnMoveStateHoverEnter(tile);

        this.stageSystem.showTileInfo(tile);

        // Cursor choice: an unwalkable tile shows UnMoveAble. Another unit gets its info panel and
        // the cursor from CheckMouseCursor, and the unit's own tile or an empty one shows Normal.
        if (!tile.walkable)
        {
            this.stageSystem.SetMouseCursor(CursorType.UnMoveAble);
        }
        else if (null != tile.unit)
        {
            UnitTB unitControlled = this.stageSystem.getControlledUnit();
            if (tile.unit != unitControlled)
            {
                this.stageSystem.showRightUnitInfo(tile.unit);
                this.stageSystem.SetMouseCursor(this.stageSystem.CheckMouseCursor(tile));
            }
            else
            {
                this.stageSystem.SetMouseCursor(CursorType.Normal);
            }
        }
        else
        {
            this.stageSystem.SetMouseCursor(CursorType.Normal);
        }
    }

    protected override void onTileMouseExit(Tile tile)
    {
        this.stageSystem.OnMoveStateHoverExit();

        this.stageSystem.hideTileInfo();

        // The right-hand panel is hidden only when the tile left was walkable.
        if (null == tile) return;
        if (!tile.walkable) return;

        this.stageSystem.hideRightUnitInfo();

    }

    protected override void onTileMouseClick(Tile tile, int button)
    {
        UnitTB unit = stageSystem.getControlledUnit();
        if (null == unit) 
            return;

        UnitPosition position = unit.getLastPosition();
        if (button == 1)
        {
            // Right click with Ctrl turns a controllable unit a quarter turn about its own up
            // axis.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (null != tile.unit && stageSystem.canControl(tile.unit))
                {
                    tile.unit.transform.Rotate(0, 90, 0, Space.Self);
                }
            }
        }
        else  if (button == 0)
        {
            if (null != tile.unit)
            {
                UnitTB unitControlled = this.stageSystem.getControlledUnit();

                // A click on another unit shows full info if it is finished or not controllable.
                // An unfinished controllable unit takes over if the current one can stop being
                // controlled: this Move state pops, control moves to that tile, and a new Move
                // state is pushed.
                if (tile.unit != unitControlled)
                {
                    if (tile.unit.IsActionCompleted())
                    {
                        if (uiHUD.showInfoFlag)
                        {
                            stageSystem.showFullUnitInfo(tile.unit);
                        }
                    }
                    else if (stageSystem.canControl(tile.unit))
                    {

                        if (unitControlled.canStopControl)
                        {
                            gameApplication.PopState();

                            stageSystem.setControlledUnit(tile);

                            stageSystem.pushMoveState();
                        }
                        else
                        {
                            if (uiHUD.showInfoFlag)
                            {
                                stageSystem.showFullUnitInfo(tile.unit);
                            }
                        }
                    }
                    else
                    {
                        if (uiHUD.showInfoFlag)
                        {
                            stageSystem.showFullUnitInfo(tile.unit);
                        }
                    }
                }
                else
                {
                    // A click on the unit's own tile opens full info only when that tile is
                    // already hovered and showInfoFlag is up; otherwise the camera moves to it.
                    if (unitControlled.occupiedTile == tile)
                    {
                        Tile HoverTile = CameraControl.instance.GetHoverTile();
                        if (null != HoverTile)
                        {
                            if (HoverTile == tile)
                            {
                                if (uiHUD.showInfoFlag)
                                {
                                    stageSystem.showFullUnitInfo(tile.unit);
                                }
                                else
                                {
                                    CameraControl.instance.AutoMoveCam(tile.transform.position);
							    }
						    }
						    else
						    {
							    CameraControl.instance.AutoMoveCam(tile.transform.position);
						    }
					    }
					    else
					    {
						    CameraControl.instance.AutoMoveCam(tile.transform.position);
					    }
					}
                    else
                    {
                        if (uiHUD.showInfoFlag)
                        {
                            stageSystem.showFullUnitInfo(tile.unit);
                        }
                    }
                }
            }
            else
            {
                // A click on the empty start tile undoes the move and brings the camera there.
                if (null != position && position.tile == tile)
                {
                    unit.restoreLastPosition();
                    unit.keepLastPosition();

                    CameraControl.instance.AutoMoveCam(tile.transform.position);
                    return;
                }

                if (unit.canMoveable(tile))
                {
					if (unit.Move(tile))
					{
						// While the unit walks, the delegates stay detached and the command bar
						// stays hidden; MoveDone restores both.
						deinitDelegate();
						uiCommand.Hide();
						UnitMoving = true;
					}
				}
                else
                {
                }
            }
        }
    }

    protected override void onMouseClick(int button)
    {
        base.onMouseClick(button);
    }

    protected void MoveDone(UnitTB unit)
    {
        if (stageSystem.isPlayerPhase())
        {
            initDelegate();
            uiCommand.Show();
        }

        UnitMoving = false;
    }

    void CancelStep()
    {
        UnitTB unit = stageSystem.getControlledUnit();
        if (unit)
        {
            // A unit away from its recorded tile is sent back. A unit still on it gives up
            // control, if allowed, and PhaseState auto-selects the next unit.
            if (unit.getLastPosition().tile.transform.position != unit.transform.position)
            {
                unit.restoreLastPosition();
                unit.keepLastPosition();
				CameraControl.instance.AutoMoveCam(unit.transform.position);
            }
            else
            {
				if (unit.canStopControl)
				{
					FSM_Phase fsm = (gameApplication.GetGameStateByName("PhaseState") as FSM_Phase);
					fsm.doAutoSelectUnit = true;
					gameApplication.PopState();
                }
            }
        }
    }

    void updateUICommandPosition(Vector3 position)
    {
        // Goes from world to screen through the main camera, then from screen to world through the
        // UI camera, placing the command bar over the world point.
        Camera src = uiCommand.transform.root.GetComponentInChildren<Camera>();
        Camera dest = Camera.main;
        Vector3 srcPosition = dest.WorldToScreenPoint(position);
        Vector3 destPosition = src.ScreenToWorldPoint(srcPosition);

        uiCommand.transform.position = destPosition;
    }

    void OnButtonPlayerListClick(GameObject go)
    {
        if(UnitMoving)
        {
            return;
        }

        UIButton btn = go.GetComponentInChildren<UIButton>();
        // The list index is kept in the button's userData.
        int index = (int)btn.userData;

        this.uiHUD.ClearSelectMark();

        if (index >= this.uiHUD.Buttons.Count)
        {
            Debug.LogWarning("OnButtonPlayerListClick error: " + index);
            return;
        }

        UnitTB unit = this.uiHUD.GetPlayerInList(index);

        if (unit == null)
        {
            Debug.LogWarning("OnButtonPlayerListClick unit == null ");
            return;
        }

        if(unit.IsDestroyed())
        {
            return;
        }

        // A second click on the same unit opens its full info.
        if (selectRole != null && unit == selectRole)
        {
            this.stageSystem.showFullUnitInfo(unit);
            return;
        }
        selectRole = unit;

        // Lowered around the simulated tile click, so the click selects the unit or moves the
        // camera instead of opening info.
        uiHUD.showInfoFlag = false;

        onTileMouseClick(unit.occupiedTile, 0);

        if (!unit.IsActionCompleted())
        {
            this.uiHUD.SetSelectMark(index);
        }
        else
        {
            CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
        }

        uiHUD.showInfoFlag = true;
    }

    /// <summary>
    /// The same flow for the pet list, using PetBtns and the pet select mark.
    /// </summary>
    void OnButtonPetListClick(GameObject go)
    {
        if (UnitMoving)
        {
            return;
        }

        UIButton btn = go.GetComponentInChildren<UIButton>();
        int index = (int)btn.userData;

        this.uiHUD.ClearSelectMark();

        if (index >= this.uiHUD.PetBtns.Count)
        {
            Debug.LogError("OnButtonPlayerListClick error: " + index);
            return;
        }

        UnitTB petUnit = this.uiHUD.GetPetInList(index);

        if (petUnit == null)
        {
            Debug.LogError("OnButtonPlayerListClick unit == null ");
            return;
        }

        uiHUD.showInfoFlag = false;

        onTileMouseClick(petUnit.occupiedTile, 0);

        if (!petUnit.IsActionCompleted())
        {
            this.uiHUD.SetPetSelectMark(index);
        }
        else
        {
            CameraControl.instance.AutoMoveCam(petUnit.occupiedTile.transform.position);
        }

        uiHUD.showInfoFlag = true;
    }

    /// <summary>
    /// Hooks every player and pet list button; RemoveCallBackUIHUD walks the same lists to unhook
    /// them.
    /// </summary>
    void AddCallBackUIHUD()
    {
        int index = 0;
        for (index = 0; index < this.uiHUD.Buttons.Count; ++index)
        {
            UIEventListener.Get(this.uiHUD.Buttons[index].gameObject).onClick += OnButtonPlayerListClick;
        }
        for (index = 0; index < this.uiHUD.PetBtns.Count; ++index)
        {
            UIEventListener.Get(this.uiHUD.PetBtns[index].gameObject).onClick += OnButtonPetListClick;
        }
    }

    void RemoveCallBackUIHUD()
    {
        int index = 0;
        for (index = 0; index < this.uiHUD.Buttons.Count; ++index)
        {
            UIEventListener.Get(this.uiHUD.Buttons[index].gameObject).onClick -= OnButtonPlayerListClick;
        }
        for (index = 0; index < this.uiHUD.PetBtns.Count; ++index)
        {
            UIEventListener.Get(this.uiHUD.PetBtns[index].gameObject).onClick -= OnButtonPetListClick;
        }
    }

    /// <summary>
    /// Runs the same path as a click on that skill's button, with the MP check and the push to
    /// SelectTargetState.
    /// </summary>
    public void FakeUsingSkill(int skillGUID)
    {
        this.onSkillClick(skillGUID);
    }
}
