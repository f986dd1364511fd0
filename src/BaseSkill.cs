/*
 * Base class for skills, which run in two phases. The public Calculate() clears ResultValues and
 * asks the skill system for the destination and targets. It then passes the current skill's data
 * to the subclass's protected Calculate, which adds ValueInfo entries, and every resulting unit is
 * shown. Implement later reads an entry back by its target GameObject. GetAVE and CalculateMiss
 * turn attacker hit, target evasion and facing into a hit roll.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseSkill
{
	public BaseSkill(UnitTB owner, SkillSystem Sys)
	{
		Owner = owner;
		System = Sys;
	}
	#region 抽象函數
	public abstract _SkillType Type();
	protected abstract void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets);
	public abstract void Implement(GameObject target);
	#endregion

	#region TPROTECTED
	protected UnitTB Owner;

	protected SkillSystem System;



	/// <summary>
	/// Subclasses fill this list during a calculation, and it is cleared at the start of each
	/// Calculate(), so lookups only see the latest cast.
	/// </summary>
	protected List<ValueInfo> ResultValues = new List<ValueInfo>();
	
	protected void AddToResult(ValueInfo value)
	{
		ResultValues.Add(value);
	}

	/// <summary>
	/// Linear search that returns the first entry whose Target matches, or null. A duplicate
	/// target's later entries are never reached.
	/// </summary>
	public ValueInfo GetResultValueByTarget(GameObject Target)
	{
		foreach(ValueInfo value in ResultValues)
		{
			if( value.Target == Target)
			{
				return value;
			}
		}
		return null;
	}

	public T GetResultValueByTarget<T>(GameObject Target) where T : class
	{
		ValueInfo value = GetResultValueByTarget(Target);
		if (value != null)
		{
			return value as T;
		}
		return null;
	}
	#endregion
	#region 虛函數
	public virtual bool CheckMiss(GameObject Target)
	{
		return false;
	}
	#endregion
	#region PRIVATE
	/// <summary>
	/// Returns a hit chance clamped to 0..100. Example: hit 80 minus evasion 30 gives 50. An
	/// attacker directly behind the target (angle 180) adds 25, for 75.
	/// </summary>
	public float GetAVE(UnitTB Attacker, UnitTB Target, SkillDBF dbf)
	{
		// 設定為不會Miss 且 不為移除祝福
		if (dbf.NotMiss() && dbf.skillType != _SkillType.Purge)
		{
			return 100;
		}
		
		if (dbf.skillType == _SkillType.Heal ||
		    dbf.skillType == _SkillType.RegainMP ||
		    dbf.skillType == _SkillType.Destroy ||
		    dbf.skillType == _SkillType.Unlock ||
		    dbf.skillType == _SkillType.Summon ||
		    dbf.skillType == _SkillType.Alchemy ||
		    dbf.skillType == _SkillType.Buff ||
		    dbf.skillType == _SkillType.Move)
		{
			return 100;
		}


		float Hit;
		if (dbf.skillType == _SkillType.Purge)
		{
			// Purge succeeds more often the more HP the target has lost: 30 of 100 HP left gives a
			// chance of 70.
			Hit = (1f - (float)Target.HP() / (float)Target.MaxHP()) * 100f;
		}
		else
		{
			float HitA = Attacker.Hit();			// a英雄的命中
			float AveB = Target.AVE();				// b英雄的迴避
			Hit = Mathf.Clamp(HitA - AveB, 0f, 100f);
		}
		
		Quaternion oldR = Target.transform.rotation;// b英雄的當前的方向
		Vector3 diff = Attacker.transform.position - Target.transform.position;
		Quaternion newR = Quaternion.identity;
		newR.SetLookRotation(diff);					// b英雄的攻擊方向
		
		
		// 角度，攻擊方向 - 當前方向
		int angle = Mathf.FloorToInt((360 + newR.eulerAngles.y - Target.transform.rotation.eulerAngles.y) % 360);
		
		
		float moreAVE = 0;
		
		if (45 >= angle && 0 <= angle)
		{
			moreAVE = 0;
		}
		else if (135 > angle && 45 < angle)
		{
			moreAVE = 10;
		}
		else if (225 >= angle && 135 <= angle)
		{
			moreAVE = 25;
		}
		else if (315 > angle && 225 < angle)
		{
			moreAVE = 10;
		}
		else if (360 >= angle && 315 <= angle)
		{
			moreAVE = 0;
		}
		
		
		// 微調命中率
		Hit = Mathf.Clamp(Hit + moreAVE, 0f, 100f);
		return Hit;
	}

	/// <summary>
	/// 判斷對某個角色進行技能效果時，是否會成功
	/// </summary>
	/// <param name="Target">目標</param>
	public virtual bool CalculateMiss(GameObject Target)
	{

		UnitTB script = Target.GetComponentInChildren<UnitTB>();
		SkillState skill = System.CurrentSkill;
		float Hit = GetAVE(Owner, script, skill.dbf);


		// A roll that is not below the hit chance counts as a miss (true), so a chance of 75
		// misses on about a quarter of rolls.
		float seed = Random.Range(0f, 100f);

		return !(seed < Hit);
	}
	#endregion

	#region PUBLIC
	public void Calculate()
	{
		ResultValues.Clear();
		List<GameObject> Targets;
		GameObject Destination;
		System.getRealRangeAndDestination(out Destination, out Targets);
		SkillState skill = System.CurrentSkill;
		CalculateAndCheck(skill.dbf, Destination, Targets);
	}

	public void CalculateAndCheck(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		Calculate(skill, Destination, Targets);
		// 設定所有目標顯示與否。

		foreach (ValueInfo value in ResultValues)
		{
            UnitTB unit = value.Target.GetComponent<UnitTB>();
			if (null != unit)
			{
				unit.ShowThisUnit();
			}
		}


	}
	public bool InRandomRange(float seed, float min, float max)
	{
		float randomNum = UnityEngine.Random.Range(min, max);
		return seed >= randomNum;
	}
	public UnitTB GetCaster()
	{
		return Owner;
	}
	#endregion 

	public virtual void Implement(GameObject target, SkillDBF skill)
	{
		Implement(target);
	}
}
