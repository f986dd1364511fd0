/*
 * One movie-table row linking a movie name to subtitle group and music IDs, with no extra parsing.
 */
using System;

public class MovieDBF : BaseDBF
{
	/// <summary>
	/// 電影名稱
	/// </summary>
	public string MovieName;
	/// <summary>
	/// 字幕ID
	/// </summary>
	public int SubtitleGroupID;
	/// <summary>
	/// 歌曲ID
	/// </summary>
	public int MusicID;

	public int GetGUID()
	{
		return GUID;
	}

	public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
