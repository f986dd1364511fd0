/*
 * A set of ability values that add onto a role's own: the buffs and debuffs in force on a unit
 * (BuffSystem rebuilds it from the buff states), and the base values of a RoleAbility.
 */
public class BuffRoleAbility
{
	public int ATK;
	public int Heal;
	public int Hit;
	public int AVE;
	public int Critical;
	public int RestoreMP;
	public int AP;
	public int Walk;
	public int Hover;
	public int Fly;
	public int Light;
	public int Dark;
	public int Earth;
	public int Water;
	public int Fire;
	public int Wind;

	public void AddATK(int value)
	{
		ATK += value;
	}

	public void AddHeal(int value)
	{
		Heal += value;
	}

	public void AddHit(int value)
	{
		Hit += value;
	}

	public void AddAVE(int value)
	{
		AVE += value;
	}

	public void AddCritical(int value)
	{
		Critical += value;
	}

	public void AddRestoreMP(int value)
	{
		RestoreMP += value;
	}

	public void AddAP(int value)
	{
		AP += value;
	}

	public void AddWalk(int value)
	{
		Walk += value;
	}

	public void AddHover(int value)
	{
		Hover += value;
	}

	public void AddFly(int value)
	{
		Fly += value;
	}

	public void AddLight(int value)
	{
		Light += value;
	}

	public void AddDark(int value)
	{
		Dark += value;
	}

	public void AddEarth(int value)
	{
		Earth += value;
	}

	public void AddWater(int value)
	{
		Water += value;
	}

	public void AddFire(int value)
	{
		Fire += value;
	}

	public void AddWind(int value)
	{
		Wind += value;
	}
}
