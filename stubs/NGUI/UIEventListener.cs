// Stand-in for NGUI's UIEventListener: passes the NGUI messages its object gets to the delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    /// <summary>
    /// Only these four events are passed on here; NGUI's listener also has onSelect, onScroll,
    /// onDrop and onKey.
    /// </summary>
    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onHover;
    public VectorDelegate onDrag;

    void OnClick() { onClick?.Invoke(gameObject); }
    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }
    void OnHover(bool isOver) { onHover?.Invoke(gameObject, isOver); }
    void OnDrag(Vector2 delta) { onDrag?.Invoke(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}
