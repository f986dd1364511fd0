/*
 * Aims the object at m_Target each LateUpdate. The public field can also be set in the Inspector.
 */
using UnityEngine;

public class M_CameraLookAt : MonoBehaviour{

	public GameObject m_Target;
	void LateUpdate () {
		if(m_Target == null){
			return;
		}
		transform.LookAt(m_Target.transform);
	}
	public void StartToLookAt(GameObject target)
	{
		m_Target = target;
	}
	public void StopLookingAt()
	{
		m_Target = null;
	}
}
