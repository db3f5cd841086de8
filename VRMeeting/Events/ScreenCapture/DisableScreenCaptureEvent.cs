/*
 * Read-only payload naming the CommonComponent.Hand for which screen capture is being disabled.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class DisableScreenCaptureEvent
    {
        public readonly CommonComponent.Hand targetHand;
        public DisableScreenCaptureEvent(CommonComponent.Hand targetHand)
        {
            this.targetHand = targetHand;
        }
    }
}
