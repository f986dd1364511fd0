/*
 * Moves a bullet each frame toward a hit-point transform on its destination, either as an arcing
 * projectile or as a jittered missile, until it is within 0.15 units. Launch stores the owner,
 * destination and targets and picks the coroutine. Hit asks HitTrigger subscribers whether each
 * target missed, sends hit, miss and damage messages, and may place a hit effect at the
 * destination. It then sets the flag that ends the flight loop, and the bullet destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BulletPath : MonoBehaviour {
	/// <summary>
	/// Subscribers report a miss through the out parameter; with no subscriber, a target counts as
	/// not missed.
	/// </summary>
	public delegate void HitEvent(GameObject target, out bool isMiss);
	public event HitEvent HitTrigger;
	private const int maxShootRange = 10;
	private const int maxShootAngle = 45;
	private const float shootAngleDev = 90.0f;
	private const float shootAngleY = 30;
	
	List<GameObject> Targets = new List<GameObject>();
	private GameObject Destination;
	private GameObject Owner;
	private ActEffectClip.BulletEffect Effect;
	private bool hit = false;
	private Transform targetT;
	
	public void Launch(ActEffectClip.BulletEffect effect, GameObject destination, GameObject owner, List<GameObject> targets)
	{
		Owner = owner;
		Effect = effect;
		Destination = destination;
		// AddRange appends, so a second Launch on the same bullet also keeps the earlier targets.
		Targets.AddRange(targets);
		// The aim point is resolved once here, and both routines read it every frame.
		targetT = Effect.HitPoint.GetReferenceTransform(Destination);
		
		if(Effect.FlyType == ActEffectClip.BulletEffect.FlyBehavior.Projectile)
		{
			StartCoroutine(ProjectileRoutine());
		}
		else
		{
			StartCoroutine(MissileRoutine());
		}
	}
	
	IEnumerator ProjectileRoutine()
	{
		Transform thisT = transform;
		float timeShot = Time.time;
		thisT.LookAt(targetT.position);
		
		// The launch pitch grows with distance up to maxShootRange. A target 5 units away gives
		// 0.5 × 45 = 22.5 degrees, applied as a negative X rotation that tilts the bullet upward.
		float angle = Mathf.Min(1, Vector3.Distance(thisT.position, targetT.position) / maxShootRange) * maxShootAngle;
		thisT.rotation = thisT.rotation * Quaternion.Euler(Mathf.Clamp(-angle, -shootAngleDev, shootAngleDev), 0, 0);
		Vector3 startPos = thisT.position;
		float iniRotX = thisT.rotation.eulerAngles.x;
		float y = targetT.position.y - startPos.y;
		while(!hit)
		{	
			Vector3 curPos = thisT.position;
			curPos.y = y;
			float currentDist = Vector3.Distance(curPos, targetT.position);
			float curDist = Vector3.Distance(thisT.position, targetT.position);
			
			if(curDist < 0.15f && !hit)
			{
				Hit();
			}
			
			if(Time.time - timeShot < 3.5f)
			{		
				float totalDist = Vector3.Distance(startPos, targetT.position);
				// invR rises from 0 toward 1 as the gap shrinks, so the pitch blends from the
				// launch angle to a direct aim. After 3.5 seconds the bullet simply faces the
				// target.
				float invR = 1.0f - Mathf.Min(1.0f, currentDist / totalDist);
				Vector3 wantedDir = targetT.position - thisT.position;
				if(wantedDir != Vector3.zero)
				{
					Quaternion wantedRotation = Quaternion.LookRotation(wantedDir);
					float rotX = Mathf.LerpAngle(iniRotX, wantedRotation.eulerAngles.x, invR);
					thisT.rotation = Quaternion.Euler(rotX, wantedRotation.eulerAngles.y, wantedRotation.eulerAngles.z);
				}
			}
			else
			{
				thisT.LookAt(targetT.position);
			}
			// Capping the step at the remaining distance stops a fast bullet from overshooting the
			// target.
			thisT.Translate(Vector3.forward * Mathf.Min(Effect.Speed * Time.deltaTime, curDist));
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	IEnumerator MissileRoutine()
	{
		float timeShot = Time.time;
		// The integer Random.Range excludes its maximum, so randX falls between -45 and -6.
		float randX = Random.Range(-45, -5);
		float randY = Random.Range(-shootAngleY, shootAngleY);
		float randZ = Random.Range(-10.0f, 10.0f);
		Transform thisT = transform;
		thisT.LookAt(targetT.position);
		
		float angle = Mathf.Min(1, Vector3.Distance(thisT.position, targetT.position) / maxShootRange) * maxShootAngle;
		// The pitch is clamped to ±40 degrees. A target 10 units away with randX -20 gives -45 -
		// 20 = -65, which is clamped to -40.
		thisT.rotation = thisT.rotation * Quaternion.Euler(Mathf.Clamp(-angle + randX, -(shootAngleDev - 50), shootAngleDev - 50), randY, randZ);
		Vector3 startPos = thisT.position;
		Quaternion iniRot = thisT.rotation;
		float y = targetT.position.y - startPos.y;
		while(!hit)
		{
			Vector3 curPos = thisT.position;
			curPos.y = y;
			float currentDist = Vector3.Distance(curPos, targetT.position);
			float curDist = Vector3.Distance(thisT.position, targetT.position);
			
			if(curDist < 0.15f && !hit)
			{
				Hit();
			}
			
			thisT.LookAt(targetT.position);
			thisT.Translate(Vector3.forward * Mathf.Min(Effect.Speed * Time.deltaTime, curDist));
			
			yield return null;
		}
		Destroy(gameObject);
	}
	
	void Hit()
	{
		Debug.Log("擊中");
		Dictionary<GameObject, bool> hitData = new Dictionary<GameObject, bool>();
		Owner.SendMessageUpwards("NextSkill", Destination, SendMessageOptions.DontRequireReceiver);
		foreach(GameObject target in Targets)
		{
			bool isMiss = false;
			if(HitTrigger != null)
			{
				HitTrigger(target, out isMiss);
			}
			
			// A target listed twice makes Dictionary.Add throw.
			hitData.Add(target, isMiss);
			if(isMiss)
			{
				target.SendMessageUpwards("NotifyMiss", Effect.HitActData.Name, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				target.SendMessageUpwards("NotifyHit", Effect.HitActData.Name, SendMessageOptions.DontRequireReceiver);
				Owner.SendMessageUpwards("ShowDamage", target, SendMessageOptions.DontRequireReceiver);
			}
		}
		if(hitData.ContainsKey(Destination) && !hitData[Destination])
		{
			GameObject hitEffect = ResourceManager.Instance.GetEffect(Effect.HitEffect.Name);
			if(null != hitEffect)
			{
				Transform hitPointT = Effect.HitPoint.GetReferenceTransform(Destination);
				if(Effect.HitPoint.Follow)
				{
					hitEffect.transform.parent = hitPointT;
					hitEffect.transform.localPosition = Vector3.zero;
				}
				else
				{
					hitEffect.transform.position = hitPointT.position;
				}
			}
		}
		hit = true;
	}
}
