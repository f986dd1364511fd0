/*
 * Holds one troop row: name and background IDs plus the feat value needed to obtain the troop.
 */
using System;

public class TroopDBF:BaseDBF
{    
	public int DynNoteID;			//取得字串使用
    public int TroopNameID;    		//部隊名稱
	public int NeedFeat;			//部隊獲取所需要的戰功值
	public int BackgroundID; 		//背景
		
    public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
    {        
    }
}
