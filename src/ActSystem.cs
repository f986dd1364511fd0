/*
 * Lazily created singleton that adds an M_ActProcessor to a runner object, gives it the ActData
 * and resets that data. It returns null for null data or outside play mode.
 */
using UnityEngine;

public class ActSystem{
	/// <summary>
	/// Time.time at the moment the singleton was first requested.
	/// </summary>
	public float createTime;
	
	private ActSystem(){
		createTime = Time.time;
	}
	
	private static ActSystem instance;
	
	public static ActSystem Instance
	{
		get
		{
			if(instance==null){
				instance = new ActSystem();
			}
			return instance;
		}
	}
	
	public M_ActProcessor GetActProcessor(string actDataName )
	{
		ActData actData = null;
		return GetActProcessor(actData);
		
	}
	
	public M_ActProcessor GetActProcessor(ActData actData)
	{
		if(actData==null)
		{
			return null;
		}
		return GetActProcessor(actData,null);
		
	}
	
	public M_ActProcessor GetActProcessor(ActData actData,GameObject actRunner)
	{
		
		if(actData==null)
		{
			return null;
		}
		if(!Application.isPlaying)
		{
			return null;
		}
		GameObject actRunnerObject = actRunner;
		// A null runner is replaced by a new object named after the ActData.
		if(null == actRunner)
		{
			actRunnerObject = new GameObject(actData.name);
		}
		
		M_ActProcessor actProcessor = actRunnerObject.AddComponent<M_ActProcessor>();
		actProcessor.m_ActData = actData;
		actData.Reset();
		return actProcessor;
	}
}
