/*
 * Runs the settings screen for volumes, fog and gameplay toggles as a state. begin adds the panel,
 * fills the labels, copies the current settings into the sliders and toggles with ResetUI, and
 * attaches handlers after a short delay. Each handler writes its change into the settings object
 * returned by the matching setting system and enables OK. OK saves the settings and reapplies
 * quality and grid lines. Cancel calls LoadSettings, reapplies the settings and pops the state.
 * Default resets a fixed set of fields and refreshes the controls without saving, so OK is still
 * needed after it.
 */
using UnityEngine;
using GameFramework;

public class SystemSettingState : EOA4ScenesState
{
    private UISystemSetting sysSetting;

    private char[] SplitChars = new char[] { 'x', 'X' };

    /// <summary>
    /// These are fetched again from the setting systems at the start of each method that uses them,
    /// instead of relying on an earlier fetch.
    /// </summary>
    private QualitySetting qualitySetting;
    private SoundSetting soundSetting;
    private NormalSetting normalSetting;

    public SystemSettingState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        Debug.Log("SystemSettingState begin");

        base.begin();

        sysSetting = gameApplication.guiManager.AddGUI<UISystemSetting>(typeof(UISystemSetting).Name, 0, true);

        gameApplication.guiManager.Initialize();

        SetUILabel();

        // ResetUI runs before any handler is attached, so its assignments to sliders and toggles
        // happen with nothing subscribed.
        ResetUI();

        sysSetting.ShowNow();

        // Handlers are attached by a coroutine on gameApplication 0.3 seconds plus one frame
        // later. Until then no click or slider change is handled.
        gameApplication.StartCoroutine(I_AddCallBack());
        // OK starts disabled. Only a handler that changes a setting enables it.
        SetButtonOKState(false);
    }

    public override void end()
    {
        RemoveCallBack();
        gameApplication.guiManager.DeleteGUI(typeof(UISystemSetting).Name);

        Debug.Log("SystemSettingState End");
    }

    public override void suspend()
    {
        RemoveCallBack();
    }

    public override void resume()
    {
        // Refreshes the controls from the settings before the handlers come back, for the same
        // reason as in begin.
        ResetUI();
        AddCallBack();
    }

    public override void update()
    {
        base.update();

        // Volume is refreshed on every update while this state runs, not only on OK or Cancel.
        MusicControlSystem.UpdateVolume();
    }

    #region CallBack
    private void OnClickImageButtonCancel(GameObject go)
    {
        // Calls LoadSettings(false), then reapplies quality, grid lines and volume from whatever
        // settings that leaves in place.
        gameApplication.LoadSettings(false);
        gameApplication.m_QualitySettingSystem.UpdateGameQuality2();
        // Grid lines are applied only when a stage grid exists. Here and in OK,
        // ChangeGridLineRenderer receives the inverse of m_bGridLineSwitch.
        if(gameApplication.m_StageSystem.gridManager != null)
        {
            bool show = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bGridLineSwitch;
            gameApplication.m_StageSystem.gridManager.ChangeGridLineRenderer(!show);
        }

        MusicControlSystem.UpdateVolume();

        gameApplication.PopState();
    }

    /// <summary>
    /// Handles the panel's own close event. It acts as Cancel only while isPlaying is true and
    /// passes null, since Cancel never reads its argument.
    /// </summary>
    private void OnClickRightCancel()
    {
        if (isPlaying)
        {
            OnClickImageButtonCancel(null);
        }
    }

    private void OnClickImageButtonOK(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();

        // SetButtonOKState(false) puts the button in the Disabled state, so this early return
        // stops a click on a greyed-out OK from saving.
        if (button.state == UIButtonColor.State.Disabled)
        {
            return;
        }

        // 保存 分辨率 和 质量
        gameApplication.SaveSettings(false);
        gameApplication.m_QualitySettingSystem.UpdateGameQuality2();
        if (gameApplication.m_StageSystem.gridManager != null)
        {
            bool show = gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bGridLineSwitch;
            gameApplication.m_StageSystem.gridManager.ChangeGridLineRenderer(!show);
        }

        // After saving, OK is disabled until the next edit, and the state stays on screen.
        SetButtonOKState(false);
    }

    private void OnClickImageButtonDefault(GameObject go)
    {
        Debug.Log("OnClickImageButtonDefault ");

        qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySet();
        soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();

        // Only eight fields are reset: supporting-skill display, grid lines, story auto-play,
        // never game over, end-round ask, and the three volume rates set to 50. Fog and the other
        // quality values keep their current values.
        normalSetting.m_bSupSkillShow = true;
        normalSetting.m_bGridLineSwitch = false;

        normalSetting.m_bAutoPlayUIStory = true;
        normalSetting.m_bNeverGameOver = false;
        normalSetting.m_bEndRoundAsk = true;

        soundSetting.m_MusicVolumeRate = 50;
        soundSetting.m_EffectVolumeRate = 50;
        soundSetting.m_SpeechVolumeRate = 50;

        // ResetUI then moves the controls to match the new values, e.g. each volume slider goes to
        // 50 / 100f = 0.5.
        ResetUI();

        SetButtonOKState(true);
    }

    private void OnScrollSliderMusic(float value)
    {
        soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        // The slider value becomes a whole percent by truncation, e.g. 0.557 * 100 = 55.7 is
        // stored as 55. ResetUI divides by 100f to go back, so 55 is shown as 0.55.
        soundSetting.m_MusicVolumeRate = (int)(value * 100);

        SetButtonOKState(true);
    }

    private void OnScrollSliderVoice(float value)
    {
        soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        // Uses the same percent conversion as music, stored as the speech rate.
        soundSetting.m_SpeechVolumeRate = (int)(value * 100);

        SetButtonOKState(true);
    }

    private void OnScrollSliderSound(float value)
    {
        soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        // Uses the same percent conversion, stored as the effect rate.
        soundSetting.m_EffectVolumeRate = (int)(value * 100);

        SetButtonOKState(true);
    }

    #endregion

    #region 添加回调
    /// <summary>
    /// Sliders use the panel's own change events, while buttons and toggles use UIEventListener
    /// click delegates. RemoveCallBack must mirror every line so each control keeps exactly one
    /// subscription across suspend and resume.
    /// </summary>
    private void AddCallBack()
    {
        int i = 0;

        sysSetting.OnSliderMusicChange += OnScrollSliderMusic;
        sysSetting.OnSliderVoiceChange += OnScrollSliderVoice;

        sysSetting.OnSliderSoundChange += OnScrollSliderSound;

        UIEventListener.Get(sysSetting.ImageButtonCancel.gameObject).onClick += OnClickImageButtonCancel;
        sysSetting.onCloseButtonClick += OnClickRightCancel;
        UIEventListener.Get(sysSetting.ImageButtonOK.gameObject).onClick += OnClickImageButtonOK;
        UIEventListener.Get(sysSetting.ImageButtonDefault.gameObject).onClick += OnClickImageButtonDefault;
        UIEventListener.Get(sysSetting.ImageButtonHelp.gameObject).onClick += OnClickImageButtonHelp;

        // All supporting-skill buttons share one handler, which tells them apart by each button's
        // userData.
        for (i = 0; i < sysSetting.SupSkillShowButtons.Count; i++)
        {
            UIEventListener.Get(sysSetting.SupSkillShowButtons[i].gameObject).onClick += OnSupSkillShowButtonClick;
        }

        // Only the ON toggle of each pair is listened to. The handler stores that toggle's value
        // as it stands after the click.
        UIEventListener.Get(sysSetting.ToggleGridLineON.gameObject).onClick += OnClickToggleGridLine;
        UIEventListener.Get(sysSetting.ToggleAutoPlayON.gameObject).onClick += OnClickToggleAutoPlayStory;
        UIEventListener.Get(sysSetting.ToggleFogON.gameObject).onClick += OnClickToggleFog;
        UIEventListener.Get(sysSetting.ToggleEndRoundAskON.gameObject).onClick += OnClickToggleEndRoundAsk;
        UIEventListener.Get(sysSetting.ToggleNeverGameOverON.gameObject).onClick += OnClickToggleNeverGameOver;
    }
    #endregion

    #region 删除回调
    private void RemoveCallBack()
    {
        int i = 0;
        sysSetting.OnSliderMusicChange -= OnScrollSliderMusic;
        sysSetting.OnSliderVoiceChange -= OnScrollSliderVoice;
        sysSetting.OnSliderSoundChange -= OnScrollSliderSound;

        UIEventListener.Get(sysSetting.ImageButtonCancel.gameObject).onClick -= OnClickImageButtonCancel;
        sysSetting.onCloseButtonClick -= OnClickRightCancel;
        UIEventListener.Get(sysSetting.ImageButtonOK.gameObject).onClick -= OnClickImageButtonOK;
        UIEventListener.Get(sysSetting.ImageButtonDefault.gameObject).onClick -= OnClickImageButtonDefault;
        UIEventListener.Get(sysSetting.ImageButtonHelp.gameObject).onClick -= OnClickImageButtonHelp;

        for (i = 0; i < sysSetting.SupSkillShowButtons.Count; i++)
        {
            UIEventListener.Get(sysSetting.SupSkillShowButtons[i].gameObject).onClick -= OnSupSkillShowButtonClick;
        }

        UIEventListener.Get(sysSetting.ToggleGridLineON.gameObject).onClick -= OnClickToggleGridLine;
        UIEventListener.Get(sysSetting.ToggleAutoPlayON.gameObject).onClick -= OnClickToggleAutoPlayStory;
        UIEventListener.Get(sysSetting.ToggleFogON.gameObject).onClick -= OnClickToggleFog;
        UIEventListener.Get(sysSetting.ToggleEndRoundAskON.gameObject).onClick -= OnClickToggleEndRoundAsk;
        UIEventListener.Get(sysSetting.ToggleNeverGameOverON.gameObject).onClick -= OnClickToggleNeverGameOver;
    }
    #endregion

    #region 更改UI显示
    private void ResetUI()
    { 
        string resolution = string.Empty;

        qualitySetting = gameApplication.m_QualitySettingSystem.GetQualitySet();
        soundSetting = gameApplication.m_SoundSettingSystem.GetSoundSetting();
        normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();

        // Only one toggle of the pair is set to true here. The other one is left as it is.
        if (normalSetting.m_bSupSkillShow)
        {
            sysSetting.ToggleSupSkillShow.value = true;
        }
        else
        {
            sysSetting.ToggleSupSkillShowSkip.value = true;
        }

        resolution += qualitySetting.m_ResolutionWidth;
        resolution += "x";
        resolution += qualitySetting.m_ResolutionHeight;

        // Stored percents map back to 0-1 slider values, e.g. 50 becomes 0.5.
        sysSetting.SliderMusic.value = (soundSetting.m_MusicVolumeRate / 100f);

        sysSetting.SliderSound.value = (soundSetting.m_EffectVolumeRate / 100f);

        sysSetting.SliderVoice.value = (soundSetting.m_SpeechVolumeRate / 100f);


        sysSetting.ToggleGridLineON.value = normalSetting.m_bGridLineSwitch;
        sysSetting.ToggleAutoPlayON.value = normalSetting.m_bAutoPlayUIStory;
        sysSetting.ToggleNeverGameOverON.value = normalSetting.m_bNeverGameOver;
        sysSetting.ToggleEndRoundAskON.value = normalSetting.m_bEndRoundAsk;
        sysSetting.ToggleFogON.value = qualitySetting.m_EnableFog;

        
    }

    /// <summary>
    /// Labels come from GameDataDB by numeric id. Id 6024 is shared by all four ON toggle labels.
    /// </summary>
    private void SetUILabel()
    {
        sysSetting.LabelSystemSettingTitle.text = GameDataDB.GetString(6000);

        sysSetting.LabelTitle.text = GameDataDB.GetString(6001);

        sysSetting.LabelImageOption.text = GameDataDB.GetString(6021);


        sysSetting.LabelSoundOption.text = GameDataDB.GetString(6026);
        sysSetting.LabelMusic.text = GameDataDB.GetString(6027);
        sysSetting.LabelVoice.text = GameDataDB.GetString(6028);
        sysSetting.LabelSound.text = GameDataDB.GetString(6029);

        sysSetting.LabelButtonDefault.text = GameDataDB.GetString(6030);
        sysSetting.LabelButtonOK.text = GameDataDB.GetString(6031);
        sysSetting.LabelButtonCancel.text = GameDataDB.GetString(6032);

        sysSetting.LabelSupSkillShow.text = GameDataDB.GetString(6037);
        sysSetting.LabelToggleSupSkillShow.text = GameDataDB.GetString(6038);
        sysSetting.LabelToggleSupSkillShowSkip.text = GameDataDB.GetString(6039);

        sysSetting.LabelToggleGridLineON.text = GameDataDB.GetString(6043);
        sysSetting.LabelToggleGridLine.text = GameDataDB.GetString(6044);
        sysSetting.LabelToggleAutoPlayON.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleAutoPlay.text = GameDataDB.GetString(6041);
        sysSetting.LabelToggleNeverGameOverON.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleNeverGameOver.text = GameDataDB.GetString(38);
        sysSetting.LabelToggleFogON.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleFog.text = GameDataDB.GetString(6042);
        sysSetting.LabelToggleEndRoundAskON.text = GameDataDB.GetString(6024);
        sysSetting.LabelToggleEndRoundAsk.text = GameDataDB.GetString(6045);
    }
    #endregion

    #region 战术技能显示设定
    private void OnSupSkillShowButtonClick(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        // userData must hold a boxed int. A value above zero turns showing on, and zero or below
        // turns it off.
        int i = (int)button.userData;

        normalSetting = gameApplication.m_NormalSettingSystem.GetNormalSetting();

        if (i > 0)
        {
            normalSetting.m_bSupSkillShow = true;
        }
        else
        {
            normalSetting.m_bSupSkillShow = false;
        }
        SetButtonOKState(true);
    }
    #endregion

    /// <summary>
    /// Public so other code can call it. enabled and the visual state change together, and the true
    /// passed to SetState applies the change immediately.
    /// </summary>
    public void SetButtonOKState(bool val)
    {
        sysSetting.ImageButtonOK.enabled = val;
        if (val)
        {
            sysSetting.ImageButtonOK.SetState(UIButtonColor.State.Normal,true);
        }
        else
        {
            sysSetting.ImageButtonOK.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    /// <summary>
    /// Waits 0.3 seconds and then one more frame before attaching the handlers.
    /// </summary>
    private System.Collections.IEnumerator I_AddCallBack()
    {
        yield return new WaitForSeconds(0.3f);
        yield return null;
        AddCallBack();
    }

    private void OnClickToggleGridLine(GameObject go)
    {
        // Each toggle handler copies the toggle's current value into the setting and enables OK.
        // Saving waits for OK.
        gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bGridLineSwitch = sysSetting.ToggleGridLineON.value;
        SetButtonOKState(true);
    }

    private void OnClickToggleAutoPlayStory(GameObject go)
    {
        gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory = sysSetting.ToggleAutoPlayON.value;
        SetButtonOKState(true);
    }

    private void OnClickToggleFog(GameObject go)
    {
        // Fog is stored in the quality settings, unlike the other toggles, which write to the
        // normal settings.
        gameApplication.m_QualitySettingSystem.GetQualitySet().m_EnableFog = sysSetting.ToggleFogON.value;
        SetButtonOKState(true);
    }

    private void OnClickToggleNeverGameOver(GameObject go)
    {
        gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bNeverGameOver = sysSetting.ToggleNeverGameOverON.value;
        SetButtonOKState(true);
    }

    private void OnClickToggleEndRoundAsk(GameObject go)
    {
        gameApplication.m_NormalSettingSystem.GetNormalSetting().m_bEndRoundAsk = sysSetting.ToggleEndRoundAskON.value;
        SetButtonOKState(true);
    }

    private void OnClickImageButtonHelp(GameObject go)
    {
        // Pushes an OK box with numeric id 39.
        gameApplication.PushOkBox(39);
    }
}
