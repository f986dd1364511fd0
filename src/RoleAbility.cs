/*
 * A unit's live stats in battle, worked out from its RoleData: the role's row gives the values at
 * the role's own level, the army's ability row adds its growth for every level above that, and the
 * buffs in force (GetBuff, rebuilt by BuffSystem) add onto them. HP, MP and AP are the current
 * amounts; AP is the move range left this turn (MaxAP when the unit's turn starts).
 */
using System;
using System.Collections.Generic;

public class RoleAbility
{
	public const int MAX_MP = 10;

	public RoleData Role;
	public int HP;
	public int MP;
	public int AP;
	public int MaxHP;
	public List<SkillDBF> SkillList = new List<SkillDBF>();

	BuffRoleAbility Base = new BuffRoleAbility();
	BuffRoleAbility Buff = new BuffRoleAbility();

	public RoleAbility(RoleData role)
	{
		Role = role;
		RoleDBF dbf = role.getRole();
		ArmyAbilityDBF army = role.getArmyAbility() ?? new ArmyAbilityDBF();
		int grow = Math.Max(0, role.Lv - dbf.Level);

		MaxHP = dbf.HP + army.HP * grow;
		Base.ATK = dbf.ATK + army.ATK * grow;
		Base.Heal = dbf.Heal + army.Heal * grow;
		Base.Hit = dbf.Hit + army.Hit * grow;
		Base.AVE = dbf.AVE + army.AVE * grow;
		Base.Critical = dbf.Critical;
		Base.RestoreMP = dbf.RestoreMP;
		Base.AP = dbf.AP;
		Base.Walk = dbf.Walk;
		Base.Hover = dbf.Hover;
		Base.Fly = dbf.Fly;
		Base.Light = dbf.Light;
		Base.Dark = dbf.Dark;
		Base.Earth = dbf.Earth;
		Base.Water = dbf.Water;
		Base.Fire = dbf.Fire;
		Base.Wind = dbf.Wind;

		List<int> skills = new List<int>(army.SkillList);
		skills.Add(dbf.RoleSkill);
		foreach (int id in skills)
		{
			SkillDBF skill = GameDataDB.SkillDB.GetData(id);
			if (skill != null)
			{
				SkillList.Add(skill);
			}
		}

		HP = MaxHP;
		MP = MaxMP;
		AP = MaxAP;
	}

	public int MaxMP { get { return MAX_MP; } }
	public int MaxAP { get { return Math.Max(0, Base.AP + Buff.AP); } }
	public int ATK { get { return Math.Max(0, Base.ATK + Buff.ATK); } }
	public int Heal { get { return Math.Max(0, Base.Heal + Buff.Heal); } }
	public int Hit { get { return Math.Max(0, Base.Hit + Buff.Hit); } }
	public int AVE { get { return Math.Max(0, Base.AVE + Buff.AVE); } }
	public int Critical { get { return Math.Max(0, Base.Critical + Buff.Critical); } }
	public int RestoreMP { get { return Math.Max(0, Base.RestoreMP + Buff.RestoreMP); } }
	public int Walk { get { return Base.Walk + Buff.Walk; } }
	public int Hover { get { return Base.Hover + Buff.Hover; } }
	public int Fly { get { return Base.Fly + Buff.Fly; } }
	public int Light { get { return Base.Light + Buff.Light; } }
	public int Dark { get { return Base.Dark + Buff.Dark; } }
	public int Earth { get { return Base.Earth + Buff.Earth; } }
	public int Water { get { return Base.Water + Buff.Water; } }
	public int Fire { get { return Base.Fire + Buff.Fire; } }
	public int Wind { get { return Base.Wind + Buff.Wind; } }

	/// <summary>
	/// The final (buffed) ability, whose current AP moves by AddDeltaAP.
	/// </summary>
	public RoleAbility Final { get { return this; } }

	public void AddDeltaAP(int value)
	{
		AP = Math.Min(Math.Max(AP + value, 0), MaxAP);
	}

	public void AddHP(int value)
	{
		HP = Math.Min(Math.Max(HP + value, 0), MaxHP);
	}

	public void AddMP(int value)
	{
		MP = Math.Min(Math.Max(MP + value, 0), MaxMP);
	}

	public BuffRoleAbility GetBuff()
	{
		return Buff;
	}

	public void ResetBuff()
	{
		Buff = new BuffRoleAbility();
	}

	public int GetElementDefense(ElementType element)
	{
		switch (element)
		{
			case ElementType.Light: return Light;
			case ElementType.Dark: return Dark;
			case ElementType.Earth: return Earth;
			case ElementType.Water: return Water;
			case ElementType.Fire: return Fire;
		}
		return Wind;
	}

	public string getName()
	{
		return GameDataDB.GetRoleName(Role.roleGUID);
	}

	public bool IsPet()
	{
		return Role.Type == UnitType.Pet;
	}

	public bool CanbePurge()
	{
		return Role.getRole().CanbePurge();
	}

	public bool CanDestroy()
	{
		return Role.getRole().CanDestroy();
	}

	public bool CanUnlock()
	{
		return Role.getRole().CanUnlock();
	}

	public bool UnFightable()
	{
		return Role.getRole().UnFightable();
	}
}
