/*
 * Plays one attack and the counterattack it may draw, on an object that FSM_Fight creates for this
 * one purpose. StartAttack runs the Attack coroutine: the attacker's current skill fires at its
 * destination tile, and a target still able to answer strikes back with its first skill. After a
 * short wait until FightState is the current state again, it pops that state and destroys its own
 * object.
 */
using UnityEngine;
using System.Collections;

public class BattleFieldController : MonoBehaviour
{
    // 目標能否以普通攻擊(第一個技能)反擊攻擊者
    public static bool canCounterAttack(UnitTB attacker, Tile tile, SkillState skill)
    {
        // Only damage skills draw a counterattack; a heal or buff, or any missing attacker, tile
        // or skill, ends here with false.
        if (null == attacker || null == tile || null == skill || skill.dbf.skillType != _SkillType.Damage)
            return false;
        UnitTB target = tile.unit;
        if (null == target || target == attacker || target.IsDestroyed() || attacker.IsDestroyed())
            return false;
        if (!target.isEnemy(attacker) || target.ability.UnFightable())
            return false;
        SkillSystem targetSkills = target.getSkillSystem();
        SkillState counter = targetSkills.GetSkillByIndex(0);
        if (null == counter || counter.dbf.skillType != _SkillType.Damage)
            return false;
        System.Collections.Generic.List<Tile> distance;
        // DetectAttackDistance fills the list with the tiles the counter skill reaches from where
        // the target stands; the attacker must stand on one of them.
        targetSkills.DetectAttackDistance(counter.dbf, target.occupiedTile, out distance);
        return distance.Contains(attacker.occupiedTile);
    }

    public void StartAttack(UnitTB unit, bool acting, StageSystem stageSystem)
    {
        StartCoroutine(Attack(unit, acting, stageSystem));
    }

    IEnumerator Attack(UnitTB unit, bool acting, StageSystem stageSystem)
    {
        SkillSystem skillSystem = unit.getSkillSystem();
        SkillState skill = skillSystem.CurrentSkill;
        Tile destination = skillSystem.GetDestinationTile();
        UnitTB target = null != destination ? destination.unit : null;
        // Checked before the attack, so only a target that could answer at the start may answer
        // afterwards.
        bool counter = canCounterAttack(unit, destination, skill);

        yield return StartCoroutine(skillSystem.onAttack(!acting, false));
        unit.attacked = true;

        // Checked again after the attack, because the target may have died or the battle may have
        // ended during it.
        if (counter && canCounterAttack(unit, destination, skill) && !stageSystem.isEndBattle())
        {
            SkillSystem targetSkills = target.getSkillSystem();
            // The target's skill system is set up the way the attacker's was: skill 0 selected,
            // aimed at the attacker's tile. The second onAttack flag is false for the attack and
            // true for the counter.
            targetSkills.SetSkillByIndex(0, true);
            targetSkills.SetDestinationTile(unit.occupiedTile);
            yield return StartCoroutine(targetSkills.onAttack(!acting, true));
        }

        yield return new WaitForSeconds(0.5f);
        // Waits frame by frame until the current game state is FightState again before popping it.
        while (EOA4Application.instance.GetCurrentGameState().name != "FightState")
            yield return null;
        EOA4Application.instance.PopState();
        Destroy(gameObject);
    }
}
