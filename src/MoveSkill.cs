/*
 * Reports the Move type, but its calculation adds no results and its implementation does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSkill : BaseSkill
{	
	public MoveSkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Move;
	}


	protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
	{


	}

	public override void Implement(GameObject target)
	{

	}
}
