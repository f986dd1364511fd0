/*
 * Holds camera nodes, field-of-view values and durations for fight shots, and finds the node
 * nearest a given camera.
 */
using UnityEngine;

public class FightCameraSetting : MonoBehaviour
{
    public Transform[] nodes;
    public int MeleeFOV;
    public int RangeFOV;
    public float ZoomInDuration;
    public float TurnToTargetDuration;

    public FightCameraSetting()
    {

    }


    /// <summary>
    /// 傳入攝影機位置，找出最近的一個節點
    /// </summary>
    public Transform FindOutCloseNode(Transform camera)
    {
        // Squared distances rank the same as real distances, so no square root is needed. An empty
        // nodes array returns null.
        float sqrMagnitude = float.MaxValue;
        Transform findNode = null;
        foreach (Transform node in nodes)
        {
            float check = (node.position - camera.position).sqrMagnitude;
            if (check < sqrMagnitude)
            {
                sqrMagnitude = check;
                findNode = node;
            }
        }

        return findNode;
    }
}
