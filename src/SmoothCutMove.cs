/*
 * Slides a clipped NGUI panel into place on Awake. The panel is first shifted one clip width left,
 * or one clip height down, and its clip offset is moved the same distance the opposite way. iTween
 * then moves the object back to its saved world position while a ValueTo drives the clip offset to
 * 0 through changeClip, both over time with the same ease. bMove blocks a restart while moving,
 * and onComplete resets the saved state.
 */
using UnityEngine;

public class SmoothCutMove : StoryEffectBase {
	
	public bool bTest = false;
	
	public bool switchHexVer = true;
	public float time = 1f;
	public iTween.EaseType easetype = iTween.EaseType.linear;
	
	private bool bMove;
	private UIPanel panel;
	private Vector3 orgLocalPos;
	private Vector3 orgPos;
	private float maxOffset;
	//-----------------------------------------------
	void Awake()
	{
		ExeCutMove();
	}
	//-----------------------------------------------
	void ExeCutMove()
	{
		panel = GetComponent<UIPanel>();
		if(panel == null)
			Debug.LogError("此效果需使用UIPanel Component!!");
		if(panel != null && !bMove)
		{
			orgLocalPos = transform.localPosition;
			orgPos = transform.position;
			if(switchHexVer)
			{
				// The z and w of baseClipRegion are the clip width and height, which set the
				// travel distance.
				maxOffset = panel.baseClipRegion.z;
				transform.localPosition = orgLocalPos + (Vector3.left*maxOffset);
				panel.clipOffset = Vector2.right*maxOffset;
			}
			else
			{
				maxOffset = panel.baseClipRegion.w;
				transform.localPosition = orgLocalPos + (-Vector3.up*maxOffset);
				panel.clipOffset = Vector2.up*maxOffset;
			}
			
			// The move targets the saved world position, so the object ends where it started.
			iTween.MoveTo(gameObject, iTween.Hash(	"position", orgPos,
													"time", time,
													"easetype", easetype,
													"onstart", "onStart", 
													"oncomplete", "onComplete"));
			// In the horizontal case, only the move tween calls onStart and onComplete.
			if(switchHexVer)
			{
				iTween.ValueTo(gameObject, iTween.Hash(	"from", panel.clipOffset.x, 
														"to", 0,
														"easetype", easetype, 
														"loopType", iTween.LoopType.none, 
														"onupdate", "changeClip", 
														"time", time));
			}
			else
			{
				iTween.ValueTo(gameObject, iTween.Hash(	"from", panel.clipOffset.y, 
														"to", 0,
														"easetype", easetype, 
														"loopType", iTween.LoopType.none, 
														"onstart", "onStart", 
														"onupdate", "changeClip", 
														"oncomplete", "onComplete", 
														"time", time));
			}
			
			bMove = true;
		}
	}
	//-----------------------------------------------
	void changeClip(float newValue)
	{
		// Only the tweened axis is replaced, and the other clip offset component is kept.
		if(switchHexVer)
			panel.clipOffset = new Vector2(newValue, panel.clipOffset.y);
		else
			panel.clipOffset = new Vector2(panel.clipOffset.x, newValue);
	}
	//-----------------------------------------------
	void onStart()
	{
		
	}
	//-----------------------------------------------
	void onComplete()
	{
		bMove = false;
		if(!bTest)
			Destroy(this);
		orgLocalPos = Vector3.zero;
		orgPos = Vector3.zero;
		maxOffset = 0;
	}
	//-----------------------------------------------
}
