/*
 * Each frame, maps the pointer's screen position to a world point one unit in front of
 * EffectCamera; when exactly one touch has just begun, it requests the touch effect and places it
 * at that point, unrotated and at a tiny scale.
 */
using UnityEngine;

public class TouchEffect : MonoBehaviour
{

    public Camera EffectCamera;

    GameObject TouchEffectPrefab;
    float cooldown;

    GameObject CloneTouchEffect;

    // Use this for initialization
    void Start()
    {
        // A zero mask means this camera sends mouse events to no layer.
        EffectCamera.eventMask = 0;
    }

    void Update()
    {
        Vector3 position = Input.mousePosition;
        var pos = EffectCamera.ScreenPointToRay(Input.mousePosition);
        var temppos = EffectCamera.ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
        // Frames with zero or several touches spawn nothing, and a held finger spawns only on its
        // first frame.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                TouchEffectPrefab = ResourceManager.Instance.GetEffect("touch_01", true);
                TouchEffectPrefab.transform.localScale = Vector3.one * 0.0001f;
                TouchEffectPrefab.transform.localPosition = temppos;
                TouchEffectPrefab.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
