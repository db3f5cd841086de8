// Stand-in for hecomi/uWindowCapture: desktop add/remove events, desktop lookup and the cursor position.
using UnityEngine.Events;
namespace uWindowCapture
{
    public static class UwcManager
    {
        public static UnityEvent<UwcWindow> onDesktopAdded = new UnityEvent<UwcWindow>();
        public static UnityEvent<UwcWindow> onDesktopRemoved = new UnityEvent<UwcWindow>();
        public static UwcWindow FindDesktop(int index)
        {
            return index >= 0 && index < DesktopStandIn.Desktops.Count ? DesktopStandIn.Desktops[index] : null;
        }
        /// <summary>
        /// Returns the stored cursor here, not the system one.
        /// </summary>
        public static Point GetCursorPosition()
        {
            return DesktopStandIn.Cursor;
        }
    }
}
