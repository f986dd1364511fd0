/*
 * Holds the widgets of the job-change screen: the change and army buttons, three page buttons with
 * their labels, the army name and introduction labels, and the army button grid. ButtonArmys and
 * SpriteCheckmarks are hidden from the Inspector. Start only numbers the page buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChangeJob : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIChangeJob";

    #region Button
    public UIButton ButtonChangeJob;
    public UIButton ButtonArmy;

    public UIButton ButtonPage0;
    public UIButton ButtonPage1;
    public UIButton ButtonPage2;
    #endregion

    #region Label
    public UILabel LabelButtonChangeJob;
    public UILabel LabelArmyName;
    public UILabel LabelSpriteArmyIntroduction;

    public UILabel LabelPage0;
    public UILabel LabelPage1;
    public UILabel LabelPage2;

    public UILabel LabelSpriteArmyName;
    #endregion

    /// <summary>
    /// Sprite
    /// </summary>
	public UISprite SpriteButtonArmyBG;
	public UIGrid GridButtonArmyBG;

    public List<UIButton> ButtonPages;
    public List<UILabel> LabelPages;

	[HideInInspector]
	public List<UIButton> ButtonArmys;
	/// <summary>
	/// Checkmark
	/// </summary>
	[HideInInspector]
	public List<UISprite> SpriteCheckmarks;
	public Vector3 scaleSize;
	public List<string> pageBGName;
	public string pageBGAtlas;
    public UISprite SpriteRoleListBG;

    

    #region 建構子
    private UIChangeJob() : base(GUI_SMARTOBJECT_NAME)
    {

    }
    #endregion

    #region 開始與結束

    void Start()
    {
        // userData holds the page number, 0 to 2, so a shared click handler can tell which page
        // button was pressed.
        ButtonPage0.userData = 0;
        ButtonPage1.userData = 1;
        ButtonPage2.userData = 2;
    }

    public static string GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }

    #endregion
}
