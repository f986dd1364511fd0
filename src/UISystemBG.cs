/*
 * Turns the system background on or off by setting its sprite's GameObject active state.
 */
using UnityEngine;

public class UISystemBG  : NGUIChildGUI {

	const string GUI_SMARTOBJECT_NAME			= "UISystemBG";

	public UISprite SpriteBG;

	private UISystemBG():base(GUI_SMARTOBJECT_NAME)
	{

	}

	public void SetBGenable(bool val)
	{
		SpriteBG.gameObject.SetActive(val);
	}

}
