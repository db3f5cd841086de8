// Stand-in for UnityEngine.XR.XRSettings (Unity engine): the XR display settings; the stand-in has no headset, so
// XR is off and no device is loaded.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static bool isDeviceActive { get { return false; } }
        public static string loadedDeviceName { get { return ""; } }
        public static string[] supportedDevices { get { return new string[0]; } }
        public static int eyeTextureWidth { get { return 0; } }
        public static int eyeTextureHeight { get { return 0; } }
    }
}
