/*
 * Shakes the object with iTween.ShakePosition for time seconds using easeOutSine. Unless bTest is
 * set, the component removes itself once its iTween is gone.
 */
using UnityEngine;

public class Shake : StoryEffectBase {
	
	public bool bTest = false;
	
	public bool bHorizontal = true;
	
	public bool bVertical = false;
	
	public float offset = 3;
	public float time = 0.5f;
	
	//-----------------------------------------------
	void Start()
	{
		ExeShake();
	}
	//-----------------------------------------------
	void ExeShake()
	{
		// The amount starts at offset on every axis; bHorizontal adds -1 on x and bVertical adds
		// +1 on y before scaling by 0.01. For example, offset 3 with bHorizontal gives (0.02,
		// 0.03, 0.03).
		Vector3 vector = new Vector3(offset,offset,offset);
		if(bHorizontal)
			vector += Vector3.left;
		if(bVertical)
			vector += Vector3.up;
		vector *= 0.01f;
		
		iTween.ShakePosition(gameObject,iTween.Hash(	"amount", vector, 
														"time", time, 
														"easetype", iTween.EaseType.easeOutSine));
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
}
