/*
 * Setting start in the Inspector plays animation number act once, then clears start.
 */
using UnityEngine;

public class testActAnim : MonoBehaviour {
	
	public int act;
	public bool start;
	
	void Start () {
	
	}
	
	void Update () {
	
		if(start)
		{
			UnitAnimation ua = GetComponent<UnitAnimation>();
			ua.Play((AnimationType)act);
			start = false;
		}
	}
}
