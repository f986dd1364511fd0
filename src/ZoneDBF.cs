/*
 * Holds one zone row: name, stage group, icon, and the chapter and part it falls under; ParseJson
 * adds nothing.
 */
using System;

public class ZoneDBF:BaseDBF
{    
	public int ZoneName;				//區域名稱
	public int Stage;					//關卡群
	public string ZoneIcon;			//縮圖圖示
	public int StageChapter;			//章節(0透過開關來區分也ok)
	public int StageChapterPart;		//部份(0透過開關來區分也ok)
		
    public override void ParseJson(String JsonString, IConverter Converter, I_BaseDBF Record)
    {        
    }
}
