// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode (state set by the host for each frame).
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

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Vector3 mousePosition { get; set; }

        // Host: the touches of the coming frame (they stay until set again).
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
        }

        // There is no mouse or keyboard: no button or key is ever pressed.
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }

        internal static void Reset()
        {
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        Space = 32,
        A = 97,
        Z = 122,
        LeftAlt = 308
    }
}
