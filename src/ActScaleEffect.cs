/*
 * Snaps the object to a fixed scale, holds it for duration seconds, then uses iTween to spring it
 * back over 0.2 seconds to the scale it had before.
 */
using UnityEngine;
using System.Collections;
using System;

public class ActScaleEffect : ActBaseEffect {
	public Vector3 value;
	public float duration;
	
	public iTween.EaseType Type;
	
	protected override IEnumerator FireEffect() {
		Vector3 sourceScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
		this.transform.localScale = value;
		yield return new WaitForSeconds(duration);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", sourceScale, "time", 0.2f, "easetype", iTween.EaseType.spring));
	}
}
