/*
 * The battle voices of a role: the clip names for a fight and for its super skill.
 */
using System;

public class BattleOSDBF : BaseDBF
{
	public String Fight = String.Empty;
	public String SuperSkill = String.Empty;
}
