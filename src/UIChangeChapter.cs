/*
 * Shows a chapter's name and number. Initialize sets two base string IDs, and SetChapterString
 * adds the chapter index to each, so index 2 reads strings 532 and 5509.
 */
using UnityEngine;

public class UIChangeChapter : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIChangeChapter";

	/// <summary>
	/// Label
	/// </summary>
	public UILabel LabelChapterName;
	public UILabel LabelChapterNo;

	private int ChapterNameID;
	private int ChapterNoID;

	#region 建構子
	private UIChangeChapter() : base(GUI_SMARTOBJECT_NAME)
	{
		
	}
	
	public override void Initialize()
	{
		base.Initialize();

		ChapterNameID = 530;
		ChapterNoID = 5507;
	}

	/// <summary>
	/// Before Initialize runs, both IDs are 0, so the index alone would be used as the string ID.
	/// </summary>
	public void SetChapterString(int index)
	{
		LabelChapterName.text = GameDataDB.GetString(ChapterNameID + index);
		LabelChapterNo.text = GameDataDB.GetString(ChapterNoID + index);
	}

	#endregion
}
