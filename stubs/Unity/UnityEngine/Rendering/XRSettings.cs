// Stand-in for UnityEngine.XR.XRSettings (Unity engine): the XR display settings; the program only imports
// UnityEngine.XR and calls none of them, so the class only gives the namespace.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
    }
}
