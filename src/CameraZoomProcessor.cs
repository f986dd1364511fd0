/*
 * Sets its camera's field of view on each call; CompleteCameraZoom removes only this component.
 */
using UnityEngine;

public class CameraZoomProcessor : MonoBehaviour {
	
	void UpdateCameraZoom(float newValue)
	{
		if(null != camera)
		{
			camera.fieldOfView = newValue;
		}
	}
	
	void CompleteCameraZoom()
	{
		Destroy(this);
	}
}
