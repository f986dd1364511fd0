/*
 * Lets the controlled unit pick a target tile for the skill set in skillGUID, then hands off to
 * FightState. begin selects the skill on the unit's SkillSystem and pops itself if the skill can't
 * be set. Otherwise it listens for tile input in the player phase, or registers itself with the AI
 * system in the enemy phase. update polls the SkillSystem each frame until the distance and range
 * tile lists are ready, then asks the stage system to highlight them. Hovering moves the skill's
 * destination and previews hit values. A successful click rotates the unit toward the target, pops
 * this state and pushes FightState. Self-targeted skills keep the destination on the caster's own
 * tile throughout.
 */
using UnityEngine;
using System.Collections.Generic;

public class FSM_SelectTarget : FSM_State
{
    public int skillGUID;

    /// <summary>
    /// The two done flags make update keep calling GetDistance and GetRange until each reports
    /// completion. Setting a flag back to false forces that list to be fetched and drawn again.
    /// </summary>
    private bool showDistanceDone = false;
    private bool showRangeDone = false;
    private List<Tile> distance = new List<Tile>();
    private List<Tile> range = new List<Tile>();
    private SkillSystem skillSystem;

    private SkillDBF dbf;
    /// <summary>
    /// True when the skill's target area is Self. The AOE is then centred on the caster and
    /// hovering only previews hits, without moving the destination.
    /// </summary>
    private bool selfIsTarget = false;
    /// <summary>
    /// Set in begin for self-targeted auto-cast skills. update consumes it once by simulating a
    /// left click on the caster's tile.
    /// </summary>
    private bool autoCast = false;

    public FSM_SelectTarget(string name, EOA4Application application) : base(name, application) { }
    private UICommand uiCommand;
    public override void begin()
    {
        base.begin();
        stageSystem.uiHUD.Hide();
        stageSystem.uiLootDrop.Hide();
        uiCommand = stageSystem.uiCommand; 
        Debug.Log("Select Target begin");
        distance.Clear();
        range.Clear();
        showDistanceDone = false;
        showRangeDone = false;
        UnitTB unit = stageSystem.getControlledUnit();
        // 找出在攻擊距離及攻擊範圍的tile
        skillSystem = unit.GetComponent<SkillSystem>();
        selfIsTarget = false;
        autoCast = false;
        // Clears any tile selection carried over from the previous state before the skill's tiles
        // are shown.
        stageSystem.selectTile(null);
        // 能不能被啟動
        if (skillSystem.SetSkill(skillGUID))
        {
            dbf = skillSystem.CurrentSkill.dbf;
            if (dbf.targetArea == _TargetArea.Self)
            {
                selfIsTarget = true;
                skillSystem.SetDestinationTile(unit.occupiedTile);
                // For self-targeted skills the destination is fixed to the caster's tile up front.
                // Auto-cast is only armed if ActiveSkill accepts that tile.
                bool isActiveable = skillSystem.ActiveSkill(unit.occupiedTile);
                if (isActiveable && dbf.isAutoCast())
                {
                    autoCast = true;
                }
            }
            // 是敵方回合嗎？
            if (stageSystem.isPlayerPhase())
            {
                // Mouse delegates are hooked only in the player phase. In the enemy phase the AI
                // is given this state to drive, and end and suspend likewise only unhook in the
                // player phase.
                initDelegate();
            }
            else
            {
                AISystem AI = stageSystem.getAISystem();
                if (AI)
                {
                    AI.SetCurrentState(this);
                }
            }
        }
        else
        {
            gameApplication.PopState();
        }

        UIEventListener.Get(uiCommand.btnIdleCancel.button.gameObject).onClick += CancelStepEvent;
        // The command bar, with its cancel button, is visible only during the player phase.
        if (stageSystem.isPlayerPhase())
        {
            uiCommand.Show();
        }
        else
        {
            uiCommand.Hide();
        }
    }

    private void CancelStep()
    {
        UnitTB unit = stageSystem.getControlledUnit();
        if (null != unit)
        {
            skillSystem.ClearSkill();

            stageSystem.gridManager.clearTilesInAbilityRange();
            stageSystem.gridManager.clearAOETileGroup();

        }
        // Input axes are reset so the Escape key or click that triggered the cancel does not also
        // reach the state below after the pop.
        Input.ResetInputAxes();
        gameApplication.PopState();
    }

    private void CancelStepEvent(GameObject gb)
    {
        CancelStep();
    }

    public override void update()
    {
        base.update();
        if (isPlaying)
        {
            // 移動
            if (!showDistanceDone)
            {
                showDistanceDone = skillSystem.GetDistance(out distance);
                if (showDistanceDone)
                {
                    stageSystem.setAttackDistance(distance);
                }
            }
            if (!showRangeDone)
            {
                showRangeDone = skillSystem.GetRange(out range);
                if (showRangeDone)
                {
                    stageSystem.setAttackRange(range, skillSystem.CurrentSkill.dbf.skillType);
                }
            }
            if (autoCast)
            {
                // The click goes through the same path as a real left click, so auto-cast gets the
                // same range checks and the same hand-off to FightState.
                onTileMouseClick(stageSystem.getControlledUnit().occupiedTile, 0);
                autoCast = false;
            }
            if (stageSystem.isPlayerPhase() && Input.GetKeyUp(KeyCode.Escape))
            {
                CancelStep();
            }
        }
        else
        {

        }
    }

    protected override void onMouseClick(int button)
    {
        base.onMouseClick(button);
        if (button == 1)
        {
        }
    }

    public override void end()
    {
        UIEventListener.Get(uiCommand.btnIdleCancel.button.gameObject).onClick -= CancelStepEvent;
        // Resets the command bar's skill-selection flag and its idle/cancel sprite before the
        // reference is dropped.
        uiCommand.bSelectSkill = false;
        uiCommand.SwitchIdleCancelSprite();
        uiCommand = null;
        Debug.Log("Select Target end");
        // 敵方phase不需要refresh
        if (stageSystem.isPlayerPhase())
        {
            deinitDelegate();
        }
        stageSystem.HideHitInfo();
    }

    public override void suspend()
    {
        if (stageSystem.isPlayerPhase())
        {
            deinitDelegate();
        }
    }

    public override void resume()
    {
        if (stageSystem.isPlayerPhase())
        {
            initDelegate();
        }
    }

    protected override void onTileMouseEnter(Tile tile)
    {
        base.onTileMouseEnter(tile);
        UnitTB selectedUnit = stageSystem.getControlledUnit();
        stageSystem.OnSelectTargetHoverEnter(tile);
        // In self-target mode the AOE group around the caster is fixed. A hovered unit gets a VS
        // preview only if its tile is inside that group and is a valid hit target; otherwise just
        // its unit info is shown. The early return keeps the destination unchanged.
        if(selfIsTarget)
        {
            if (null != tile.unit)
            {
                if (stageSystem.gridManager.isInAOETileGroup(tile))
                {
                    if (skillSystem.CurrentSkill.isValidHitTarget(tile, selectedUnit))
                    {
                        showVS(selectedUnit, tile, skillSystem.CurrentSkill);                    
                    }
                    else
                    {
                        stageSystem.HideHitInfo();
                        stageSystem.showRightUnitInfo(tile.unit);
                    }
                }
                else
                {
                    stageSystem.HideHitInfo();
                    stageSystem.showRightUnitInfo(tile.unit);
                }             
                stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor_ST(tile));
            }
            else
            {
                stageSystem.HideHitInfo();
                stageSystem.SetMouseCursor(CursorType.Normal);
            }
            return;
        }
        // 更新skill目標tile，然後更新ability範圍的tiles
        showRangeDone = false;
        skillSystem.SetDestinationTile(tile);
        stageSystem.showTileInfo(tile);
        if (null != tile.unit)
        {
            // ActiveSkill on the hovered tile decides whether damage is previewed. If it fails,
            // only the unit's info is shown.
            if (skillSystem.ActiveSkill(tile))
            {
                // 停留到怪物身上出現傷害
                showVS(selectedUnit, tile, skillSystem.CurrentSkill);
            }
            else
            {
                stageSystem.HideHitInfo();
                stageSystem.showRightUnitInfo(tile.unit);
            }
            stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor_ST(tile));
        }
        else
        {   
            stageSystem.HideHitInfo();
            stageSystem.SetMouseCursor(CursorType.Normal);
        }
    }

    protected override void onTileMouseExit(Tile tile)
    {
        base.onTileMouseExit(tile);
        stageSystem.hideRightUnitInfo();
        stageSystem.hideTileInfo();

        if (selfIsTarget)
        {
            stageSystem.gridManager.hideIndicatorCursor();
            return;
        }
        
        stageSystem.OnSelectTargetHoverExit();
        // 移出時，取消skill目標tile，然後cancel ability範圍的tiles
        skillSystem.SetDestinationTile(null);
        showRangeDone = false;
    }

    protected override void onTileMouseOver(Tile tile)
    {
        base.onTileMouseOver(tile);
        stageSystem.OnSelectTargetHover(tile);
    }

    protected override void onTileMouseClick(Tile tile, int button)
    {

        Tile target = tile;
        base.onTileMouseClick(tile, button);
        if (button == 0)
        {
            // A self-targeted click must land on a tile in the skill's range that holds a valid
            // hit target. The skill is then activated on the caster's own tile, not the clicked
            // one; any other click plays the cancel sound.
            if(selfIsTarget)
            {
                List<Tile> range;
                skillSystem.GetRange(out range);
                if (range.Contains(tile))
                {
                    if (skillSystem.CurrentSkill.isValidHitTarget(tile, stageSystem.getControlledUnit()))
                    {
                        target = stageSystem.getControlledUnit().occupiedTile;
                    }
                    else
                    {
                        MusicControlSystem.PlaySound("s_sys_cancel");
                        return;
                    }
                }
                else
                {
                    MusicControlSystem.PlaySound("s_sys_cancel");
                    return;
                }
            }
            bool isSuccess = skillSystem.ActiveSkill(target);
            if (isSuccess)
            {
                stageSystem.gridManager.clearTilesInAbilityRange();
                stageSystem.gridManager.clearAOETileGroup();
                // This state is popped before FightState is pushed, so FightState sits directly on
                // the state that was below target selection.
                gameApplication.PopState();

                FSM_Fight fsm_fight = (FSM_Fight)EOA4Application.instance.GetGameStateByName("FightState");
                fsm_fight.unit = stageSystem.getControlledUnit();
				fsm_fight.unit.canStopControl = false;
                Vector3 targetvo = target.transform.position;
                // The target position's height is matched to the unit's, so LookAt turns the unit
                // only around the vertical axis.
                targetvo.y = fsm_fight.unit.transform.position.y;
                fsm_fight.unit.transform.LookAt(targetvo);

                Vector3 unitrotation = fsm_fight.unit.transform.localEulerAngles;

                unitrotation.x = 0;
                unitrotation.z = 0;

                // Yaw is snapped to the nearest multiple of 90 degrees, with pitch and roll
                // zeroed. For example, a yaw of 137 gives 137/90 ≈ 1.52, which rounds to 2, giving
                // 180.
                unitrotation.y = (Mathf.Round(unitrotation.y / 90)) * 90;
                fsm_fight.unit.transform.localEulerAngles = unitrotation;

                stageSystem.gridManager.hideIndicatorCursor();

                gameApplication.PushState("FightState");
            }
            else
            {
                MusicControlSystem.PlaySound("s_sys_cancel");
            }
        }
        else if (button == 1)
        {
        }
    }

    private void showVS(UnitTB selectedUnit, Tile tile, SkillState currentSkill)
    {
        stageSystem.showVS(selectedUnit, tile.unit);
        stageSystem.SetVSHitIcon(currentSkill);
        stageSystem.SetVSHitValue(skillSystem.GetSkillAVE(currentSkill, tile.unit));
        List<Tile> tmpTile = new List<Tile>();
        tmpTile.Add(tile);
        // When the target can counter-attack, its first skill (index 0) is selected temporarily to
        // compute the hit-back icon and value, then cleared again.
        if (BattleFieldController.canCounterAttack(selectedUnit, tile, currentSkill))
        {
            SkillSystem mySkillSystem = tile.unit.getSkillSystem();
            mySkillSystem.SetSkillByIndex(0, true);
            stageSystem.SetVSHitBackIcon(mySkillSystem.CurrentSkill);
            stageSystem.SetVSHitBackValue(mySkillSystem.GetSkillAVE(mySkillSystem.CurrentSkill,selectedUnit));
            mySkillSystem.ClearSkill();;           
        }               
    }
}
