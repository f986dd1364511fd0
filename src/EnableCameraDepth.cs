/*
 * When enabled, makes the attached camera render a depth texture.
 */
using UnityEngine;

public class EnableCameraDepth : MonoBehaviour {

	void OnEnable()
	{
		if( null != camera ){
			camera.depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
