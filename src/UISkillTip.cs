/*
 * Skill tooltip. SetSkillTip fills the name, cost, element, note and icons from the skill table
 * for a GUID. Update moves the background beside the mouse cursor while followMouse is true.
 */
using UnityEngine;

public class UISkillTip : NGUIChildGUI {
  private const string GUI_SMARTOBJECT_NAME = "UISkillTip";
  
  private UISkillTip() : base(GUI_SMARTOBJECT_NAME) {
  }

  private bool followMouse;

  public UILabel mpTitle;
  public UILabel mp;
  public UILabel note;
  public UILabel propertyTitle;
  public UILabel property;
  public UILabel skillName;
  public UISprite skillIcon;
  public UISprite propertyIcon;
  public UISprite Background;
  public int deltaX;
  public int deltaY;
  
  public static string GetUIName() {
    return GUI_SMARTOBJECT_NAME;
  }

  public void SetSkillTip(int GUID) {
    SkillDBF data = GameDataDB.SkillDB.GetData(GUID);
    // An unknown GUID logs an error and leaves the previous text in place.
    if (data == null) {
      Debug.LogError("skilldbf錯誤 GUID = " + GUID);
      return;
    }
    skillName.text = GameDataDB.GetString(data.SkillName);
    mpTitle.text = GameDataDB.GetString(5021);
    mp.text = data.cost.ToString();
    propertyTitle.text = GameDataDB.GetString(5090);
    // Each of the six elements maps to its own string id. Any other value leaves the property
    // label unchanged.
    switch (data.Element) {
      case ElementType.Light:
        property.text = GameDataDB.GetString(5051);
        break;
      case ElementType.Dark:
        property.text = GameDataDB.GetString(5052);
        break;
      case ElementType.Earth:
        property.text = GameDataDB.GetString(5053);
        break;
      case ElementType.Water:
        property.text = GameDataDB.GetString(5054);
        break;
      case ElementType.Fire:
        property.text = GameDataDB.GetString(5055);
        break;
      case ElementType.Wind:
        property.text = GameDataDB.GetString(5056);
        break;
    }
    note.text = GameDataDB.GetString(data.DynNoteID);
    Utility.ChangeAtlasSprite(skillIcon, data.getAtlasName(), data.SkillIcon);
    Utility.ChangeAtlasSprite(propertyIcon, data.getAtlasName(), data.getElementSprite());
  }

  public override void Show() {
    base.Show();
    // Show and Hide both clear followMouse, so the tip stays where it is placed.
    followMouse = false;
  }

  private void Update() {
    if (followMouse) { 
      Vector2 cursorSize = GameMouseCursor.instance.GetCursorSize();
      cursorSize /= 2.0f;
      // The background centre is offset from the mouse by half the cursor size, half its own size
      // and deltaX/deltaY. Its corner therefore sits beside the cursor toward the upper right,
      // since screen y grows upward. The point is then converted through the UI layer's camera.
      float x = Input.mousePosition.x + cursorSize.x + Background.width/2.0f + deltaX;
      float y = Input.mousePosition.y + cursorSize.y + Background.height/2.0f + deltaY;
      Camera cam = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());
      Background.transform.position = cam.ScreenToWorldPoint(new Vector3(x, y, 0));
    }
  }

  public override void Hide() {
    base.Hide();
    followMouse = false;
  }
}
