/*
 * Summons a unit onto target tiles. Calculate records, for each target tile that is walkable,
 * unoccupied and not missed, the role, army and caster level to spawn. Implement later creates the
 * unit from that record, first destroying any unit the stage already returns for that role, and
 * marks the new unit's action as done.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SummonSkill : BaseSkill 
{
    public class SummonInfo : ValueInfo
    {
        public Tile tile;
        public int roleGUID;
        public int armyID;
        public int casterLV;
    }

    public SummonSkill(UnitTB owner, SkillSystem system)
        : base(owner, system)
    {
    }

    public override _SkillType Type()
    {
        return _SkillType.Summon;
    }

    protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
    {
        foreach (GameObject Target in Targets)
        {
            SummonInfo Info = new SummonInfo();
            Info.Target = Target;

            Tile TargetTile = Target.GetComponent<Tile>();
            // Occupied or unwalkable tiles get no result entry, so Implement returns early for
            // them.
            if (null != TargetTile.unit || false == TargetTile.walkable)
            {
                continue;
            }

            Info.Miss = CalculateMiss(Target);
            if (Info.Miss)
                continue;


            UnitTB caster = GetCaster();
            if (null == caster)
                continue;

            // When the game data's pet has the summoned role, the pet's army is used. Otherwise
            // the army comes from the role's data, and an unknown role is skipped.
            if (EOA4Application.instance.m_GameDataSystem.pet.roleGUID == Skill.SummonRoleID)
                Info.armyID = EOA4Application.instance.m_GameDataSystem.pet.armyGUID;
            else
            {
                Info.armyID = EOA4Application.instance.m_GameDataSystem.pet.armyGUID;
                RoleDBF roleDBF = GameDataDB.RoleDB.GetData(Skill.SummonRoleID);
                if (roleDBF == null)
                    continue;
                Info.armyID = roleDBF.ArmyID;
            }

            Info.tile = TargetTile;
            Info.roleGUID = Skill.SummonRoleID;
            Info.casterLV = caster.ability.Role.Lv;

            AddToResult(Info);
        }
    }

    public override void Implement(GameObject target)
    {
        SummonInfo Result = GetResultValueByTarget<SummonInfo>(target);
        if (Result == null)
            return;

        if (Result.Miss)
        {
            Debug.Log("Miss");
            return;
        }

        // Only one unit per role is kept, because the one returned for the role is removed first.
        UnitTB oldRobot = EOA4Application.instance.m_StageSystem.getUnit(Result.roleGUID);
        if (oldRobot != null)
        {
            oldRobot.DestroySelf(true, false, true);
        }

        // Places the unit on the recorded tile by name at the caster's level, as a pet.
        UnitTB player = EOA4Application.instance.m_StageSystem.CreateUnit(Result.roleGUID, Result.armyID, Result.casterLV, UnitType.Pet, Result.tile.name);
        player.ActionCompleted();
    }
}
