/*
 * Behaves exactly like BuffSkill and only reports Debuff as its type. Both overrides just call the
 * base versions.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebuffSkill : BuffSkill
{

	public DebuffSkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Debuff;
	}


	protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
	{
        base.Calculate(Skill, Destination, Targets);
    }

	public override void Implement(GameObject target)
	{
        base.Implement(target);
    }
}
