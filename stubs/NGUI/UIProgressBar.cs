// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: the value (0 to 1) notifies onChange when
// it changes; a drag moves a slider by the drag's share of its widget's width.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mValue == value) return;
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
    void OnDrag(Vector2 delta)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null && w.width > 0) value += delta.x / w.width;
    }
}

public class UIScrollBar : UISlider { }
