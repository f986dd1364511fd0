/*
 * Army info panel registered under the fixed name "UIArmyInfo". SetUILabel fills its static texts
 * from the string table, SetHalfLengthPhoto swaps in a role's bust sprite, and CheckPetButton
 * shows or hides the pet button.
 */
using UnityEngine;
using System;

public class UIArmyInfo : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIArmyInfo";

    public UIButton ButtonSelectRole;
    public UIButton ButtonSelectPet;
    public UIButton ButtonSelectLeader;

    public UILabel LabelUITitle;
    public UILabel LabelButtonClose;
    public UILabel LabelButtonSelectRole;
    public UILabel LabelButtonSelectPet;
    public UILabel LabelMoney;
    public UILabel LabelRankTitle;
    public UILabel LabelRankName;
    public UILabel LabelButtonSelectLeader;

    public UISprite SpriteRankValue;
    public UISprite SpriteLeftTop;
    public UISprite SpriteRightBottom;
    public UISlider SliderFeat;
    public UILabel LabelSliderFeat;
    public UISprite SpriteRotatinArea;
    public UISprite SpriteBust;
    public UIWidget AvatarRoot;
    public int avatarSize = 2;
    public int viewPortSize = 3;
    public Vector3 avatarLocal = new Vector3(50.0f,0f,0f);
    public Vector3 avatatCameraLocal = new Vector3(50.0f, 1.5f,2.0f);
    public int rotateSpeed = 4;

    UIArmyInfo() : base(GUI_SMARTOBJECT_NAME) { }

    void Start()
	{
    }

    public static String GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }

    /// <summary>
    /// Texts come from GameDataDB string ids. Money and rank name are set to empty strings here
    /// instead of being filled.
    /// </summary>
    public void SetUILabel()
    {
        LabelTitle.text = GameDataDB.GetString(6159);
        LabelRankTitle.text = GameDataDB.GetString(6160);
        LabelButtonSelectRole.text = GameDataDB.GetString(6161);
        LabelButtonSelectLeader.text = GameDataDB.GetString(6162);
        LabelButtonSelectPet.text = GameDataDB.GetString(6168);
        LabelMoney.text = string.Empty;
        LabelRankName.text = string.Empty;
    }

    /// <summary>
    /// Looks up the role, then its RoleImage entry. If either lookup returns null, the bust sprite
    /// is left as it was; otherwise SpriteBust switches to the image's bust atlas and sprite.
    /// </summary>
    public void SetHalfLengthPhoto(int roleGUID)
    {
        RoleDBF role;
        RoleImageDBF image;
		role = GameDataDB.RoleDB.GetData(roleGUID);
        if (role == null) 
            return;

        image = GameDataDB.RoleImageDB.GetData(role.RoleImage);
        if (image == null) return;

        // change to half length image
        Utility.ChangeAtlasSprite(SpriteBust, image.AtlasBust, image.SpriteBust);
    }

    /// <summary>
    /// Whether the button shows depends only on the game data system's HavePet result, not on the
    /// role passed in. A null roledata still throws at getRole.
    /// </summary>
    public void CheckPetButton(RoleData roledata)
    {
        RoleDBF dbf = roledata.getRole();
        if (EOA4Application.instance.m_GameDataSystem.HavePet())
        {
            ButtonSelectPet.gameObject.SetActive(true);
        }
        else
        {
            ButtonSelectPet.gameObject.SetActive(false);
        }
    }
}
