/*
 * One timed entry of an act: at StartTime it places the effect Effect at the reference point Point
 * of the acting object (for LifeTime seconds when that is above 0) and triggers the sound Sound.
 * BulletEffect describes a bullet that BulletPath flies to a hit point, with the act and effect
 * played on a hit.
 */
using UnityEngine;

[System.Serializable]
public class ActEffectClip {
	[System.Serializable]
	public class ResourceRef {
		public string Name;
	}
	
	/// <summary>
	/// A named transform inside an object; Follow makes what is placed there move with it.
	/// </summary>
	[System.Serializable]
	public class ReferencePoint {
		public string Name;
		public bool Follow;
		
		public Transform GetReferenceTransform(GameObject target)
		{
			Transform found = Find(target.transform);
			return found != null ? found : target.transform;
		}
		
		Transform Find(Transform parent)
		{
			if(string.IsNullOrEmpty(Name))
			{
				return null;
			}
			foreach(Transform child in parent)
			{
				Transform found = child.name == Name ? child : Find(child);
				if(found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
	
	[System.Serializable]
	public class BulletEffect {
		public enum FlyBehavior { Projectile, Missile }
		
		public FlyBehavior FlyType;
		public float Speed;
		public ReferencePoint HitPoint = new ReferencePoint();
		public ResourceRef HitEffect = new ResourceRef();
		public ResourceRef HitActData = new ResourceRef();
	}
	
	public float StartTime;
	public ResourceRef Effect = new ResourceRef();
	public ReferencePoint Point = new ReferencePoint();
	public float LifeTime;
	public string Sound;
}
