// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode (state set by the host for each frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static readonly HashSet<int> s_Mouse = new HashSet<int>();
        static readonly HashSet<int> s_MouseDown = new HashSet<int>();
        static readonly HashSet<int> s_MouseUp = new HashSet<int>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Vector3 mousePosition { get; set; }

        // Host: the touches of the coming frame (they stay until set again).
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
        }

        // Host: press or release a mouse button; Down/Up hold for the next frame.
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && s_Mouse.Add(button))
                s_MouseDown.Add(button);
            else if (!pressed && s_Mouse.Remove(button))
                s_MouseUp.Add(button);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_Keys.Add(key))
                s_KeysDown.Add(key);
            else if (!pressed && s_Keys.Remove(key))
                s_KeysUp.Add(key);
        }

        public static bool GetMouseButton(int button) { return s_Mouse.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp.Contains(button); }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        internal static void EndFrame()
        {
            s_MouseDown.Clear();
            s_MouseUp.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
        }

        internal static void Reset()
        {
            s_Touches = new Touch[0];
            s_Mouse.Clear();
            s_Keys.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
