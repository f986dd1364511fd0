/*
 * Counts a UILabel from fromValue to toValue with iTween.ValueTo at the given speed and rebuilds
 * the label text on every step. bRun blocks a second tween until onComplete clears it. Without
 * bTest, the component removes itself once its iTween is gone.
 */
using UnityEngine;

public class RunNumber : StoryEffectBase {
	
	public bool bTest = false;
	
	public float speed = 40;
	
	public iTween.EaseType easetype = iTween.EaseType.linear;
	
	public float fromValue;
	public float toValue;
	public string[] updateStrings;
	
	protected bool bRun;
	protected UILabel label;
	//-----------------------------------------------
	void Start()
	{
		ExeRunNumber();
	}
	//-----------------------------------------------
	void ExeRunNumber()
	{
		label = GetComponent<UILabel>();
		if(label == null)
			Debug.LogError("此效果需使用UILabel Component!!");
		// When the label is missing, no tween starts, yet bRun is still set to true.
		if(label != null && !bRun)
		{
			iTween.ValueTo(gameObject, iTween.Hash(	"from", fromValue, 
														"to", toValue, 
														"easetype", easetype, 
														"loopType", iTween.LoopType.none, 
														"onstart", "onStart", 
														"onupdate", "updateLabel", 
														"oncomplete", "onComplete", 
														"speed", speed));
			
		}
		bRun = true;
	}
	//-----------------------------------------------
	void updateLabel(float newValue)
	{
		// Entries equal to "newValue" become the current value truncated to an int, and other
		// entries are copied unchanged. For example, {"Lv ", "newValue"} at 7.8 shows "Lv 7".
		string strs = string.Empty;
		foreach(string str in updateStrings)
		{
			if(str == "newValue")
				strs += ((int)newValue).ToString();
			else
				strs += str;
		}
		label.text = strs;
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
	void onStart()
	{
	}
	//-----------------------------------------------
	void onComplete()
	{
		bRun = false;
	}
	//-----------------------------------------------
}
