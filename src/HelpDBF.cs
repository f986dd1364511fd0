/*
 * One help-table row: a help name text ID and a story ID, with no extra parsing.
 */
using System;


public class HelpDBF : BaseDBF
{
	/// <summary>
	/// 攻略	#OSString.GUID<攻略名稱(保留不用)>
	/// </summary>
	public int		HelpNameID;
	/// <summary>
	/// 按下問號出現的故事
	/// </summary>
	public int		StoryID;
	

	public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
