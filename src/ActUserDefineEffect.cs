/*
 * Carries a userData string; its Start coroutine only yields one frame.
 */
using UnityEngine;
using System.Collections;

public class ActUserDefineEffect : MonoBehaviour {
	
	public string userData;
	
	void Start()
	{
		StartCoroutine(FireEffect());
	}
	
	IEnumerator FireEffect()
	{
		yield return null;
	}
	
	
}
