/*
 * What a stage holds about one unit before it is built: role, army, level, AI group and the tile
 * it stands on. RestoreGameObjectByRoleAbility builds the unit on this game object from an ability.
 */
using UnityEngine;

public class UnitInfo : MonoBehaviour
{
	public int m_GUID;
	public int m_ArmyGUID;
	public int Level = 1;
	public int m_Group = -1;
	public string m_TitleName = string.Empty;

	public void setLevel(int level)
	{
		Level = level;
	}

	public void setArmy(int armyGUID)
	{
		m_ArmyGUID = armyGUID;
	}

	public void SetData(UnitData data)
	{
		UnitInfoSaveData info = data.unitInfo;
		if (null == info)
		{
			return;
		}
		m_GUID = info.GUID;
		m_ArmyGUID = info.ArmyGUID;
		Level = info.Level;
		m_Group = info.Group;
		m_TitleName = info.TileName;
	}

	/// <summary>
	/// Gives the game object the unit's components, hands the unit the ability and stands it on the
	/// named tile.
	/// </summary>
	public void RestoreGameObjectByRoleAbility(RoleAbility ability, string tileName)
	{
		m_GUID = ability.Role.roleGUID;
		m_ArmyGUID = ability.Role.armyGUID;
		Level = ability.Role.Lv;
		m_TitleName = tileName;

		UnitTB unit = GetComponent<UnitTB>();
		if (null == unit)
		{
			unit = gameObject.AddComponent<UnitTB>();
		}
		if (null == GetComponent<SkillSystem>())
		{
			gameObject.AddComponent<SkillSystem>();
		}
		if (null == GetComponent<BuffSystem>())
		{
			gameObject.AddComponent<BuffSystem>();
		}
		unit.ability = ability;

		GridManager grid = EOA4Application.instance.m_StageSystem.gridManager;
		Tile tile = null != grid ? grid.GetTile(tileName) : null;
		if (null != tile)
		{
			transform.position = tile.transform.position;
			unit.SetOccupiedTile(tile);
		}
	}
}
