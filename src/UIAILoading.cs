/*
 * Loading panel registered under a fixed UI name. Show also rebuilds the frame list of the
 * assigned sprite animation, and skips this when none is set.
 */
using System;
using UnityEngine;

public class UIAILoading : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIAILoading";
    public UISpriteAnimation AnimSprite;
    UIAILoading() : base(GUI_SMARTOBJECT_NAME) { }
    public static String GetUIName()
    {
        return GUI_SMARTOBJECT_NAME;
    }

    public override void Show()
    {
        base.Show();

        if (null != AnimSprite)
            AnimSprite.RebuildSpriteList();
    }
}
