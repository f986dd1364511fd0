/*
 * Makes a unit spawn copies of itself (same role, army and level) on the tile TileName: first in
 * round FirstSpawnRoundID, then every SpawnRound rounds (never again when SpawnRound is 0), while
 * EnableSpawn is set, the unit lives and the tile is free. It hooks the stage's NPC spawn event.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnInfo : MonoBehaviour
{
	public static StageSystem stageSystem;

	public bool EnableSpawn = true;
	public int FirstSpawnRoundID = 1;
	public int SpawnRound;
	public int RoundIDofNextSpwan;
	public string TileName = string.Empty;

	void Start()
	{
		stageSystem.onNPCSpawn += OnNPCSpawn;
	}

	void OnDestroy()
	{
		if (null != stageSystem)
		{
			stageSystem.onNPCSpawn -= OnNPCSpawn;
		}
	}

	public void SetData(UnitData data)
	{
		SpawnInfoSaveData spawn = data.spawnInfo;
		FirstSpawnRoundID = spawn.FirstSpawnRoundID;
		EnableSpawn = spawn.EnableSpawn;
		SpawnRound = spawn.SpawnRound;
		TileName = spawn.TileName;
		RoundIDofNextSpwan = spawn.RoundIDofNextSpwan;
	}

	void OnNPCSpawn(int roundID, List<UnitTB> NPCs)
	{
		if (!EnableSpawn || roundID < FirstSpawnRoundID || roundID < RoundIDofNextSpwan)
		{
			return;
		}
		RoundIDofNextSpwan = roundID + SpawnRound;
		EnableSpawn = SpawnRound > 0;

		UnitTB owner = GetComponent<UnitTB>();
		Tile tile = stageSystem.gridManager.GetTile(TileName);
		if (null == owner || owner.IsDestroyed() || null == tile || !tile.isNoUnit())
		{
			return;
		}
		RoleData role = owner.ability.Role;
		UnitTB unit = stageSystem.CreateUnit(role.roleGUID, role.armyGUID, role.Lv, UnitType.Normal, TileName);
		if (null != unit)
		{
			NPCs.Add(unit);
		}
	}
}
