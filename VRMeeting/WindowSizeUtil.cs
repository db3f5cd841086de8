/*
 * Static holder for the window's minimum size and its last position and size. SetPosition clamps
 * width and height up to the minimums current at that moment, so Set must come first for the clamp
 * to apply.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Keeps the desktop window of the viewer: its minimum size and its position and size (never below the minimum).
    /// </summary>
    public static class WindowSizeUtil
    {
        public static int MinWidth { get; private set; }
        public static int MinHeight { get; private set; }
        public static int X { get; private set; }
        public static int Y { get; private set; }
        public static int Width { get; private set; }
        public static int Height { get; private set; }

        public static void Set(int minWidth, int minHeight)
        {
            MinWidth = minWidth;
            MinHeight = minHeight;
        }

        public static void SetPosition(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            // Example: with MinWidth 800, a width of 640 is stored as 800, and a width of 1024
            // passes unchanged.
            Width = Mathf.Max(width, MinWidth);
            Height = Mathf.Max(height, MinHeight);
        }

        public static void Reset()
        {
            // Clears only the minimums; X, Y, Width and Height keep their last values.
            MinWidth = 0;
            MinHeight = 0;
        }
    }
}
