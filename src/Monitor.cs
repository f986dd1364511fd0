/*
 * Turns this object to face Target at Speed degrees per second, then keeps it facing Target every
 * frame. A Speed of zero faces Target from the start.
 */
using UnityEngine;
using System.Collections;

public class Monitor : MonoBehaviour
{
	public Transform Target;
	public float Speed;
	
	void Start()
	{
		if(Speed > 0)
		{
			StartCoroutine(TurnToTarget());
		}
	}
	
	IEnumerator TurnToTarget()
	{
		Quaternion wantTo = Quaternion.LookRotation(Target.position - transform.position);
		float angle = Quaternion.Angle(transform.rotation, wantTo);
		// A 90-degree turn at Speed 45 takes 2 seconds. Setting Speed to 0 afterward hands control
		// to Update.
		float duration = angle / Speed;
		Quaternion orgQuaternion = transform.rotation;
		float currenttime = 0f;
		while(true)
		{
			currenttime += Time.deltaTime;
			float degree = (currenttime / duration > 1f) ? 1f : currenttime / duration;

			transform.rotation = Quaternion.Slerp(orgQuaternion, wantTo, degree);
			if(degree >= 1f)
			{ 
				transform.rotation = wantTo; 
				break;
			}
			yield return null;
		}
		Speed  = 0;
	}
	
	void Update () {
		if(Speed == 0)
		{
			gameObject.transform.LookAt(Target);
		}
	}
}
