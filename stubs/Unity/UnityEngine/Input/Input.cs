// Stand-in for UnityEngine.Input (Unity engine): keys, mouse buttons, mouse position, axes and touches. There is no
// device: a start or a test sets the state with SetKey/SetMouseButton/SetMousePosition/SetAxis (default:
// nothing pressed; UnityHost.Reset sets it back). A press or release set between frames is "down"/"up" in the next
// frame only (or, set during a frame, for the rest of that frame and the next).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private sealed class ButtonState
        {
            public bool pressed;
            public int changedFrame = int.MinValue;
        }

        private static readonly Dictionary<KeyCode, ButtonState> s_Keys = new Dictionary<KeyCode, ButtonState>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static Touch[] s_Touches = new Touch[0];
        private static Vector3 s_MousePosition;

        // ---- setters for a start or a test ----

        public static void SetKey(KeyCode key, bool pressed)
        {
            ButtonState s;
            if (!s_Keys.TryGetValue(key, out s)) s_Keys[key] = s = new ButtonState();
            if (s.pressed == pressed) return;
            s.pressed = pressed;
            s.changedFrame = Time.frameCount;
        }

        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        /// <summary>Nothing pressed (UnityHost.Reset): a release left from frame N of a run would be "up" again in frame N of the next.</summary>
        internal static void ResetState()
        {
            s_Keys.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
        }

        // ---- queries ----

        private static bool JustChanged(ButtonState s)
        {
            int d = Time.frameCount - s.changedFrame;
            return d == 0 || d == 1;
        }

        public static bool GetKey(KeyCode key)
        {
            ButtonState s;
            return s_Keys.TryGetValue(key, out s) && s.pressed;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            ButtonState s;
            return s_Keys.TryGetValue(key, out s) && s.pressed && JustChanged(s);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            ButtonState s;
            return s_Keys.TryGetValue(key, out s) && !s.pressed && JustChanged(s);
        }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis never set gives 0 here, whereas Unity throws an ArgumentException for an
            // axis missing from its Input Manager.
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>
        /// Nothing here fills s_Touches, so touchCount is always 0 and GetTouch always throws,
        /// unlike Unity, which reports the screen's touches.
        /// </summary>
        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new System.ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }
    }
}
