/*
 * Turns each hit unit into a unit of a different role. Calculate stores one record per target:
 * whether it missed, the tile it stands on, and, on a hit, the role ID to purge into plus the
 * current HP and MP fractions. Implement reads that record back by target, destroys the old unit
 * and has the stage system create the new one on the same tile. It then sets the new unit's HP, MP
 * and facing to match. For units outside the player faction, loot and AI settings are copied onto
 * a temporary object first, then onto the new unit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PurgeSkill : BaseSkill
{
    public PurgeSkill(UnitTB owner, SkillSystem system)
        : base(owner, system)
    {
    }
    public override _SkillType Type()
    {
        return _SkillType.Purge;
    }

    /// <summary>
    /// Per-target result; hpRate and mpRate are fractions of the maximum, so 30 of 60 HP is stored
    /// as 0.5.
    /// </summary>
    public class PurgeInfo : ValueInfo
    {
        public int purgeRoleID;
        public float successRate;
        public float hpRate;
        public float mpRate;
        public string tileName;
    }

    protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
    {
        foreach (var item in Targets)
        {
            PurgeInfo info = new PurgeInfo();
            info.Target = item;
            UnitTB unit = item.GetComponent<UnitTB>();
            info.Miss = CalculateMiss(item);

            // The tile name is recorded even on a miss, but only hit records carry the role ID and
            // the rates.
            info.tileName = unit.occupiedTile.name;
            if (!info.Miss)
            {
                RoleDBF role = unit.ability.Role.getRole();
                info.purgeRoleID = role.CleanRoleID;
                // The float casts keep the fraction; integer division would give 0 for any unit
                // below full HP.
                info.hpRate = (float)unit.ability.HP / (float)unit.ability.MaxHP;
                info.mpRate = (float)unit.ability.MP / (float)unit.ability.MaxMP;
            }

            AddToResult(info);
        }
    }

    public override void Implement(GameObject target)
    {
        UnitTB unit = target.GetComponentInChildren<UnitTB>();
        PurgeInfo info = GetResultValueByTarget<PurgeInfo>(target);

        if (info.Miss)
        {
            unit.DisplayMiss();
        }
        else
        {
            float hpRate = info.hpRate, mpRate = info.mpRate;
            int purgeRoleType = info.purgeRoleID;
            string tileName = info.tileName;

            // Rotation is saved now because the unit is destroyed below; it is reapplied to the
            // replacement at the very end.
            Quaternion rotation = unit.transform.rotation;
            unit.EnabledDeadCount = false;
            EOA4Application.instance.m_StageSystem.runPurgeEvent(unit);
                  GameObject Temp = null;

                  AIInfo ai = null;
                  LootDrop loot = null;
                  if (!unit.isPlayerFaction())
                  {
                      // Holding object that keeps the loot and AI copies alive across the destroy
                      // call; it is destroyed once they have been copied onward.
                      Temp = new GameObject("Temp");
                      LootDrop lootFrom = unit.GetLootDrop();
                      if (null != lootFrom)
                      {
                          loot = AddLootDrop(Temp, lootFrom);
                      }

                      AIInfo aiFrom = unit.GetAIInfo();
                      if (null != aiFrom)
                      {
                          ai = AddAIInfo(Temp, aiFrom);
                      }
                  }





            unit.DestroySelf(true, false, true);

            // The replacement is created by tile name, so it appears where the purged unit stood.
            UnitTB newUnit = EOA4Application.instance.m_StageSystem.CreateUnit(
                purgeRoleType, UnitType.Purge, tileName);

                  // The copies move over only if the new unit is also outside the player faction;
                  // otherwise they are discarded along with Temp.
                  if (!newUnit.isPlayerFaction())
                  {
                      if (null != loot)
                      {
                          loot = AddLootDrop(newUnit.gameObject, loot);
                      }

                      if (null != ai)
                      {
                          ai = AddAIInfo(newUnit.gameObject, ai);
                          ai.Initialize();
                      }
                  }

                  if (null != Temp)
                  {
                      GameObject.Destroy(Temp);
                  }
            // Example: stored hpRate 0.5 and a new MaxHP of 100 give hp 50, so AddHP(-50) brings a
            // full-HP unit down to 50. Convert.ToInt32 rounds to the nearest integer, with ties
            // going to even.
            int hp = Convert.ToInt32(newUnit.ability.MaxHP * hpRate);
            newUnit.ability.AddHP(-(newUnit.ability.MaxHP - hp));

            int mp = Convert.ToInt32(newUnit.ability.MaxMP * mpRate);
            newUnit.ability.AddMP(-(newUnit.ability.MaxMP - mp));

            newUnit.ActionCompleted();
            newUnit.transform.rotation = rotation;
        }
    }

      /// <summary>
      /// Adds a fresh LootDrop to the given object and copies the four loot fields onto it; the
      /// source component is only read.
      /// </summary>
      private LootDrop AddLootDrop(GameObject Temp, LootDrop loot)
      {
          LootDrop returnValue = Temp.AddComponent<LootDrop>();
          returnValue.Rate = loot.Rate;
          returnValue.AngelGuide = loot.AngelGuide;
          returnValue.MinMoney = loot.MinMoney;
          returnValue.MaxMoney = loot.MaxMoney;
          return returnValue;
      }

      /// <summary>
      /// Same copy pattern for AIInfo; Implement calls Initialize only on the copy placed on the
      /// new unit.
      /// </summary>
      private AIInfo AddAIInfo(GameObject Temp, AIInfo ai)
      {
          AIInfo returnValue = Temp.AddComponent<AIInfo>();
          returnValue.Destination = ai.Destination;
          returnValue.AttackTarget = ai.AttackTarget;
          returnValue.SupportTarget = ai.SupportTarget;
          returnValue.AttackTriggerBySight = ai.AttackTriggerBySight;
          returnValue.AttackTriggerByRoundNumber = ai.AttackTriggerByRoundNumber;
          returnValue.AttackTriggerByGroup = ai.AttackTriggerByGroup;
          returnValue.AttackTriggerByHit = ai.AttackTriggerByHit;
          returnValue.HowManyHPToCure = ai.HowManyHPToCure;
          returnValue.Type = ai.Type;
          returnValue.UsingSkillCooldown = ai.UsingSkillCooldown;
          returnValue.UsingCooldown = ai.UsingCooldown;
          returnValue.UsingSkillAffect = ai.UsingSkillAffect;
          return returnValue;
      }
}
