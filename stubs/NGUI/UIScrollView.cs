// Stand-in for NGUI's UIScrollView: its content (the widgets below it) moves within the clip region of
// the UIPanel on its object, by moving the object and shifting the clip the other way. ResetPosition
// puts the content's contentPivot point on the same point of the view; UpdatePosition keeps the content
// covering the view. The content's bounds are measured again after InvalidateBounds.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    Rect mBounds;
    bool mCalculated;

    public void InvalidateBounds() { mCalculated = false; }

    public void ResetPosition()
    {
        InvalidateBounds();
        Move(true);
    }

    public void UpdatePosition() { Move(false); }

    void Move(bool align)
    {
        UIPanel panel = GetComponent<UIPanel>();
        Rect b = Bounds();
        Vector4 r = panel.baseClipRegion;
        float viewX = r.x + panel.clipOffset.x - r.z * 0.5f, viewY = r.y + panel.clipOffset.y - r.w * 0.5f;
        int p = (int)contentPivot;
        Vector2 d = new Vector2(Offset(viewX, r.z, b.x, b.width, p % 3 * 0.5f, align),
                                Offset(viewY, r.w, b.y, b.height, 1f - p / 3 * 0.5f, align));
        transform.localPosition += (Vector3)d;
        panel.clipOffset -= d;
    }

    // How far to move content [min, min + size] along one axis, relative to the view [viewMin, viewMin + viewSize].
    static float Offset(float viewMin, float viewSize, float min, float size, float pivot, bool align)
    {
        if (align || size <= viewSize) return viewMin + viewSize * pivot - (min + size * pivot);
        if (min > viewMin) return viewMin - min;
        if (min + size < viewMin + viewSize) return viewMin + viewSize - (min + size);
        return 0f;
    }

    Rect Bounds()
    {
        if (mCalculated) return mBounds;
        float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            Vector3 c = transform.InverseTransformPoint(w.transform.position);
            xMin = Mathf.Min(xMin, c.x - w.width * 0.5f);
            xMax = Mathf.Max(xMax, c.x + w.width * 0.5f);
            yMin = Mathf.Min(yMin, c.y - w.height * 0.5f);
            yMax = Mathf.Max(yMax, c.y + w.height * 0.5f);
        }
        mBounds = xMin > xMax ? new Rect() : new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        mCalculated = true;
        return mBounds;
    }
}
