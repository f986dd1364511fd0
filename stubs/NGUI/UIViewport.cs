// Stand-in for NGUI's UIViewport example script: each frame fits its camera's screen rectangle to the
// screen area between two UI corner markers, as the source camera projects them.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    void LateUpdate()
    {
        Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
        Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
        Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
        camera.rect = rect;
        camera.orthographicSize = fullSize * rect.height;
    }
}
