/*
 * Runtime buff state built from skill effect data. EffectValue pairs one ability attribute with a
 * signed amount, and BuffState holds a buff's ID, an effect time and a list of such pairs. ApplyTo
 * adds every pair onto a BuffRoleAbility through the matching Add method. ToStrings renders each
 * pair for display as a localized label, a sign and the magnitude.
 */
using System;
using System.Collections.Generic;
using HSGameEngine;

/// <summary>
/// Marked Serializable so it can be serialized as part of BuffState's list.
/// </summary>
[System.Serializable()]
public class EffectValue
{
    public AbilityAttribute Attribute;
    /// <summary>
    /// Signed; ToStrings shows positive values with + and all others with -.
    /// </summary>
    public int Value;
}
[System.Serializable()]
public class BuffState
{
    /// <summary>
    /// Buff ID
    /// </summary>
    public int GUID;    
    /// <summary>
    /// Stored as given; nothing in this class counts it down.
    /// </summary>
    public int EffectTime;

    public List<EffectValue> EffectList = new List<EffectValue>();

    /// <summary>
    /// Copies the array's elements into EffectList, so later changes to the array itself do not
    /// reach the buff, though the EffectValue objects are shared. List.AddRange throws on a null
    /// array, so a SkillDBF whose BuffEffect was never built cannot be passed in directly.
    /// </summary>
    public BuffState(int ID, int time, EffectValue[] effects)
    {
        GUID = ID;
        EffectTime = time;
        
        EffectList.AddRange(effects);
    }

    /// <summary>
    /// Walks the list in order and forwards each value to the Add method for its attribute; Dodge
    /// goes to AddAVE. Attributes outside the sixteen cases are ignored. Duplicate attributes are
    /// each forwarded, so two Attack 5 entries give two AddATK(5) calls.
    /// </summary>
    public void ApplyTo( BuffRoleAbility buffAbility )
    {
        foreach (EffectValue effect in this.EffectList)
        {
            switch (effect.Attribute)
            {
                case AbilityAttribute.Attack: 
                    buffAbility.AddATK(effect.Value); 
                    break;       
                case AbilityAttribute.Heal:         
                    buffAbility.AddHeal(effect.Value); 
                    break;       
                case AbilityAttribute.Hit:          
                    buffAbility.AddHit(effect.Value); 
                    break;       
                case AbilityAttribute.Dodge:        
                    buffAbility.AddAVE(effect.Value); 
                    break;       
                case AbilityAttribute.Critical:     
                    buffAbility.AddCritical(effect.Value); 
                    break;       
                case AbilityAttribute.RestoreMP:    
                    buffAbility.AddRestoreMP(effect.Value); 
                    break;       
                case AbilityAttribute.AP:           
                    buffAbility.AddAP(effect.Value); 
                    break;       
                case AbilityAttribute.Walk:         
                    buffAbility.AddWalk(effect.Value); 
                    break;       
                case AbilityAttribute.Hover:        
                    buffAbility.AddHover(effect.Value); 
                    break;       
                case AbilityAttribute.Fly:          
                    buffAbility.AddFly(effect.Value); 
                    break;       
                case AbilityAttribute.Light:        
                    buffAbility.AddLight(effect.Value); 
                    break;       
                case AbilityAttribute.Dark:         
                    buffAbility.AddDark(effect.Value); 
                    break;       
                case AbilityAttribute.Earth:        
                    buffAbility.AddEarth(effect.Value); 
                    break;       
                case AbilityAttribute.Water:        
                    buffAbility.AddWater(effect.Value); 
                    break;       
                case AbilityAttribute.Fire:         
                    buffAbility.AddFire(effect.Value); 
                    break;       
                case AbilityAttribute.Wind:         
                    buffAbility.AddWind(effect.Value); 
                    break;
            }
        }
    }
    /// <summary>
    /// Returns one string per effect in list order, and an empty list gives an empty array. Zero
    /// falls into the minus branch and prints as "-0". Value is widened to long before Math.Abs
    /// because Math.Abs(int.MinValue) throws OverflowException, while the long form returns
    /// 2147483648. An Attack effect of -15 yields the label for string 5023 followed by "-15".
    /// </summary>
    public String[] ToStrings()
    {        
        List<String> list = new List<string>();
        
        foreach (EffectValue effect in EffectList)
        {
            String symbol = ( effect.Value > 0 ) ? "+" : "-";

            String str = String.Format("{0}{1}{2:D}", 
                                        this.AttributeToString(effect.Attribute), 
                                        symbol, 
                                        Math.Abs((long)effect.Value) );                
            list.Add(str);
        }
        
        return list.ToArray();
    }

    /// <summary>
    /// Looks up each attribute's label through GameDataDB.GetString by a fixed ID. An attribute
    /// without a case gives the empty string, leaving just the sign and the number.
    /// </summary>
    private String AttributeToString( AbilityAttribute attribute )
    {
        String str = String.Empty;
        
        switch (attribute)
        {
            case AbilityAttribute.Attack: 
                str = GameDataDB.GetString(5023);
                break;       
            case AbilityAttribute.Heal:         
                str = GameDataDB.GetString(5025);
                break;       
            case AbilityAttribute.Hit:          
                str = GameDataDB.GetString(5024);
                break;       
            case AbilityAttribute.Dodge:        
                str = GameDataDB.GetString(5026);
                break;       
            case AbilityAttribute.Critical:     
                str = GameDataDB.GetString(2017);
                break;       
            case AbilityAttribute.RestoreMP:    
                str = GameDataDB.GetString(2018);
                break;       
            case AbilityAttribute.AP:           
                str = GameDataDB.GetString(505); 
                break;       
            case AbilityAttribute.Walk:         
                str = GameDataDB.GetString(2019);
                break;       
            case AbilityAttribute.Hover:        
                str = GameDataDB.GetString(2020);
                break;       
            case AbilityAttribute.Fly:          
                str = GameDataDB.GetString(2021);
                break;       
            case AbilityAttribute.Light:        
                str = GameDataDB.GetString(5051);
                break;       
            case AbilityAttribute.Dark:         
                str = GameDataDB.GetString(5052);
                break;       
            case AbilityAttribute.Earth:        
                str = GameDataDB.GetString(5053);
                break;       
            case AbilityAttribute.Water:        
                str = GameDataDB.GetString(5054);
                break;       
            case AbilityAttribute.Fire:         
                str = GameDataDB.GetString(5055);
                break;       
            case AbilityAttribute.Wind:         
                str = GameDataDB.GetString(5056);
                break;
        }

        return str;
    }
}
