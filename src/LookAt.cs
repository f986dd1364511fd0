/*
 * Turns the object toward a target every LateUpdate, after all Update calls have moved things this
 * frame. StartToLookAt sets the target, and StopLookingAt clears it, leaving the last facing in
 * place.
 */
using UnityEngine;

    /// <summary>
    /// 【カメラ】
    ///     ・常に注視点を維持する
    /// </summary>
public class LookAt : MonoBehaviour{

    GameObject m_Target;

    /// <summary>
    ///  【onLateUpdate】
    ///     ・常に注視点にカメラを向ける
    /// </summary>
    void LateUpdate (){
        if(m_Target == null){
            return;
        }
	    transform.LookAt(m_Target.transform);
    }

    /// <summary>
    /// カメラに注視点を向ける
    /// </summary>
    /// <param name="target">注視する座標</param>
    public void StartToLookAt(GameObject target)
    {
        m_Target = target;
    }
    /// <summary>
    /// 停止
    /// </summary>
    public void StopLookingAt()
    {
        m_Target = null;
    }
}
