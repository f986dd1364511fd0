/*
 * A party member's saved data: role and army (job) GUIDs, level, experience, unit type and the
 * armies the role has unlocked. Level and army come from the role's row when not given; the DBF
 * rows are looked up on each call so that only plain fields are saved.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoleData
{
	public const int EXP_PER_LEVEL = 100;

	public int roleGUID;
	public int armyGUID;
	public int Lv = 1;
	public int exp;
	public UnitType Type;
	public List<int> unLockArmy = new List<int>();

	public RoleData(int RoleGUID, int ArmyGUID, UnitType type)
	{
		roleGUID = RoleGUID;
		armyGUID = ArmyGUID;
		Type = type;
		RoleDBF role = getRole();
		if (role != null)
		{
			Lv = Math.Max(1, role.Level);
		}
		unLockArmy.Add(ArmyGUID);
	}

	public void AddExp(int value)
	{
		exp += value;
		while (exp >= EXP_PER_LEVEL)
		{
			exp -= EXP_PER_LEVEL;
			Lv++;
		}
	}

	public RoleDBF getRole()
	{
		return GameDataDB.RoleDB.GetData(roleGUID);
	}

	public ArmyDBF getArmy()
	{
		return GameDataDB.ArmyDB.GetData(armyGUID);
	}

	public ArmyAbilityDBF getArmyAbility()
	{
		ArmyDBF army = getArmy();
		return army != null ? army.GetArmyAbilityDBF() : null;
	}

	public ArmyTypeDBF getArmyType()
	{
		ArmyDBF army = getArmy();
		return army != null ? GameDataDB.ArmyTypeDB.GetData(army.ArmyType) : null;
	}

	public RoleImageDBF getRoleImage()
	{
		RoleDBF role = getRole();
		return role != null ? GameDataDB.RoleImageDB.GetData(role.RoleImage) : null;
	}

	public string GetRoleName()
	{
		return GameDataDB.GetRoleName(roleGUID);
	}

	public string GetArmyName()
	{
		ArmyAbilityDBF ability = getArmyAbility();
		return ability != null ? GameDataDB.GetString(ability.ArmyName) : string.Empty;
	}

	/// <summary>
	/// Army tree page 0-2 (the role's ArmyTreeID1-3).
	/// </summary>
	public ArmyTreeDBF getArmyTree(int page)
	{
		RoleDBF role = getRole();
		if (role == null)
		{
			return null;
		}
		int id = page == 0 ? role.ArmyTreeID1 : page == 1 ? role.ArmyTreeID2 : role.ArmyTreeID3;
		return GameDataDB.ArmyTreeDB.GetData(id);
	}

	// The tree page holding the army, and its index there; a page is a binary tree (parent of i is (i-1)/2).
	int[] findInTree(int armyID, out int index)
	{
		for (int page = 0; page < GameDefine.MAX_ARMYTREE_TYPE; page++)
		{
			ArmyTreeDBF tree = getArmyTree(page);
			if (tree != null && (index = Array.IndexOf(tree.Armys, armyID)) >= 0)
			{
				return tree.Armys;
			}
		}
		index = -1;
		return null;
	}

	int getFatherArmy(int armyID)
	{
		ArmyDBF army = GameDataDB.ArmyDB.GetData(armyID);
		if (army != null && army.NeedArmy != 0)
		{
			return army.NeedArmy;
		}
		int index;
		int[] tree = findInTree(armyID, out index);
		return (tree != null && index > 0) ? tree[(index - 1) / 2] : 0;
	}

	/// <summary>
	/// True when the army needs no father army or its father army is unlocked.
	/// </summary>
	public bool CheckFatherArmy(int armyID)
	{
		int father = getFatherArmy(armyID);
		return father <= 0 || unLockArmy.Contains(father);
	}

	/// <summary>
	/// True when the army lies in one of the role's army trees, so the role can take it.
	/// </summary>
	public bool CheckChildArmy(int armyID)
	{
		int index;
		return findInTree(armyID, out index) != null;
	}

	/// <summary>
	/// True when the army's tree holds an army the role has unlocked.
	/// </summary>
	public bool CheckSiblingArmy(int armyID)
	{
		int index;
		int[] tree = findInTree(armyID, out index);
		if (tree == null)
		{
			return false;
		}
		foreach (int id in tree)
		{
			if (id > 0 && unLockArmy.Contains(id))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the role cannot choose the army: not in its trees, or its father army is locked.
	/// </summary>
	public bool CheckUnChooseArmy(int armyID)
	{
		return !CheckChildArmy(armyID) || !CheckFatherArmy(armyID);
	}
}
