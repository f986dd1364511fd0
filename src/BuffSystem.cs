/*
 * Holds a unit's active buffs as BuffState entries keyed by skill GUID and rebuilds the unit's
 * buff stats from them. Adding, loading or expiring a buff only sets Refresh. The next Update
 * resets the owner's buff stats and applies every state, so several changes in one frame cost a
 * single recalculation. Durations count down once per round in OnNewRound.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffSystem : MonoBehaviour
{
	UnitTB Owner;

	
	private List<BuffState> BuffList = new List<BuffState>();


    private bool Refresh;

	public BuffSystem()
	{
	}

    private void Start()
    {
        Owner = GetComponent<UnitTB>();
    }
	
	void Update()
    {
        if (Refresh)
        {
            Recalculate();
            Refresh = false;
        }
	}

	BuffState GetBuffByGUID(int GUID)
	{
		foreach (BuffState state in BuffList)
		{
			if (GUID == state.GUID)
			{
				return state;
			}
		}
		return null;
	}
    /// <summary>
    /// 更新Buff狀態
    /// </summary>
    /// <param name="dbf">技能的資料</param>
	public void AddBuff(SkillDBF dbf)
    {
		BuffState newBuff = new BuffState(dbf.GUID, dbf.BuffDuration, dbf.BuffEffect);

		// Reapplying the same skill only resets the remaining time to the new duration. The
		// existing effects are kept and nothing is stacked.
		BuffState oldBuff = GetBuffByGUID(dbf.GUID);
		
		if (null != oldBuff)
		{
			oldBuff.EffectTime = dbf.BuffDuration;
		}
		else
		{
			BuffList.Add(newBuff);
		}

        Refresh = true;

        // 顯示Buff文字
        if (dbf.skillType == _SkillType.Buff)
        {
            Owner.DisplayBuff(GameDataDB.GetString(dbf.BuffString));
        }
        else if (dbf.skillType == _SkillType.Debuff)
        {
            Owner.DisplayDeBuff(GameDataDB.GetString(dbf.BuffString));
        }
    }

	public void SetData(UnitData unitData)
	{
		BuffList.Clear();
		BuffSystemSaveData buffData = unitData.buff;

		if (null != buffData && null != buffData.BuffStates)
		{
			foreach (BuffState buff in buffData.BuffStates)
			{
				BuffState state = new BuffState(buff.GUID, buff.EffectTime, buff.EffectList.ToArray());
				BuffList.Add(state);
			}
		}

        Refresh = true;
	}
	/// <summary>
	/// 重新計算英雄的Buff數值
	/// </summary>
	private void Recalculate()
	{
		if (null == Owner) return;
		// Resetting first makes every recalculation start from clean buff stats, so states are not
		// applied twice.
		Owner.ability.ResetBuff();

		BuffRoleAbility myBuff = Owner.ability.GetBuff();
		foreach (BuffState state in BuffList)
		{
			state.ApplyTo(myBuff);
		}
	}

	public void OnNewRound(int roundCounter)
	{
		// Iterates over a copy so entries can be removed from BuffList inside the loop. A buff
		// with time 2 survives one round and is removed on the second.
		BuffState[] States = BuffList.ToArray();
		foreach (BuffState state in States)
		{
			state.EffectTime--;

			if (state.EffectTime <= 0)
			{
				BuffList.Remove(state);
                Refresh = true;
            }
        }
	}

	/// <summary>
	/// Returns new BuffState objects built from each entry's GUID, remaining time and an array of
	/// its effects.
	/// </summary>
	public BuffState[] CloneBuffStates()
	{
		List<BuffState> newList = new List<BuffState>();
		foreach (BuffState state in BuffList)
		{
			BuffState newState = new BuffState(state.GUID, state.EffectTime, state.EffectList.ToArray());
			newList.Add(newState);
		}
		return newList.ToArray();
	}


	public bool isBuffed(int skillGUID)
	{	
		 foreach (BuffState state in BuffList)
		{
			if (state.GUID == skillGUID)
				return true;
		}		
		return false;
	}
}
