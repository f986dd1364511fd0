/*
 * One card in the guide list: a name label, up to four star sprites and a portrait taken from a
 * named atlas, plus a userData slot the card never reads.
 */
using EOA4Lib;
using System.Collections.Generic;
using UnityEngine;

public class UIGuideCard : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideCard";
    private UIGuideCard() : base(GUI_SMARTOBJECT_NAME) { }
    public UISprite SpritePlayer;
    public UILabel LabelName;

    public List<UISprite> Stars = new List<UISprite>();

    public void SetCardName(string name)
    {
        LabelName.text = name;
    }

    /// <summary>
    /// Hides every star, then shows the first starCount of them, capped at four. For example, 2
    /// shows stars 0 and 1, 6 shows four, and zero or a negative count shows none.
    /// </summary>
    public void SetStarCount(int starCount)
    {
        foreach (UISprite star in Stars)
        {
            star.gameObject.SetActive(false);
        }
        for (int i = 0; i < starCount; i++)
        {
            if (i >= 4)
                break;
            Stars[i].gameObject.SetActive(true);
        }
    }

    public object userData;

    /// <summary>
    /// Re-activates the sprite that HidePicture turned off, and sets the atlas before the sprite
    /// name so the name is looked up in that atlas.
    /// </summary>
    public void SetPicture(string atlasName, string textureName)
    {
        UIAtlas atlas = ResourceManager.Instance.GetAtlas(atlasName, true);
        SpritePlayer.gameObject.SetActive(true);
        SpritePlayer.atlas = atlas;
        SpritePlayer.spriteName = textureName;
    }

    public void HidePicture()
    {
        SpritePlayer.gameObject.SetActive(false);
    }
}
