/*
 * Shows a monster's detail page from a picture record. The name and info text come from the
 * record's string ids, the story text from the role record reached through RoleID, and the
 * portrait from the texture record reached through TexManager.
 */
using EOA4Lib;
using UnityEngine;

public class UIGuideMonsterInfo : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideMonsterInfo";
    private UIGuideMonsterInfo() : base(GUI_SMARTOBJECT_NAME) { }
    public UILabel LabelInfoNote;
    public UILabel LabelName;
    public UILabel LabelStory;
    public UILabel LabelStoryName;
    public UISprite SpritePICBox;

    /// <summary>
    /// Only the story heading is fixed; SetMonsterInfo sets everything else for each monster.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        LabelStoryName.text = GameDataDB.GetString(5552);
    }

    public void SetMonsterInfo(AngelPictureDBF data)
    {
        LabelName.text = GameDataDB.GetString(data.PictureName);
        LabelInfoNote.text = GameDataDB.GetString(data.RoleInfo);

        RoleDBF RoleData = GameDataDB.RoleDB.GetData(data.RoleID);
        LabelStory.text = GameDataDB.GetString(RoleData.DynNoteID);

        TextureManagerDBF TextureData = GameDataDB.TextureManagerDB.GetData(data.TexManager);
        SpritePICBox.atlas = ResourceManager.Instance.GetAtlas(TextureData.AtlasName, true);
        SpritePICBox.spriteName = TextureData.TextureName;
    }

}
