/*
 * Reports its own skill type but computes and applies results exactly as DamageSkill does, by
 * calling the base methods unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RobSkill : DamageSkill
{
    public RobSkill(UnitTB owner, SkillSystem system)
        : base(owner, system) { }
    public override _SkillType Type()
    {
        return _SkillType.Rob;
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
