/*
 * One subtitle line of a movie: group ID, text ID, approximate start minute and second, display
 * time, position and text. ParseJson adds nothing beyond the converter's fields.
 */
using System;

public class MovieSubtitleDBF : BaseDBF
{
	/// <summary>
	/// 字幕群組ID
	/// </summary>
	public int GroupID;
	/// <summary>
	/// OS ID
	/// </summary>
	public int OSID;
	/// <summary>
	/// 出現於影片大約在幾分
	/// </summary>
	public int Min;
	/// <summary>
	/// 出現於影片大約在幾秒
	/// </summary>
	public int Sec;
	/// <summary>
	/// 顯示時間
	/// </summary>
	public int DisplayTime;
	/// <summary>
	/// 顯示座標
	/// </summary>
	public int Pos;
	/// <summary>
	/// 顯示內容
	/// </summary>
	public string Subtitle;

	

	public int GetGUID()
	{
		return GUID;
	}

	public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
