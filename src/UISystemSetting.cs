/*
 * Settings panel that turns NGUI slider changes into music, voice and sound events and holds the
 * default values for each setting. Start must run before slider changes reach the events, because
 * it is where the three sliders are wired to the private handlers. Each handler reads its own
 * slider's current value and passes it to any subscriber. The static members supply defaults:
 * fixed constants, a fog flag fixed by a local quality value, and a resolution taken from the list
 * of available screen resolutions.
 */
using UnityEngine;
using System.Collections.Generic;

internal class UISystemSetting : NGUIChildGUI
{
	const string GUI_SMARTOBJECT_NAME	= "UISystemSetting";

	/// <summary>
	/// Subscribers receive the slider's current float value.
	/// </summary>
	public delegate void onSliderScroll(float msg);
	public event onSliderScroll OnSliderMusicChange;
	public event onSliderScroll OnSliderVoiceChange;
    public event onSliderScroll OnSliderSoundChange;

	private UISystemSetting() : base(GUI_SMARTOBJECT_NAME)
	{

	}

	public UIButton ImageButtonDefault;
	public UIButton ImageButtonOK;
	public UIButton ImageButtonCancel;
    public UIButton ImageButtonHelp;
	public  UISlider SliderMusic;
	public  UISlider SliderVoice;
	public  UISlider SliderSound;

	public  UILabel LabelSystemSettingTitle;
	public  UILabel LabelImageOption;
    public UILabel LabelSoundOption;
	public UILabel LabelMusic;
	public UILabel LabelVoice;
    public UILabel LabelSound;
	public UILabel LabelButtonDefault;
	public UILabel LabelButtonOK;
	public UILabel LabelButtonCancel;

	public UIToggle ToggleGridLineON;
    public UILabel LabelToggleGridLineON;
	public UILabel LabelToggleGridLine;

	public UIToggle ToggleEndRoundAskON;
    public UILabel LabelToggleEndRoundAskON;
	public UILabel LabelToggleEndRoundAsk;

	public UIToggle ToggleNeverGameOverON;
    public UILabel LabelToggleNeverGameOverON;
	public UILabel LabelToggleNeverGameOver;

    public UIToggle ToggleFogON;
    public UILabel LabelToggleFogON;
    public UILabel LabelToggleFog;

    public UIToggle ToggleAutoPlayON;
    public UILabel LabelToggleAutoPlayON;
    public UILabel LabelToggleAutoPlay;

    public List<UIButton> QualityButtons;

    public UILabel LabelSupSkillShow;
    public UIToggle ToggleSupSkillShow;
    public UIToggle ToggleSupSkillShowSkip;
    public List < UIButton > SupSkillShowButtons;
    public UILabel LabelToggleSupSkillShow;
    public UILabel LabelToggleSupSkillShowSkip;


    public const bool DefaultSupSkill = true;
    public const int DefaultMusicVol = 50;
    public const int DefaultEffectVol = 50;
    public const int DefaultSpeechVol = 50;
	public const bool DefaultGridLine = false;

	
	public const bool DefaultAutoPlayStory = true;
	public const bool DefaultNeverGameOver = false;
	public const bool DefaultEndRoundAsk = true;

    public static bool DefaultEnableFog
    {
        get
        {
            // The quality type is set locally to Fantastic, so the switch always takes the first
            // case and the getter returns true; with Good or Fastest it would return false.
            Enum_QualitySettingType QualityType = Enum_QualitySettingType.Fantastic;
            bool DefaultEnableFog = false;
            switch (QualityType)
            {
                case Enum_QualitySettingType.Fantastic:
                    DefaultEnableFog = true;
                    break;
                case Enum_QualitySettingType.Good:
                case Enum_QualitySettingType.Fastest:
                    DefaultEnableFog = false;
                    break;
            }
            return DefaultEnableFog;
        }
    }

    public static int DefaultResolutionW
    {
        get
        {
            // Takes the width of the last entry in Screen.resolutions; if that array were empty,
            // index -1 would throw IndexOutOfRangeException.
            UnityEngine.Resolution[] rs = Screen.resolutions;
            return rs[rs.Length - 1].width;
        }

    }
    public static int DefaultResolutionH
    {
        get
        {
            // Uses the same last entry as DefaultResolutionW, so the default width and height come
            // from one resolution.
            UnityEngine.Resolution[] rs = Screen.resolutions;
            return rs[rs.Length-1].height;
        }
    }

    // Use this for initialization
    void Start()
    {

        // EventDelegate.Add appends the handler to the slider's onChange list, so it runs on every
        // value change after Start.
        EventDelegate.Add(SliderMusic.onChange, OnScrollSliderMusic);

        EventDelegate.Add(SliderVoice.onChange, OnScrollSliderVoice);

        EventDelegate.Add(SliderSound.onChange, OnScrollSliderSound);

        // Each button carries its position in the list as userData, for example the third button
        // gets 2, so a handler can tell the buttons apart.
        for( int i = 0; i < SupSkillShowButtons.Count; i++ )
        {
            SupSkillShowButtons[i].userData = i;
        }


		   
    }

	void OnScrollSliderMusic()
    {
        // The event is null when nobody has subscribed, and invoking it then would throw
        // NullReferenceException.
        if (this.OnSliderMusicChange != null)
        {
			this.OnSliderMusicChange(SliderMusic.value);
        }
    }

    void OnScrollSliderVoice()
    {
        if (this.OnSliderVoiceChange != null)
        {
			this.OnSliderVoiceChange(SliderVoice.value);
        }
    }

    void OnScrollSliderSound()
    {
        if (this.OnSliderSoundChange != null)
        {
            this.OnSliderSoundChange(SliderSound.value);
        }
    }

}
