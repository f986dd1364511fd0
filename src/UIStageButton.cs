/*
 * Holds inspector references for a stage button's label, icon, frame and NGUI button, with no
 * behaviour of its own.
 */
using UnityEngine;

class UIStageButton : MonoBehaviour 
{
	public UILabel buttonName;
	public UISprite buttonIcon;
	public UISprite buttonFrame;
	public UIButton nguiButton;

	private UIStageButton()
	{
	}
}
