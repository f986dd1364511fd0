/*
 * Static entry points for camera moves: parenting to a target, iTween shake and additive rotation,
 * instant teleport, and starting or stopping the M_CameraFollow, M_CameraLookAt and
 * M_CameraRotateAround components already on the camera. Helpers taking obj return quietly when it
 * is null or destroyed.
 */
using UnityEngine;


/// <summary>
/// カメラ制御システム
/// </summary>
public class CameraControlSystem{
	public static void Attach(GameObject cam,GameObject target)
	{
		// The pose is copied before parenting, so the camera sits exactly on the target and then
		// moves with it.
		cam.transform.position = target.transform.position;
		cam.transform.rotation = target.transform.rotation;
		cam.transform.parent = target.transform;
	}
	public static void Detach(GameObject cam)
	{
		cam.transform.parent = null;
	}
	public static void FadeTo(float amount,float time)
	{
	}
	public static void FadeFrom(float amount,float time)
	{
	}
	public static void ShakePosition(GameObject cam,Vector3 amount,float time)
	{
		iTween.ShakePosition(cam,amount,time);
	}
	public static void Rotate(GameObject cam,Vector3 amount,float time)
	{
		iTween.RotateAdd(cam,amount,time);
	}
	public static void RotateAround(GameObject obj, GameObject target, float degree, float speed)
	{
        // The negation uses UnityEngine.Object's implicit bool, so a destroyed object counts as
        // missing as well as null.
        if (!obj) {
            return;
        }
		// obj must already carry M_CameraRotateAround, or GetComponent yields null.
		obj.GetComponent<M_CameraRotateAround>().StartRotating(degree,speed,target.transform);
	}

	public static void StartToFollow(GameObject obj, GameObject target, float distance)
	{
        if (!obj) {
            return;
        }
		obj.GetComponent<M_CameraFollow>().StartToFollow(target,distance);
	}
	public static void StopFollowing(GameObject obj)
	{
        if (!obj) {
            return;
        }
		obj.GetComponent<M_CameraFollow>().StopFollowing();
	}
	public static void StartToLookAt(GameObject obj, GameObject target)
	{
        if (!obj) {
            return;
        }
		obj.GetComponent<M_CameraLookAt>().StartToLookAt(target);
	}
	public static void StopLookingAt(GameObject obj)
	{
        if (!obj) {
            return;
        }
		obj.GetComponent<M_CameraLookAt>().StopLookingAt();
	}
	public static void Teleport(GameObject obj,GameObject target)
	{
        if (!obj) {
            return;
        }
        // target is checked as well here because its transform is read.
        if (!target) {
            return;
        }
		obj.transform.position = target.transform.position;
		obj.transform.rotation = target.transform.rotation;
	}
}
