/*
 * One guide card: the role it shows, its texts and picture, and up to three stories, each opened
 * by finishing a quest (TriggerCondition) and shown under a title text and picture.
 */
using System;

public class AngelPictureDBF : BaseDBF
{
	public int RoleID;				//角色編號
	public int PictureType;			//0 : 角色 1 : 怪物
	public int PictureName;			//名稱
	public int Nickname;			//稱號
	public int RoleInfo;			//介紹
	public int TexManager;			//卡片圖 TextureManager.DBF 編號

	public int TriggerCondition1;	//開啟故事的任務
	public int StoryID1;			//故事 (0 : 沒有)
	public int TitleInfo1;
	public int TitlePicture1;
	public int TriggerCondition2;
	public int StoryID2;
	public int TitleInfo2;
	public int TitlePicture2;
	public int TriggerCondition3;
	public int StoryID3;
	public int TitleInfo3;
	public int TitlePicture3;
}
