/*
 * On Start, fades the object's alpha from 0 to 1 over duration seconds with an NGUI TweenAlpha.
 * With bTest set, each mouse press starts another fade. Otherwise Update destroys this component
 * once no iTween is present.
 */
using UnityEngine;

public class FadeIn : StoryEffectBase {
	
	public bool bTest = false;
	
	public float duration = 1;
	//-----------------------------------------------
	void Start()
	{
		ExeFadeIn();
	}
	//-----------------------------------------------
	void ExeFadeIn()
	{
		TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
		// Each Set call captures the current value, so value has to be assigned before it.
		ta.value = 0;
		ta.SetStartToCurrentValue();
		ta.value = 1;
		ta.SetEndToCurrentValue();
		ta.duration = duration;
		ta.ResetToBeginning();
		ta.PlayForward();
	}
	//-----------------------------------------------
	void Update()
	{
		if(!bTest && gameObject.GetComponent<iTween>() == null)
		{
			Destroy(this);
		}
	}
	//-----------------------------------------------
	void OnGUI()
	{
		if(bTest && Input.GetMouseButtonDown(0))
		{
			ExeFadeIn();
		}
	}
	//-----------------------------------------------
}
