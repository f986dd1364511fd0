/*
 * Serializable snapshots of a stage round: RoundData collects a UnitData per unit and a TileData
 * per tile, and StageRuntimeData holds the current round plus a history list. Each save class
 * copies its values from a live object in its constructor, so a snapshot reflects that object at
 * the moment it is built. UnitData composes the smaller snapshots for skills, buffs, AI, spawning
 * and loot, leaving each null when the unit lacks that system. Quaternion and Vector3 values are
 * held as plain float fields, and StageBonusData is a plain, non-serializable holder of stage
 * rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;






[Serializable]
public class BuffSystemSaveData {
	public BuffState[] BuffStates;

    public BuffSystemSaveData(BuffSystem system)
    {
		BuffStates = system.CloneBuffStates();
    }
}

[Serializable]
public class SkillSystemSaveData {

	public int[] cooldown;
    
	public SkillSystemSaveData(SkillSystem system)
    {
        // Only each skill's cooldown is kept, stored at the same index GetSkillByIndex uses.
        cooldown = new int[system.SkillCount()];
        for (int index = 0; index < cooldown.Length; ++index)
        {
            cooldown[index] = system.GetSkillByIndex(index).cooldown;
        }
    }
}

[Serializable]
public class LootDropSaveData {
	public float Rate;
	public int AngelGuide;
	public int MaxMoney;
	public int MinMoney;
	public LootDropSaveData(LootDrop loot)
	{
        Rate = loot.Rate;
		AngelGuide = loot.AngelGuide;
		MaxMoney = loot.MaxMoney;
		MinMoney = loot.MinMoney;
	}
}
[Serializable]
public class SpawnInfoSaveData {
	public int FirstSpawnRoundID;
	public bool EnableSpawn;
	public string TileName = string.Empty;
	public int SpawnRound;
	public int RoundIDofNextSpwan;
	public SpawnInfoSaveData(SpawnInfo spawn)
	{
        FirstSpawnRoundID = spawn.FirstSpawnRoundID;
		EnableSpawn = spawn.EnableSpawn;
		SpawnRound = spawn.SpawnRound;
		TileName = spawn.TileName;
		RoundIDofNextSpwan = spawn.RoundIDofNextSpwan;
	}
}
[Serializable]
public class AIInfoSaveData {

	public string Destination = string.Empty;
	
	public int AttackTarget;
	public int SupportTarget;

	/// <summary>
	/// These initial values are overwritten by the constructor from the AIInfo.
	/// </summary>
	public int AttackTriggerBySight = -1;
	public int AttackTriggerByGroup = -1;
	public int AttackTriggerByRoundNumber;
	public bool AttackTriggerByHit = true;

	public int HowManyHPToCure;

	public AIType Type;
	public int[] UsingSkillCooldown;
	public int[] UsingCooldown;
	
	public bool GroupTrigger;
	public bool SightTrigger;
	public bool HitTrigger;
	public bool RoundTrigger;
	
	public int Sight;
	
	public AIInfoSaveData(AIInfo ai)
	{
		Destination = ai.Destination;
		AttackTarget = ai.AttackTarget;
		SupportTarget = ai.SupportTarget;
		AttackTriggerBySight = ai.AttackTriggerBySight;
		AttackTriggerByRoundNumber = ai.AttackTriggerByRoundNumber;
		AttackTriggerByGroup = ai.AttackTriggerByGroup;
		AttackTriggerByHit = ai.AttackTriggerByHit;
        HowManyHPToCure = ai.HowManyHPToCure;
        Type = ai.Type;
		// New arrays are filled element by element, so later changes to the AIInfo arrays do not
		// alter the snapshot.
		UsingSkillCooldown = new int[ai.UsingSkillCooldown.Length];
		UsingCooldown = new int[ai.UsingCooldown.Length];
		for (int index = 0; index < ai.UsingSkillCooldown.Length; ++index)
		{
			UsingSkillCooldown[index] = ai.UsingSkillCooldown[index];
		}
		for (int index = 0; index < ai.UsingCooldown.Length; ++index)
		{
			UsingCooldown[index] = ai.UsingCooldown[index];
		}
		GroupTrigger = ai.TriggerFromGroup;
		SightTrigger = ai.TriggerFromSight;
		HitTrigger = ai.TriggerFromHit;
		RoundTrigger = ai.TriggerFromRound;
		Sight = ai.Sight;
	}
}

[Serializable]
public class QuaternionSerializer {
	public float x, y, z, w;
	public QuaternionSerializer(Quaternion q) {Fill(q);}
	public void Fill(Quaternion q) {x = q.x; y = q.y; z = q.z; w = q.w; }
	/// <summary>
	/// Reading returns a new Quaternion built from the fields; assigning copies the four components
	/// back in.
	/// </summary>
	public Quaternion Q 
	{
		get { return new Quaternion(x, y, z, w); } 
		set { Fill(value); }
	}
}

[Serializable]
public class Vector3Serializer {
	public float x, y, z;
	public Vector3Serializer(Vector3 v3) {Fill(v3);}
	public void Fill(Vector3 v3) 
	{
		x = v3.x; 
		y = v3.y; 
		z = v3.z; 
	}
	/// <summary>
	/// Reading builds a new Vector3 from the fields; assigning copies the three components back in.
	/// </summary>
	public Vector3 V3 
	{
		get { return new Vector3(x, y, z); } 
		set { Fill(value); }
	}

}






[Serializable]
public class StageRuntimeData {
    /// <summary>
    /// CurrentRound starts null while History starts as an empty list.
    /// </summary>
    public RoundData CurrentRound;
    public List<RoundData> History = new List<RoundData>();
}


[Serializable]
public class UnitInfoSaveData {
    public int GUID;
    public int ArmyGUID;
    public int Level;
    public int Group;
    public string TileName;

    public UnitInfoSaveData(UnitInfo info)
    {
        GUID = info.m_GUID;
        ArmyGUID = info.m_ArmyGUID;
        Level = info.Level;
        Group = info.m_Group;
        TileName = info.m_TitleName;
    }
}

[Serializable]
public class UnitData {
    public UnitType Type;
    public int RoleGUID;
    public int ArmyGUID;
    public int Level;
    public int HP;
    public int MP;
    public int AP;
    public string LastTile;
    public QuaternionSerializer LastRotation;
    public string CurrentTile;
    public QuaternionSerializer CurrentRotation;
    public int AttackRemain;
    public bool ActionCompleted;
    public bool canStopControl;
    public UnitInfoSaveData unitInfo;
    public SkillSystemSaveData skill;
    public BuffSystemSaveData buff;
    public AIInfoSaveData ai;
    public SpawnInfoSaveData spawnInfo;
    public LootDropSaveData lootDrop;

    public UnitData(UnitTB unit)
    {
        RoleGUID = unit.GetRoleID();
        Level = unit.ability.Role.Lv;
        HP = unit.ability.HP;
        MP = unit.ability.MP;
        AP = unit.ability.AP;
        ArmyGUID = unit.ability.Role.armyGUID;
        Type = unit.ability.Role.Type;
        // LastTile and LastRotation are set only when the unit reports a last position, otherwise
        // they stay null; LastRotation takes the transform's rotation at save time, the same value
        // CurrentRotation gets.
        UnitPosition up = unit.getLastPosition();
        if (up != null)
        {
            LastTile = up.tile.name;
            LastRotation = new QuaternionSerializer(unit.transform.rotation);
        }
        // Unity's object-to-bool conversion is false for a missing or destroyed tile, which saves
        // an empty tile name.
        if (unit.occupiedTile)
        {
            CurrentTile = unit.occupiedTile.name;
        }
        else
        {
            CurrentTile = string.Empty;
        }
        CurrentRotation = new QuaternionSerializer(unit.transform.rotation);
        AttackRemain = unit.attackRemain;
        ActionCompleted = unit.IsActionCompleted();
        canStopControl = unit.canStopControl;
        // Each subsystem snapshot is created only if the unit has that system, so code reading a
        // UnitData must expect null fields.
        if (null != unit.GetComponent<UnitInfo>())
            unitInfo = new UnitInfoSaveData(unit.GetComponent<UnitInfo>());
        if (null != unit.getSkillSystem())
            skill = new SkillSystemSaveData(unit.getSkillSystem());
        if (null != unit.getBuffSystem())
            buff = new BuffSystemSaveData(unit.getBuffSystem());
        if (null != unit.GetAIInfo())
            ai = new AIInfoSaveData(unit.GetAIInfo());
        if (null != unit.GetSpawnInfo())
            spawnInfo = new SpawnInfoSaveData(unit.GetSpawnInfo());
        if (null != unit.GetLootDrop())
            lootDrop = new LootDropSaveData(unit.GetLootDrop());

    }
}

[Serializable]
public class TileData {
    public int TileEffectGUID;

    public TileData(Tile tile)
    {
        TileEffectGUID = tile.tileEffectGUID;
    }
}

[Serializable]
public class RoundData {
    public int StageGUID;
    public int QuestGUID;
    public int RoundID;
	public List<int> chooseGUID = new List<int>();
    /// <summary>
    /// Sized to StageSystem.UserDefaultCount when the RoundData is created.
    /// </summary>
    public int[] UserDefalutValue = new int[StageSystem.UserDefaultCount];
    public int AddOnMoney;
    public int PurgeCount = 0;
    public bool TileEffect = false;
    
    public List<UnitData> AllUnits = new List<UnitData>();
    public List<TileData> AllTiles = new List<TileData>();
    
    public List<int> AddOnAngelGuide = new List<int>();
    public List<int> FactionDieCount = new List<int>();

    public void AddUnit(UnitTB unit)
    {
        // Null units are skipped; for Unity objects this equality test also treats destroyed units
        // as null.
        if (null == unit)
            return;
        UnitData unitdata = new UnitData(unit);
        AllUnits.Add(unitdata);
    }

    public void AddTile(Tile tile)
    {
        if (null == tile)
            return;
        TileData tiledata = new TileData(tile);
        AllTiles.Add(tiledata);
    }
}

public class StageBonusData
{
	/// <summary>
	/// Records one role's level and experience before and after the stage plus the experience
	/// prize.
	/// </summary>
	public class RoleState
	{
		public int RoleGUID = 0;
		public int ArmyGUID = 0;
		public int BeforeLV = 0;
		public int BeforeExp = 0;
		public int AfterLV = 0;
		public int AfterExp = 0;
		public int PrizeExp = 0;
	}
	public RoleState[] Roles = null;
	public int Money = 0;
	public int RoleGUID = 0;
	public int[] AngelPictureGUID = null;
	public int ArmyGUID = 0;
	public bool IsGotoRankLevelUp = false;
	public int Feat = 0;
	public int Rank;

	/// <summary>
	/// Resets roles, money, role and army ids, angel pictures and the rank-up flag; Feat and Rank
	/// keep their values.
	/// </summary>
	public void clear()
	{
		Roles = null;
		Money = 0;
		RoleGUID = 0;
		AngelPictureGUID = null;
		ArmyGUID = 0;
		IsGotoRankLevelUp = false;
	}
}
