/*
 * Follows like Follow: each LateUpdate puts the object m_Distance behind the target along its own
 * rotation, while StartToFollow has set a target.
 */
using UnityEngine;

public class M_CameraFollow : MonoBehaviour {
	GameObject m_Target;
	float m_Distance;
	void LateUpdate () {
		if(m_Target == null ){
			return;
		}
		// 距離をdistance離して、 注視点の方向に向きを変える 
		Vector3 v = new Vector3(0,0,-m_Distance);
		// 変更
		transform.position =  transform.rotation * v + m_Target.transform.position;
	}
	public void StartToFollow(GameObject target, float distance)
	{
		m_Target = target;
		m_Distance = distance;
	}
	public void StopFollowing()
	{
		m_Target = null;
	}
}
