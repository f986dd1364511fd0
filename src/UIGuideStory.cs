/*
 * Lays out up to three unlockable story chapters for one guide entry. SetStoryData looks up the
 * entry's picture record by GuideID and handles the three slots the same way. A slot is filled
 * when its trigger quest is finished and its story ID is set, and cleared otherwise. A filled
 * button carries its story ID in userData for the click handler. A placeholder sprite covers the
 * case where no trigger has been met.
 */
using EOA4Lib;
using UnityEngine;

public class UIGuideStory : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideStory";
    private UIGuideStory() : base(GUI_SMARTOBJECT_NAME) { }
    public UIButton ButtonStory1;
    public UISprite SpriteStory1;
    public UILabel LabelStoryName1;
    public UIButton ButtonStory2;
    public UISprite SpriteStory2;
    public UILabel LabelStoryName2;
    public UIButton ButtonStory3;
    public UISprite SpriteStory3;
    public UILabel LabelStoryName3;
    public UISprite SpriteNoStory;
    public UILabel LabeleNoStory;

    public override void Initialize()
    {
        base.Initialize();
        LabeleNoStory.text = GameDataDB.GetString(5553);
    }

    /// <summary>
    /// Every slot is written on each call, whether filled or cleared, so reusing the screen for
    /// another GuideID shows no chapter title from the previous entry.
    /// </summary>
    public void SetStoryData(int GuideID)
    {
        TextureManagerDBF TextureData;
        AngelPictureDBF Data = GameDataDB.AngelPictureDB.GetData(GuideID);

        // Both tests must pass, so a finished trigger with a StoryID1 of 0 still leaves the slot
        // blank. The title picture's atlas goes on the sprite, while its texture name becomes the
        // button's normal sprite.
        if (EOA4Application.instance.m_AngelGuideSystem.IsFinishQuest(Data.TriggerCondition1) && Data.StoryID1 != 0)
        {
            TextureData = GameDataDB.TextureManagerDB.GetData(Data.TitlePicture1);
            SpriteStory1.atlas = ResourceManager.Instance.GetAtlas(TextureData.AtlasName, true);
            LabelStoryName1.text = GameDataDB.GetString(Data.TitleInfo1);
            ButtonStory1.enabled = true;
            ButtonStory1.normalSprite = TextureData.TextureName;
            SpriteStory1.gameObject.SetActive(true);
            ButtonStory1.userData = Data.StoryID1;
        }
        else
        {
            // Clearing resets the enabled flag, normal sprite, sprite visibility and label, and
            // leaves the atlas and userData as they were.
            ButtonStory1.enabled = false;
            ButtonStory1.normalSprite = string.Empty;
            SpriteStory1.gameObject.SetActive(false);
            LabelStoryName1.text = string.Empty;
        }

        if (EOA4Application.instance.m_AngelGuideSystem.IsFinishQuest(Data.TriggerCondition2) && Data.StoryID2 != 0)
        {
            TextureData = GameDataDB.TextureManagerDB.GetData(Data.TitlePicture2);
            SpriteStory2.atlas = ResourceManager.Instance.GetAtlas(TextureData.AtlasName, true);
            LabelStoryName2.text = GameDataDB.GetString(Data.TitleInfo2);
            ButtonStory2.enabled = true;
            ButtonStory2.normalSprite = TextureData.TextureName;
            SpriteStory2.gameObject.SetActive(true);
            ButtonStory2.userData = Data.StoryID2;
        }
        else
        {
            ButtonStory2.enabled = false;
            ButtonStory2.normalSprite = string.Empty;
            SpriteStory2.gameObject.SetActive(false);
            LabelStoryName2.text = string.Empty;
        }

        if (EOA4Application.instance.m_AngelGuideSystem.IsFinishQuest(Data.TriggerCondition3) && Data.StoryID3 != 0)
        {
            TextureData = GameDataDB.TextureManagerDB.GetData(Data.TitlePicture3);
            SpriteStory3.atlas = ResourceManager.Instance.GetAtlas(TextureData.AtlasName, true);
            LabelStoryName3.text = GameDataDB.GetString(Data.TitleInfo3);
            ButtonStory3.enabled = true;
            ButtonStory3.normalSprite = TextureData.TextureName;
            SpriteStory3.gameObject.SetActive(true);
            ButtonStory3.userData = Data.StoryID3;
        }
        else
        {
            ButtonStory3.enabled = false;
            ButtonStory3.normalSprite = string.Empty;
            SpriteStory3.gameObject.SetActive(false);
            LabelStoryName3.text = string.Empty;
        }

        // The placeholder depends only on the three trigger conditions as reported by
        // m_QuestSystem, not on the story IDs; it shows only when none of them is finished.
        if (!EOA4Application.instance.m_QuestSystem.IsFinishQuest(Data.TriggerCondition1) &&
            !EOA4Application.instance.m_QuestSystem.IsFinishQuest(Data.TriggerCondition2) &&
            !EOA4Application.instance.m_QuestSystem.IsFinishQuest(Data.TriggerCondition3))
        {
            SpriteNoStory.gameObject.SetActive(true);
        }
        else
        {
            SpriteNoStory.gameObject.SetActive(false);
        }
    }
}
