/*
 * Plays m_ActData on the object it is added to: each frame it advances the act, places the effects
 * of the clips that became due and triggers their sounds. When the act is over it disables itself
 * (callers wait on enabled) and removes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class M_ActProcessor : MonoBehaviour {
	public ActData m_ActData;
	
	private List<ActEffectClip> dueClips = new List<ActEffectClip>();
	
	void Update()
	{
		bool running = m_ActData != null && m_ActData.Step(Time.deltaTime, dueClips);
		foreach(ActEffectClip clip in dueClips)
		{
			Fire(clip);
		}
		dueClips.Clear();
		if(!running)
		{
			enabled = false;
			Destroy(this);
		}
	}
	
	void Fire(ActEffectClip clip)
	{
		if(!string.IsNullOrEmpty(clip.Sound))
		{
			SendMessageUpwards("NotifySoundTrigger", clip.Sound, SendMessageOptions.DontRequireReceiver);
		}
		if(string.IsNullOrEmpty(clip.Effect.Name))
		{
			return;
		}
		GameObject effect = ResourceManager.Instance.GetEffect(clip.Effect.Name);
		if(null == effect)
		{
			return;
		}
		Transform point = clip.Point.GetReferenceTransform(gameObject);
		if(clip.Point.Follow)
		{
			effect.transform.parent = point;
			effect.transform.localPosition = Vector3.zero;
		}
		else
		{
			effect.transform.position = point.position;
		}
		if(clip.LifeTime > 0)
		{
			Destroy(effect, clip.LifeTime);
		}
	}
}
