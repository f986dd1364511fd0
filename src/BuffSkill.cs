/*
 * Turns a cast into buffs. Calculate only logs. Implement adds the skill data to the target unit's
 * BuffSystem, falling back to the caster's current skill when no data is passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffSkill : BaseSkill
{
	public BuffSkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Buff;
	}


	protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
	{
        Debug.Log("BuffSkill.Calculate");
	}

    public override void Implement(GameObject target)
    {
        Implement(target, Owner.getSkillSystem().CurrentSkill.dbf);
    }

    public override void Implement(GameObject target, SkillDBF skill)
    {        
        UnitTB script = target.GetComponentInChildren<UnitTB>();
        // Targets with no UnitTB on themselves or their children are skipped.
        if (null != script)
        {
            BuffSystem buffSystem = script.getBuffSystem();
            buffSystem.AddBuff(skill);
        }
    }
}
