/*
 * Extends RunNumber so the count also drives a UISlider and wraps every 100 units. A static Count
 * tracks running instances. Each instance starts the looping experience sound, and the sound stops
 * only when the last running instance completes.
 */
using UnityEngine;

public class RunNumberForEXP : RunNumber {
	
	public bool useLabel;
	
	public bool useProgressBar;
	
	/// <summary>
	/// The number of whole 100-unit blocks passed so far.
	/// </summary>
	float faciend = 0;
	
	UISlider slider;
	
	static int Count = 0;
	//-----------------------------------------------
	void Start()
	{
		ExeRunNumberForExp();
		MusicControlSystem.PlayLoopSound("s_sys_expup");
		Count++;
	}
	//-----------------------------------------------
	void ExeRunNumberForExp()
	{
		faciend = 0;
		if(useLabel){
			label = GetComponent<UILabel>();
			if(label == null)
				Debug.LogError("此效果需使用UILabel Component!!");
		}
		if(useProgressBar){
			slider = GetComponent<UISlider>();
			if(slider == null)
				Debug.LogError("此效果需使用UISlider Component!!");
		}
		if(!bRun)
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
		
		string strs = string.Empty;
		// Advances at most one block per update. With faciend at 1, a value of 250 raises it to 2,
		// so the label shows 50 and the slider 0.5.
		if(newValue - faciend*100f >= 100f)
			faciend ++;
		if(label != null){
			foreach(string str in updateStrings)
			{
				if(str == "newValue")
					strs += ((int)newValue - faciend*100f).ToString();
				else
					strs += str;
			}
			label.text = strs;
		}
		if(slider != null){
			slider.value = (newValue - faciend*100f)/100f;
		}
		
	}
	//-----------------------------------------------
	void onComplete()
	{
		bRun = false;
		
		Count--;
		if(Count <= 0)
			MusicControlSystem.StopLoopSound("s_sys_expup");
	}
	//-----------------------------------------------
}
