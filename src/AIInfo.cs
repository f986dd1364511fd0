/*
 * How an enemy unit acts on its faction's turn (AISystem reads it). Type picks the skills it uses:
 * Attack hostile units (AttackTarget's role first), Cure allies at or below HowManyHPToCure
 * percent of HP (SupportTarget's role first), Assist allies with buffs, Random any, None stands
 * by. It waits until one of its triggers fires: a hostile within AttackTriggerBySight tiles,
 * a unit of group AttackTriggerByGroup woken or hurt, round AttackTriggerByRoundNumber reached,
 * or (AttackTriggerByHit) being hurt; a fired trigger stays fired, and with no trigger set it acts
 * at once. With nothing to do it walks toward the tile Destination. UsingSkillCooldown holds the
 * rounds it waits after using each skill (by index), UsingCooldown the rounds left,
 * UsingSkillAffect the chance in percent that it uses each skill (100 when not given).
 */
using UnityEngine;

public class AIInfo : MonoBehaviour
{
	public string Destination = string.Empty;
	public int AttackTarget;
	public int SupportTarget;
	public int AttackTriggerBySight = -1;
	public int AttackTriggerByGroup = -1;
	public int AttackTriggerByRoundNumber;
	public bool AttackTriggerByHit = true;
	public int HowManyHPToCure;
	public AIType Type = AIType.Attack;
	public int[] UsingSkillCooldown = new int[0];
	public int[] UsingCooldown = new int[0];
	public int[] UsingSkillAffect = new int[0];

	public bool TriggerFromGroup;
	public bool TriggerFromSight;
	public bool TriggerFromRound;
	public bool TriggerFromHit;
	public int Sight;

	public void Initialize()
	{
		Sight = AttackTriggerBySight;
		TriggerFromGroup = TriggerFromSight = TriggerFromRound = TriggerFromHit = false;
		if (null == UsingCooldown || UsingCooldown.Length != UsingSkillCooldown.Length)
		{
			UsingCooldown = new int[UsingSkillCooldown.Length];
		}
	}

	public void SetData(UnitData data)
	{
		AIInfoSaveData ai = data.ai;
		Destination = ai.Destination;
		AttackTarget = ai.AttackTarget;
		SupportTarget = ai.SupportTarget;
		AttackTriggerBySight = ai.AttackTriggerBySight;
		AttackTriggerByGroup = ai.AttackTriggerByGroup;
		AttackTriggerByRoundNumber = ai.AttackTriggerByRoundNumber;
		AttackTriggerByHit = ai.AttackTriggerByHit;
		HowManyHPToCure = ai.HowManyHPToCure;
		Type = ai.Type;
		UsingSkillCooldown = (int[])ai.UsingSkillCooldown.Clone();
		UsingCooldown = (int[])ai.UsingCooldown.Clone();
		TriggerFromGroup = ai.GroupTrigger;
		TriggerFromSight = ai.SightTrigger;
		TriggerFromRound = ai.RoundTrigger;
		TriggerFromHit = ai.HitTrigger;
		Sight = ai.Sight;
	}

	bool Hurt(UnitTB unit)
	{
		return unit.ability.HP < unit.ability.MaxHP;
	}

	/// <summary>
	/// Whether the unit acts this turn; fires the triggers it can.
	/// </summary>
	public bool IsTriggered(UnitTB unit, StageSystem stageSystem)
	{
		if (TriggerFromGroup || TriggerFromSight || TriggerFromRound || TriggerFromHit)
		{
			return true;
		}
		bool hasTrigger = false;
		if (AttackTriggerByRoundNumber > 0)
		{
			hasTrigger = true;
			TriggerFromRound = stageSystem.roundID >= AttackTriggerByRoundNumber;
		}
		if (AttackTriggerBySight >= 0)
		{
			hasTrigger = true;
			foreach (UnitTB other in stageSystem.allUnits)
			{
				if (!other.IsDestroyed() && unit.isEnemy(other) && GridManager.Distance(unit.occupiedTile, other.occupiedTile) <= Sight)
				{
					TriggerFromSight = true;
				}
			}
		}
		if (AttackTriggerByGroup >= 0)
		{
			hasTrigger = true;
			foreach (UnitTB other in stageSystem.allUnits)
			{
				UnitInfo info = other.GetComponent<UnitInfo>();
				AIInfo ai = other.GetAIInfo();
				if (other != unit && null != info && info.m_Group == AttackTriggerByGroup
					&& (Hurt(other) || (null != ai && (ai.TriggerFromSight || ai.TriggerFromRound))))
				{
					TriggerFromGroup = true;
				}
			}
		}
		if (AttackTriggerByHit && Hurt(unit))
		{
			TriggerFromHit = true;
		}
		return !hasTrigger || TriggerFromGroup || TriggerFromSight || TriggerFromRound || TriggerFromHit;
	}

	/// <summary>
	/// Whether the AI may use the unit's skill of this index now (its cooldown and chance).
	/// </summary>
	public bool CanUseSkill(int index)
	{
		if (index < UsingCooldown.Length && UsingCooldown[index] > 0)
		{
			return false;
		}
		return index >= UsingSkillAffect.Length || Random.Range(0, 100) < UsingSkillAffect[index];
	}

	public void OnSkillUsed(int index)
	{
		if (index < UsingCooldown.Length && index < UsingSkillCooldown.Length)
		{
			UsingCooldown[index] = UsingSkillCooldown[index];
		}
	}

	public void OnTurnStart()
	{
		for (int i = 0; i < UsingCooldown.Length; i++)
		{
			if (UsingCooldown[i] > 0)
			{
				UsingCooldown[i]--;
			}
		}
	}
}
