// Stand-in for hecomi/uWindowCapture + uDesktopDuplication (Windows desktop capture and input): the machine's monitors
// and its mouse cursor, kept in memory so the capture and the injected mouse input see the same desktop.
using System.Collections.Generic;
namespace uWindowCapture
{
    public static class DesktopStandIn
    {
        public static readonly List<UwcWindow> Desktops = new List<UwcWindow>();
        public static Point Cursor;
        public static readonly List<string> InputLog = new List<string>();

        // a monitor of the machine gets plugged in: the capture library reports a new desktop window
        public static UwcWindow AddMonitor(int x, int y, int width, int height)
        {
            var window = new UwcWindow(Desktops.Count, x, y, width, height);
            Desktops.Add(window);
            UwcManager.onDesktopAdded.Invoke(window);
            return window;
        }
    }
}
