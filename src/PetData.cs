/*
 * The saved data of the party's pet: its role and army, the party member who owns it, and the
 * armies unlocked for it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PetData
{
	public int OwnerGUID;
	public int roleGUID;
	public int armyGUID;
	public List<int> unLockArmy = new List<int>();
}
