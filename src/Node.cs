/*
 * A zone on the big map; the avatar walks between nodes along MapPaths.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    public int ZoneDBFGUID;

    // A click on the node walks the avatar there.
    void OnClick()
    {
        for (Transform t = transform.parent; null != t; t = t.parent)
        {
            BigMapControl control = t.GetComponent<BigMapControl>();
            if (null != control)
            {
                control.MoveTo(this);
                return;
            }
        }
    }
}
