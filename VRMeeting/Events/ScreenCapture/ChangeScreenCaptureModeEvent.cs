/*
 * Read-only payload carrying the requested ScreenCaptureMode; it holds nothing else, so listeners
 * learn only the new mode, not the previous one.
 */
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.ScreenCapture;
using VRMeeting.Telemetry;

namespace VRMeeting.Events.ScreenCapture
{
    public class ChangeScreenCaptureModeEvent
    {
        public readonly ScreenCaptureMode captureMode;

        public ChangeScreenCaptureModeEvent(ScreenCaptureMode captureMode)
        {
            this.captureMode = captureMode;
        }
    }
}
