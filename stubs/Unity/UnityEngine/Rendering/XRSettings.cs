// Stand-in for UnityEngine.XR.XRSettings (Unity engine): the XR display settings; the stand-in has no headset, so
// XR is off and no device is loaded.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
    }
}
