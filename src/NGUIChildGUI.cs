/*
 * The base of the game's NGUI screens. Initialize names the screen's object after the name given to
 * the constructor. Show activates the screen, shows the common background with it when
 * enableCommonBackground is set, and then, with enableTween, fades it in by ShowAnimation before
 * ShowContent, or calls ShowContent at once; ShowNow shows it without the tween. Hide deactivates it
 * and its background. The dark panel dims what lies under the screen.
 */
using UnityEngine;
using GameFramework;

public class NGUIChildGUI : BaseGUI
{
    private const float TWEEN_DURATION = 0.2f;

    public UIButton ButtonClose;
    public UILabel LabelTitle;
    public UIPanel PanelDark;

    public bool enableTween = true;
    public bool enableCommonBackground = false;

    private string m_GUIName;
    private CommonBackgroundGUI m_CommonBackground;

    protected NGUIChildGUI(string name)
    {
        m_GUIName = name;
    }

    public override void Initialize()
    {
        this.name = m_GUIName;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);

        if (enableCommonBackground)
            ShowCommonBackground();
        else
            HideCommonBackground();

        if (enableTween)
            ShowAnimation(gameObject);
        else
            ShowContent();
    }

    public void ShowNow()
    {
        bool tween = enableTween;
        enableTween = false;
        Show();
        enableTween = tween;
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
        HideCommonBackground();
    }

    public virtual void ShowAnimation(GameObject obj)
    {
        TweenAlpha tween = TweenAlpha.Begin(obj, TWEEN_DURATION, 1f);
        tween.from = 0f;
        tween.SetOnFinished(ShowContent);
    }

    protected virtual void ShowContent()
    {
    }

    public void ShowDarkPanel()
    {
        PanelDark.gameObject.SetActive(true);
    }

    public void HideDarkPanel()
    {
        PanelDark.gameObject.SetActive(false);
    }

    public void DarkPanelChangeDepth(int depth)
    {
        PanelDark.depth = depth;
    }

    private void ShowCommonBackground()
    {
        GUIManager guiManager = GameApplication.instance.guiManager;
        m_CommonBackground = guiManager.AddGUI<CommonBackgroundGUI>(typeof(CommonBackgroundGUI).Name);
        guiManager.Initialize();
        m_CommonBackground.ShowNow();
    }

    private void HideCommonBackground()
    {
        if (m_CommonBackground != null)
            m_CommonBackground.Hide();

        m_CommonBackground = null;
    }
}
