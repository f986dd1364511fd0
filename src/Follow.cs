/*
 * Each LateUpdate places the object m_Distance units behind a target, back along its own current
 * rotation. StartToFollow arms it and StopFollowing disarms it.
 */
using UnityEngine;

/// <summary>
/// 【カメラ】
///  ・指定オブジェクト座標からとの距離を保ちつつ、常に移動しつづける。
/// </summary>
public class Follow : MonoBehaviour {

GameObject m_Target;
float m_Distance;

/// <summary>
///  【onLateUpdate】
///　　・指定座標から距離distanceを保ちつつ、常に移動しつづける
/// </summary>
void LateUpdate (){
	// With no target nothing moves. The rotation is never changed, so a distance of 5 keeps the
	// target 5 units straight ahead.
	if(m_Target == null ){
		return;
	}
	// 距離をdistance離して、 注視点の方向に向きを変える 
	Vector3 v = new Vector3(0,0,-m_Distance);
	// 変更
	transform.position =  transform.rotation * v + m_Target.transform.position;
}

/// <summary>
/// 追従開始
/// </summary>
/// <param name="target">追従する対象</param>
/// <param name="distance">対象からの距離</param>
public void StartToFollow(GameObject target, float distance)
{
	m_Target = target;
	m_Distance = distance;
}
/// <summary>
/// 停止
/// </summary>
public void StopFollowing()
{
	m_Target = null;
}
}
