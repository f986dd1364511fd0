/*
 * One army tree page: the army GUIDs a role can change into, first to last.
 */
using System;

public class ArmyTreeDBF : BaseDBF
{
	public int[] Armys = new int[0];
}
