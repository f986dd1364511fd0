// Stand-in for NGUI's UIWidgetContainer, UIButtonColor and UIButton: hover and press set the button's
// state, shown as the colour of the widget and the name of the sprite on its object; a click on an
// enabled button runs onClick with UIButton.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color defaultColor = Color.white;
    public Color hover = new Color(0.88f, 0.78f, 0.59f);
    public Color pressed = new Color(0.72f, 0.64f, 0.48f);
    bool mEnabled = true;
    State mState;

    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set { mEnabled = value; SetState(value ? State.Normal : State.Disabled, false); }
    }

    internal bool takesTouch { get { return mEnabled; } }

    public State state { get { return mState; } set { SetState(value, false); } }

    /// <summary>
    /// This stub ignores instant and sets the colour at once, with a fixed gray for Disabled; NGUI
    /// tweens unless instant and uses disabledColor.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        mState = state;
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? Color.gray : defaultColor;
        c.a = w.color.a;
        w.color = c;
    }

    void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false); }
    void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public object userData;     // the project's own addition to NGUI
    string mNormal, mHover, mPressed, mDisabled;

    public string normalSprite { get { return mNormal; } set { mNormal = value; ShowSprite(); } }
    public string hoverSprite { get { return mHover; } set { mHover = value; ShowSprite(); } }
    public string pressedSprite { get { return mPressed; } set { mPressed = value; ShowSprite(); } }
    public string disabledSprite { get { return mDisabled; } set { mDisabled = value; ShowSprite(); } }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        ShowSprite();
    }

    void ShowSprite()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null) return;
        if (mNormal == null) mNormal = sprite.spriteName;
        string name = state == State.Hover ? mHover : state == State.Pressed ? mPressed : state == State.Disabled ? mDisabled : mNormal;
        if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }

    /// <summary>
    /// Nested clicks run here and current is restored after; NGUI skips a click while current is
    /// set, then resets it to null.
    /// </summary>
    void OnClick()
    {
        if (!isEnabled) return;
        UIButton previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = previous;
    }
}
