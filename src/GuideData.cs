/*
 * Serializable statistics kept per AngelPictureGUID. The highest level and stats start at 1 in a
 * new record. Running totals such as attacks, kills, healing, uses and deaths start at 0, and
 * GuideBits starts as an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuideData
{
	public int AngelPictureGUID;
	public List<int> GuideBits = new List<int>();
	public int MaxLV;
	public int MaxHP;
	public int MaxAtk;
	public int MaxHeal;
	public int MaxHit;
	public int MaxAVE;
	public int AllAtkCount; //累積攻擊總次數
	public int MaxAtkCount; //最高連續攻擊次數
	public int KillCount; //殺敵數
	public int AllHealCount; //累積回復總量
	public int UseCount; //累積使用次數
	public int DieCount; //死亡次數
	public int FinalKillCount; //最終擊殺數
	
	public GuideData()
	{
		MaxLV = 1;
		MaxHP = 1;
		MaxAtk = 1;
		MaxHeal = 1;
		MaxHit = 1;
		MaxAVE = 1;
		AllAtkCount = 0;
		MaxAtkCount = 0;
		KillCount = 0;
		AllHealCount = 0;
		UseCount = 0;
		DieCount = 0;
		FinalKillCount = 0;
	}
}
