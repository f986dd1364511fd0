// Stand-in for NGUI's UIToggle: a click flips the value (a toggle of a group stays on); turning one on
// turns off the others of its group; the active sprite shows the value and onChange hears each change.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    static readonly List<UIToggle> list = new List<UIToggle>();

    public int group;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public object userData;     // the project's own addition to NGUI
    bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            if (value && group != 0)
                foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.value = false;
            if (activeSprite != null) activeSprite.alpha = value ? 1f : 0f;
            EventDelegate.Execute(onChange);
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
    void OnClick() { if (enabled && !(mValue && group != 0)) value = !mValue; }
}
