/*
 * Lets the player pick one of four interface languages and, after confirmation, reloads the game
 * data in that language. Every button on the UILanguage GUI funnels into one OnClick, which
 * dispatches by comparing the clicked GameObject; suspend and resume remove and re-add those
 * handlers. A confirmed choice sets the language, records it as last used, releases all loaded
 * resources and reruns DBF loading. end saves the settings before deleting the GUI.
 */
using UnityEngine;
using System.Collections;
using UnityDebugger;

public class LanguageState : EOA4ScenesState
{
    private UILanguage m_uiLanguage;

    public LanguageState(string name, string sceneName, GameFramework.GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        Debugger.Log("LanguageState begin");

        base.begin();

        m_uiLanguage = gameApplication.guiManager.AddGUI<UILanguage>(typeof(UILanguage).Name);
        gameApplication.guiManager.Initialize();
        m_uiLanguage.Show();

        AddCallBack();
    }

    public override void end()
    {
        // Settings are saved every time this state ends, without checking whether anything
        // changed.
        gameApplication.SaveSettings(false);
        m_uiLanguage = null;
        gameApplication.guiManager.DeleteGUI(typeof(UILanguage).Name);
        base.end();
        Debugger.Log("LanguageState End");
    }

    public override void suspend()
    {
        RemoveCallBack();
        base.suspend();
        Debugger.Log("LanguageState suspend");
    }

    public override void resume()
    {
        AddCallBack();
        base.resume();
        Debugger.Log("LanguageState resume");
    }

    public override void update()
    {
        base.update();
    }

    void AddCallBack()
    {
        UIEventListener.Get(m_uiLanguage.buttonBig5.gameObject).onClick += OnClick;
        UIEventListener.Get(m_uiLanguage.buttonGBK.gameObject).onClick += OnClick;
        UIEventListener.Get(m_uiLanguage.buttonJapan.gameObject).onClick += OnClick;
        UIEventListener.Get(m_uiLanguage.buttonEnglish.gameObject).onClick += OnClick;
        UIEventListener.Get(m_uiLanguage.ButtonClose.gameObject).onClick += OnClick;
    }

    void RemoveCallBack()
    {
        UIEventListener.Get(m_uiLanguage.buttonBig5.gameObject).onClick -= OnClick;
        UIEventListener.Get(m_uiLanguage.buttonGBK.gameObject).onClick -= OnClick;
        UIEventListener.Get(m_uiLanguage.buttonJapan.gameObject).onClick -= OnClick;
        UIEventListener.Get(m_uiLanguage.buttonEnglish.gameObject).onClick -= OnClick;
        UIEventListener.Get(m_uiLanguage.ButtonClose.gameObject).onClick -= OnClick;
    }

    private void OnClick(GameObject go)
    {
        // Dispatch is by object identity, so a GameObject that matches none of the five buttons is
        // ignored.
        if (m_uiLanguage.buttonBig5.gameObject == go)
        {
            CheckChangeLocalization(ENUM_LanguageType.TraditionalChinese);
        }
        else if (m_uiLanguage.buttonGBK.gameObject == go)
        {
            CheckChangeLocalization(ENUM_LanguageType.SimplifiedChinese);
        }
        else if (m_uiLanguage.buttonEnglish.gameObject == go)
        {
            CheckChangeLocalization(ENUM_LanguageType.English);
        }
        else if (m_uiLanguage.buttonJapan.gameObject == go)
        {
            CheckChangeLocalization(ENUM_LanguageType.Japanese);
        }
        else if (m_uiLanguage.ButtonClose.gameObject == go)
        {
            OnButtonClose();
        }
    }

    private void CheckChangeLocalization(ENUM_LanguageType language)
    {
        // The chosen language travels as an int payload through the OK/Cancel box; only OK starts
        // the switch, and Cancel has no handler.
        gameApplication.PushOkCancelBox_Int(1409,
                                        StartCoroutineChangeLocalization,
                                        null,
                                        (int)language);
    }

    private void StartCoroutineChangeLocalization(int language)
    {
        gameApplication.StartCoroutine(ChangeLocalization(language));
    }

    private IEnumerator ChangeLocalization(int language)
    {
        // The new language is set first, and m_NowLanguageType is then copied into the stored
        // last-used setting.
        gameApplication.SetLanguage((ENUM_LanguageType)language);
        gameApplication.m_NormalSettingSystem.GetNormalSetting().m_LastUseLanguage = gameApplication.m_NowLanguageType;

        // release all
        ResourceManager.Instance.ReleaseAll();

        // The reload starts only after ReleaseAll, and this coroutine waits until the switch
        // coroutine completes.
        yield return gameApplication.StartCoroutine(gameApplication.SwitchToLoadingDBF());
    }

    private void OnButtonClose()
    {
        // Closing pops the state only while isPlaying is true; otherwise the click is ignored.
        if (isPlaying)
        {
            PopState();
        }
    }
}
