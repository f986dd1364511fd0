/*
 * Holds one terrain tile row, with helpers that classify its walk value and its per-round effect.
 */
using System;

public class TileDBF:BaseDBF
{
	//地形特效狀態
	
	public int TileName;
    public string TileEffect;
	public int WalkValue;		
	public int TileBuffFunction;
	
	public int AbilityType;
	
	public int AbilityValue;
	public int RoundType;
	public int RoundValue;
    public string RoundEffect;
		
    
	public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
    /// <summary>
    /// RoundType and RoundValue must both be non-zero; RoundType 1 with RoundValue 0 counts as no
    /// effect.
    /// </summary>
    public Boolean IsRoundEffect()
    {
        if (this.RoundType == 0)
        {
            return false;
        }
        if (this.RoundValue == 0)
        {
            return false;
        }
        return true;
    }
    public Boolean IsHPRoundEffect()
    {
        return (this.RoundType == 1);
    }
    public Boolean IsMPRoundEffect()
    {
        return (this.RoundType == 2);
    }
    /// <summary>
    /// Only a WalkValue of exactly 0 returns true; 1 and every other value, including negatives,
    /// return false.
    /// </summary>
    public Boolean IsWalk()
    {
        if (this.WalkValue == 1)
        {
            return false;
        }
        if (this.WalkValue == 0)
        {
            return true;
        }
        return false;
    }
}
