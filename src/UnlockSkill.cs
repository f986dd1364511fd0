/*
 * Removes target units. Calculate records each target unit's occupied tile and never marks a miss.
 * Implement shows a miss if one was recorded, and otherwise runs the unit's dead event before
 * destroying it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UnlockSkill : BaseSkill 
{
    public class UnlockInfo : ValueInfo
    {
        public Tile tile;
        public bool result;
    }

    public UnlockSkill(UnitTB owner, SkillSystem system)
        : base(owner, system)
    {
    }

    public override _SkillType Type()
    {
        return _SkillType.Unlock;
    }

    protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
    {
        foreach (GameObject Target in Targets)
        {
            UnlockInfo Info = new UnlockInfo();
            // Each target must carry a UnitTB on the object itself.
            UnitTB TargetUnit = Target.GetComponent<UnitTB>();
            Tile tile = TargetUnit.occupiedTile;

            Info.Target = Target;
            Info.tile = tile;
            Info.Miss = false;

            AddToResult(Info);
        }
    }

    public override void Implement(GameObject target)
    {
        // Implement looks for the unit in the target or its children.
        UnitTB unit = target.GetComponentInChildren<UnitTB>();

        UnlockInfo Info = GetResultValueByTarget<UnlockInfo>(target);
        if (Info.Miss)
        {
            unit.DisplayMiss();
            return;
        }

        // Dead event
        unit.RunDeadEvent();
        unit.DestroySelf(true, true, true);
    }
}
