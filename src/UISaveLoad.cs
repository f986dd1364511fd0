/*
 * Fills the save/load screen's continue button from the autosave file. Initialize records the
 * first file button's x position and loads chapter and chapter-part names from the string table.
 * UpdateAutoInfo then reads the autosave header, builds the continue button's chapter text from
 * those names, and enables the button only when the file exists, its header loads and state is
 * true.
 */
using System.IO;
using UnityEngine;

class UISaveLoad : NGUIChildGUI {
  private const string GUI_SMARTOBJECT_NAME = "UISaveLoad";

  private UISaveLoad() : base(GUI_SMARTOBJECT_NAME) { }

  public UILabel LabelListTitle;
  public SaveLoadButtonInfo[] ButtonsList = null;
  public UIWrapContentEX WCEXButtonList;
  public UIButton ButtonUpArrow;
  public UIButton ButtonDownArrow;
  public UIButton ButtonContinue;
  public UILabel LabelButtonContinue;
  public UILabel LabelContinueChapter;
  public UILabel LabelInfoTitle;
  public UISprite SpriteFilePic;
  public UILabel LabelQuestName;
  public UILabel LabelChapter;
  public UILabel LabelSaveTimeTitle;
  public UILabel LabelSaveTimeValue;
  public UILabel LabelLocationTitle;
  public UILabel LabelLocationValue;
  public UILabel LabelPlayTimeTitle;
  public UILabel LabelPlayTimeValue;
  public UIButton ButtonSave;
  public UILabel LabelButtonSave;
  [HideInInspector]
  public float fBtnOrgX;
  public UILabel LabelPage;

  public float effectDuration = 0.2f;
  public Vector3 effectMove = new Vector3(-30, 0, 0);

  [HideInInspector]
  public string[] strChapter = new string[GameDefine.MAX_CHAPTER];
  [HideInInspector]
  public string[] strChapterPart = new string[GameDefine.MAX_CHAPTERPART];
  
  public override void Initialize() {
    base.Initialize();
    fBtnOrgX = ButtonsList[0].FileButton.transform.localPosition.x;
    for (int i = 0; i < GameDefine.MAX_CHAPTER; i++)
    {
        // Chapter names come from consecutive string ids starting at 6201, and part names from ids
        // starting at 6221.
        strChapter[i] = GameDataDB.GetString(6201 + i);
    }
    for (int j = 0; j < GameDefine.MAX_CHAPTERPART; j++)
    {
        strChapterPart[j] = GameDataDB.GetString(6221 + j);
    }
  }

  public void UpdateAutoInfo(bool state)
  {
      // The labels and the button are reset first, so an early return leaves the button disabled
      // with no chapter text.
      LabelButtonContinue.text = string.Empty;
      LabelContinueChapter.text = string.Empty;
      ButtonContinue.isEnabled = false;

      string autoSaveName = EOA4Application.instance.m_SaveloadSystem.GetAutoSaveFileName();

      LabelButtonContinue.text = GameDataDB.GetString(6247);

      if (File.Exists(autoSaveName))
      {
          // 讀取autoSave Header
          SaveHeader header = EOA4Application.instance.m_SaveloadSystem.LoadHeader(autoSaveName);
          if(header == null)
          {
              Debug.LogError("autoSaveName Header error");
              return;
          }

          // Chapter in the header is one-based while the part is zero-based. For example, chapter
          // 2 part 0 joins strChapter[1] and strChapterPart[0].
          LabelContinueChapter.text = strChapter[header.m_Chapter - 1] + strChapterPart[header.m_ChapterPart];

          ButtonContinue.isEnabled = state;
      }
      else
      {
          Debug.Log("autoSave == null");
          // 顯示空白儲存欄位
          ButtonContinue.normalSprite = GameDataDB.GetString(6248);
          ButtonContinue.hoverSprite = GameDataDB.GetString(6249);
          ButtonContinue.pressedSprite = GameDataDB.GetString(6250);
          ButtonContinue.disabledSprite = GameDataDB.GetString(6251);
      }
  }
}
