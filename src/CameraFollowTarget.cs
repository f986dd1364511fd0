/*
 * Keeps this object at a set distance from a target, facing along a rotation taken once from its
 * own starting Euler angles, and holds the followed point inside x and z bounds. Start stores
 * those angles; LateUpdate then places the object each frame, after Update has moved the target.
 * At the z bounds the height comes from yLimit rather than from the target.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class CameraFollowTarget : MonoBehaviour {
	
	public Transform target;
	public float distance = 5.0f;
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;

	public float xMinLimit = -20f;
	public float xMaxLimit = 20f;

    public float zMinLimit = -25f;
    public float zMaxLimit = 28f;

    public float distanceMin = .5f;
	public float distanceMax = 15f;
	/// <summary>
	/// Last target height seen while target z was strictly between zMinLimit and zMaxLimit; it
	/// stays 0 until that first happens.
	/// </summary>
	float yLimit;

	float x = 0.0f;
	float y = 0.0f;
	

	// Use this for initialization
	void Start () 
	{
	    Vector3 angles = transform.eulerAngles;
	    x = angles.y;
	    y = angles.x;
	
		// Make the rigid body not change rotation
   		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	void LateUpdate () 
	{
		if (target) 
		{
			Quaternion rotation = Quaternion.Euler(y, x, 0);

			Vector3 direction = new Vector3(0.0f, 0.0f, -distance);

            Vector3 Pos = new Vector3();
            Vector3 FixPos = new Vector3();
            // Example with zero angles and distance 5: target (25, 3, 10) is past xMaxLimit 20, so
            // FixPos becomes (20, 3, 10) and the object sits at (20, 3, 5). If z is also out of
            // range, the z step keeps the clamped x.
            Pos = rotation * direction + target.position;
            if (target.position.z > zMinLimit && target.position.z < zMaxLimit)
            {
                yLimit = target.position.y;
            }

               FixPos = new Vector3(target.position.x, target.position.y, target.position.z);

         if( target.position.x < xMinLimit)
         {
              FixPos = new Vector3(xMinLimit, FixPos.y, FixPos.z);
              Pos = rotation * direction + FixPos;
           }

            if (target.position.x > xMaxLimit)
            {
                FixPos = new Vector3(xMaxLimit, FixPos.y, FixPos.z);
                Pos = rotation * direction + FixPos;
            }

            if (target.position.z < zMinLimit)
            {
                FixPos = new Vector3(FixPos.x, yLimit, zMinLimit);
                Pos = rotation * direction + FixPos;
            }

            if (target.position.z > zMaxLimit)
            {
                FixPos = new Vector3(FixPos.x, yLimit, zMaxLimit);
                Pos = rotation * direction + FixPos;
            }

            transform.position = Pos;

        }
	}

    /// <summary>
    /// Wraps the angle by 360 once when it is beyond ±360, then clamps it: 400 with limits -20 and
    /// 20 becomes 40, then 20.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
	
}
