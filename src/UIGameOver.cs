/*
 * Fills the game-over menu's fixed text once at setup. The restart, main menu, load and continue
 * labels get looked-up strings, and the title texture is swapped to the game-over picture.
 */
using EOA4Lib;
using UnityEngine;
public class UIGameOver : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGameOver";
    private UIGameOver() : base(GUI_SMARTOBJECT_NAME) { }
    public UIButton buttonRestart;
    public UIButton buttonContinue;
    public UIButton buttonMainMenu;
    public UIButton buttonLoadSave;
    public UILabel labelRestart;
    public UILabel labelMainMenu;
    public UILabel labelLoadSave;
    public UITexture textureTitle;
    public UILabel labelContinue;
    /// <summary>
    /// The base setup runs first, then the text is set. The four buttons get no handlers in this
    /// class.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        this.labelRestart.text = GameDataDB.GetString(5525);
        this.labelMainMenu.text = GameDataDB.GetString(5526);
        this.labelLoadSave.text = GameDataDB.GetString(6003);
        this.labelContinue.text = GameDataDB.GetString(40);
        Utility.ChangeTexture(this.textureTitle, "GameOverPic", string.Empty);
    }
}
