/*
 * Describes one skill row: cost, range formulas, element, attack factor, buff amounts per ability,
 * motion and effect names, and a bit field of behaviour switches. After loading, ParseJson turns
 * the separate Buff* integers into the BuffEffect array of EffectValue entries, the form
 * BuffState's constructor accepts. The remaining helpers derive display names and classify the
 * skill: SkillFlag bits answer yes/no questions, and skillType decides which kind of target the
 * skill may pick.
 */
using System;
using System.Collections.Generic;
public class SkillDBF : BaseDBF 
{
	
	public int SkillName;		//技能名稱
	public int DynNoteID;		//動態文字
	public String SkillIcon;	//技能圖示
	public int cost;			//所需技能點
	public String AttackDistance ;//攻擊距離
	public _TargetArea targetArea;		//影響方式
	public RangeType EffectRangeType;//技能區域類型
	public String EffectRange;//技能區域公式
	public _SkillType skillType;	//技能效果類型
	public ElementType Element;	//技能屬性類型
	public int AttackFactor;	//攻擊係數
	public int RestoreMP;		//恢復MP數值
	public int SummonRoleID;	//召喚兵種ID
	public int TileName;		//設施名稱
	public int TheftMoney;		//搶奪金額
	public int BuffDuration;	//BUFF技能效果回合數
	public int BuffAtk;			//Buff攻擊數值
	public int BuffHeal;		//Buff治療數值
	public int BuffHit;			//Buff命中度數值
	public int BuffDodge;		//Buff迴避度數值
	public int BuffCritical;	//Buff爆擊度數值
	public int BuffRestoreMP;	//Buffap恢復數值
	public int BuffAP;			//Buff行動力數值
	public int BuffWalk;		//Buff走行係數
	public int BuffHover;		//Buff浮遊係數
	public int BuffFly;			//Buff飛行係數
	public int BuffLight;		//Buff光屬性數值
	public int BuffDark;		//Buff暗屬性數值
	public int BuffEarth;		//Buff地屬性數值
	public int BuffWater;		//Buff水屬性數值
	public int BuffFire;		//Buff火屬性數值
	public int BuffWind;		//Buff風屬性數值
	public int BuffString;		//Diff字串位置

    public int MotionAttackID;  //技能者招式編號
    public int MotionHurtID;    //被技能打到的角色播放的ID

    public String shootObject;  //技能飛行的圖片
    public String BattleContorler; //技能的行為 SkillBehavior.DBF

    public int GroupID;         //技能群組編號
    /// <summary>
    /// Bits 2, 4 and 5 are also read, by isAutoCast, IsAllRange and IsDisableDetectObstacle.
    /// </summary>
    public int SkillFlag;       //技能屬性旗標設定
                                        //bit 0 傷害計算
                                        //bit 1 必定命中
                                        //bit 3 技能距離是否含有走行阻礙距離
    public _AbilityShootMode ShootMode;  //技能發射飛行物的方式
    public Int32 Cooldown;      //技能冷卻回合                                    
    public Int32 NextSkill;     //下一個技能編號 SkillDBF  <0代表沒有技能

    /// <summary>
    /// Stays null until ParseJson runs, and stays null afterwards for any skill that is not Buff or
    /// Debuff; for those two types it is an array that may be empty.
    /// </summary>
    public EffectValue[] BuffEffect;


    public String SuperSkillHouse;      //超必殺技演出的房子
    public String SuperSkillPlane;      //超必殺技演出的天空板子

    /// <summary>
    /// Reads none of its parameters; it works only from fields that must already hold the row's
    /// values. Each non-zero Buff* field becomes one EffectValue, in the fixed order attack, heal,
    /// hit, dodge, critical, restore MP, AP, walk, hover, fly, then the six elements. For example,
    /// BuffAtk 10 and BuffHit -5 with everything else 0 yields [Attack 10, Hit -5]. Zero fields are
    /// skipped, so a row whose buff columns are all 0 gets an empty array.
    /// </summary>
    public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
    {        
        List<EffectValue> effect = new List<EffectValue>();
        // Every other skill type skips the whole block, leaving BuffEffect as it was.
        if ( (skillType == _SkillType.Buff) || (skillType == _SkillType.Debuff) )
        {
            
            if (this.BuffAtk != 0)
            {
                EffectValue attack = new EffectValue();
                attack.Attribute = AbilityAttribute.Attack;
                attack.Value = BuffAtk;
                effect.Add(attack);
            }

            if (this.BuffHeal != 0)
            {
                EffectValue heal = new EffectValue();
                heal.Attribute = AbilityAttribute.Heal;
                heal.Value = BuffHeal;
                effect.Add(heal);
            }

            if (this.BuffHit != 0)
            {
                EffectValue hit = new EffectValue();
                hit.Attribute = AbilityAttribute.Hit;
                hit.Value = BuffHit;
                effect.Add(hit);
            }

            if (this.BuffDodge != 0)
            {
                EffectValue dodge = new EffectValue();
                dodge.Attribute = AbilityAttribute.Dodge;
                dodge.Value = BuffDodge;
                effect.Add(dodge);
            }

            if (this.BuffCritical != 0)
            {
                EffectValue critical = new EffectValue();
                critical.Attribute = AbilityAttribute.Critical;
                critical.Value = BuffCritical;
                effect.Add(critical);
            }

            if (this.BuffRestoreMP != 0)
            {
                EffectValue restoreMP = new EffectValue();
                restoreMP.Attribute = AbilityAttribute.RestoreMP;
                restoreMP.Value = BuffRestoreMP;
                effect.Add(restoreMP);
            }

            if (this.BuffAP != 0)
            {
                EffectValue ap = new EffectValue();
                ap.Attribute = AbilityAttribute.AP;
                ap.Value = BuffAP;
                effect.Add(ap);
            }

            if (this.BuffWalk != 0)
            {
                EffectValue walk = new EffectValue();
                walk.Attribute = AbilityAttribute.Walk;
                walk.Value = this.BuffWalk;
                effect.Add(walk);
            }

            if (this.BuffHover != 0)
            {
                EffectValue hover = new EffectValue();
                hover.Attribute = AbilityAttribute.Hover;
                hover.Value = this.BuffHover;
                effect.Add(hover);
            }

            if (this.BuffFly != 0)
            {
                EffectValue fly = new EffectValue();
                fly.Attribute = AbilityAttribute.Fly;
                fly.Value = this.BuffFly;
                effect.Add(fly);
            }

            if (this.BuffLight != 0)
            {
                EffectValue light = new EffectValue();
                light.Attribute = AbilityAttribute.Light;
                light.Value = this.BuffLight;
                effect.Add(light);
            }

            if (this.BuffDark != 0)
            {
                EffectValue dark = new EffectValue();
                dark.Attribute = AbilityAttribute.Dark;
                dark.Value = this.BuffDark;
                effect.Add(dark);
            }

            if (this.BuffEarth != 0)
            {
                EffectValue earth = new EffectValue();
                earth.Attribute = AbilityAttribute.Earth;
                earth.Value = this.BuffEarth;
                effect.Add(earth);
            }

            if (this.BuffWater != 0)
            {
                EffectValue water = new EffectValue();
                water.Attribute = AbilityAttribute.Water;
                water.Value = this.BuffWater;
                effect.Add(water);
            }

            if (this.BuffFire != 0)
            {
                EffectValue fire = new EffectValue();
                fire.Attribute = AbilityAttribute.Fire;
                fire.Value = this.BuffFire;
                effect.Add(fire);
            }

            if (this.BuffWind != 0)
            {
                EffectValue wind = new EffectValue();
                wind.Attribute = AbilityAttribute.Wind;
                wind.Value = this.BuffWind;
                effect.Add(wind);
            }
            
            // Assigned only inside the Buff/Debuff branch, so calling ParseJson again rebuilds the
            // array from the current field values.
            this.BuffEffect = effect.ToArray();
        }
    }

    /// <summary>
    /// Maps the element to a fixed sprite name; any ElementType value not listed returns the empty
    /// string.
    /// </summary>
    public string getElementSprite()
    {
        String result = String.Empty;

        switch (this.Element)
        {
            case ElementType.Light:
                result = "Skill_Light";
                break;
            case ElementType.Dark:
                result = "Skill_Dark";
                break;
            case ElementType.Earth:
                result = "Skill_Earth";
                break;
            case ElementType.Water:
                result = "Skill_Water";
                break;
            case ElementType.Fire:
                result = "Skill_Fire";
                break;
            case ElementType.Wind:
                result = "Skill_Wind";
                break;
        }

        return result;
    }

    public string getAtlasName()
    {
        return "Atlas_Skill01"; //圖示圖集的固定名稱    
    }

    //有1 代表有算 0 代表沒算
    public Boolean NotMiss()
    {
        // Tests bit 1 (value 2); a SkillFlag of 3 makes both NotMiss and CountAttack true.
        int result = this.SkillFlag & 2;
        return (result != 0);
    }

    public Boolean CountAttack()
    {        
        // Tests bit 0 (value 1).
        int result = this.SkillFlag & 1;
        return (result != 0);
    }

    //自動發動技能
    //有1 代表有算 0 代表沒算
    public Boolean isAutoCast()
    {
        // Tests bit 2 (value 4), which the SkillFlag field's own bit list does not mention.
        int result = this.SkillFlag & 4;
        return (result != 0);
    }    

    /// <summary>
    /// Starts from AllUnits, so Destroy, Unlock and any skillType not named in the switch can
    /// target every unit. Buff and Debuff share the effect-building path in ParseJson but split
    /// here: Buff picks friendly units, Debuff hostile ones.
    /// </summary>
    public _AbilityTargetType TargetType()
    {
        _AbilityTargetType TargetType = _AbilityTargetType.AllUnits;


        switch (skillType)
        {
            case _SkillType.Destroy:
            case _SkillType.Unlock:
                {
                    TargetType = _AbilityTargetType.AllUnits;
                }
                break;
            
            case _SkillType.Heal:
            case _SkillType.RegainMP:
            case _SkillType.Buff:
                {
                    TargetType = _AbilityTargetType.Friendly;
                }
                break;
            case _SkillType.Damage:
            case _SkillType.Purge:
            case _SkillType.Rob:
            case _SkillType.Debuff:
                {
                    TargetType = _AbilityTargetType.Hostile;
                }
                break;

            // Summon is limited to empty tiles; Alchemy accepts any tile.
            case _SkillType.Summon:
                TargetType = _AbilityTargetType.EmptyTile;
                break;
            case _SkillType.Alchemy:
                TargetType = _AbilityTargetType.Tile;
                break;

        }

        return TargetType;
    }


    //bit3 怪物移動距離是否算入技能距離
    public Boolean IsStageDistance() 
    {
        // 1 << 3 is 8.
        return ((this.SkillFlag & (1 << 3)) != 0);        
    }

    //bit4 是否一次攻擊全部敵人(Round Treatment Off)
    public Boolean IsAllRange()
    {
        // 1 << 4 is 16.
        return ((this.SkillFlag & (1 << 4)) != 0);
    }

    //bit5 是否允許攻擊技能穿越障礙物
    public Boolean IsDisableDetectObstacle()
    {
        // 1 << 5 is 32; a skill with bits 3, 4 and 5 all set has 56 within its SkillFlag.
        return ((this.SkillFlag & (1 << 5)) != 0);
    }
}
