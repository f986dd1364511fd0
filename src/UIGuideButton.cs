/*
 * Switches the guide's navigation between its list view and a selected card's detail tabs.
 * PanelMain and PanelCardInfo act as two exclusive pages: each Show method turns one on and the
 * other off, except the monster-info mode, which hides both. Within a page, the button for the
 * current view is disabled and the others are enabled, so the disabled button marks the active
 * tab. Initialize only fills the captions; no view is chosen until a Show method is called.
 */
using EOA4Lib;
using UnityEngine;

public class UIGuideButton : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideButton";
    private UIGuideButton() : base(GUI_SMARTOBJECT_NAME) { }
    public UIPanel PanelMain;
    public UIButton ButtonRole;
    public UIButton ButtonMonster;
    public UIPanel PanelCardInfo;
    public UIButton ButtonInfo1;
    public UIButton ButtonInfo2;
    public UIButton ButtonVoice;
    public UIButton ButtonStory;
    public UILabel LabelRole;
    public UILabel LabelMonster;
    public UILabel LabelInfo1;
    public UILabel LabelInfo2;
    public UILabel LabelVoice;
    public UILabel LabelStory;
    public UISprite SpriteStoryBG;

    public override void Initialize()
    {
        base.Initialize();

        LabelInfo1.text = GameDataDB.GetString(5516);
        LabelInfo2.text = GameDataDB.GetString(5517);
        LabelVoice.text = GameDataDB.GetString(6046);
        LabelStory.text = GameDataDB.GetString(5518);
        LabelRole.text = GameDataDB.GetString(5519);
        LabelMonster.text = GameDataDB.GetString(5520);
        LabelTitle.text = GameDataDB.GetString(5521); 
    }
    /// <summary>
    /// Role list: the role tab is disabled as the current one, which leaves the monster tab
    /// clickable for switching.
    /// </summary>
    public void ShowMainRoleGuide()
    {
        PanelMain.gameObject.SetActive(true);
        PanelCardInfo.gameObject.SetActive(false);
        ButtonRole.isEnabled = false;
        ButtonMonster.isEnabled = true;
    }
    public void ShowMainMonsterGuide()
    {
        PanelMain.gameObject.SetActive(true);
        PanelCardInfo.gameObject.SetActive(false);
        ButtonRole.isEnabled = true;
        ButtonMonster.isEnabled = false;
    }
    /// <summary>
    /// The three detail modes differ only in which tab button is disabled; the voice button stays
    /// enabled in all of them.
    /// </summary>
    public void ShowCardInfo1Mode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(true);
        ButtonInfo1.isEnabled = false;
        ButtonInfo2.isEnabled = true;
        ButtonVoice.isEnabled = true;
        ButtonStory.isEnabled = true;
    }
    public void ShowCardInfo2Mode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(true);
        ButtonInfo1.isEnabled = true;
        ButtonInfo2.isEnabled = false;
        ButtonVoice.isEnabled = true;
        ButtonStory.isEnabled = true;
    }
    public void ShowStoryMode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(true);
        ButtonInfo1.isEnabled = true;
        ButtonInfo2.isEnabled = true;
        ButtonVoice.isEnabled = true;
        ButtonStory.isEnabled = false;
    }
    /// <summary>
    /// Hides both pages and leaves every button's enabled state as it was.
    /// </summary>
    public void ShowMonsterInfoMode()
    {
        PanelMain.gameObject.SetActive(false);
        PanelCardInfo.gameObject.SetActive(false);
    }
}
