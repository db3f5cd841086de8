// Stand-in for UnityEngine.Screen (Unity engine): a fixed 1920x1080 window (there is no display here).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static float dpi => 96f;

        public static bool fullScreen { get; set; }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static int sleepTimeout { get; set; }

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        public static Resolution[] resolutions => new[] { currentResolution };

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }
}
