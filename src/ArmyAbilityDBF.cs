/*
 * The ability of an army: name and note text IDs, how it moves, the growth of HP, attack, heal,
 * hit and dodge, its skills, and the damage bonus in percent against each way of moving.
 */
using System;

public class ArmyAbilityDBF : BaseDBF
{
	public int ArmyName;			//兵種名稱
	public int DynNoteID;			//兵種說明
	public UnitActionType ActionType;	//移動方式
	public int HP;					//成長值
	public int ATK;
	public int Heal;
	public int Hit;
	public int AVE;
	public int[] SkillList = new int[0];	//兵種技能 Skill.DBF 編號
	public int WalkFactor;			//對走行兵種的傷害加成 (%)
	public int HoverFactor;			//對浮遊兵種的傷害加成 (%)
	public int FlyFactor;			//對飛行兵種的傷害加成 (%)

	/// <summary>
	/// The bonus in percent against a target that moves the given way.
	/// </summary>
	public int GetActionTypeFactor(UnitActionType TargetType)
	{
		switch (TargetType)
		{
			case UnitActionType.Hover:
				return HoverFactor;
			case UnitActionType.Fly:
				return FlyFactor;
		}
		return WalkFactor;
	}
}
