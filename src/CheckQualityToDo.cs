/*
 * At start, turns the listed behaviours and objects on unless the quality setting is Fastest, and
 * off if it is. Null entries are skipped, and nothing happens without an application instance.
 */
using UnityEngine;

public class CheckQualityToDo : MonoBehaviour
{	
	public MonoBehaviour[]		monos;
	public GameObject[]		gameObjs;
	
	void Start () 
	{
		if(null == EOA4Application.instance)
			return;
		
		bool isActive = (EOA4Application.instance.m_QualitySettingSystem.GetQualitySet().m_QualitySetting != Enum_QualitySettingType.Fastest);
		
		if(null != monos)
		{
			for(int i = 0; i < monos.Length; ++i)
			{
				if(null != monos[i])
					monos[i].enabled = isActive;
			}
		}
		
		if(null != gameObjs)
		{
			for(int i = 0; i < gameObjs.Length; ++i)
			{
				if(null != gameObjs[i])
					gameObjs[i].SetActive(isActive);
			}	
		}
	}
}
