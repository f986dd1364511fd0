/*
 * Sets up the big-map menu. Initialize runs the base setup, then fills the title, guide and army
 * labels from fixed string IDs, and SetZoneMap shows a zone name given by its string ID.
 */
using UnityEngine;

class UIBigMapMenu : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIBigMapMenu";

    #region Button
    public UIButton buttonOptions;
    public UIButton buttonReturn;
    public UIButton buttonArmy;
	public UIButton buttonGuide;
    #endregion

    #region Label
	public UILabel LabelGuide;
	public UILabel LabelArmy;
    public UILabel LabelZoneName;
    #endregion

    #region 建構子
    private UIBigMapMenu() : base(GUI_SMARTOBJECT_NAME)
    {

    }

    public override void Initialize()
    {
        base.Initialize();
        LabelTitle.text = GameDataDB.GetString(5505);
		LabelGuide.text = GameDataDB.GetString(5506);
		LabelArmy.text = GameDataDB.GetString(5507);
    }

    public void SetZoneMap(int stringID)
    {
        LabelZoneName.text = GameDataDB.GetString(stringID);
    }
    #endregion
}
