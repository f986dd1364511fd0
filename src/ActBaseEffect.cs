/*
 * Base of the effects an act places on an object: on Start it runs FireEffect, which a derived
 * effect overrides with what it does over time.
 */
using UnityEngine;
using System.Collections;

public class ActBaseEffect : MonoBehaviour {
	
	void Start()
	{
		StartCoroutine(FireEffect());
	}
	
	protected virtual IEnumerator FireEffect()
	{
		yield break;
	}
}
