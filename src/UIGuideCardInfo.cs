/*
 * Fills and switches the two detail tabs of a selected character card. SetCardInfo1 takes a
 * picture record and resolves its name, nickname and info text. It then follows RoleID into the
 * role table for the story text, and TexManager into the texture table for the portrait.
 * SetCardInfo2 turns a GuideData record into a block of growth statistics. OpenCardInfo1 and
 * OpenCardInfo2 keep exactly one of PanelInfo1 and PanelInfo2 active.
 */
using EOA4Lib;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;

public class UIGuideCardInfo : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideCardInfo";
    private UIGuideCardInfo() : base(GUI_SMARTOBJECT_NAME) { }
    public GameObject PanelInfo1;
    public UILabel LabelInfoNote;
    public UILabel LabelName;
    public UILabel LabelNick;
    public UILabel LabelStory;
    public UILabel LabelStoryName;

    public GameObject PanelInfo2;
    public UILabel LabelGrowingTitle;
    public UILabel LabelInfo2Note;
    public UISprite SpritePICBox;
    public UIScrollView svStory;

    public override void Initialize()
    {
        base.Initialize();
        LabelStoryName.text = GameDataDB.GetString(5550);
        LabelGrowingTitle.text = GameDataDB.GetString(5551);
    }

    /// <summary>
    /// The record's fields hold ids, not text: strings go through GetString, and the portrait needs
    /// both the atlas name and the sprite name from the texture record.
    /// </summary>
    public void SetCardInfo1(AngelPictureDBF data)
    {
        LabelName.text = GameDataDB.GetString(data.PictureName);
        LabelNick.text = GameDataDB.GetString(data.Nickname);
        LabelInfoNote.text = GameDataDB.GetString(data.RoleInfo);

        RoleDBF RoleData = GameDataDB.RoleDB.GetData(data.RoleID);
        LabelStory.text = GameDataDB.GetString(RoleData.DynNoteID);

        TextureManagerDBF TextureData = GameDataDB.TextureManagerDB.GetData(data.TexManager);
        SpritePICBox.atlas = ResourceManager.Instance.GetAtlas(TextureData.AtlasName, true);
        SpritePICBox.spriteName = TextureData.TextureName;
    }

    /// <summary>
    /// Writes eight lines in a fixed order, each a looked-up caption followed directly by its
    /// value. For example, a MaxLV of 30 gives that caption followed by 30. Every line, including
    /// the last, ends in a newline.
    /// </summary>
    public void SetCardInfo2(GuideData data)
    {
        LabelInfo2Note.text = string.Empty;

        StringBuilder growingInfo;
        growingInfo = new StringBuilder();
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5538), data.MaxLV);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5539), data.AllAtkCount);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5540), data.MaxAtkCount);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5541), data.KillCount);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5542), data.AllHealCount);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5543), data.UseCount);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5544), data.DieCount);
        growingInfo.AppendFormat("{0}{1}\n", GameDataDB.GetString(5545), data.FinalKillCount);

        LabelInfo2Note.text = growingInfo.ToString();
    }

    public void OpenCardInfo1()
    {
        PanelInfo1.SetActive(true);
        PanelInfo2.SetActive(false);
    }


    //텍스트 초기화 이슈 IEnumerator
    public IEnumerator svStoryContentResetLoc()
    {
        // This is run as a coroutine, so it must be started with StartCoroutine. After 0.1 seconds
        // it resets the story scroll view to its start position.
        yield return new WaitForSeconds(0.1f);
        svStory.ResetPosition();
    }

    public void OpenCardInfo2()
    {
        PanelInfo1.SetActive(false);
        PanelInfo2.SetActive(true);
    }
}
