/*
 * Sets up the title menu. Initialize fills each assigned label from the string table and shows the
 * current language name, logo, version and retail info. It shows the health notice only for
 * Simplified Chinese. CheckBuyItemDisplay shows the purchase widgets only while EOA4Application
 * reports no purchase. GetLastSaveFile builds the path of the slot given by the save system and
 * returns it only if that file exists.
 */
using UnityEngine;
using System.IO;
using System;

// 遊戲流程 進入畫面
internal class UIMain : NGUIChildGUI {

    #region Resource ID
    /// <summary>
    /// String-table IDs for the menu labels and the health notice.
    /// </summary>
    private const int StaffstringID = 2001;
    private const int NewGamestringID = 2002;
    private const int LoadGamestringID = 2003;
    private const int OptionstringID = 2004;
    private const int QuitGamestringID = 2005;
    private const int HealthAdvicestringID = 2023;
    #endregion

    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UIMain";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UIButton buttonStaff;
    public UIButton buttonNewGame;
    public UIButton buttonLoadGame;
    public UIButton buttonOption;
    public UIButton buttonQuitGame;
    public UIButton buttonLocalization;
    public UIButton buttonPurchase;

    public UILabel labelStaff;
    public UILabel labelNewGame;
    public UILabel labelLoadGame;
    public UILabel labelOption;
    public UILabel labelQuitGame;
    public UILabel labelLocalization;
    public UILabel labelPurchase;

    public UITexture textureLogo;
    public UILabel labelHealthAdvice;
    public UILabel labelVersion;
    public UILabel labelRetailInfo;

    public UIWidget PurchaseContainer;
    public UIButton btnConsume;
    public UIButton btnlist;

    #region SmartObject
    private UIMain()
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

        // Each label is optional and is skipped when not assigned in the inspector.
        if (null != labelStaff)
        {
            labelStaff.text = GameDataDB.GetString(StaffstringID);
        }

        if (null != labelNewGame)
        {
            labelNewGame.text = GameDataDB.GetString(NewGamestringID);
        }

        if (null != labelLoadGame)
        {
            labelLoadGame.text = GameDataDB.GetString(LoadGamestringID);
        }

        if (null != labelOption)
        {
            labelOption.text = GameDataDB.GetString(OptionstringID);
        }

        if (null != labelQuitGame)
        {
            labelQuitGame.text = GameDataDB.GetString(QuitGamestringID);
        }

        if (null != labelVersion)
        {
            // The string for ID 2034 is used as a format with GameDefine.GAME_UPDATE_VERSION as
            // its argument.
            labelVersion.text = string.Format(GameDataDB.GetString(2034), GameDefine.GAME_UPDATE_VERSION);
        }

        // A language outside the four cases leaves labelLocalization unchanged.
        switch (EOA4Application.instance.m_NowLanguageType)
        {
            case ENUM_LanguageType.TraditionalChinese:

                labelLocalization.text = GameDataDB.GetString(1401);

                break;
            case ENUM_LanguageType.SimplifiedChinese:

                labelLocalization.text = GameDataDB.GetString(1402);
                
                break;
            case ENUM_LanguageType.English:

                labelLocalization.text = GameDataDB.GetString(1403);

                break;
            case ENUM_LanguageType.Japanese:
                
                labelLocalization.text = GameDataDB.GetString(1404);
                break;
        }

        Utility.ChangeTexture(textureLogo, "LOGO", string.Empty);

        if (null != labelHealthAdvice)
        {
            // Only Simplified Chinese shows the health notice; every other language clears the
            // label.
            if (EOA4Application.instance.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
            {
                labelHealthAdvice.text = GameDataDB.GetString(HealthAdvicestringID);
            }
            else
            {
                labelHealthAdvice.text = string.Empty;
            }
        }

        if( null != labelRetailInfo )
        {
            labelRetailInfo.text = EOA4Application.instance.m_RetailInfo;
        }

        //購買訊息
        if(null != labelPurchase )
        {
            labelPurchase.text = GameDataDB.GetString(6010);
        }
    }

	/// <summary>
	/// 購買藥水按鈕顯示
	/// </summary>
	public void CheckBuyItemDisplay()
    {
        // Everything is hidden first, so the widgets end up shown only when GetPurchasedState
        // returns false.
        PurchaseContainer.gameObject.SetActive(false);
        btnConsume.gameObject.SetActive(false);
        btnlist.gameObject.SetActive(false);

        if( EOA4Application.instance.GetPurchasedState() == false )
        {
            PurchaseContainer.gameObject.SetActive(true);
            btnConsume.gameObject.SetActive(true);
            btnlist.gameObject.SetActive(true);
        }
    }

    /// <summary>
	/// 是否有最後存檔
	/// </summary>
    public string GetLastSaveFile()
    {
        int iSlot = EOA4Application.instance.m_SaveloadSystem.GetSaveNewSlot();

        // The slot is padded to at least two digits, so slot 3 gives S03.SAV and slot 12 gives
        // S12.SAV, appended to m_GameSavePath.
        string fileName = EOA4Application.instance.m_SaveloadSystem.m_GameSavePath + String.Format("S{0:00}", iSlot) + ".SAV";
        // Returns null instead of a path when that slot's file does not exist.
        if (!File.Exists(fileName))
        {
            return null;
        }

        return fileName;
    }
    #endregion
}
