// Stand-in for UnityEngine.Screen (Unity engine): a fixed 1920x1080 window (there is no display here).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }
}
