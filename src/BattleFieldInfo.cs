/*
 * Holds the scene references for a battle cutscene. On Start it wraps each listed camera in a new
 * "_Move" parent that sits at the camera's pose. Moving that parent carries the camera, which
 * keeps a zero local offset. Each camera starts disabled, renders only the super-skill layer and
 * gets an image-effect cloner.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleFieldInfo : MonoBehaviour
{
    public Transform Attacker;
    public Transform Destination;
	public Camera[] AllCamera;
	/// <summary>
	/// Replaced in Start by the generated parents, in AllCamera order, so index i moves camera i.
	/// </summary>
	public Transform[] AllCameraForMove;
	public CameraPathBezierAnimator[] CameraPaths;
    public Transform[] Targets;


    [HideInInspector]
    public GameObject ActorAttacker;
    [HideInInspector]
    public GameObject[] ActorDefenser;
    [HideInInspector]
    public GameObject ActorDestination;
    [HideInInspector]
    public int ActID;
	public bool AutoEnableFirstCamera = true;

	void Start ()
	{
		if(AllCamera != null)
		{
			List<Transform> lstCameraParents = new List<Transform>();
			for(int i=0; i<AllCamera.Length; i++)
			{
				GameObject cameraParent = new GameObject(AllCamera[i].name +"_Move");
				Transform parentTransform = cameraParent.transform;
				parentTransform.parent = AllCamera[i].transform.parent;
				parentTransform.position = AllCamera[i].transform.position;
				parentTransform.rotation = AllCamera[i].transform.rotation;
				lstCameraParents.Add(parentTransform);
				AllCamera[i].transform.parent = cameraParent.transform;
				AllCamera[i].transform.localPosition = Vector3.zero;
				AllCamera[i].transform.localRotation = Quaternion.identity;
				AllCamera[i].enabled = false;
				AllCamera[i].cullingMask = 1 << LayerManager.GetLayerSuperSkill();
				AllCamera[i].gameObject.AddComponent<CloneImageEffect>();
			}
			AllCameraForMove = lstCameraParents.ToArray();
			// All cameras were just switched off. Only the first is turned back on, and only when
			// this flag is set.
			if(AutoEnableFirstCamera)
				AllCamera[0].enabled = true;
		}
	}

	/// <summary>
	/// Returns the first enabled camera in AllCamera order, or null when none is enabled.
	/// </summary>
	public Camera getActiveCamera()
	{
		foreach(Camera curCam in AllCamera)
		{
			if(curCam.enabled)
				return curCam;
		}
		return null;
	}

	public void changeCameraLayer(int value)
	{
		foreach(Camera curCam in AllCamera)
		{
			curCam.cullingMask = value;
		}
	}
}
