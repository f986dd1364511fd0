/*
 * Sets up the guide's overall info screen: at setup the three section titles are filled from
 * looked-up strings.
 */
using EOA4Lib;
using UnityEngine;

public class UIGuideAllInfo : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGuideAllInfo";
    private UIGuideAllInfo() : base(GUI_SMARTOBJECT_NAME) { }
    public UILabel PartyNote;
    public UILabel SkillNote;
    public UILabel PetNote;
    public UILabel PartyNoteTitle;
    public UILabel SkillNoteTitle;
    public UILabel PetNoteTitle;
    /// <summary>
    /// Only the titles are set here; the three note labels keep whatever text they already have.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        PartyNoteTitle.text = GameDataDB.GetString(5522);
        SkillNoteTitle.text = GameDataDB.GetString(5523);
        PetNoteTitle.text = GameDataDB.GetString(5524);
    }

    public void SetPartyInfo()
    {

    }
    public void SetSkillInfo()
    {

    }
    public void SetPetInfo()
    { }
}
