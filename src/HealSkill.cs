/*
 * Computes a heal amount for each target from the caster's Heal stat, then adds it to the target's
 * HP and to the caster's heal count. Miss is left false, so no roll is made.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealSkill : BaseSkill
{
	public class HealInfo:ValueInfo
	{
		public int Value;
	}

	public HealSkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Heal;
	}


	protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach (GameObject Target in Targets)
		{

			UnitTB script = Target.GetComponentInChildren<UnitTB>();
			if (null == script) continue;
			
			HealInfo healInfo= new HealInfo();
			healInfo.Target = Target;
			
			float healValue = Owner.Heal();
			// Example: Heal 200 and AttackFactor 50 give 100. The random spread then makes it 95
			// to 105, truncated to an int.
			float value = healValue * (Skill.AttackFactor / 100f) * 
				Random.Range(0.95f, 1.05f);
			healInfo.Value = (int)value;


			AddToResult(healInfo);
		}
	}

	public override void Implement(GameObject target)
	{
		UnitTB script = target.GetComponentInChildren<UnitTB>();
		HealInfo healInfo = GetResultValueByTarget<HealInfo>(target);
		
		script.AddHP(healInfo.Value, true, false);

		EOA4Application.instance.m_AngelGuideSystem.AddRoleHealCount( Owner.GetRoleID(),  healInfo.Value );
	}
}
