// Stand-in for Unity's Input (tilt, touches, key presses), Touch and KeyCode: values the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

        public static Vector3 acceleration { get; set; }
        public static int touchCount { get; set; }

        public static Touch GetTouch(int index) { return index < touches.Length ? touches[index] : default(Touch); }

        public static void SetTouches(params Touch[] current)
        {
            touches = current;
            touchCount = current.Length;
        }

        // A key the host presses reads as down during the next frame only.
        public static void PressKey(KeyCode key) { pressed[key] = Time.frameCount + 1; }
        public static bool GetKeyDown(KeyCode key) { return pressed.TryGetValue(key, out int frame) && frame == Time.frameCount; }

        internal static void Reset()
        {
            acceleration = Vector3.zero;
            SetTouches();
            pressed.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public enum KeyCode
    {
        Escape
    }
}
