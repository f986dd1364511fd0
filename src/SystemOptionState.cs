/*
 * Runs the in-game system option menu as a state: begin adds the option panel and its background,
 * fills the labels and wires each button to a handler, and end removes both panels. Handlers that
 * push another state or an OK/Cancel box first set DontHideSysOptionUI, and suspend reads that
 * flag to decide whether to hide the panel. AddCallBack and RemoveCallBack are paired across
 * begin/end and resume/suspend, so each button has one handler while the state is active. The two
 * confirm callbacks either load the backup save or switch to the main menu through a loading
 * state.
 */
using UnityEngine;
using GameFramework;

public class SystemOptionState : EOA4ScenesState
{
    private UISystemOption SysOption;
    private UISystemBG uiSystemBG;
    /// <summary>
    /// Read only in begin to show or hide the go-to-big-map button, so it must be set before this
    /// state begins.
    /// </summary>
    public bool ShowGotoBigMap = false;
    /// <summary>
    /// Set to true only by the handlers that push a confirmation box, so suspend then leaves the
    /// option panel shown. The settings, save, load and help handlers set it back to false.
    /// </summary>
    private bool DontHideSysOptionUI = false;

    public SystemOptionState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("SystemOptionState begin");

        base.begin();

        // Both panels are created here and deleted by name in end, so the names given to AddGUI
        // and DeleteGUI must match.
        SysOption = gameApplication.guiManager.AddGUI<UISystemOption>(typeof(UISystemOption).Name, 0, true);
        uiSystemBG = gameApplication.guiManager.AddGUI<UISystemBG>(typeof(UISystemBG).Name, 0, true);

        gameApplication.guiManager.Initialize();

        SetUILabel();

        AddCallBack();

        // The help button is clickable only when the help system reports its teach button as open.
        // Its click handler is subscribed either way.
        if (gameApplication.m_HelpSystem.IsOpenTeachButton())
        {
            SysOption.buttonHelp.isEnabled = true;
        }
        else
        {
            SysOption.buttonHelp.isEnabled = false;
        }

        SysOption.Show();

        SysOption.buttonSysGotoBigMap.gameObject.SetActive(ShowGotoBigMap);
        // Asks the button grid to lay out again, because the go-to-big-map button may have just
        // been deactivated.
        SysOption.buttonGrid.repositionNow = true;

        uiSystemBG.Show();
    }

    public override void end()
    {
        RemoveCallBack();

        gameApplication.guiManager.DeleteGUI(typeof(UISystemOption).Name);
        gameApplication.guiManager.DeleteGUI(typeof(UISystemBG).Name);

        Debug.Log("SystemOptionState End");
    }

    /// <summary>
    /// Removes the handlers so panel clicks do nothing while this state is suspended, and turns the
    /// background on. resume undoes both steps.
    /// </summary>
    public override void suspend()
    {
        if (!DontHideSysOptionUI)
        {
            SysOption.Hide();
        }
        
        RemoveCallBack();

        uiSystemBG.SetBGenable(true);
    }

    public override void resume()
    {
        // ShowNow brings the panel back whether or not suspend hid it.
        SysOption.ShowNow();
        // This pairs with the removal in suspend. Subscribing a second time without removing would
        // run each handler twice per click.
        AddCallBack();

        uiSystemBG.SetBGenable(false);
    }

    public override void update()
    {
        base.update();
    }

    #region CallBack
    public void OnClickSysSetting(GameObject go)
    {
        Debug.Log("OnClickSysSetting ");

        SystemSettingState systemSettingState = gameApplication.GetGameStateByName("SysSettingState") as SystemSettingState;

        DontHideSysOptionUI = false;

        gameApplication.PushState("SysSettingState");
    }

    private void OnClickSysSave(GameObject go)
    {
        Debug.Log("OnClickSysSave ");

        DontHideSysOptionUI = false;

        gameApplication.PushSaveState();

    }

    private void OnClickSysLoad(GameObject go)
    {
        Debug.Log("OnClickSysLoad ");

        DontHideSysOptionUI = false;

        gameApplication.PushLoadState();
    }

    private void OnClickSysBackToMenu(GameObject go)
    {
        Debug.Log("OnClickSysBackToMenu ");

        // Set before pushing the box so that suspend keeps the option panel shown while the box is
        // up.
        DontHideSysOptionUI = true;

        // ConfirmSysBackToMenu runs only through the box's callback. The cancel callback is null.
        gameApplication.PushOkCancelBox(2025, new OKCancelBoxState.OKCancelCallBack(ConfirmSysBackToMenu), null);
        
    }

    private void OnClickSysGotoBigMap(GameObject go)
    {
        Debug.Log("OnClickSysGotoBigMap ");

        DontHideSysOptionUI = true;

        gameApplication.PushOkCancelBox(2024, new OKCancelBoxState.OKCancelCallBack(ConfirmSysGotoBigMap), null);
    }

    private void OnClickSysHelp(GameObject go)
    {
        Debug.Log("OnClickSysHelp ");

        DontHideSysOptionUI = false;

        gameApplication.PushState("HelpState");
    }

    private void OnClickSysLeaveGame(GameObject go)
    {
        Debug.Log("OnClickSysLeaveGame ");

        // Quits directly, without touching DontHideSysOptionUI or pushing any state.
        Application.Quit();
    }

    private void OnClickSysReturn(GameObject go)
    {
        Debug.Log("OnClickSysReturn ");

        gameApplication.PopState();
    }

    /// <summary>
    /// Handles the panel's own close event rather than a button listener. It pops only while
    /// isPlaying is true and otherwise does nothing.
    /// </summary>
    private void OnClickRightClose()
    {
        Debug.Log("OnClickSysReturn ");
        if (isPlaying)
        {
            gameApplication.PopState();
        }
    }
    #endregion

    /// <summary>
    /// Fills every label with text looked up by numeric id in GameDataDB. Ids 6000 and 6001 are
    /// also used for the settings screen's title labels.
    /// </summary>
    private void SetUILabel()
    {
        SysOption.LabelTitle.text = GameDataDB.GetString(6000);
        SysOption.LabelSysSetting.text = GameDataDB.GetString(6001);
        SysOption.LabelSysSave.text = GameDataDB.GetString(6002);
        SysOption.LabelSysLoad.text = GameDataDB.GetString(6003);
        SysOption.LabelHelp.text = GameDataDB.GetString(5997);
        SysOption.LabelSysBackToMenu.text = GameDataDB.GetString(6004);
        SysOption.LabelSysLeaveGame.text = GameDataDB.GetString(6005);
        SysOption.LabelSysReturn.text = GameDataDB.GetString(6006);
        SysOption.LabelSysGotoBigMap.text = GameDataDB.GetString(6007);
    }

    /// <summary>
    /// Each += here has a matching -= in RemoveCallBack. A button added to one list but not the
    /// other would keep or lose its handler across suspend and resume.
    /// </summary>
    private void AddCallBack()
    {
        UIEventListener.Get(SysOption.buttonSysSetting.gameObject).onClick += OnClickSysSetting;
        UIEventListener.Get(SysOption.buttonSysSave.gameObject).onClick += OnClickSysSave;
        UIEventListener.Get(SysOption.buttonSysLoad.gameObject).onClick += OnClickSysLoad;
        UIEventListener.Get(SysOption.buttonHelp.gameObject).onClick += OnClickSysHelp;
        UIEventListener.Get(SysOption.buttonSysBackToMenu.gameObject).onClick += OnClickSysBackToMenu;
        UIEventListener.Get(SysOption.buttonSysLeaveGame.gameObject).onClick += OnClickSysLeaveGame;
        UIEventListener.Get(SysOption.ButtonClose.gameObject).onClick += OnClickSysReturn;
        UIEventListener.Get(SysOption.buttonSysGotoBigMap.gameObject).onClick += OnClickSysGotoBigMap;

        SysOption.onCloseButtonClick += OnClickRightClose;
    }

    private void RemoveCallBack()
    {
        UIEventListener.Get(SysOption.buttonSysSetting.gameObject).onClick -= OnClickSysSetting;
        UIEventListener.Get(SysOption.buttonSysSave.gameObject).onClick -= OnClickSysSave;
        UIEventListener.Get(SysOption.buttonSysLoad.gameObject).onClick -= OnClickSysLoad;
        UIEventListener.Get(SysOption.buttonHelp.gameObject).onClick -= OnClickSysHelp;
        UIEventListener.Get(SysOption.buttonSysBackToMenu.gameObject).onClick -= OnClickSysBackToMenu;
        UIEventListener.Get(SysOption.buttonSysLeaveGame.gameObject).onClick -= OnClickSysLeaveGame;
        UIEventListener.Get(SysOption.ButtonClose.gameObject).onClick -= OnClickSysReturn;
        UIEventListener.Get(SysOption.buttonSysGotoBigMap.gameObject).onClick -= OnClickSysGotoBigMap;

        SysOption.onCloseButtonClick -= OnClickRightClose;
    }

    // Popup callbacks//////////////////////////////////////////////////////
    private void ConfirmSysGotoBigMap()
    {
        // An interstitial ad request is triggered only when GetPurchasedState returns false. The
        // load that follows happens in both cases.
        if(!gameApplication.GetPurchasedState())
        {
            AdInterstitial.ins.SwitchInterstitialRequestbyEventTrigger();
        }

        // Loads the file named by GetBackupSaveFileName, not a slot chosen by the player.
        gameApplication.m_SaveloadSystem.Load(gameApplication.m_SaveloadSystem.GetBackupSaveFileName());
    }

    private void ConfirmSysBackToMenu()
    {
        // Switches to GameMenuState through changeStateByLoading instead of popping back through
        // the state stack.
        gameApplication.changeStateByLoading("GameMenuState");
    }
}
