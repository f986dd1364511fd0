/*
 * Runs the ending on the scene's SceneArray, which is kept alive across scene loads. It then marks
 * the game finished, saves system data and loads the main menu, where that flag reveals the staff
 * button.
 */
using UnityEngine;
using System.Collections;
using GameFramework;

public class EndingState : EOA4ScenesState
{
	private SceneArray Scenes;
	
	public EndingState(string name, string sceneName, EOA4Application application)
		: base(name, sceneName, application)
	{
	}

	public override void begin()
	{
		base.begin();
		
		Scenes = Object.FindObjectOfType<SceneArray>();
		if (null != Scenes)
		{
			Object.DontDestroyOnLoad(Scenes.gameObject);
			Scenes.StartCoroutine(PlayEnding());
		}
	}
	
	public override void end()
	{
		base.end();
		if (null != Scenes)
			Object.Destroy(Scenes.gameObject);
	}
	
	IEnumerator PlayEnding()
	{
		EndingEvent end = Scenes.gameObject.AddComponent("EndingEvent") as EndingEvent;
		end.Scenes = Scenes;
		
		// Unity's overloaded null check becomes true once the EndingEvent component is destroyed,
		// so the loop waits one frame at a time until then.
		while(null != end)
		{
			yield return null;
		}
		
		gameApplication.FinishTheGame = true;
		gameApplication.m_SaveloadSystem.SaveSystemData();
		
		gameApplication.changeStateByLoading("GameMenuState");		//back to menu
	}



}
