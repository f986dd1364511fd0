/*
 * Records every target with no hit roll or value. Implementing it runs the death event of the
 * UnitTB on the target or its children, then destroys that unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroySkill : BaseSkill
{

	public DestroySkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Destroy;
	}


	protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach (GameObject Target in Targets)
		{
			ValueInfo Info = new ValueInfo();
			Info.Target = Target;
			AddToResult(Info);
		}
	}

	public override void Implement(GameObject target)
	{
		UnitTB unit = target.GetComponentInChildren<UnitTB>();
		unit.RunDeadEvent();
		unit.DestroySelf(true, true, true);
	}
}
