/*
 * Binds the GUI named UILogo to its base class; it has no fields or behavior of its own.
 */
using UnityEngine;


// 遊戲抬頭畫面
public class UILogo : NGUIChildGUI
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UILogo";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    #region SmartObject
    private UILogo()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion
    #endregion
}
