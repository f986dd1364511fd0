/*
 * The troop rank-up screen shown after a stage: the new rank's stars and the button that closes it.
 */
using UnityEngine;

public class UIRankLevelUp : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIRankLevelUp";

    public UIButton CloseRankLevelUp;
    public UISprite SpriteRankStar;

    private UIRankLevelUp() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public void SetStar(int star)
    {
        SpriteRankStar.spriteName = string.Format("RankStar_{0}", star);
    }
}
