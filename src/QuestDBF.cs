/*
 * One quest-table row: quest type, names, next quest, conditions for getting it, events and zones
 * on getting and finishing it, rewards, and four start and end pairs of zone-opening conditions.
 * Rows are filled only by the converter's deserialization, because ParseJson does nothing.
 */
using System;

/// <summary>
/// 任務表
/// </summary>
public class QuestDBF : BaseDBF
{
	/// <summary>
	/// The members have no explicit values, so they are numbered 0 to 3 in declaration order;
	/// inserting or reordering members changes those numbers.
	/// </summary>
	public enum MissionType
	{
		/// <summary>
		/// 主線劇情任務
		/// </summary>
		TYPE_MAIN_STORY,
		/// <summary>
		/// 換章任務
		/// </summary>
		TYPE_ChangeChapter_STORY,
		/// <summary>
		/// 支線劇情任務
		/// </summary>
		TYPE_SUB_STORY,
		/// <summary>
		/// 週期任務 
		/// </summary>
		TYPE_LOOP,
	}

	/// <summary>
	/// 對應市政廳公告文字
	/// </summary>
	public int DynNoteID;
	/// <summary>
	/// 任務名
	/// </summary>
	public int QuestNameID;
	/// <summary>
	/// 任務類型
	/// </summary>
	public MissionType Type;
	/// <summary>
	/// 下一個任務
	/// </summary>
	public int NextQuest;
	/// <summary>
	/// 取得時的章
	/// </summary>
	public int GetChapter;
	/// <summary>
	/// 開啟阻礙進度
	/// </summary>
	public int GetSchedule;
	/// <summary>
	/// 取得時防止玩家取得的任務
	/// </summary>
	public int GetFinishQuest;
	/// <summary>
	/// 完成幾次任務關卡後取得任務
	/// </summary>
	public int GetFinishQuestTimes;
	/// <summary>
	/// 負責內容的武將
	/// </summary>
	public int GetRole;
	/// <summary>
	/// 取得時會開啟的地區
	/// </summary>
	public int GetZone;
	/// <summary>
	/// 取得任務時執行的任務事件
	/// </summary>
	public string GetEvent;
	/// <summary>
	/// 完成任務時執行的任務事件
	/// </summary>
	public string FinishEvent;
	/// <summary>
	/// 完成任務後會開啟的地區
	/// </summary>
	public int FinishZone;
	/// <summary>
	/// 機械化手冊的設計師提問關卡要求
	/// </summary>
	public int FinishStage;
	/// <summary>
	/// 機械化手冊的獎勵
	/// </summary>
	public int Money;

	/// <summary>
	/// 功績
	/// </summary>
	public int Feat;
	/// <summary>
	/// 圖檔
	/// </summary>
	public int SchedulePicture;

	/// <summary>
	/// 地區可以開啟條件1-1
	/// </summary>
	public int EnableZoneStart1;
	/// <summary>
	/// 地區可以開啟條件1-2
	/// </summary>
	public int EnableZoneEnd1;
	/// <summary>
	/// 地區可以開啟條件2-1
	/// </summary>
	public int EnableZoneStart2;
	/// <summary>
	/// 地區可以開啟條件2-2
	/// </summary>
	public int EnableZoneEnd2;
	/// <summary>
	/// 地區可以開啟條件3-1
	/// </summary>
	public int EnableZoneStart3;
	/// <summary>
	/// 地區可以開啟條件3-2
	/// </summary>
	public int EnableZoneEnd3;
	/// <summary>
	/// 地區可以開啟條件4-1
	/// </summary>
	public int EnableZoneStart4;
	/// <summary>
	/// 地區可以開啟條件4-2
	/// </summary>
	public int EnableZoneEnd4;

	/// <summary>
	/// Empty override: every field is set by the converter alone.
	/// </summary>
	public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
	{
	}
}
