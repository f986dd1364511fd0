/*
 * Pairs a skill definition with its remaining cooldown and answers whether the skill can be used
 * and which tiles it may select or hit. Purge adds unit checks before the target-type rules, while
 * Destroy and Unlock replace those rules with checks of their own.
 */
using UnityEngine;

public class SkillState
{
    public SkillDBF dbf;
    /// <summary>
    /// Turns left before reuse; any value above zero means the skill is cooling down, and it starts
    /// at 0.
    /// </summary>
    public int cooldown;

    public SkillState(SkillDBF DBF)
    {
        dbf = DBF;
        cooldown = 0;
    }

    public _AbilityStatus IsAvailable(int currentMP)
    {
        // MP is checked first, so a skill that is both short on MP and cooling down reports
        // FailMP.
        if (currentMP < dbf.cost)
        {
            return _AbilityStatus.FailMP;
        }
        else if (isCooldown())
        {
            Debug.Log("技能冷卻中");
            return _AbilityStatus.FailCD;
        }
        else
        {
            return _AbilityStatus.Success;
        }
    }

    public _AbilityTargetType TargetType()
    {
        return dbf.TargetType();
    }

    public bool isValidSelectTarget(Tile ht, UnitTB owner)
    {
        // Self-area skills may only select the owner's own tile.
        if (dbf.targetArea == _TargetArea.Self)
        {
            return ht == owner.occupiedTile;
        }
        else
        {
            return isValidHitTarget(ht, owner);
        }
    }
    public bool isValidHitTarget(Tile ht, UnitTB owner)
    {
        return isValidHitTarget(dbf, ht, owner);
    }

    public static bool isValidHitTarget(SkillDBF skill, Tile ht, UnitTB owner)
    {
        bool rResult = false;
        if (skill.skillType == _SkillType.Purge)
        {
            if (null == ht.unit)
            {
                return false;
            }

            // Purge falls through to the target-type switch after these checks, so its target must
            // also pass the switch.
            if (!ht.unit.CanBePurge())
            {
                return false;
            }
        }
        else if (skill.skillType == _SkillType.Destroy)
        {
            if (null == ht.unit)
            {
                return false;
            }
            // Destroy and Unlock return here and skip the target-type rules.
            return ht.unit.ability.CanDestroy();
        }
        else if (skill.skillType == _SkillType.Unlock)
        {
            if (null == ht.unit)
            {
                return false;
            }
            return ht.unit.ability.CanUnlock();
        }

        // Target types not listed here leave rResult false.
        switch (skill.TargetType())
        {
            case _AbilityTargetType.AllUnits:
                rResult = (ht.unit != null);
                break;
            case _AbilityTargetType.Friendly:
                rResult = (ht.unit != null) && owner.isFriend(ht.unit);
                break;
            case _AbilityTargetType.Hostile:
                rResult = (ht.unit != null) && owner.isEnemy(ht.unit);
                break;
            case _AbilityTargetType.Tile:
                rResult = true;
                break;
            case _AbilityTargetType.EmptyTile:
                rResult = ht.isNoUnit();
                break;
        }

        return rResult;
    }

    public bool isCooldown()
    {
        return 0 < cooldown;
    }
}
