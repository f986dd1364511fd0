/*
 * Logs the battle messages it receives. On a hit it plays the named act through UnitAnimation, and
 * a sound trigger plays the named sound.
 */
using UnityEngine;

public class UnitTestActData : MonoBehaviour {
	
	void NotifyMiss()
	{
		Debug.Log("NotifyMiss");
	}
	
	void NotifyHit(string HitAct)
	{
		Debug.Log("NotifyHit");
		UnitAnimation ua = GetComponent<UnitAnimation>();
		if(ua)
		{
			ua.Play(HitAct);
		}
	}
	
	void JumpDamage()
	{
		Debug.Log("顯示Damage");
	}
	
	void NotifySoundTrigger(string soundName)
	{
		Debug.Log("NotifySoundTrigger");
		MusicControlSystem.PlaySound(soundName);
	}
}
