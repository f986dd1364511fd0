/*
 * The data asset of one act: it lasts Length seconds and holds effect clips ordered by their start
 * time. Reset rewinds it; Step advances it, hands out the clips that became due and tells whether
 * the act is still running.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActData : Object {
	public float Length;
	public List<ActEffectClip> Clips = new List<ActEffectClip>();
	
	private float m_Time;
	private int m_NextClip;
	
	public void Reset()
	{
		m_Time = 0;
		m_NextClip = 0;
	}
	
	public bool Step(float deltaTime, List<ActEffectClip> dueClips)
	{
		m_Time += deltaTime;
		while(m_NextClip < Clips.Count && Clips[m_NextClip].StartTime <= m_Time)
		{
			dueClips.Add(Clips[m_NextClip++]);
		}
		return m_Time < Length || m_NextClip < Clips.Count;
	}
}
