/*
 * Restores a fixed amount of MP. Calculate stores the skill's RestoreMP for every target that has
 * a UnitTB, and Implement adds that amount to the unit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RegainMPSkill : BaseSkill
{
    public RegainMPSkill(UnitTB owner, SkillSystem system)
        : base(owner, system)
    {
    }
    public override _SkillType Type()
    {
        return _SkillType.RegainMP;
    }

    private class MPValue : ValueInfo
    {
        public int Value;
    }

    protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
    {
        foreach (var item in Targets)
        {
            UnitTB unit = item.GetComponentInChildren<UnitTB>();
            // Targets without a unit get no record, so Implement finds null for them and returns
            // early.
            if (null == unit)
                continue;
            MPValue info = new MPValue();
            info.Target = item;
            info.Value = Skill.RestoreMP;
            AddToResult(info);
        }
    }

    public override void Implement(GameObject target)
    {
        MPValue value = GetResultValueByTarget<MPValue>(target);
        if (value == null)
            return;

        UnitTB unit = target.GetComponentInChildren<UnitTB>();

        if (null != unit)
        {
            unit.AddMP(value.Value, true);
        }
    }
}
