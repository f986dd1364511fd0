/*
 * Holds one story event step. It records which event follows, whether the step is dialogue, music
 * or sound, which box and speaker to use, and which characters stand left, middle and right. It
 * also holds background images, audio names and the auto-play setting. The constructor and
 * ParseJson do nothing, so every field is exactly its loaded value.
 */
using System;


namespace StoryDefine
{
	public class StoryDBF : BaseDBF
	{
   		public int StoryNote;
		public int NextEvent;				//下一個劇情
		public int EventType;				//哪一種事件  1 : 對話  2 : 音樂  3 : 音效
		public int DialogueBoxType;			//對話框的種類 1: 劍士(上面) 2: 王女(上面) 3: 家屋(下面)
		public int TalkRole;				//說話的角色  0 : 沒有名稱  1: 家屋 2 : 王女 3 : 劍士
		
		public int ShowBust;				//要顯示哪一種半身像  0: 沒有
		public int LeftRole;				//左邊顯示角色 0 : 沒有 -1:放到左邊2秒後消失
		public int MiddleRole;				//中間顯示角色 0 : 沒有 -1:放到左邊2秒後消失
		public int RightRole;				//右邊顯示角色 0 : 沒有 -1:放到左邊2秒後消失
		
		public string BackGround;			//若不會空白就代表要顯示該動畫貼圖
		public string BackGround2;			//若不會空白就代表要顯示該動畫貼圖
		public int BGShowTime;				//顯示劇情時間
		public string EventMusic;			//音樂名稱
		public string EventSound;			//音效名稱
		public string OS;					//檢查日慢語系
		public string Script;				//對話檔的名稱
		public int AutoPlay;				//自動播放
		public StoryDBF ()
		{
		}
		
		public override void ParseJson (String JsonString, IConverter Converter, I_BaseDBF Record)
		{			
		}
		
	}
}
