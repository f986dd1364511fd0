/*
 * Holds a screen's background sprites and title sprite, registered under the name UIBackGround.
 * Start does nothing, and delayTime is only stored here.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBackGround : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIBackGround";

	/// <summary>
	/// Sprite
	/// </summary>
	public List<UISprite> Sprite_BGs;
	public UISprite SpriteTitle;

	public float delayTime = 0.01f;

	#region 建構子
	private UIBackGround() : base(GUI_SMARTOBJECT_NAME)
	{
	}
	#endregion
	
	#region 開始與結束	
	void Start () 
	{
		
	}
	
	public static string GetUIName()
	{
		return GUI_SMARTOBJECT_NAME;
	}
	
	#endregion
}
