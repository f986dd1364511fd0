/*
 * Plays every faction but the player's. The stage hands it the faction whose turn it is
 * (SetFaction) and each battle state as it begins (SetCurrentState); the AI's loading panel stands
 * from the start of a faction's phase that it plays until that phase ends. On later frames it acts on
 * the state on top, as a player would: in the phase it picks the next unit that has not acted
 * (ending the phase when none is left), in the move state it plans the unit's turn (the skill,
 * the tile to stand on and the target that score best for its AIInfo, else a walk toward its
 * destination or the nearest hostile), walks there and casts, and in the target state it clicks
 * the planned target.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISystem : MonoBehaviour
{
	/// <summary>
	/// Seconds between two actions. SetCurrentState and each action reset the countdown to it, so
	/// at 60 frames a second about 18 frames pass between clicks.
	/// </summary>
	const float ActionDelay = 0.3f;
	/// <summary>
	/// Seconds Update waits for onMoveDone after a walk starts; after that it carries on as if the
	/// walk had ended.
	/// </summary>
	const float MoveTimeout = 5f;
	/// <summary>
	/// Where ActUnit is in the planned turn: Move walks to planTile, Cast uses planSkill, and only
	/// Fired lets ChooseTarget click a target.
	/// </summary>
	enum Step { Plan, Move, Cast, Fired }

	Faction faction;
	FSM_State state;
	float delay;
	HashSet<UnitTB> tried = new HashSet<UnitTB>();

	/// <summary>
	/// The unit the plan fields below belong to; ActUnit plans again whenever the controlled unit
	/// differs from it.
	/// </summary>
	UnitTB planUnit;
	Step step;
	Tile planTile;
	Tile planTarget;
	int planSkill;
	bool moving;
	float moveStart;

	StageSystem stageSystem { get { return EOA4Application.instance.m_StageSystem; } }

	public void SetFaction(Faction newFaction)
	{
		faction = newFaction;
		state = null;
		planUnit = null;
		tried.Clear();
		if (!stageSystem.isPlayerPhase())
		{
			stageSystem.showAILoading();
		}
	}

	public void SetCurrentState(FSM_State current)
	{
		state = current;
		delay = ActionDelay;
	}

	void Update()
	{
		if (null == state || null == faction || stageSystem.isPlayerPhase())
		{
			return;
		}
		if (faction.factionDone || stageSystem.isEndBattle())
		{
			// the faction's phase is over: its panel goes, and nothing is done until the next phase
			stageSystem.hideAILoading();
			state = null;
			return;
		}
		if (moving && Time.time - moveStart < MoveTimeout)
		{
			return;
		}
		moving = false;
		if ((delay -= Time.deltaTime) > 0)
		{
			return;
		}
		delay = ActionDelay;

		GameFramework.GameState top = EOA4Application.instance.GetCurrentGameState();
		if (top is FSM_Phase)
		{
			SelectUnit((FSM_Phase)top);
		}
		else if (top is FSM_Move)
		{
			ActUnit((FSM_Move)top);
		}
		else if (top is FSM_SelectTarget)
		{
			ChooseTarget((FSM_SelectTarget)top);
		}
	}

	void SelectUnit(FSM_Phase phase)
	{
		foreach (UnitTB unit in faction.allUnitList.ToArray())
		{
			if (unit.IsDestroyed() || unit.IsActionCompleted())
			{
				continue;
			}
			// A unit selected earlier in this phase that is still not done is marked done rather
			// than selected again, so the phase cannot keep returning to it.
			if (!tried.Add(unit))
			{
				unit.ActionCompleted();
				continue;
			}
			planUnit = null;
			phase.FakeTileMouseClick(unit.occupiedTile, 0);
			return;
		}
		stageSystem.endPhase();
	}

	void ActUnit(FSM_Move move)
	{
		UnitTB unit = stageSystem.getControlledUnit();
		if (null == unit)
		{
			return;
		}
		// One plan per selected unit; later calls carry on from step, taking one step per
		// ActionDelay.
		if (unit != planUnit)
		{
			planUnit = unit;
			Plan(unit);
			step = Step.Move;
		}
		if (step == Step.Move)
		{
			// The step moves on before the walk, so the next call casts. With no tile to walk to,
			// it falls through in this same call to the cast, or to the end of the action.
			step = Step.Cast;
			if (null != planTile && planTile != unit.occupiedTile)
			{
				moving = true;
				moveStart = Time.time;
				// Subscribed before Move starts, so the end of the walk clears moving. If Move
				// refuses, nothing is waited for and the cast comes on the next call.
				unit.onMoveDone += OnMoveDone;
				if (!unit.Move(planTile))
				{
					unit.onMoveDone -= OnMoveDone;
					moving = false;
				}
				return;
			}
		}
		if (step == Step.Cast && planSkill > 0)
		{
			// Fired is set before casting, so any later call for this unit in the move state ends
			// its action instead of casting again.
			step = Step.Fired;
			AIInfo ai = unit.GetAIInfo();
			if (null != ai)
			{
				ai.OnSkillUsed(unit.getSkillSystem().GetSkillIndex(planSkill));
			}
			move.FakeUsingSkill(planSkill);
			return;
		}
		move.UnitActionCompleted(false);
	}

	void OnMoveDone(UnitTB unit)
	{
		unit.onMoveDone -= OnMoveDone;
		moving = false;
	}

	void ChooseTarget(FSM_SelectTarget select)
	{
		UnitTB unit = stageSystem.getControlledUnit();
		SkillSystem skillSystem = unit.getSkillSystem();
		Tile target = planTarget;
		if (step == Step.Fired && null != skillSystem.CurrentSkill && null != target)
		{
			// A self-area skill was planned on the stand tile, so the tile to click is the first
			// valid hit tile in its current range.
			if (skillSystem.CurrentSkill.dbf.targetArea == _TargetArea.Self)
			{
				List<Tile> range;
				skillSystem.GetRange(out range);
				target = null;
				foreach (Tile tile in range)
				{
					if (skillSystem.CurrentSkill.isValidHitTarget(tile, unit))
					{
						target = tile;
						break;
					}
				}
			}
			else
			{
				select.FakeTileMouseEnter(target);
			}
			if (null != target)
			{
				// Cleared so that, if this state is still on top at the next action, ChooseTarget
				// pops it instead of clicking again.
				planTarget = null;
				select.FakeTileMouseClick(target, 0);
				return;
			}
		}
		// nothing to click, or the click failed: back to the move state, which ends the unit's turn
		skillSystem.ClearSkill();
		EOA4Application.instance.PopState();
	}

	void Plan(UnitTB unit)
	{
		planTile = null;
		planTarget = null;
		planSkill = 0;

		AIInfo ai = unit.GetAIInfo();
		AIType type = null != ai ? ai.Type : AIType.Attack;
		if (null != ai)
		{
			ai.OnTurnStart();
		}
		// Such a unit keeps an empty plan: ActUnit neither walks nor casts, and it ends the unit's
		// action.
		if (type == AIType.None || (null != ai && !ai.IsTriggered(unit, stageSystem)))
		{
			return;
		}

		// Tiles the unit could cast from: its own tile and every empty walkable tile it can move
		// to.
		List<Tile> stands = new List<Tile>();
		foreach (Tile tile in stageSystem.gridManager.allTiles)
		{
			if (tile == unit.occupiedTile || (tile.isNoUnit() && tile.walkable && unit.canMoveable(tile)))
			{
				stands.Add(tile);
			}
		}

		SkillSystem skillSystem = unit.getSkillSystem();
		// Only plans that score above 0 after the walking cost are kept. Example: a Damage skill
		// on a target that has lost 30% scores 230. Cast from a stand 4 tiles away it counts 226,
		// and it replaces the best so far only if strictly higher.
		float best = 0f;
		for (int index = 0; index < skillSystem.SkillCount(); index++)
		{
			SkillState skill = skillSystem.GetSkillByIndex(index);
			if (skill.IsAvailable(unit.ability.MP) != _AbilityStatus.Success || (null != ai && !ai.CanUseSkill(index)))
			{
				continue;
			}
			foreach (Tile stand in stands)
			{
				if (!skillSystem.SetSkill(skill.dbf.GUID, stand))
				{
					continue;
				}
				List<Tile> distance;
				skillSystem.GetDistance(out distance);
				foreach (Tile target in distance)
				{
					if (skill.dbf.targetArea == _TargetArea.Self && target != stand)
					{
						continue;
					}
					Tile hit = target;
					if (skill.dbf.targetArea == _TargetArea.Self)
					{
						hit = FindSelfAreaTarget(skillSystem, skill, stand, unit);
						if (null == hit)
						{
							continue;
						}
					}
					else if (!skill.isValidHitTarget(target, unit) || (target.unit == unit && stand != unit.occupiedTile))
					{
						continue;
					}
					float score = Score(skill.dbf, hit.unit, type, ai);
					if (score <= 0f)
					{
						continue;
					}
					float walk = GridManager.Distance(unit.occupiedTile, stand);
					score -= walk;
					if (score > best)
					{
						best = score;
						planSkill = skill.dbf.GUID;
						planTile = stand;
						planTarget = target;
					}
				}
			}
		}
		skillSystem.ClearSkill();

		if (planSkill == 0)
		{
			planTile = WalkToward(unit, stands, ai);
		}
	}

	Tile FindSelfAreaTarget(SkillSystem skillSystem, SkillState skill, Tile stand, UnitTB unit)
	{
		List<Tile> range;
		if (!skillSystem.SetDestinationTile(stand, stand) || !skillSystem.GetRange(out range))
		{
			return null;
		}
		foreach (Tile tile in range)
		{
			if (null != tile.unit && tile.unit != unit && skill.isValidHitTarget(tile, unit))
			{
				return tile;
			}
		}
		return null;
	}

	float Score(SkillDBF skill, UnitTB target, AIType type, AIInfo ai)
	{
		if (null == target || target.IsDestroyed())
		{
			return 0f;
		}
		// Percent of HP lost, with Max keeping a MaxHP of 0 from dividing: HP 30 of 120 gives 75.
		float lost = 100f - 100f * target.ability.HP / Mathf.Max(1, target.ability.MaxHP);
		// A favourite is a target of role AttackTarget for a hostile skill, else of role
		// SupportTarget.
		bool favourite = null != ai && target.GetRoleID() == (skill.TargetType() == _AbilityTargetType.Hostile ? ai.AttackTarget : ai.SupportTarget);
		float score = 0f;
		switch (skill.skillType)
		{
			case _SkillType.Damage:
				score = 200f + lost;
				break;
			case _SkillType.Debuff:
			case _SkillType.Rob:
				score = 150f + lost;
				break;
			case _SkillType.Heal:
				int cure = null != ai && ai.HowManyHPToCure > 0 ? ai.HowManyHPToCure : 50;
				// 100 minus lost is the percent of HP left. The heal counts only at or below the
				// cure level (50 by default): with 40% left it scores 260, with 60% left it scores
				// 0.
				score = 100f - lost <= cure ? 200f + lost : 0f;
				break;
			case _SkillType.RegainMP:
				score = target.ability.MP * 2 < target.ability.MaxMP ? 150f : 0f;
				break;
			case _SkillType.Buff:
				score = target.getBuffSystem().isBuffed(skill.GUID) ? 0f : 150f;
				break;
		}
		if (score <= 0f)
		{
			return 0f;
		}
		if (favourite)
		{
			score += 1000f;
		}
		bool support = skill.TargetType() == _AbilityTargetType.Friendly;
		// Type bonuses come after the favourite bonus. Random replaces any positive score with a
		// random 1 to 300, which drops the favourite bonus too. For an Attack unit, a heal scored
		// 260 counts 160.
		if ((type == AIType.Cure && skill.skillType == _SkillType.Heal) || (type == AIType.Assist && support))
		{
			score += 500f;
		}
		else if (type == AIType.Attack && support)
		{
			score -= 100f;
		}
		else if (type == AIType.Random)
		{
			score = Random.Range(1f, 300f);
		}
		return score;
	}

	Tile WalkToward(UnitTB unit, List<Tile> stands, AIInfo ai)
	{
		Tile goal = null;
		if (null != ai && !string.IsNullOrEmpty(ai.Destination))
		{
			goal = stageSystem.gridManager.GetTile(ai.Destination);
		}
		if (null == goal)
		{
			float nearest = float.MaxValue;
			foreach (UnitTB other in stageSystem.allUnits)
			{
				if (other.IsDestroyed() || !unit.isEnemy(other))
				{
					continue;
				}
				float d = GridManager.Distance(unit.occupiedTile, other.occupiedTile);
				if (d < nearest)
				{
					nearest = d;
					goal = other.occupiedTile;
				}
			}
		}
		if (null == goal)
		{
			return null;
		}
		Tile result = null;
		// With no Destination tile found, the goal is the nearest hostile unit that is not
		// destroyed. A stand wins only when it is strictly nearer the goal than the unit's own
		// tile, so null means the unit stays put.
		float best = GridManager.Distance(unit.occupiedTile, goal);
		foreach (Tile stand in stands)
		{
			float d = GridManager.Distance(stand, goal);
			if (d < best)
			{
				best = d;
				result = stand;
			}
		}
		return result;
	}
}
