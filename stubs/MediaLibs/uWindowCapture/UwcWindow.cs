// Stand-in for hecomi/uWindowCapture: a captured window (a desktop is a top-level visible window per monitor).
using UnityEngine;
namespace uWindowCapture
{
    public class UwcWindow
    {
        internal UwcWindow(int id, int x, int y, int width, int height)
        {
            this.id = id;
            rawX = x;
            rawY = y;
            rawWidth = width;
            rawHeight = height;
            // This texture is never filled; RequestCapture only records the priority.
            texture = new Texture2D(width, height);
        }
        public int id { get; private set; }
        public UwcWindow parentWindow { get; private set; }
        public bool isVisible => isValid;
        /// <summary>
        /// Always true in this stub.
        /// </summary>
        public bool isDesktop => true;
        public bool isValid { get; } = true;
        public int rawX { get; private set; }
        public int rawY { get; private set; }
        public int rawWidth { get; private set; }
        public int rawHeight { get; private set; }
        public Texture2D texture { get; private set; }
        public CapturePriority capturePriority { get; private set; } = CapturePriority.Low;
        public void RequestCapture(CapturePriority priority)
        {
            capturePriority = priority;
        }
    }
}
