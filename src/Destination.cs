/*
 * Creates a marker object from ResourceManager when the scene starts, parents it to this object at
 * Offset with no rotation, and draws a red unit cube there in the editor.
 */
using UnityEngine;

public class Destination : MonoBehaviour
{
    // Object that indicates destination tile
    private const string Signal = "Signal";

    public Vector3 Offset = Vector3.zero;

    void Start()
    {
        GameObject attr = ResourceManager.Instance.GetFightObject(Signal, true);
        attr.transform.parent = gameObject.transform;
        attr.transform.localPosition = Offset;
        attr.transform.rotation = Quaternion.identity;
    }
    
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position + Offset, Vector3.one);
    }
}
