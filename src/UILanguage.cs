/*
 * Fills the language menu's text. Initialize titles the window with a string chosen by the current
 * language and labels the four language buttons from fixed string IDs. It also gives all four
 * buttons the same normal and highlight sprites from Atlas_Main01. No click handling happens here.
 */
using UnityEngine;


// 顯示 語言選單
internal class UILanguage : NGUIChildGUI 
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UILanguage";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UIPanel panelBase;
    public UIButton buttonBig5;
    public UIButton buttonGBK;
    public UIButton buttonJapan;
    public UIButton buttonEnglish;

    public UILabel labelBig5;
    public UILabel labelGBK;
    public UILabel labelJapan;
    public UILabel labelEnglish;

    #region SmartObject
    private UILanguage()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion

    /// <summary>
    /// 覆寫Initialize()
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // LabelTitle is inherited from the base class; a language outside the four cases leaves it
        // unchanged.
        switch (EOA4Application.instance.m_NowLanguageType)
        {
            case ENUM_LanguageType.TraditionalChinese:

                LabelTitle.text = GameDataDB.GetString(1401);

                break;
            case ENUM_LanguageType.SimplifiedChinese:

                LabelTitle.text = GameDataDB.GetString(1402);

                break;
            case ENUM_LanguageType.English:

                LabelTitle.text = GameDataDB.GetString(1403);
                
                break;
            case ENUM_LanguageType.Japanese:

                LabelTitle.text = GameDataDB.GetString(1404);
                break;
        }

        // The button labels use the same IDs whatever the current language is.
        labelBig5.text = GameDataDB.GetString(1405);
        labelGBK.text = GameDataDB.GetString(1406);
        labelEnglish.text = GameDataDB.GetString(1407);
        labelJapan.text = GameDataDB.GetString(1408);

        // All four buttons get identical sprites, so no button marks the current language.
        Utility.ChangeButtonSprite(buttonBig5, "Button1_N", "Button1_H", string.Empty, string.Empty, "Atlas_Main01");
        Utility.ChangeButtonSprite(buttonGBK, "Button1_N", "Button1_H", string.Empty, string.Empty, "Atlas_Main01");
        Utility.ChangeButtonSprite(buttonEnglish, "Button1_N", "Button1_H", string.Empty, string.Empty, "Atlas_Main01");
        Utility.ChangeButtonSprite(buttonJapan, "Button1_N", "Button1_H", string.Empty, string.Empty, "Atlas_Main01");

    }
    #endregion
}
