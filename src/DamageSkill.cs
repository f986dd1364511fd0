/*
 * Computes damage for each target before anything is applied. The steps are a crit roll,
 * action-type and army-type factors, element defense, a 0.95–1.05 random spread, a hit roll and a
 * one-time money theft, all stored as DamageInfo. Implement then applies the stored value and
 * shakes the camera on crits. It also updates attack and kill counts, and adds stolen money to the
 * stage when the caster is in the player faction.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageSkill : BaseSkill
{
	public class DamageInfo:ValueInfo
	{
		public int Value;
		public int Critical;
		public int ActionTypeFactor;
		public int ElementDefense;
		public float ArmyTypeFactor;
		public int Money;
	}

	public DamageSkill(UnitTB owner, SkillSystem system)
		: base(owner, system)
	{

	}
	public override _SkillType Type()
	{
		return _SkillType.Damage;
	}


	protected override void Calculate(SkillDBF Skill, GameObject Destination, List<GameObject> Targets)
	{


		foreach (GameObject Target in Targets)
		{
			// 取得相對的UnitTB
			UnitTB script = Target.GetComponentInChildren<UnitTB>();
			if (null == script) continue;
			
			DamageInfo damageInfo= new DamageInfo();
			damageInfo.Target = Target;


			// 取得角色資訊
			damageInfo.Critical = 0;

			// A crit adds 50 to the percentage bonus. With Critical() at 20, it happens on about
			// one roll in five.
			if (Owner.Critical() > 0f && InRandomRange(Owner.Critical(), 0f, 100f))
			{
				damageInfo.Critical = 50;
			}

			damageInfo.ActionTypeFactor = Owner.ability.Role.getArmyAbility().GetActionTypeFactor(
				script.ability.Role.getArmyAbility().ActionType);



			damageInfo.ElementDefense = script.ability.GetElementDefense(Skill.Element);



			damageInfo.ArmyTypeFactor = Owner.ability.Role.getArmyType().getFactor(script.ability.Role.getArmyType().GUID);
			
			// Example: ATK 100, AttackFactor 150, action factor 10, no crit, element defense 20,
			// army factor 1.2 and a roll of 1.0 give 100*1.5*0.9*1.2 = 162. It is stored as -162,
			// so AddHP subtracts it.
			float damage = Owner.ATK() * (Skill.AttackFactor / 100f) * (1f +(
				damageInfo.ActionTypeFactor + damageInfo.Critical - damageInfo.ElementDefense) / 100f) *
				UnityEngine.Random.Range(0.95f, 1.05f) * damageInfo.ArmyTypeFactor;
			damageInfo.Value = -(int)damage;


			damageInfo.Miss = CalculateMiss(Target);

			/// 計算搶奪騎士團的金錢
			if (!damageInfo.Miss && !script.StolenMoney)
			{
				RoleDBF role = script.ability.Role.getRole();
				
				// 騎士團&逃跑角色 不能被搶錢
				if (!(role.NoSteal()))
				{
					damageInfo.Money = Skill.TheftMoney;
				}
				else
				{
					damageInfo.Money = 0;
				}
				
				script.StolenMoney = true;
			}

			
			AddToResult(damageInfo);
		}
	}


	/// <summary>
	/// A target with no entry from the last calculation counts as a miss.
	/// </summary>
	public override bool CheckMiss(GameObject Target)
	{
		DamageInfo damageInfo = GetResultValueByTarget<DamageInfo>(Target);
		if (null != damageInfo) 
		{
			return damageInfo.Miss;
		}
		return true;
	}

	public override void Implement(GameObject target)
	{
		UnitTB script = target.GetComponentInChildren<UnitTB>();
		DamageInfo damageInfo = GetResultValueByTarget<DamageInfo>(target);
		if (damageInfo.Miss)
		{
			script.DisplayMiss();
		}
		else
		{
			script.AddHP(damageInfo.Value, true, damageInfo.Critical > 0);
            if (damageInfo.Critical > 0)
            {
                CameraControl.instance.shakeCamera();
            }

			EOA4Application.instance.m_AngelGuideSystem.AddRoleAtkCount( Owner.GetRoleID(),  damageInfo.Value);
			EOA4Application.instance.m_AngelGuideSystem.SetMaxAtkCount( Owner.GetRoleID(),  damageInfo.Value );

			if (script.IsDestroyed())
			{
				EOA4Application.instance.m_AngelGuideSystem.AddKillCount( Owner.GetRoleID() );
			}

			if (damageInfo.Money != 0 && Owner.isPlayerFaction())
			{
				EOA4Application.instance.m_StageSystem.AddMoney(damageInfo.Money);
			}
		}
	}
}
