/*
 * The base type for story effects. bCheckExeScript reports whether obj or one of its children has
 * one.
 */
using UnityEngine;

public class StoryEffectBase : MonoBehaviour {
	public static bool bCheckExeScript(GameObject obj)
	{
		return (obj != null 
			&& obj.GetComponentInChildren<StoryEffectBase>() != null );
	}

}
