/*
 * Binds the GUI named UIInAppBillingCheck to its base class and exposes a single panel reference,
 * with no behavior of its own.
 */
using UnityEngine;


public class UIInAppBillingCheck : NGUIChildGUI
{
    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UIInAppBillingCheck";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UIPanel basePanel;

    #region SmartObject
    private UIInAppBillingCheck()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion
    #endregion
}
