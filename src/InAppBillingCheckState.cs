/*
 * Gates play behind a one-time purchase check, then moves on to the big map or back to the
 * previous menu depending on ConnectBy. begin skips the check for early chapters, and otherwise
 * accepts a stored MD5 of the device id as proof of purchase. Failing that, ConnectProcess finds
 * or creates a persistent IAB object, waits for it to initialise and for the inventory to arrive,
 * then either saves the proof and continues or hands off to BuyProcess. Purchase results arrive
 * through IAB's SuccessEvent and FailEvent, which end unhooks before disabling the component.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class InAppBillingCheckState : EOA4ScenesState
{
    public enum Enum_IABType
    {
        BigMap = 0,
        MainMenu = 1
    }

    private UIInAppBillingCheck ui_inappbillingcheck;
    private UIAILoading ui_AILoading;
    public Enum_IABType ConnectBy;
    private IAB IABControl;
    private bool bPurchased;
    private int iBuyCount;
    /// <summary>
    /// Stays true when a loading GUI already existed, so end deletes the loading GUI only when this
    /// state created it.
    /// </summary>
    bool bAlreadyHave = true;

    public InAppBillingCheckState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
        
    }

    public override void begin()
    {
        UnityEngine.Debug.Log("InAppBillingCheckState begin");
        base.begin();
        
        ui_inappbillingcheck = gameApplication.guiManager.AddGUI<UIInAppBillingCheck>(typeof(UIInAppBillingCheck).Name);

        ui_AILoading = gameApplication.guiManager.GetGUI(UIAILoading.GetUIName()) as UIAILoading;
        if (null == ui_AILoading)
        {
            bAlreadyHave = false;
            ui_AILoading = gameApplication.guiManager.AddGUI<UIAILoading>(typeof(UIAILoading).Name);
        }

        // A big-map entry into chapter 1 parts below 3 bypasses the check; for example, chapter 1
        // part 2 goes straight to BigMapState.
        if (Enum_IABType.BigMap == ConnectBy
            && 1 == gameApplication.m_GameDataSystem.Chapter
            && 3 > gameApplication.m_GameDataSystem.ChapterPart)
        {
            ContinueGame();
            return;
        }

        // Places the loading overlay one panel depth above this state's GUI, so the spinner draws
        // over it.
        ui_AILoading.gameObject.GetComponent<UIPanel>().depth = ui_inappbillingcheck.basePanel.depth + 1;
        ui_inappbillingcheck.Show();
        ui_inappbillingcheck.gameObject.SetActive(true);

        string sProductInfoFile = ResourceLocPath.GetProductInftoFilePath();
        if (!System.IO.File.Exists(sProductInfoFile))
        {
            gameApplication.StartCoroutine(ConnectProcess());
        }
        else
        {
            string sGetMD5FromINI = null;
            using (StreamReader sr = new StreamReader(sProductInfoFile))
            {
                // Only the first line is compared; it must equal the lowercase hex MD5 of this
                // device's unique identifier, as SaveProductInfoINI writes it.
                sGetMD5FromINI = sr.ReadLine(); 
            }

            string myMd5 = SystemInfo.deviceUniqueIdentifier;
            myMd5 = Md5Sum(myMd5);

            if (sGetMD5FromINI == myMd5)
            {
                ContinueGame();
            }
            else
            {
                gameApplication.StartCoroutine(ConnectProcess());
            }
        }
    }

    private IEnumerator ConnectProcess()
    {
        // The IAB host is looked up by name and kept across scene loads, so a later visit reuses
        // the same component instead of creating a second one.
        GameObject gb = GameObject.Find("IABObject");

        if (null == gb)
        {
            gb = new GameObject("IABObject");
            IABControl = gb.AddComponent<IAB>();
            IABControl.enabled = true;
            UnityEngine.Object.DontDestroyOnLoad(gb);
            UnityEngine.Debug.Log("new one");
        }
        else
        {
            IABControl = gb.GetComponent<IAB>();
            IABControl.enabled = true;
            UnityEngine.Debug.Log("already have");
        }

        float waitTime = 0;
        // waitTime adds up per-frame deltaTime, so the limit is about 30 seconds of scaled game
        // time; the loading overlay is shown again on every waiting frame.
        while (IABControl.GetInitState() == false && waitTime < 30)
        {
            ui_AILoading.Show();

            waitTime += Time.deltaTime;
            yield return null;
        }

        if (waitTime >= 30)
        {
            // On timeout the player gets an OK box whose callback returns to GameMenuState through
            // a loading screen.
            gameApplication.PushOkBoxWithEvent(GameDataDB.GetString(2035), NetErrorProcess);
            yield break;
        }

        ui_AILoading.Hide();

        yield return new WaitForSeconds(1.0f);
        
        // The inventory is queried only after initialisation succeeds and a one-second pause; the
        // second wait uses the same 30-second limit and error path.
        IABControl.IABqueryInventory();
        waitTime = 0;
        while (IABControl.DetectInventoryContent() == false && waitTime < 30)
        {
            ui_AILoading.Show();

            waitTime += Time.deltaTime;
            yield return null;
        }

        if (waitTime >= 30)
        {
            gameApplication.PushOkBoxWithEvent(GameDataDB.GetString(2036), NetErrorProcess);
            yield break;
        }

        ui_AILoading.Hide();
        
        // An existing purchase writes the device proof file first, so the next begin can skip the
        // store connection.
        if (IABControl.IABHasPurchase())
        {
            SaveProductInfoINI();
            ContinueGame();
        }
        else
        {
            BuyProcess();
            UnityEngine.Debug.Log("BuyProcess");
        }
    }

    void NetErrorProcess()
    {
        gameApplication.changeStateByLoading("GameMenuState");
    }

    /// <summary>
    /// Overwrites the product info file with the MD5 of the device id; begin later reads this value
    /// back as the file's first line.
    /// </summary>
    void SaveProductInfoINI()
    {
        string myMd5 = SystemInfo.deviceUniqueIdentifier;
        myMd5 = Md5Sum(myMd5);

        string pFile = ResourceLocPath.GetProductInftoFilePath();
        using (StreamWriter sw = new StreamWriter(pFile, false, System.Text.Encoding.UTF8))
        {
            sw.WriteLine(myMd5);
            sw.Close();
        }
    }

    public override void end()
    {
        gameApplication.guiManager.DeleteGUI(typeof(UIInAppBillingCheck).Name);

        if (!bAlreadyHave)
        {
            gameApplication.guiManager.DeleteGUI(typeof(UIAILoading).Name);
        }

        if (null != IABControl)
        {
            // Removing the handlers BuyProcess added means purchase events raised after this state
            // ends no longer call its methods.
            IABControl.SuccessEvent -= SaveProductInfoINI;
            IABControl.SuccessEvent -= ContinueGame;
            IABControl.FailEvent -= PurchaseFailProcess;
            IABControl.enabled = false;
            IABControl = null;
        }

        UnityEngine.Debug.Log("InAppBillingCheckState End");
        base.end();
    }

    public override void suspend()
    {
        UnityEngine.Debug.Log("inapp suspend");
        base.suspend();
    }

    public override void resume()
    {
        UnityEngine.Debug.Log("inapp resume");
        base.resume();
    }

    public override void update()
    {
        base.update();
    }

    private void PurchaseFailProcess()
    {
        // A failed purchase offers a retry, which calls PurchaseProcess again, or a cancel that
        // leaves through ConfirmSysBackToMenu.
        EOA4Application.instance.PushOkCancelBox(6012,
                                            PurchaseProcess,
                                            ConfirmSysBackToMenu);
    }

    private void BuyProcess()
    {
        // Multicast handlers run in subscription order, so on success the proof file is saved
        // before ContinueGame changes state.
        IABControl.SuccessEvent += SaveProductInfoINI;
        IABControl.SuccessEvent += ContinueGame;
        IABControl.FailEvent += PurchaseFailProcess;

        switch (ConnectBy)
        {
            case Enum_IABType.BigMap:
                if (IABControl.IABHasPurchase())
                {
                    ContinueGame();
                }
                else if (gameApplication.m_GameDataSystem.Chapter >= 1)
                {
                    if (gameApplication.m_GameDataSystem.Chapter == 1
                        && gameApplication.m_GameDataSystem.ChapterPart < 3)
                    {
                        ContinueGame();
                        return;
                    }

                    // Past the early chapter parts the player must confirm before the store
                    // purchase starts; cancelling leaves through ConfirmSysBackToMenu.
                    EOA4Application.instance.PushOkCancelBox(6011,
                                                        PurchaseProcess,
                                                        ConfirmSysBackToMenu);
                }
                break;
            case Enum_IABType.MainMenu:
                // From the main menu the purchase starts without a confirmation box.
                PurchaseProcess();
                break;
        }
    }

    void PurchaseProcess()
    {
        if (IABControl != null)
        {
            IABControl.IABpurchaseProduct();
        }
    }

    void ConfirmSysBackToMenu()
    {
        // BigMap entries fall back to the game menu through a loading screen, while MainMenu
        // entries pop back to the state below.
        switch (ConnectBy)
        {
            case Enum_IABType.BigMap:
                gameApplication.changeStateByLoading("GameMenuState");
                break;
            case Enum_IABType.MainMenu:
                gameApplication.PopState();
                break;
        }
    }

    void ContinueGame()
    {
        // Same split as ConfirmSysBackToMenu, but BigMap entries go on to BigMapState.
        switch (ConnectBy)
        {
            case Enum_IABType.BigMap:
                gameApplication.changeStateByLoading("BigMapState");
                break;
            case Enum_IABType.MainMenu:
                gameApplication.PopState();
                break;
        }
    }

    public string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        // Each of the 16 hash bytes becomes two lowercase hex digits; for example, 0x0A gives "a",
        // padded to "0a", which makes a 32-character result.
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
