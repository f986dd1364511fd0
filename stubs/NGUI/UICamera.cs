// Stand-in for NGUI's UICamera, UIInput and UITooltip. The host delivers a click, press, hover or drag
// to an object as NGUI does: the touch lands on the object's centre, and the object gets the NGUI
// message, to which its components (buttons, toggles, listeners, ...) react. A button set not enabled
// takes no touch, as NGUI turns its collider off.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Vector2 lastTouchPosition;
    public float tooltipDelay = 1f;

    public static void Click(GameObject go) { Notify(go, "OnClick", null); }
    public static void Press(GameObject go, bool pressed) { Notify(go, "OnPress", pressed); }
    public static void Hover(GameObject go, bool over) { Notify(go, "OnHover", over); }
    public static void Drag(GameObject go, Vector2 delta) { Notify(go, "OnDrag", delta); }

    static void Notify(GameObject go, string message, object arg)
    {
        foreach (UIButtonColor b in go.GetComponents<UIButtonColor>()) if (!b.takesTouch) return;
        Camera cam = NGUITools.FindCameraForLayer(go.layer);
        if (cam != null) lastTouchPosition = cam.WorldToScreenPoint(go.transform.position);
        go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}

// No input field takes the keyboard here, so none is ever selected.
public class UIInput : MonoBehaviour
{
    public static UIInput selection;
}

// Shows the text on the tooltip's label; an empty text hides the tooltip.
public class UITooltip : MonoBehaviour
{
    static UITooltip mInstance;
    public UILabel text;

    void Awake() { mInstance = this; }
    void OnDestroy() { mInstance = null; }

    public static void ShowText(string tooltipText)
    {
        if (mInstance == null) return;
        mInstance.text.text = tooltipText;
        mInstance.gameObject.SetActive(!string.IsNullOrEmpty(tooltipText));
    }
}
