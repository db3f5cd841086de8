using UnityEngine;

namespace VRMeeting.ScreenCapture
{
    /// <summary>
    /// The snapshot camera device of the meeting room, created by the online room state; the capture tool and its
    /// option menu read the mode the camera takes pictures in.
    /// </summary>
    public class ScreenCaptureDevice : MonoBehaviour
    {
        public ScreenCaptureMode CurrentScreenCaptureMode { get; private set; } = ScreenCaptureMode.NormalMode;
    }
}
