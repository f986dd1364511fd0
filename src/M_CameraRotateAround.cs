/*
 * Swings the object around a target about the vertical axis by a given number of degrees, keeping
 * its pitch and distance. StartRotating records the start yaw, the end yaw and the current
 * distance. Each LateUpdate then advances the yaw and places and faces the object on that orbit
 * until the end yaw is passed.
 */
using UnityEngine;

public class M_CameraRotateAround : MonoBehaviour {

    bool m_IsRotating = false;
    float m_Distance = 5;
    float m_Degree;
    float m_Speed;
    float m_XAngle;
    float m_YAngle;
    float m_FinalXAngle;
    Transform m_Target;

	void LateUpdate () {
        if( m_IsRotating == false){
            return;
        }

	    // Once the yaw passes the end, StopRotating snaps it to m_FinalXAngle, and this frame
	    // still applies that exact end pose. For example, a start of 30, degree 90 and speed 45
	    // ends at 120 after about 2 seconds.
	    m_XAngle += m_Speed * Time.deltaTime;
        if(m_Speed > 0 ){
            if( m_XAngle > m_FinalXAngle){
                StopRotating();
            }
        } else if( m_XAngle < m_FinalXAngle ){
            StopRotating();
        }

        // XY軸それぞれの回転
        Quaternion r = Quaternion.Euler(m_YAngle, m_XAngle, 0);
        // 距離をdistance離して、 注視点の方向に向きを変える 
        Vector3 v = new Vector3(0, 0, -m_Distance);
        Vector3 pos = r * v + m_Target.position;

        transform.rotation = r;
        transform.position = pos;
	}

    /// <summary>
    /// カメラ回りこみ開始
    /// </summary>
    /// <param name="degree">回りこむ角度</param>
    /// <param name="speed">回りこむ速度（度/秒）</param>
    /// <param name="target">注視点</param>
    public void StartRotating(float degree, float speed, Transform target)
    {
        m_IsRotating = true;
        m_Degree = degree;
        m_Target = target;
        m_Speed = speed;

        Vector3 angle = transform.eulerAngles;
        // m_XAngle takes the yaw (euler y) and m_YAngle the pitch (euler x).
        m_XAngle = angle.y;
        m_YAngle = angle.x;
        m_FinalXAngle = m_XAngle + m_Degree;

        // 中心点から回りこむカメラまでの距離
        m_Distance = Vector3.Distance( transform.position, m_Target.position);
    }
    /// <summary>
    /// 停止
    /// </summary>
    private void StopRotating()
    {
        m_XAngle = m_FinalXAngle;
        m_IsRotating = false;
    }
}
