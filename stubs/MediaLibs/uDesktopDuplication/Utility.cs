// Stand-in for hecomi/uDesktopDuplication Utility (with the project's VirtualKeyboardInput* additions): mouse and
// keyboard injection into the in-memory desktop of the uWindowCapture stand-in (moves its cursor, logs the input).
using uWindowCapture;
using WindowsInput.Native;
namespace uDesktopDuplication
{
    public static class Utility
    {
        /// <summary>
        /// Only the in-memory cursor moves; the system cursor is untouched.
        /// </summary>
        public static void setCursorPos(int x, int y)
        {
            DesktopStandIn.Cursor = new Point { x = x, y = y };
        }
        static void Send(string what, int x, int y)
        {
            setCursorPos(x, y);
            DesktopStandIn.InputLog.Add(what + " " + x + "," + y);
        }
        public static void sendMouseLeftDown(int x, int y) { Send("LeftDown", x, y); }
        public static void sendMouseLeftUp(int x, int y) { Send("LeftUp", x, y); }
        public static void sendMouseRightDown(int x, int y) { Send("RightDown", x, y); }
        public static void sendMouseRightUp(int x, int y) { Send("RightUp", x, y); }
        public static void sendMouseWheelUp(int x, int y) { Send("WheelUp", x, y); }
        public static void sendMouseWheelDown(int x, int y) { Send("WheelDown", x, y); }
        /// <summary>
        /// Key and mouse calls send no system input here; they only append to InputLog.
        /// </summary>
        public static void VirtualKeyboardInputPress(VirtualKeyCode key)
        {
            DesktopStandIn.InputLog.Add("Key " + key);
        }
        public static void VirtualKeyboardInputChar(string text)
        {
            DesktopStandIn.InputLog.Add("Text " + text);
        }
    }
}
