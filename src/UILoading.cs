/*
 * Sets up the loading screen: Initialize loads the LOGO texture into logo and sets the caption
 * from the string table, while progressbar is not set here.
 */
using UnityEngine;


// 遊戲畫面 讀取中 畫面
public class UILoading : NGUIChildGUI
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UILoading";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UISlider progressbar;
    public UITexture logo;
    public UILabel lbLoading;

    #region SmartObject
    private UILoading()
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

        Utility.ChangeTexture(logo, "LOGO", string.Empty);
        lbLoading.text = GameDataDB.GetString(2026);
    }
    #endregion
}
