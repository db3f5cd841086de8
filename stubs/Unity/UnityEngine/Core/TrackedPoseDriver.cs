// Stand-in for UnityEngine.SpatialTracking.TrackedPoseDriver (XR Legacy Input Helpers package): drives a camera from a
// tracked device; there is no device here, so it only holds its enabled flag.
namespace UnityEngine.SpatialTracking
{
    public class TrackedPoseDriver : MonoBehaviour
    {
    }
}
