// Stand-in for UnityEngine.ScreenCapture (Unity engine): there is no rendered screen, so a capture is a blank image
// of the Screen's size (a valid PNG file / texture).
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            int s = System.Math.Max(1, superSize);
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Directory.GetCurrentDirectory(), filename);
            File.WriteAllBytes(path, PngFile.Encode(Screen.width * s, Screen.height * s, null));
        }

        public static Texture2D CaptureScreenshotAsTexture() { return CaptureScreenshotAsTexture(1); }

        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            int s = System.Math.Max(1, superSize);
            return new Texture2D(Screen.width * s, Screen.height * s, TextureFormat.RGBA32, false);
        }
    }
}
