// Stand-in for the Unity engine: input. The host sets which keys and mouse buttons are down and where the
// mouse is; Input answers from that, frame by frame. There is no touch screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Now = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }

        // Host side: holds a key or mouse button (KeyCode.Mouse0 + button) down, or lets it go.
        public static void SetKey(KeyCode key, bool down) { if (down) s_Held.Add(key); else s_Held.Remove(key); }

        internal static void BeginFrame()
        {
            s_Before.Clear(); s_Before.UnionWith(s_Now);
            s_Now.Clear(); s_Now.UnionWith(s_Held);
        }

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // The default input axes: arrows and WASD.
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
            // An axis name other than these two gives 0 here, whereas Unity throws an
            // ArgumentException for an axis that is not set up in the input manager.
            return 0f;
        }
        static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
        /// <summary>
        /// Buttons such as Fire1 or Jump always read false here, whereas Unity's default input
        /// settings map them to keys and the mouse.
        /// </summary>
        public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0f; }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static void ResetInputAxes() { s_Now.Clear(); s_Before.Clear(); s_Held.Clear(); }
    }
}
